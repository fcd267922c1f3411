/*
 * A Grasshopper component pulls points to the closest of a list of SubD objects. It returns the
 * closest points, the distances, the index of the SubD chosen for each point and the normal there.
 * SolveInstance gathers both lists and delegates the search to AA_Points.PullPointsToSubDs. It
 * then copies the four out lists to the outputs, or shows the warning text the helper returns when
 * it reports failure.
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
    public class PullPointsToSubDs : GH_Component
    {
        public PullPointsToSubDs()
          : base("Pull Points To SubDs", "Pts To SubD",
              "Pull points to the closest subds in a list",
              Universal.Plugin(), Universal.SubC_U2_Vector())
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Points to be pulled", GH_ParamAccess.list);
            // Both inputs are required list inputs with no defaults.
            pManager.AddSubDParameter("SubD", "Sd", "SubD", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Closest points on the geometry", GH_ParamAccess.list);
            pManager.AddNumberParameter("Distances", "D", "Distances to he closest points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "i", "Indices of the closest geometry for each point", GH_ParamAccess.list);
            pManager.AddVectorParameter("Normals", "N", "Normals at the closest geometry for each point", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> points = new List<Point3d>();
            DA.GetDataList(0, points);

            List<SubD> subds = new List<SubD>();
            DA.GetDataList(1, subds);

            // The helper supplies the warning string used on failure, so the message is its own
            // text rather than a fixed one.
            bool success = AA_Points.PullPointsToSubDs(
                points,
                subds,
                out string warning,
                out List<Point3d> pointsUV,
                out List<double> distances,
                out List<int> indices,
                out List<Vector3d> normals);

            // On failure nothing is written to any of the four outputs.
            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, warning);
                return;
            }

            // Lists are written in registration order: points, distances, indices, normals. Their
            // lengths are not compared here.
            DA.SetDataList(0, pointsUV);
            DA.SetDataList(1, distances);
            DA.SetDataList(2, indices);
            DA.SetDataList(3, normals);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4b_2_PullPointsTo_SubD;
        public override Guid ComponentGuid => new Guid("DD11B244-C77C-47B9-B71D-C2BA8424ECDA");
    }
}
