/*
 * Grasshopper component that offsets a mesh by a distance through AA_Meshes.OffsetMesh, with a
 * flag for a solid result and an iteration count described as matching face normals. SolveInstance
 * gathers the four inputs, rejects a missing or degenerate mesh and a non-finite offset, and only
 * then calls the offset routine. The returned mesh goes to the output only if the call succeeded
 * and the mesh passes the same non-empty, valid test used for the input; otherwise a warning is
 * shown.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GraphicStatics3D.Properties;

#pragma warning disable CS0618 // Type or member is obsolete



namespace GraphicStatics3D
{
    public class OffsetMesh : GH_Component
    {
        public OffsetMesh()
          : base("Offset Mesh", "Offset Mesh", "Offset Mesh", Universal.Plugin(), Universal.SubC_U5_Mesh())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Registration order sets the indices (0 mesh, 1 offset, 2 solid, 3 iterations) that
            // SolveInstance reads by position.
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "O", "Offset value", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("Solid", "S", "Solid", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Iterations", "I", "Iterations to match the face normals", GH_ParamAccess.item, 50);

            // Every input is optional, so an unconnected mesh reaches SolveInstance as null and is
            // caught by the first check.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            DA.GetData(0, ref mesh);

            double distance = 0;
            DA.GetData(1, ref distance);

            bool solid = true;
            DA.GetData(2, ref solid);

            int iterations = 50;
            DA.GetData(3, ref iterations);
                        // The checks run in sequence and stop at the first failure, so an invalid
                        // mesh is reported even if the offset is also bad.
                        if (!(mesh != null && mesh.IsValid && mesh.Faces.Count >= 1 && mesh.Vertices.Count >= 1)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Mesh"); }
            else if (double.IsNaN(distance) || double.IsInfinity(distance) || double.IsNegativeInfinity(distance)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Offset"); }
            else if (double.IsNaN(iterations) || double.IsInfinity(iterations) || double.IsNegativeInfinity(iterations)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Iterations"); }
            else
            {
                // The routine returns a success flag and delivers the mesh through its out
                // parameter; both are inspected on the next line.
                var success = AA_Meshes.OffsetMesh(mesh, distance, solid, iterations, out var newMesh);
                if ((!(success && newMesh != null && newMesh.IsValid && newMesh.Faces.Count >= 1 && newMesh.Vertices.Count >= 1))) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform offset function"); }
                else
                {
                    DA.SetData(0, newMesh);
                }
            }
        }

        protected override Bitmap Icon => Resources._4e_1_OffsetMesh;

        public override Guid ComponentGuid => new("8A25E80C-43A9-4180-8B98-AE3D67B40876");
    }

#pragma warning restore CS0618
}
