/*
 * Grasshopper component that repairs a mesh with AA_Meshes.FixInvalidMesh. Four boolean inputs
 * switch vertex combining, compacting, normal recomputation and normal unification on or off.
 * SolveInstance rejects a missing or empty mesh with a warning. Otherwise it runs the repair in
 * place and checks the outcome; the mesh is output whether or not that check passes.
 */
using Grasshopper.Kernel;
using System;

namespace GraphicStatics3D
{
    public class FixInvalidMeshes : GH_Component
    {
        public FixInvalidMeshes() : base("Fix Invalid Meshes",
          "Fix Mesh", "Fix invalid meshes",
          Universal.Plugin(), Universal.SubC_U5_Mesh())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Invalid Mesh that has to be repared", GH_ParamAccess.item);

            pManager.AddBooleanParameter("Combine", "V", "Combine identical vertices", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Compact", "C", "Compact data", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Normals", "N", "Recompute normals", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Unify", "U", "Unify normals", GH_ParamAccess.item, true);

            // Every input is optional, so a missing mesh is handled by the null check in
            // SolveInstance.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // INPUT
            Rhino.Geometry.Mesh mesh = null;
            DA.GetData(0, ref mesh);

            bool combine = true;
            bool compact = true;
            bool normals = true;
            bool unify = true;

            // Each flag keeps its true default unless an input supplies a value.
            DA.GetData(1, ref combine);
            DA.GetData(2, ref compact);
            DA.GetData(3, ref normals);
            DA.GetData(4, ref unify);

            // ----------

            // NULL
            if ((mesh == null) || (mesh.Faces.Count < 1) || (mesh.Vertices.Count < 1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Mesh is null");
                return;
            }


            // ------

            // FIX MESH
            bool success = AA_Meshes.FixInvalidMesh(ref mesh, combine, compact, normals, unify);

            // The repair counts as done only when the call succeeded and the result is non-null,
            // valid and has at least one face and one vertex; otherwise only a remark is added,
            // and the mesh is still output below.
            if (!(success == true && mesh != null && mesh.IsValid == true && mesh.Faces.Count >= 1 && mesh.Vertices.Count >= 1)) 
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Unable to fix invalid mesh");                 
            }

            // OUTPUT
            DA.SetData(0, mesh);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4e_1_FixInvalidMesh;

        public override Guid ComponentGuid => new Guid("F065AB49-99E1-4B6D-B372-158CC432F8DE");
    }
}
