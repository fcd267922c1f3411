/*
 * A Grasshopper component pulls points to the closest member of a list of geometry of any kind. It
 * returns the closest points, the distances to them and the index of the chosen geometry for each
 * point. It collects both lists and leaves the search to AA_Points.PullPointsToGeometry. It then
 * writes three output lists, or shows the warning text the helper returns.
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
    public class PullPointsToGeometry : GH_Component
    {
        public PullPointsToGeometry()
          : base("Pull Points To Geometry", "Pts To Geo",
              "Pull points to the closest geometries in a list",
              Universal.Plugin(), Universal.SubC_U2_Vector())
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Points to be pulled", GH_ParamAccess.list);
            // A geometry parameter accepts any GeometryBase, so one list can mix types; how each
            // type is handled is up to the helper.
            pManager.AddGeometryParameter("Geometry", "G", "Geometry", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Closest points on the geometry", GH_ParamAccess.list);
            pManager.AddNumberParameter("Distances", "D", "Distances to he closest points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "i", "Indices of the closest geometry for each point", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> points = new List<Point3d>();
            DA.GetDataList(0, points);

            // The list named curves holds whatever GeometryBase items the Geometry input supplies.
            List<GeometryBase> curves = new List<GeometryBase>();
            DA.GetDataList(1, curves);

            // Unlike the curve, mesh and SubD components, this call returns no tangents or
            // normals, so there are only three outputs.
            bool success = AA_Points.PullPointsToGeometry(
                points,
                curves,
                out string warning,
                out List<Point3d> pointsUV,
                out List<double> distances,
                out List<int> indices);

            // On failure the helper's warning text is shown and no output is written.
            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, warning);
                return;
            }

            // Output order follows registration: points, distances, indices.
            DA.SetDataList(0, pointsUV);
            DA.SetDataList(1, distances);
            DA.SetDataList(2, indices);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4b_2_PullPointsTo_Geometry;
        public override Guid ComponentGuid => new Guid("1694A770-EC20-4DDD-A021-AD9663D7CDAA");
    }
}
