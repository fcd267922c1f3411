using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using GraphicStatics3D.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Subdivides chosen faces of a set of brep polyhedra to a level from 0 to 3 per face and
    /// outputs the cleaned indices and levels that were applied.
    /// </summary>
    public class SubdivideFaces : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SubdivideFaces class.
        /// </summary>
        public SubdivideFaces()
          : base("Subdivide Faces / Edges", "SubDiv Faces",
              "This component will subdivide Faces (Edges in the Form Diagram)",
              Universal.Plugin(), Universal.SubC_PreProcessor())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "List of brep polyhedra", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Index", "i", "Indices of faces in the list to subdivide", GH_ParamAccess.list);
            // Levels are clamped to 0-3 in SolveInstance, and one level may be given for many
            // indices.
            pManager.AddIntegerParameter("Subdiv", "sd", "Subdivision level (0-3)", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Parallel", "P", "Parallel computation", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "List of subdivided brep polyhedra", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "i", "Actual indices of the elements that were subdivided", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Subdiv Levels", "sd", "Actual subdivision levels that were used", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // generic
            double testDist = GlobalParameters.GetTestDistanceTolerance();
            List<Brep> breps = new List<Brep>();
            DA.GetDataList(0, breps);
            List<int> polyIndices = new List<int>();
            DA.GetDataList(1, polyIndices);
            List<int> subdivsTemp = new List<int>();
            DA.GetDataList(2, subdivsTemp);
            bool parallel = true;
            DA.GetData(3, ref parallel);

            // specific
            int maxLim = 3;

            // Take care of indices
            List<int> indicesList = new List<int>();
            for (int i = 0; i < polyIndices.Count; i++)
            {
                int indx = polyIndices[i];
                // A negative index is mirrored, so -4 selects 4. Indices are not bounded by the
                // brep count here.
                if (indx < 0) indx = Math.Abs(indx);
                indicesList.Add(indx);
            }
            // Levels stay with their indices through the sort below. With indices [5, 2] and
            // levels [1, 3], index 2 gets level 3 and index 5 gets level 1.
            List<int> rawIndices = new List<int>(indicesList);
            AA_Numbers.SortAndRemoveDuplicateIntegers(indicesList);

            // Take care of subdivision levels
            List<int> subdivs = new List<int>();
            for (int i = 0; i < subdivsTemp.Count; i++)
            {
                int level = subdivsTemp[i];
                if (level < 0) level = Math.Abs(level);
                // Mirrored first, then clamped, so -5 becomes 5 and then 3.
                if (level > maxLim) level = maxLim;
                subdivs.Add(level);
            }

            // take care of ratio between indicesList and subdivs
            if (subdivs.Count < rawIndices.Count)
            {
                // Short level lists are padded with their last value, so levels [2] for three
                // indices become [2, 2, 2].
                for (int i = subdivs.Count; i < rawIndices.Count; i++)
                {
                    int val = subdivs[subdivs.Count - 1];
                    subdivs.Add(val);
                }
            }
            // Each sorted index takes the level given with it (the first one, if repeated).
            subdivs = indicesList.ConvertAll(indx => subdivs[rawIndices.IndexOf(indx)]);
            if (subdivs.Count > indicesList.Count)
            {
                while (subdivs.Count > indicesList.Count)
                {
                    subdivs.RemoveAt(indicesList.Count);
                }
            }

            SubDiv subDiv = new SubDiv(breps, testDist, parallel);
            List<Brep> subDiv_Breps = Subdivision.SubdivideFaces(subDiv, indicesList, subdivs, maxLim, testDist, parallel);

            // clean null elements
            List <Brep> postprocess = new List<Brep>();
            // A null or empty result gives an empty output instead of an exception.
            if (subDiv_Breps != null && subDiv_Breps.Count > 0)
            {
                foreach (Brep brep in subDiv_Breps)
                {
                    // Null, invalid or open breps are dropped silently, so the output can hold
                    // fewer cells than were produced.
                    if (brep != null && brep.IsValid && brep.IsSolid) postprocess.Add(brep);
                }
            }

            // output
            DA.SetDataList(0, postprocess);
            // Reports the sorted, deduplicated indices and the matched levels, not the raw inputs.
            DA.SetDataList(1, indicesList);
            DA.SetDataList(2, subdivs);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources._1_2_SubdivideForce;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("78695d43-7ca5-4db7-ae08-b72856ad43d4");
    }
}
