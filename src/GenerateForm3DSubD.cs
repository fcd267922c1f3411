/*
 * Builds a single SubD from an updated GS3D by generating mesh pieces at the nodes and along the
 * edges, then welding them into one mesh. SolveInstance creates a Form3D_SubD with node and edge
 * radius bounds and returns early if it is invalid. It runs the node step, then the edge step with
 * fixed corner, alph, inset and surface-offset constants. Every non-null valid mesh from both
 * trees is appended into one mesh, which is merged, compacted and re-oriented before
 * SubD.CreateFromMesh. The separate node and edge trees are output alongside the SubD.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Linq;
using GHLists = Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo>;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

namespace GraphicStatics3D
{
    public class GenerateForm3DSubD : GH_Component
    {
        public GenerateForm3DSubD()
          : base("Generate Form3D: SubD", "F3D SubD",
              "Generate 3D form as SubD",
              Universal.Plugin(), Universal.SubC_PostProcessor())
        { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS updated", GH_ParamAccess.item);
            pManager.AddNumberParameter("Node Min", "N0", "The smallest Node radius", GH_ParamAccess.item, 0.8);
            pManager.AddNumberParameter("Node Max", "N1", "The largest Node radius", GH_ParamAccess.item, 2.4);
            pManager.AddNumberParameter("Edge Min", "E0", "The smallest Edge radius", GH_ParamAccess.item, 0.25);
            pManager.AddNumberParameter("Edge Max", "E1", "The largest Edge radius", GH_ParamAccess.item, 0.75);
            pManager.AddNumberParameter("Push Node", "PN", "Push vertices near nodes", GH_ParamAccess.item, 0.5);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD Form", "Form", "SubD form", GH_ParamAccess.item);
            pManager.AddMeshParameter("SubD Nodes", "N3D", "Generated Nodes as list of meshes", GH_ParamAccess.tree);
            pManager.AddMeshParameter("SubD Edges", "E3D", "Generated Edges as list of meshes", GH_ParamAccess.tree);
            pManager.AddPointParameter("Positions", "Npt", "Node positions", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // inputs
            var gs3d = new GS3D();
            DA.GetData(0, ref gs3d);

            double n0 = 0.8, n1 = 2.4;
            double e0 = 0.25, e1 = 0.75;
            DA.GetData(1, ref n0); DA.GetData(2, ref n1);
            DA.GetData(3, ref e0); DA.GetData(4, ref e1);

            // The local 0.25 applies only if GetData does not assign. When the input is left
            // unconnected, the registered default 0.5 is read instead.
            double pushScaleFactor = 0.25;
            DA.GetData(5, ref pushScaleFactor);

            // const
            double cornerSelection = 0.75;
            double alph = Math.PI / 2;
            double inset = 1.5;

            // process
            double tol = GlobalParameters.GetTestDistanceTolerance();
            Interval ballRadiusNodeBounds = new Interval(n0, n1);
            Interval ballRadiusEdgeBounds = new Interval(e0, e1);

            Message = string.Empty;
            var form = new Form3D_SubD(gs3d, ballRadiusNodeBounds, ballRadiusEdgeBounds, 2, tol);

            // On an invalid form nothing is output, including the SubD.
            if (!form.IsValid) { Message = "Invalid computation"; return; }

            // generate Forms for nodes near Edges
            double srfOffset = 0.45;
            bool vaildsrf; Grasshopper.DataTree<Mesh> formNodes; Grasshopper.DataTree<Point3d> pos;
            // The node step takes the tolerance, the push factor and the surface offset. The edge
            // step below also takes the tolerance first, but with a different set of constants.
            vaildsrf = form.GenerateFormAtNodes(tol, pushScaleFactor, srfOffset, out formNodes, out pos);

            // generate Forms for Edges
            bool vaildedge; Grasshopper.DataTree<Mesh> formEdges;
            vaildedge = form.GenerateFormAtEdges(tol, cornerSelection, alph, inset, srfOffset, out formEdges);

            // output
            if (!vaildsrf || !vaildedge) Message = "Incomplete";

            // All node and edge meshes are appended into this one mesh, so the SubD is built from
            // a single control mesh.
            Mesh test = new Mesh();
            foreach (var branch in formNodes.Branches)
            {
                foreach (var brep in branch)
                {
                    // The loop variable holds a Mesh. Null or invalid pieces are skipped so they
                    // do not end up in the combined mesh.
                    if (brep != null && brep.IsValid)
                        test.Append(brep);
                }
            }

            foreach (var branch in formEdges.Branches)
            {
                foreach (var brep in branch)
                {
                    if (brep != null && brep.IsValid)
                        test.Append(brep);
                }
            }

            test.Normals.ComputeNormals();
            // Appended pieces keep separate copies of the vertices along their shared boundaries.
            // Merging coincident vertices, while ignoring normals and other attributes, joins them
            // into one connected mesh.
            test.Vertices.CombineIdentical(true, true);
            // Compact drops vertices and faces left unused after the merge. Normals are then
            // recomputed because the vertex set has changed.
            test.Compact();
            test.Normals.ComputeNormals();
            // Makes face orientation consistent across pieces that came from separate meshes.
            test.UnifyNormals();

            // Still computed when a step reported Incomplete, using whichever pieces were valid.
            SubD subDSrf = SubD.CreateFromMesh(test);

            DA.SetData(0, subDSrf);
            DA.SetDataTree(1, formNodes);
            DA.SetDataTree(2, formEdges);
            DA.SetDataTree(3, pos);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._3_4_GenerateForm3DSubD;

        public override Guid ComponentGuid => new Guid("8D6D7B79-FD9E-4834-9D64-AA88AE637E6E");
    }
}
