using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using GraphicStatics3D.Properties;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Splits one brep polyhedron into a thickened shell of cells, with an optional central cell,
    /// and outputs the valid solid cells.
    /// </summary>
    public class SubdivideWithThickness : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SubdivideWithThickness class.
        /// </summary>
        public SubdivideWithThickness()
          : base("Subdivide With Thickness", "SubDiv Thickness",
              "This component will subdivide a brep creating a thickness. Use regular polyhedron (Platonic) for 'clean' results",
              Universal.Plugin(), Universal.SubC_PreProcessor())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep polyhedron", GH_ParamAccess.item);
            // Levels are mirrored and clamped to 0-10 in SolveInstance.
            pManager.AddIntegerParameter("Subdiv", "sd", "Subdivision level", GH_ParamAccess.item, 2);
            // When true, a central polyhedron is added inside the shell.
            pManager.AddBooleanParameter("Center", "B", "Add center polyhedron", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Parallel", "P", "Parallel computation", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "List of subdivided brep polyhedra", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // generic
            double testDist = GlobalParameters.GetTestDistanceTolerance();
            Brep brep = new Brep();
            DA.GetData(0, ref brep);
            int subdiv = 2;
            DA.GetData(1, ref subdiv);
            bool addCoreCell = false;
            DA.GetData(2, ref addCoreCell);
            bool parallel = true;
            DA.GetData(3, ref parallel);

            // specifics
            int maxLim = 10; // 'Subdiv' Maximum Limit

            // A negative level is mirrored, so -3 becomes 3.
            if (subdiv < 0) subdiv = Math.Abs(subdiv);
            // Levels above the limit are capped, so 25 becomes 10.
            if (subdiv > maxLim) subdiv = maxLim;

            // variables
            List<Brep> subdivPolyhedra = new List<Brep>();

            // Main subdivision method
            List<Brep> brepSubd = Subdivision.SubdividePolyhedronWithThickness(brep, subdiv, maxLim, addCoreCell, testDist, parallel);

            // clean null elements
            if (brepSubd != null && brepSubd.Count > 0)
            {
                foreach (Brep brepTemp in brepSubd)
                {
                    // Null, invalid or open cells are dropped silently, so the output can hold
                    // fewer cells than were produced.
                    if (brepTemp != null && brepTemp.IsValid && brepTemp.IsSolid) subdivPolyhedra.Add(brepTemp);
                }
            }

            // Output to Gh
            DA.SetDataList(0, subdivPolyhedra);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources._1_2_SubdivideThickness;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6030407f-1936-46dd-b4ff-02de48a9f2ba");
    }
}
