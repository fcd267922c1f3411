/*
 * Turns an updated GS3D into bended 3D geometry, all output as data trees: breps around the nodes,
 * breps along the edges, connection curves and node positions. SolveInstance builds a
 * Form3D_Bended from the GS3D using node and edge radius bounds, and stops with a message if the
 * form is invalid. It then generates node forms before edge forms, passing both the same
 * tolerance, the same offset and a fixed surface offset. A false flag from either step marks the
 * component Incomplete, but whatever was produced is still output.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using GHLists = Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo>;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

namespace GraphicStatics3D
{
    public class GenerateForm3DBended : GH_Component
    {
        public GenerateForm3DBended()
          : base("Generate Form3D: Bended", "F3D Bended",
              "Generate 3D form with curved surfaces near nodes",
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
            pManager.AddNumberParameter("Offset", "O", "Offset", GH_ParamAccess.item, 0.05);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep Nodes", "N3D", "Generated Nodes as list of breps", GH_ParamAccess.tree);
            pManager.AddBrepParameter("Brep Edges", "E3D", "Generated Edges as list of breps", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Connections", "Poly", "Connections as polylines", GH_ParamAccess.tree);
            pManager.AddPointParameter("Positions", "Npt", "Node positions", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // inputs
            var gs3d = new GS3D();
            DA.GetData(0, ref gs3d);

            // These local values match the registered defaults and only stay in effect if GetData
            // does not assign the input.
            double n0 = 0.8, n1 = 2.4;
            double e0 = 0.25, e1 = 0.75;
            double off = 0.05;
            DA.GetData(1, ref n0); DA.GetData(2, ref n1);
            DA.GetData(3, ref e0); DA.GetData(4, ref e1);
            DA.GetData(5, ref off);

            // process
            double tol = GlobalParameters.GetTestDistanceTolerance();
            // Each min/max pair of inputs becomes an Interval, in that order. The two Intervals
            // are the radius bounds for nodes and for edges.
            Interval ballRadiusNodeBounds = new Interval(n0, n1);
            Interval ballRadiusEdgeBounds = new Interval(e0, e1);

            // Cleared on every solve so that an earlier Invalid or Incomplete message does not
            // remain on the component.
            Message = string.Empty;
            var form = new Form3D_Bended(gs3d, ballRadiusNodeBounds, ballRadiusEdgeBounds, 2, tol);

            // Returning here leaves all four outputs empty for this solve.
            if (!form.IsValid) { Message = "Invalid computation"; return; }

            // generate Forms for nodes near Edges
            Grasshopper.DataTree<Brep> formNodes;

            // A fixed value shared by the node step and the edge step; it is not exposed as an
            // input.
            double srfOffset = 0.45;
            bool vaildsrf; Grasshopper.DataTree<Point3d> pos;
            // The node step takes its arguments as tolerance, offset, surface offset, while
            // GenerateFormAtEdges takes offset, surface offset, tolerance. Keep each method's own
            // order when editing.
            formNodes = form.GenerateFormAtNodes(tol, off, srfOffset, out vaildsrf, out pos);

            // generate Forms for Edges
            Grasshopper.DataTree<Brep> formEdges;
            Grasshopper.DataTree<Curve> connections;
            bool vaildedge;
            vaildedge = form.GenerateFormAtEdges(off, srfOffset, tol, out formEdges, out connections);

            // output
            if (!vaildsrf || !vaildedge) Message = "Incomplete";
            DA.SetDataTree(0, formNodes);
            DA.SetDataTree(1, formEdges);
            DA.SetDataTree(2, connections);
            DA.SetDataTree(3, pos);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._3_4_GenerateForm3DBended;

        public override Guid ComponentGuid => new Guid("1E5D6B45-E3C0-471E-91FD-3858F6ADE29A");
    }
}
