/*
 * Two Grasshopper components cut curves at given points. One takes a list of curves and the other
 * a single curve; both take a point list and a search distance. Each SolveInstance passes its
 * inputs straight to AA_Curves.SplitCurves or AA_Curves.SplitCurve without checking them. The
 * helper's boolean result decides whether the segment list is written or one generic warning is
 * added.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace GraphicStatics3D
{
    /// <summary>
    /// List variant: all curves and all points go into one AA_Curves.SplitCurves call, and the
    /// segments are written to the output as one list.
    /// </summary>
    public class SplitCurvesWithPoints : GH_Component
    {
        public SplitCurvesWithPoints()
          : base("Split Curves With Points", "Split Crv+", "Description", Universal.Plugin(), Universal.SubC_U3_Curve())
        { }

        /// <summary>
        /// Secondary exposure places the component in the second row of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "Pt", "Points", GH_ParamAccess.list);
            // The distance is passed to the helper as the point search distance and reads as 0.001
            // when left unconnected.
            pManager.AddNumberParameter("Distance", "D", "Search distance for points", GH_ParamAccess.item, 0.001);

            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Segments", "C", "Curve segments", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();
            DA.GetDataList(0, curves);

            List<Point3d> points = new List<Point3d>();
            DA.GetDataList(1, points);

            // NaN only remains if GetData fails. No range check is made here, so a zero or
            // negative distance reaches the helper unchanged.
            double distance = double.NaN;
            DA.GetData(2, ref distance);

            // Empty curve or point lists are passed on as they are; whether they count as a
            // failure is decided by the helper's return value.
            bool success = AA_Curves.SplitCurves(curves, points, distance, out var segments);

            if (!success)
            {
                // The warning text is fixed and names no particular curve or point, and no
                // segments are written.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid operation. Check input geometry");
                return;
            }
            else DA.SetDataList(0, segments);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4c_2_SplitCurvesWithPoints;
        public override Guid ComponentGuid => new Guid("E3F4DD81-FF7F-4FA6-BE56-13762C407009");
    }
    /// <summary>
    /// Single-curve variant of the component above, calling AA_Curves.SplitCurve instead.
    /// </summary>
    public class SplitCurveWithPoints : GH_Component
    {
        public SplitCurveWithPoints()
          : base("Split Curve With Points", "Split Crv", "Description", Universal.Plugin(), Universal.SubC_U3_Curve())
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curve", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "Pt", "Points", GH_ParamAccess.list);
            pManager.AddNumberParameter("Distance", "D", "Search distance for points", GH_ParamAccess.item, 0.001);

            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Segments", "C", "Curve segments", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // An empty LineCurve gives the variable a non-null starting value in case GetData does
            // not replace it.
            Curve curve = new LineCurve();
            DA.GetData(0, ref curve);

            List<Point3d> points = new List<Point3d>();
            DA.GetDataList(1, points);

            double distance = double.NaN;
            DA.GetData(2, ref distance);

            // Segments come back through the out list and are only written when the call reports
            // success.
            bool success = AA_Curves.SplitCurve(curve, points, distance, out List<Curve> segments);

            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid operation. Check input geometry");
                return;
            }
            else DA.SetDataList(0, segments);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4c_2_SplitCurveWithPoints;
        public override Guid ComponentGuid => new Guid("3FAC2BE7-A274-4614-B8D4-0BC1F49F2792");
    }
}
