using static GraphicStatics3D.Subdivision;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GraphicStatics3D.Properties;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GraphicStatics3D
{
    /// <summary>
    /// Subdivides chosen brep polyhedra to a level from 0 to 3 each. Unselected breps pass through
    /// unchanged, and the resulting cells are appended after them.
    /// </summary>
    public class SubdividePolyhedra : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SubdividePolyhedra class.
        /// </summary>
        public SubdividePolyhedra()
          : base("Subdivide Polyhedra / Nodes", "SubDiv Poly",
              "This component will subdivide Polyhedra (Nodes in the Form Diagram)",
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
            pManager.AddIntegerParameter("Index", "i", "Indices of elements in the list to subdivide", GH_ParamAccess.list);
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
            double tolerance = GlobalParameters.GetTestDistanceTolerance();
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
                // A negative index is mirrored, so -3 selects 3.
                if (indx < 0) indx = Math.Abs(indx);
                // Indices past the end wrap around the list: with 5 breps, 7 selects 2.
                if (indx > breps.Count - 1) indx = indx % breps.Count;
                indicesList.Add(indx);
            }
            // Needed by the partition loop below, which walks indices in ascending order. Wrapped
            // duplicates merge here: with 5 breps, 7 and 2 become a single 2.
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
                // Short level lists are padded with their last value, so levels [1] for three
                // indices become [1, 1, 1].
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
                for (int i = subdivs.Count - 1; i >= indicesList.Count; i--)
                {
                    subdivs.RemoveAt(i);
                }
            }

            // preprocess breps // parallel
            List<Brep> subdivPolyhedra = new List<Brep>();
            // Selected breps are collected in ascending index order, so brepsToSubdivide[i] pairs
            // with subdivs[i].
            List<Brep> brepsToSubdivide = new List<Brep>();
            int indexs_counter = 0;
            for (int i = 0; i < breps.Count; i++)
            {
                if (i == indicesList[indexs_counter])
                {
                    brepsToSubdivide.Add(breps[i]);
                    indexs_counter++;
                    // Holding the counter on the last index keeps the lookup in range. Every later
                    // brep is past that index and is passed through.
                    if (indexs_counter > indicesList.Count - 1) indexs_counter = indicesList.Count - 1;
                }
                else
                {
                    subdivPolyhedra.Add(breps[i]);
                }
            }

            // Non paralel
            if (!parallel)
            {
                for (int i = 0; i < brepsToSubdivide.Count; i++)
                {
                    List<Brep> brepSubd = new List<Brep>();
                    // Sequential runs keep the cells grouped by source brep in index order.
                    brepSubd = Subdivision.SubdividePolyhedron(brepsToSubdivide[i], subdivs[i], tolerance);

                    // process each subdivided breps - this is to avoid getting null breps or invalid breps
                    foreach (Brep brep in brepSubd)
                    {
                        // Null, invalid or open cells are dropped, so a brep may yield fewer cells
                        // than its level implies.
                        if (brep != null && brep.IsValid && brep.IsSolid) subdivPolyhedra.Add(brep);
                    }
                }
            }
            else
            {
                // Each brep's cells go to its own slot and are appended in index order after the
                // loop, as in the sequential run.
                List<Brep>[] cellsPerBrep = new List<Brep>[brepsToSubdivide.Count];
                Parallel.For(0, brepsToSubdivide.Count, i =>
                {
                    List<Brep> brepSubd = new List<Brep>();
                    brepSubd = Subdivision.SubdividePolyhedron(brepsToSubdivide[i], subdivs[i], tolerance);
                    cellsPerBrep[i] = new List<Brep>();

                    // process each subdivided breps
                    foreach (Brep brep in brepSubd)
                    {
                        if (brep != null && brep.IsValid && brep.IsSolid)
                        {
                            cellsPerBrep[i].Add(brep);
                        }
                    }
                });
                foreach (List<Brep> cells in cellsPerBrep) subdivPolyhedra.AddRange(cells);
            }

            // output
            DA.SetDataList(0, subdivPolyhedra);
            // Reports the wrapped, sorted, deduplicated indices and the matched levels, not the
            // raw inputs.
            DA.SetDataList(1, indicesList);
            DA.SetDataList(2, subdivs);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources._1_2_SubdivideNode;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c1d84773-dc47-4e3f-9468-674019be666c");
    }
}
