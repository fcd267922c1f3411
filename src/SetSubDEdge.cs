/*
 * Two Grasshopper components that take a SubD, a list of integer identifiers and a list of
 * booleans, and set the type of the identified SubD edges or vertices through AA_SubD.SetSubDEdge
 * and AA_SubD.SetSubDVertex. Both solves follow the same path. A missing or empty SubD is
 * rejected, and if either list is empty the SubD is passed through unchanged. Otherwise the
 * boolean list is resized to match the identifiers and the change is applied to a duplicate, so
 * the incoming SubD object is not edited.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    public class SetSubDEdges : GH_Component
    {
        public SetSubDEdges() : base("Set SubD Edges",
          "SD Edges", "Set the type of the SubD edges to either 'crease' or 'smooth'",
          Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);
            // Identifiers are forwarded as given; this component makes no range check on them.
            pManager.AddIntegerParameter("Identifiers", "Id", "Identifiers for subd edges (1 <= x <= subd.Vertices.Count)", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Crease", "C", "Add crease for selected vertex (true = crease, false = smooth)", GH_ParamAccess.list);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // INPUT
            Rhino.Geometry.SubD subd = new Rhino.Geometry.SubD();
            DA.GetData(0, ref subd);

            List<int> intu = new List<int>();
            DA.GetDataList(1, intu);

            List<bool> makeCrease = new List<bool>();
            DA.GetDataList(2, makeCrease);

            // ----------

            // NULLS
            if ((subd == null) || (!subd.IsValid) || (subd.Faces.Count < 1) || (subd.Vertices.Count < 1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SubD");
                return;
            }

            // An empty identifier list is not treated as an error: a remark is added and the input
            // SubD is output unchanged.
            if (intu == null || intu.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Invalid input - Identifiers");
                DA.SetData(0, subd);
                return;
            }

            // An empty flag list is handled the same way, passing the input SubD through with a
            // remark.
            if (makeCrease == null || makeCrease.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Invalid input - Add Creases");
                DA.SetData(0, subd);
                return;
            }

            // Identifiers are paired with flags by repeating the last flag: ids [4, 7, 9] with
            // flags [true] give flags [true, true, true].
            if (makeCrease.Count < intu.Count)
            {
                for (int i = makeCrease.Count; i < intu.Count; i++)
                {
                    makeCrease.Add(makeCrease[makeCrease.Count - 1]);
                }
            }

            // Extra flags are dropped from the end. Each RemoveAt(i) is followed by i -= 1, which
            // cancels the loop's i++, so i stays at intu.Count while the list shrinks: ids [4]
            // with flags [true, false, true] end as [true].
            if (makeCrease.Count > intu.Count)
            {
                for (int i = intu.Count; i < makeCrease.Count; i++)
                {
                    makeCrease.RemoveAt(i);
                    i -= 1;
                }
            }

            // ------------

            Rhino.Geometry.SubD subdModified = subd.Duplicate() as Rhino.Geometry.SubD;

            // subdModified is passed by ref, so the method may edit or replace it; msg explains a
            // failure and is added to the warning.
            bool success = AA_SubD.SetSubDEdge(ref subdModified, intu, makeCrease, out string msg);
            // On failure nothing is output, unlike the empty-list cases above, which pass the
            // input through.
            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid operation: " + msg);
                return;
            }

            // OUTPUT
            DA.SetData(0, subdModified);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_5_SetSubDEdge;

        public override Guid ComponentGuid => new Guid("7F3E77CD-6400-4A81-9F23-752DF0DC8781");
    }

    /// <summary>
    /// Same input handling as SetSubDEdges, applied to SubD vertices through AA_SubD.SetSubDVertex.
    /// </summary>
    public class SetSubDVertices : GH_Component
    {
        public SetSubDVertices() : base("Set SubD Vertices",
          "SD Vertices", "Set the type of the SubD edges to either 'corner' or 'smooth'",
          Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Identifiers", "Id", "Identifiers for subd vertices (1 <= x <= subd.Vertices.Count)", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Crease", "C", "Add crease for selected vertex (true = crease, false = smooth)", GH_ParamAccess.list);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // INPUT
            Rhino.Geometry.SubD subd = new Rhino.Geometry.SubD();
            DA.GetData(0, ref subd);

            List<int> intu = new List<int>();
            DA.GetDataList(1, intu);

            List<bool> makeCrease = new List<bool>();
            DA.GetDataList(2, makeCrease);

            // ----------

            // NULLS
            if ((subd == null) || (!subd.IsValid) || (subd.Faces.Count < 1) || (subd.Vertices.Count < 1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SubD");
                return;
            }

            if (intu == null || intu.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Invalid input - Identifiers");
                DA.SetData(0, subd);
                return;
            }

            if (makeCrease == null || makeCrease.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Invalid input - Add Creases");
                DA.SetData(0, subd);
                return;
            }

            // The same padding and truncation as in SetSubDEdges leaves exactly one flag per
            // identifier.
            if (makeCrease.Count < intu.Count)
            {
                for (int i = makeCrease.Count; i < intu.Count; i++)
                {
                    makeCrease.Add(makeCrease[makeCrease.Count - 1]);
                }
            }

            if (makeCrease.Count > intu.Count)
            {
                for (int i = intu.Count; i < makeCrease.Count; i++)
                {
                    makeCrease.RemoveAt(i);
                    i -= 1;
                }
            }

            // ------------

            Rhino.Geometry.SubD subdModified = subd.Duplicate() as Rhino.Geometry.SubD;

            bool success = AA_SubD.SetSubDVertex(ref subdModified, intu, makeCrease, out string msg);
            // On failure the warning carries msg and nothing is output.
            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid operation: " + msg);
                return;
            }

            // OUTPUT
            DA.SetData(0, subdModified);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_5_SetSubDVertex;

        public override Guid ComponentGuid => new Guid("193BB620-17F0-48BF-80C4-2EEA58BE2FBC");
    }
}
