/*
 * Reads a chosen set of form-diagram edges out of a GS3D object into six parallel output lists.
 * SolveInstance clamps the method input to 0..3 and gathers edges into ALL_edges: all of them,
 * only Outer ones, only Inner ones, or those named by the index list. Each gathered entry then
 * becomes one element of every output list. In method 3 an index with no matching edge contributes
 * a null entry, so the outputs stay aligned with the requested indices. The GS3D object is only
 * read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
	public class ExtractEdges : GH_Component
	{
        GS3D threeDGS;

        public ExtractEdges() : base("Extract Edges", "E.Edges", "This component will extract all the underlying data of multiple Edges", Universal.Plugin(), Universal.SubC_PostProcessor())
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Extract method", "M", "Extract method: [0] all edges, [1] external nodes, [2] internal edges, [3] by indices", GH_ParamAccess.item, 0);
            // With its default of 0, method 3 without connected indices looks up edge 0 only.
            pManager.AddIntegerParameter("Edge indices", "i", "Edge indices: has affect only when 'Extract method (M)' is set to 3", GH_ParamAccess.list, 0);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "line", "Edges as lines", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices of Edges", "Index", "Indices of Edges in 3DGS data", GH_ParamAccess.list);
            pManager.AddTextParameter("Edge Type", "Type", "Edge type: internal or external", GH_ParamAccess.list);
            pManager.AddTextParameter("Force Type", "Force", "Force type: compression or tension", GH_ParamAccess.list);
            pManager.AddNumberParameter("Force Intensity", "F[N]", "Force intensity in the edge", GH_ParamAccess.list);
            pManager.AddNumberParameter("Angle deviation", "Angle[°]", "Angle deviation - angle between line's direction and face's normal", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int m = 0;
            DA.GetData(1, ref m);
            List<int> L_edgesInd = new List<int>();
            DA.GetDataList(2, L_edgesInd);

            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }
            // Negative methods become their absolute value and anything above 3 becomes 3, so -2
            // gives 2 and 7 gives 3, and the branches below cover every value.
            if (m < 0) m = Math.Abs(m);
            if (m > 3) m = 3;

            List<Edge> L_edges = threeDGS.FormDiagram.Edges;
            List<Line> L = new List<Line>();
            List<int> i = new List<int>();
            List<string> typ = new List<string>();
            List<string> frT = new List<string>();
            List<double> fI = new List<double>();
            List<double> adeg = new List<double>();
            List<Edge> ALL_edges = new List<Edge>();

            if (m == 0)
            {
                // Method 0 keeps the form diagram's own edge order.
                ALL_edges.AddRange(L_edges);
            }
            else if (m == 1)
            {
                foreach (var e in L_edges) if (e.Type == Enumerations.EdgeType.Outer) ALL_edges.Add(e);
            }
            else if (m == 2)
            {
                foreach (var e in L_edges) if (e.Type == Enumerations.EdgeType.Inner) ALL_edges.Add(e);
            }
            else if (m == 3)
            {
                // Each requested index is matched against Edge.Index by a linear scan, and the
                // input order is kept. A repeated index adds the same edge again, and an index
                // with no match adds null. For example, indices [4, 99, 4] over edges 0 to 10 give
                // [edge 4, null, edge 4].
                foreach (int ii in L_edgesInd)
                {
                    bool control = false;
                    foreach (var e in L_edges)
                    {
                        if (e.Index == ii)
                        {
                            ALL_edges.Add(e);
                            control = true;
                            break;
                        }
                    }
                    if (!control) ALL_edges.Add(null);
                }
            }

            foreach (var edge in ALL_edges)
            {
                // Null entries from method 3 produce an unset line, index -1, empty texts and NaN
                // numbers. These empty texts differ from the 'unset' texts written for an edge
                // whose enum matches neither label.
                if (edge == null)
                {
                    L.Add(Line.Unset);
                    i.Add(-1);
                    typ.Add("");
                    frT.Add("");
                    fI.Add(double.NaN);
                    adeg.Add(double.NaN);
                }
                else
                {
                    L.Add(edge.Line);
                    i.Add(edge.Index);
                    string typDum = "unset";
                    if (edge.Type == Enumerations.EdgeType.Outer) typDum = "external";
                    else if (edge.Type == Enumerations.EdgeType.Inner) typDum = "internal";
                    typ.Add(typDum);
                    string frTDum = "unset";
                    if (edge.ForceType == Enumerations.ForceType.Compression) frTDum = "compression";
                    else if (edge.ForceType == Enumerations.ForceType.Tension) frTDum = "tension";
                    frT.Add(frTDum);
                    fI.Add(edge.ForceIntensity);
                    adeg.Add(edge.AngleDeg);
                }
            }

            // All six lists hold one entry per gathered edge, in the same order, so entry k in
            // each list describes the same edge.
            DA.SetDataList(0, L);
            DA.SetDataList(1, i);
            DA.SetDataList(2, typ);
            DA.SetDataList(3, frT);
            DA.SetDataList(4, fI);
            DA.SetDataList(5, adeg);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._3_1_ExtractEdges;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("ab96e067-02da-4b2b-8b16-bac1353a72c0"); }
        }
    }
}
