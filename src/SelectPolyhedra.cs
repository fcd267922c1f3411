using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using GraphicStatics3D.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using static Rhino.DocObjects.PhysicallyBasedMaterial;

namespace GraphicStatics3D
{
    /// <summary>
    /// Picks polyhedra from a list by one of five methods and outputs the chosen breps, their
    /// indices and a true/false pattern over the input list.
    /// </summary>
    public class SelectPolyhedra : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SelectPolyhedra class.
        /// </summary>
        public SelectPolyhedra()
          : base("Select Polyhedra / Nodes", "Sel Poly",
              "This component returns the indices of the selected Polyhedra (or Nodes in the Form Diagram)",
              Universal.Plugin(), Universal.SubC_PreProcessor())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Polyhedra", "B", "Polyhedra as list of breps", GH_ParamAccess.list);
            // Values outside 0-4 are folded into that range in SolveInstance instead of being
            // rejected.
            pManager.AddIntegerParameter("Extract method", "M", "Extract method: [0] all, [1] external, [2] internal, [3] by indices, [4] above plane", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Polyhedra indices", "i", "Polyhedra indices: has affect only when 'Extract method (M)' is set to 3", GH_ParamAccess.list, 0);
            // Indices are read only by method 3, so this input may stay empty for the other
            // methods.
            pManager[2].Optional = true; // make this optional, as we do not need to have this checked for all extract methods
            pManager.AddPlaneParameter("Plane", "pl", "Test Plane: has affect only when 'Extract method (M)' is set to 4", GH_ParamAccess.list);
            // Planes are read only by method 4, so this input may stay empty for the other
            // methods.
            pManager[3].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Polyhedra", "B", "Polyhedra as list of breps", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Polyhedon index", "i", "Polyhedon index", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Patern", "P", "Patern for selected items: True or False", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // generic
            List<Brep> breps = new List<Brep>();
            DA.GetDataList(0, breps);
            int method = 0;
            DA.GetData(1, ref method);
            List<int> indices = new List<int>();
            DA.GetDataList(2, indices);
            List<Plane> planes = new List<Plane>();
            DA.GetDataList(3, planes);

            // specific
            bool extrudeLowestFaces = false;

            double approxTolerance = GlobalParameters.GetTestDistanceTolerance();

            // variables
            if (method < 0) method = Math.Abs(method);
            if (method > 4) method = 4;

            List<Brep> extraxtedPolyhedra = new List<Brep>();
            List<int> extraxtedPolyIndices = new List<int>();
            List<bool> patern = new List<bool>();

            // All five methods read from this one SubDiv, which is built from the full input list.
            SubDiv subd = new SubDiv(breps, approxTolerance, extrudeLowestFaces);
            if (method == 0) // select all
            {
                for (int i = 0; i < subd.Polyhedra.Count; i++)
                {
                    extraxtedPolyhedra.Add(subd.Polyhedra[i].Brep);
                    extraxtedPolyIndices.Add(i);
                }
            }
            else if (method == 1) // extract external
            {
                SubDiv.GetExternalPolyIndices(subd, out extraxtedPolyIndices, out extraxtedPolyhedra);
            }
            else if (method == 2) // extract internal
            {
                SubDiv.GetInternalPolyIndices(subd, out extraxtedPolyIndices, out extraxtedPolyhedra);
            }
            else if (method == 3) // extract by indices
            {
                SubDiv.GetPolyByIndices(subd, indices, out extraxtedPolyIndices, out extraxtedPolyhedra);
            }
            else if (method == 4) // extract by planes - above
            {
                SubDiv.GetPolyAbovePlanes(subd, planes, out extraxtedPolyIndices, out extraxtedPolyhedra);
            }

            // Walks the input list and the selected indices in step, so every selection is marked
            // only when the indices are ascending. An empty selection leaves the pattern empty
            // rather than all false.
            int j_indx = 0;
            if (extraxtedPolyIndices.Count > 0)
            {
                for (int i = 0; i < breps.Count; i++)
                {
                    if (i == extraxtedPolyIndices[j_indx])
                    {
                        patern.Add(true);
                        j_indx++;
                        // Holding the cursor on the last index keeps the lookup in range. Every
                        // later input position is larger than that index, so it stays false.
                        if (j_indx > extraxtedPolyIndices.Count - 1) j_indx = extraxtedPolyIndices.Count - 1;
                    }
                    else
                    {
                        patern.Add(false);
                    }
                }
            }

            DA.SetDataList(0, extraxtedPolyhedra);
            DA.SetDataList(1, extraxtedPolyIndices);
            DA.SetDataList(2, patern);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources._1_1_SelectPolyhedra;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6c481c01-b0a7-4e96-828b-96c5b3e30072");
    }
}
