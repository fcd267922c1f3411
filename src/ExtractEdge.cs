/*
 * Reads one edge of the form diagram out of a GS3D object and spreads its data over ten outputs.
 * SolveInstance scans for the edge whose Index equals the integer input. It copies that edge's
 * line, node indices, type and force labels, force intensity, angle and neighbours into locals and
 * writes them out. When no edge matches, the preset placeholder values are written instead. The
 * GS3D object is only read here, never changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
	public class ExtractEdge : GH_Component
	{
        GS3D threeDGS;

        public ExtractEdge() : base("Extract Edge", "E. Edge", "This component will extract all the underlying data of a single Edge", Universal.Plugin(), Universal.SubC_PostProcessor())
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
            // The value is matched against each Edge's Index property rather than used as a list
            // position; it defaults to 0.
            pManager.AddIntegerParameter("Edge Index", "i", "Edge Index", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Line", "line", "Edge as line", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Edge index", "Index", "Index of a edge in 3DGS data", GH_ParamAccess.item);
            pManager.AddTextParameter("Edge Type", "Type", "Edge type: internal or external", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Starting Node index", "node S", "Index of a starting node in 3DGS data", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Ending Node index", "node E", "Index of a ending node in 3DGS data", GH_ParamAccess.item);
            pManager.AddTextParameter("Force Type", "Force", "Force type: compression or tension", GH_ParamAccess.item);
            pManager.AddNumberParameter("Force Intensity", "F[N]", "Force intensity in the edge", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle deviation", "Angle[°]", "Angle deviation - angle between line's direction and face's normal", GH_ParamAccess.item);
            pManager.AddLineParameter("Neighboring Edges", "N-ln", "Neighboring Edges that are connected to the particular edge", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Neighboring Edges (i)", "N-ln(i)", "Indices of Neighboring Edges in 3DGS data", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int ind = 0;
            DA.GetData(1, ref ind);

            // A missing 3DGS input stops the solve with a blank-level message before any output is
            // set.
            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' input has no data");
                return;
            }

            // Linear scan for the edge whose Index equals ind. A match stops the loop with e set
            // to it, and each non-matching pass sets e to null. With a non-empty list and no
            // match, e therefore ends null: ind 7 over edges indexed 0 to 5 gives null.
            List<Edge> L_edges = threeDGS.FormDiagram.Edges;
            Edge e = new Edge();
            foreach (var edge in L_edges)
            {
                if (edge.Index == ind)
                {
                    e = edge;
                    break;
                }
                else e = null;
            }

            // Placeholders that reach the outputs unchanged when e is null: an unset line, index
            // -1 for the edge and both nodes, 'unset' texts, NaN numbers and empty neighbour
            // lists.
            Line L = Line.Unset;
            int i = -1;
            string typ = "unset";
            int iS = -1;
            int iE = -1;
            string frT = "unset";
            double fI = double.NaN;
            double adeg = double.NaN;
            List<Line> L_L = new List<Line>();
            List<int> L_i = new List<int>();

            if (e != null)
            {
                L = e.Line;
                i = e.Index;
                // Type and force labels stay 'unset' when the enum holds a value other than the
                // two tested ones.
                if (e.Type == Enumerations.EdgeType.Outer) typ = "external";
                else if (e.Type == Enumerations.EdgeType.Inner) typ = "internal";
                iS = e.StartNode.Index;
                iE = e.EndNode.Index;
                if (e.ForceType == Enumerations.ForceType.Compression) frT = "compression";
                else if (e.ForceType == Enumerations.ForceType.Tension) frT = "tension";
                fI = e.ForceIntensity;
                adeg = e.AngleDeg;
                // Each connected edge adds its Index and the line of the edge at that position in
                // the form diagram's list, so both neighbour outputs share length and order.
                for (int j = 0; j < e.Connectivity_Edges.Count; j++)
                {
                    int jj = e.Connectivity_Edges[j].Index;
                    L_i.Add(jj);
                    L_L.Add(L_edges[jj].Line);
                }
            }
            
            // Every output is written on each solve that passes the null check, whether or not the
            // edge was found.
            DA.SetData(0, L);
            DA.SetData(1, i);
            DA.SetData(2, typ);
            DA.SetData(3, iS);
            DA.SetData(4, iE);
            DA.SetData(5, frT);
            DA.SetData(6, fI);
            DA.SetData(7, adeg);
            DA.SetDataList(8, L_L);
            DA.SetDataList(9, L_i);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._3_1_ExtractEdge;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("f0f7e838-379e-4e2f-aac6-c4f1fb3229af"); }
        }
    }
}
