/*
 * Grasshopper component that removes points lying within a distance tolerance of one another by
 * calling AA_Points.RemoveDuplicatePtsUsingRTree. The input list is copied into a Point3dList for
 * the helper. The helper's three results (remaining points, indices kept, indices removed) are
 * wrapped in Grasshopper goo objects and set on outputs 0, 1 and 2. The index outputs are
 * described as positions in the original input list.
 */
using System;
using System.Collections.Generic;
using GH = Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Rhino.Collections;

namespace GraphicStatics3D
{
    public class RemoveDuplicatePoints : GH.GH_Component
    {
        public RemoveDuplicatePoints()
            : base("Remove Duplicate Points", "remPts",
            "This component will remove points within given tolerance."
                , Universal.Plugin(), Universal.SubC_U2_Vector())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.primary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("List of points", "Pts", "List of points", GH.GH_ParamAccess.list);
            // The default tolerance of 1E-6 applies when tol is unconnected; the same value
            // initialises the local variable tol as a fallback.
            pManager.AddNumberParameter("Distance tolerance", "tol", "Distance tolerance", GH.GH_ParamAccess.item, 1E-6);
        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("New list of points", "Pts", "New list of points", GH.GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices i+", "i+", "Indices of remained elements in old list", GH.GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices i-", "i-", "Indices of removed elements in old list", GH.GH_ParamAccess.list);
        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {
            List<Point3d> pts = new List<Point3d>();
            DA.GetDataList(0, pts);
            double tol = 1E-6;
            DA.GetData(1, ref tol);


            // The helper takes a Point3dList, so each Point3d is copied in order, which keeps
            // input positions and therefore index numbering unchanged.
            Point3dList ptsInput = new Point3dList();
            foreach (Point3d pt in pts)
                ptsInput.Add(pt);

            AA_Points.RemoveDuplicatePtsUsingRTree(ptsInput, tol, out Point3dList unikPts, out List<int> ind_i_plus, out List<int> ind_i_minus);


            // Results are converted element by element into GH_Point and GH_Number wrappers before
            // being set; the index values are integers placed inside GH_Number.
            List<GH_Point> unikPtsGH = new List<GH_Point>();
            for (int i = 0; i < unikPts.Count; i++)
            {
                unikPtsGH.Add(new GH_Point(unikPts[i]));
            }


            List<GH_Number> ind_i_plusGH = new List<GH_Number>();
            for (int i = 0; i < ind_i_plus.Count; i++)
            {
                ind_i_plusGH.Add(new GH_Number(ind_i_plus[i]));
            }

            List<GH_Number> ind_i_minusGH = new List<GH_Number>();
            for (int i = 0; i < ind_i_minus.Count; i++)
            {
                ind_i_minusGH.Add(new GH_Number(ind_i_minus[i]));
            }


            // Outputs follow registration order: points at 0, kept indices at 1, removed indices
            // at 2.
            DA.SetDataList(0, unikPtsGH);
            DA.SetDataList(1, ind_i_plusGH);
            DA.SetDataList(2, ind_i_minusGH);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4b_1_RemovePoints;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("9221e400-2395-4d8e-8e25-319327c9d6e3"); }
        }
    }
}
