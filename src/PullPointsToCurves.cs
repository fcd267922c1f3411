/*
 * A Grasshopper component pulls each input point to the closest of a list of curves. It reports
 * the closest point, the distance to it, the index of the chosen curve and the tangent there.
 * SolveInstance only gathers the two lists and passes them to AA_Points.PullPointsToCurves. It
 * then copies the four out lists to the outputs, or shows the helper's own warning text when it
 * reports failure.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class PullPointsToCurves : GH_Component
    {
        public PullPointsToCurves()
          : base("Pull Points To Curves", "Pts To Crv",
              "Pull points to the closest curves in a list",
              Universal.Plugin(), Universal.SubC_U2_Vector())
        { }

        /// <summary>
        /// Secondary exposure places it in the second row of the vector subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Points to be pulled", GH_ParamAccess.list);
            // Both inputs are required, so there are no defaults to fall back on.
            pManager.AddCurveParameter("Curves", "C", "Curves", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Closest points on the geometry", GH_ParamAccess.list);
            pManager.AddNumberParameter("Distances", "D", "Distances to he closest points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "i", "Indices of the closest geometry for each point", GH_ParamAccess.list);
            pManager.AddVectorParameter("Tangents", "T", "Tangents at the closest geometry for each point", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> points = new List<Point3d>();
            DA.GetDataList(0, points);

            List<Curve> curves = new List<Curve>();
            DA.GetDataList(1, curves);

            // The helper supplies the warning string, so the message shown is whatever text it
            // returns rather than a fixed one.
            bool success = AA_Points.PullPointsToCurves(
                points,
                curves,
                out string warning,
                out List<Point3d> pointsUV,
                out List<double> distances,
                out List<int> indices,
                out List<Vector3d> tangents);

            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, warning);
                return;
            }

            // Outputs are written in registration order: points, distances, indices, tangents.
            // Their lengths are not compared here.
            DA.SetDataList(0, pointsUV);
            DA.SetDataList(1, distances);
            DA.SetDataList(2, indices);
            DA.SetDataList(3, tangents);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4b_2_PullPointsTo_Curves;
        public override Guid ComponentGuid => new Guid("3058EE1B-DF2D-4A61-ACBE-5A427B2E133B");
    }
}
