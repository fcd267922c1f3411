using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using GraphicStatics3D.Properties;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Splits one brep polyhedron into cells using a list of points and outputs the cells.
    /// </summary>
    public class SubdivideWithPoints : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SubdivideWithPoints class.
        /// </summary>
        public SubdivideWithPoints()
          : base("Subdivide With Points", "SubDiv Pts",
              "This component will subdivide a brep with the points inside it",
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
            // Points are passed on as given, without removing duplicates or points outside the
            // brep.
            pManager.AddPointParameter("Points", "Pts", "List of points", GH_ParamAccess.list);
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
            // This placeholder is replaced by the brep read from the input.
            Brep brep = new Brep();
            DA.GetData(0, ref brep);
            List<Point3d> ptsTemp = new List<Point3d>();
            DA.GetDataList(1, ptsTemp);
            bool parallel = true;
            DA.GetData(2, ref parallel);

            // process variables
            Point3dList pts = new Point3dList();
            // The subdivision call takes a Point3dList, so the plain list is copied into one.
            pts.AddRange(ptsTemp);

            // generate 
            List<Brep> cells = Subdivision.SubdividePolyhedronWithPoints(brep, pts, testDist, parallel);

            // output
            DA.SetDataList(0, cells);
        }

        protected override System.Drawing.Bitmap Icon => Resources._1_2_SubdividePoints;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("aebf53e8-898a-4118-bad8-8b9ffc41ed50");
    }
}
