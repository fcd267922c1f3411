/*
 * A Grasshopper component pulls points to the closest of a list of meshes. It returns the closest
 * points, the distances, the index of the mesh chosen for each point and the normal there.
 * SolveInstance collects the inputs and lets AA_Points.PullPointsToMeshes do the search. It then
 * copies the four out lists to the outputs, or shows the warning text the helper returns when it
 * fails.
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
    public class PullPointsToMeshes : GH_Component
    {
        public PullPointsToMeshes()
          : base("Pull Points To Meshes", "Pts To Mesh",
              "Pull points to the closest meshes in a list",
              Universal.Plugin(), Universal.SubC_U2_Vector())
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Points to be pulled", GH_ParamAccess.list);
            // Both lists are required inputs with no defaults.
            pManager.AddMeshParameter("Meshes", "M", "Meshes", GH_ParamAccess.list);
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

            List<Mesh> meshes = new List<Mesh>();
            DA.GetDataList(1, meshes);

            // The failure message comes from the helper, so the text shown depends on what the
            // helper reports.
            bool success = AA_Points.PullPointsToMeshes(
                points,
                meshes,
                out string warning,
                out List<Point3d> pointsUV,
                out List<double> distances,
                out List<int> indices,
                out List<Vector3d> normals);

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

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4b_2_PullPointsTo_Meshes;
        public override Guid ComponentGuid => new Guid("DCF466DB-CF42-4C5F-9009-D5BC9C2246F7");
    }
}
