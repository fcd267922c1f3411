/*
 * Grasshopper component that sends a list of points and a list of breps to
 * AA_Points.PullPointsToBreps and publishes the four lists it returns. The helper reports success
 * as a boolean together with an explanatory message. On failure the message becomes a warning and
 * no output is set. On success, closest points, distances, brep indices and normals go to outputs
 * 0 to 3 in that order. All geometric work happens in the helper.
 */
using System;
using System.Collections.Generic;
using GH = Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class PullPointsToBreps : GH.GH_Component
    {
        public PullPointsToBreps()
            : base("Pull Points To Breps", "Pts To Brep",
            "Pull points to the closest breps in a list"
                , Universal.Plugin(), Universal.SubC_U2_Vector())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.secondary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Points to be pulled", GH.GH_ParamAccess.list);
            // Neither input is marked optional; the points and breps are passed to the helper as
            // collected, with no checks in this component.
            pManager.AddBrepParameter("Breps", "Bp", "Breps", GH.GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pt", "Closest points on the geometry", GH.GH_ParamAccess.list);
            pManager.AddNumberParameter("Distances", "D", "Distances to he closest points", GH.GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "i", "Indices of the closest geometry for each point", GH.GH_ParamAccess.list);
            pManager.AddVectorParameter("Normals", "N", "Normals at the closest geometry for each point", GH.GH_ParamAccess.list);
        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {

            List<Point3d> pts = new List<Point3d>();
            DA.GetDataList(0, pts);
            List<Brep> breps = new List<Brep>();
            DA.GetDataList(1, breps);



            // The out lists come from the helper and are only read after generalProcess has been
            // checked.
            bool generalProcess = AA_Points.PullPointsToBreps(pts, breps, out string message, out List<Point3d> cPtsLst, out List<double> distLst, out List<int> indLst, out List<Vector3d> normalLst);

            
            // Returning here leaves all four outputs empty for this solve, with the helper's
            // message as the only feedback.
            if (!generalProcess)
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, message);
                return;
            }


            // The order of these calls must match the output registration, so each list lands on
            // the parameter whose description fits it.
            DA.SetDataList(0, cPtsLst);
            DA.SetDataList(1, distLst);
            DA.SetDataList(2, indLst);
            DA.SetDataList(3, normalLst);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4b_2_PullPointsTo_Breps;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("5EB289A9-C7C3-4B4E-907D-85C0C3617505"); }
        }
    }
}
