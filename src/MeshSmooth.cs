using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GraphicStatics3D.Properties;

#pragma warning disable CS0618 // Type or member is obsolete



namespace GraphicStatics3D
{
    /// <summary>
    /// Grasshopper component that smooths one mesh through AA_Meshes.MeshSmooth. It sets the output
    /// only when both the input and the result pass the mesh checks; otherwise it only raises a
    /// warning.
    /// </summary>
    public class MeshSmooth : GH_Component
    {
        public MeshSmooth()
          : base("Mesh Smooth", "mSmooth", "Smooth meshes", Universal.Plugin(), Universal.SubC_U5_Mesh())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Iterations", "I", "Iterations to smooth mesh", GH_ParamAccess.item, 50);
            pManager.AddNumberParameter("Strength", "S", "Strength (0 To 1)", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("OnMesh", "O", "Keep vertices on the old mesh", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("N-Vertices", "N", "Keep the position of naked vertices", GH_ParamAccess.item, true);

            // Every input is optional so the component still solves with the registered defaults.
            // A missing mesh then reaches the validity check below and gives a warning instead of
            // stopping the solve.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh inMesh_7e5ee12a = null;
            // GetData leaves the local unchanged when nothing is connected, so null here means no
            // mesh was supplied.
            DA.GetData(0, ref inMesh_7e5ee12a);

            int inIt_5c192fbb = 50;
            DA.GetData(1, ref inIt_5c192fbb);

            double inStrength_47297a9b = 0;
            DA.GetData(2, ref inStrength_47297a9b);

            bool inOnm_286ccf8e = true;
            DA.GetData(3, ref inOnm_286ccf8e);

            bool inNav_e85298ab = true;
            DA.GetData(4, ref inNav_e85298ab);
                        // Smoothing needs a non-null, valid mesh with at least one face and one
                        // vertex.
                        if (!(inMesh_7e5ee12a != null && inMesh_7e5ee12a.IsValid && inMesh_7e5ee12a.Faces.Count >= 1 && inMesh_7e5ee12a.Vertices.Count >= 1))  { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Mesh");  }
            else if (double.IsNaN(inStrength_47297a9b)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Strength"); }
            else if (double.IsNaN(inIt_5c192fbb)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Iterations"); }
            else
            {
                // The call reports success through its return value and the smoothed mesh through
                // the out argument. Both are checked before anything is output.
                var outTrueFalse_56fc61f = AA_Meshes.MeshSmooth(inMesh_7e5ee12a, inIt_5c192fbb, inStrength_47297a9b, inOnm_286ccf8e, inNav_e85298ab, out var outSm_56fc61f);
                // A reported success is still rejected if the returned mesh is null, invalid or
                // has no faces or vertices, so downstream components never receive an empty mesh.
                if ((!(outTrueFalse_56fc61f && outSm_56fc61f != null && outSm_56fc61f.IsValid && outSm_56fc61f.Faces.Count >= 1 && outSm_56fc61f.Vertices.Count >= 1))) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to smooth mesh"); }
                else
                {
                    DA.SetData(0, outSm_56fc61f);
                }
            }
        }

        protected override Bitmap Icon => Resources._4e_1_MeshSmooth;

        public override Guid ComponentGuid => new("E98F5B09-238A-4222-A408-0C300F5E5E18");
    }

#pragma warning restore CS0618
}
