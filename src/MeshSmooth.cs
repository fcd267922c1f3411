/*
 * Grasshopper component that smooths a mesh by handing the mesh, iteration count, strength and two
 * flags to AA_Meshes.MeshSmooth and outputting the mesh it returns. SolveInstance reads the five
 * inputs by index, checks them in order (mesh first, then strength), and calls the smoothing
 * routine only when all checks pass. The result is tested with the same validity rule as the input
 * mesh; if any check fails, a warning is raised and nothing is written to the output.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GraphicStatics3D.Properties;

#pragma warning disable CS0618 // Type or member is obsolete



namespace GraphicStatics3D
{
    public class MeshSmooth : GH_Component
    {
        public MeshSmooth()
          : base("Mesh Smooth", "mSmooth", "Smooth meshes", Universal.Plugin(), Universal.SubC_U5_Mesh())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // SolveInstance reads inputs by index (mesh 0 through naked-vertex flag 4), so
            // reordering these registrations changes which value each GetData call receives.
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Iterations", "I", "Iterations to smooth mesh", GH_ParamAccess.item, 50);
            pManager.AddNumberParameter("Strength", "S", "Strength (0 To 1)", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("OnMesh", "O", "Keep vertices on the old mesh", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("N-Vertices", "N", "Keep the position of naked vertices", GH_ParamAccess.item, true);

            // With all five inputs optional, the component still solves when nothing is connected;
            // an unconnected mesh leaves the local null and lands in the first warning branch.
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
            Mesh mesh = null;
            // When GetData yields nothing, each local keeps the initial value set just before its
            // call.
            DA.GetData(0, ref mesh);

            int iterations = 50;
            DA.GetData(1, ref iterations);

            double strength = 0;
            DA.GetData(2, ref strength);

            bool onMesh = true;
            DA.GetData(3, ref onMesh);

            bool keepNakedVertices = true;
            DA.GetData(4, ref keepNakedVertices);
                        // A mesh must be non-null, valid and have at least one face and one
                        // vertex; a mesh with vertices but no faces is rejected here.
                        if (!(mesh != null && mesh.IsValid && mesh.Faces.Count >= 1 && mesh.Vertices.Count >= 1))  { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Mesh");  }
            else if (double.IsNaN(strength)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Strength"); }
            else if (double.IsNaN(iterations)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Iterations"); }
            else
            {
                var success = AA_Meshes.MeshSmooth(mesh, iterations, strength, onMesh, keepNakedVertices, out var newMesh);
                // Both the success flag and the returned mesh are checked, so a routine that
                // reports success but returns an empty or invalid mesh still produces a warning
                // instead of output.
                if ((!(success && newMesh != null && newMesh.IsValid && newMesh.Faces.Count >= 1 && newMesh.Vertices.Count >= 1))) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to smooth mesh"); }
                else
                {
                    DA.SetData(0, newMesh);
                }
            }
        }

        protected override Bitmap Icon => Resources._4e_1_MeshSmooth;

        public override Guid ComponentGuid => new("E98F5B09-238A-4222-A408-0C300F5E5E18");
    }

#pragma warning restore CS0618
}
