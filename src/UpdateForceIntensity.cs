/*
 * Rescales every form-diagram edge force so that the chosen one equals a given value, then builds
 * arrow meshes that preview the forces. Each edge force is a common factor times the area of the
 * force-diagram face at the edge's index. That factor is the requested force divided by the
 * selected face's area. The input GS3D object is changed in place: face areas may be recomputed,
 * edge forces and force types are overwritten, and node force ranges and ForcesDomain are reset.
 * The same object is then sent out. Arrow size and colour follow each force's place between the
 * smallest and largest force.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Collections;


namespace GraphicStatics3D
{
	public class UpdateForceIntensity : GH_Component
	{
        GS3D threeDGS;

        public UpdateForceIntensity() : base("Update Force Intensity", "Update Forces", "This component will update the intensities of all forces proportional to a single known value", Universal.Plugin(), Universal.SubC_Processor())
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data from solver", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Force Index", "i", "Force Index", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Force intensity[N]", "F[N]", "Force[N] intensity for selected index", GH_ParamAccess.item, 100);

            Interval preview_domain = new Interval(0.25, 1);
            // Target range of arrow sizes. The solver takes the magnitudes of its two ends and
            // orders them before use.
            pManager.AddIntervalParameter("Preview domain", "pd", "Domain for mesh preview", GH_ParamAccess.item, preview_domain);

            pManager.AddIntegerParameter("Colour Type", "ClT", "Colour Type: 0 - no colours, 1 - use basic colours, 2 - use colour range", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
            pManager.AddMeshParameter("Selected mesh", "selected", "Selected mesh", GH_ParamAccess.item);
            pManager.AddMeshParameter("Preview meshes", "meshes", "Preview of Form Diagram as meshes", GH_ParamAccess.list);
            pManager.AddLineParameter("Preview lines", "lines", "Preview of Form Diagram as lines", GH_ParamAccess.list);
            pManager.AddNumberParameter("Forces[N] in elements", "F[N]", "Forces[N] in elements; [-] compression, [+] tension", GH_ParamAccess.list);
            pManager.AddColourParameter("Colours", "Cl", "Used set of colours for each element", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int i = 0;
            DA.GetData(1, ref i);
            double f = 100;
            DA.GetData(2, ref f);

            Interval preview_domain = new Interval(0.25, 1);
            DA.GetData(3, ref preview_domain);

            int CT = 1;
            DA.GetData(4, ref CT);

            Message = "";
            // A null or invalid 3DGS input only sets the message text, and no output is written on
            // that solve.
            if(threeDGS == null || !threeDGS.IsValid)
            {
                Message = "Invalid 3DGS data";
            }
            else
            {
                // The force index is made non-negative and capped at the last edge position: -3
                // gives 3, and with 10 edges, 25 gives 9.
                if (i < 0) i = Math.Abs(i);
                if (i >= (threeDGS.FormDiagram.Edges.Count)) i = threeDGS.FormDiagram.Edges.Count - 1;
                // The given force is treated as a magnitude and capped at 1e12.
                if (f < 0) f = Math.Abs(f);
                if (f > 1000000000000) f = 1000000000000;

                // The preview domain is rebuilt from the magnitudes of its ends, sorted ascending.
                // Both zero falls back to 0.25..1. One zero gives a zero-length domain at the
                // other value, so (0, -0.5) becomes 0.5..0.5. Otherwise the sorted pair is used,
                // so (1, -0.25) becomes 0.25..1. After the sort the smaller value cannot be
                // non-zero while the larger is zero, so these three branches cover every case.
                List<double> dummy = new List<double>();
                dummy.Add(Math.Abs(preview_domain.Min));
                dummy.Add(Math.Abs(preview_domain.Max));
                dummy.Sort();
                if (dummy[0] == 0 && dummy[1] == 0) preview_domain = new Interval(0.25, 1);
                else if (dummy[0] == 0 && dummy[1] != 0) preview_domain = new Interval(dummy[1], dummy[1]);
                else if (dummy[0] != 0 && dummy[1] != 0) preview_domain = new Interval(dummy[0], dummy[1]);


                // Colour type is made non-negative and capped at 2, so -1 gives 1 and 5 gives 2.
                // Type 0 sets no vertex colours and adds nothing to the colour list.
                if (CT < 0) CT = Math.Abs(CT);
                if (CT > 2) CT = 2;
                

                List<Edge> L_edges = threeDGS.FormDiagram.Edges;
                List<Face> L_faces = threeDGS.ForceDiagram.Faces;
                // A stored area that is zero, negative or NaN fails the greater-than-zero test and
                // is replaced by the area of the face's Brep. Faces with a positive stored area
                // keep it.
                foreach (var face in L_faces)
                {
                    if (!(face.Area == double.NaN) && face.Area > 0)
                    {

                    }
                    else face.Area = face.Brep.GetArea();
                }
                // The selected face sets the scale factor C = f / area, and every edge takes C
                // times the area of the face at the position given by its Index. For example, f =
                // 100 with a selected area of 2 gives C = 50, so an edge whose face has area 3
                // gets 150.
                double C = f / L_faces[i].Area;
                foreach (var edge in L_edges) edge.ForceIntensity = C * L_faces[edge.Index].Area;

                Mesh L_meshSelected = new Mesh();
                List<Mesh> L_meshes = new List<Mesh>();
                List<Line> L_lines = new List<Line>();
                List<double> L_forces = new List<double>();
                List<double> dummy_F = new List<double>();
                List<Color> L_colours = new List<Color>();
                // L_forces is an output in edge order. dummy_F is a separate copy that gets
                // sorted, which leaves L_forces unsorted.
                foreach (var e in L_edges)
                {
                    L_forces.Add(e.ForceIntensity);
                    dummy_F.Add(e.ForceIntensity);
                }

                // Sorted only to read the smallest and largest force for the remap source domain.
                // When every force is equal, each is the largest: the domain ends at it, so each
                // arrow takes the largest preview size and the strongest colour.
                dummy_F.Sort();
                Interval F_domain = new Interval(dummy_F[0], dummy_F[dummy_F.Count - 1]);
                // A zero-length domain is widened by one unit below its value so the source range
                // has length; forces all equal to 50 give 49..50.
                if (F_domain.Length == 0) F_domain = new Interval(F_domain.Max - 1, F_domain.Max);
                foreach (var edge in L_edges)
                {
                    double F = edge.ForceIntensity;
                    // Each edge's force is mapped from the force domain into the preview domain to
                    // give that edge's arrow size.
                    double F_remapped = AA_Numbers.RemapNumber(F, F_domain, preview_domain);
                    Mesh m = new Mesh();
                    // Inner edges get internal arrows and all other edge types get external ones.
                    // Any force type other than tension uses the compression arrow.
                    if (edge.Type == Enumerations.EdgeType.Inner)
                    {
                        if (edge.ForceType == Enumerations.ForceType.Compression)
                            m = Useful.ForceArrowCompressionInternal(edge.Line, F_remapped);
                        else if (edge.ForceType == Enumerations.ForceType.Tension)
                            m = Useful.ForceArrowTensionInternal(edge.Line, F_remapped);
                        else m = Useful.ForceArrowCompressionInternal(edge.Line, F_remapped);
                    }
                    else
                    {
                        if (edge.ForceType == Enumerations.ForceType.Compression)
                            m = Useful.ForceArowCompressionExternal(edge.Line, F_remapped);
                        else if (edge.ForceType == Enumerations.ForceType.Tension)
                            m = Useful.ForceArrowTensionExternal(edge.Line, F_remapped);
                        else m = Useful.ForceArowCompressionExternal(edge.Line, F_remapped);
                    }
                    // Basic colours are RGB 255,50,50 for tension and 0,200,225 for any other
                    // force type. The colour is set on every vertex of the arrow and added once
                    // per edge to the colour list.
                    if (CT == 1)
                    {
                        Color colDefault = new Color();
                        colDefault = Color.FromArgb(255, 0, 200, 225);
                        Color colDefault_tension = new Color();
                        colDefault_tension = Color.FromArgb(255, 255, 50, 50);

                        if (edge.ForceType == Enumerations.ForceType.Tension)
                        {
                            for (int j = 0; j < m.Vertices.Count; j++) m.VertexColors.SetColor(j, colDefault_tension);
                            L_colours.Add(colDefault_tension);
                        }
                        else
                        {
                            for (int j = 0; j < m.Vertices.Count; j++) m.VertexColors.SetColor(j, colDefault);
                            L_colours.Add(colDefault);
                        }
                    }
                    else if (CT == 2)
                    {
                        // Each channel is remapped from the force domain into its own interval, so
                        // the colour moves between the interval ends as the force moves across the
                        // domain. Compression uses 220..0, 225..200 and 225..225; tension uses
                        // 255..255, 225..50 and 225..50. Convert.ToInt32 rounds each channel to
                        // the nearest integer.
                        Color col = new Color();
                        col = Color.FromArgb(255,
                            Convert.ToInt32(AA_Numbers.RemapNumber(F, F_domain, new Interval(220, 0))),
                            Convert.ToInt32(AA_Numbers.RemapNumber(F, F_domain, new Interval(225, 200))),
                            Convert.ToInt32(AA_Numbers.RemapNumber(F, F_domain, new Interval(225, 225))));
                        Color col_tension = new Color();
                        col_tension = Color.FromArgb(255,
                            Convert.ToInt32(AA_Numbers.RemapNumber(F, F_domain, new Interval(255, 255))),
                            Convert.ToInt32(AA_Numbers.RemapNumber(F, F_domain, new Interval(225, 50))),
                            Convert.ToInt32(AA_Numbers.RemapNumber(F, F_domain, new Interval(225, 50))));
                        
                        if (edge.ForceType == Enumerations.ForceType.Tension)
                        {
                            for (int j = 0; j < m.Vertices.Count; j++) m.VertexColors.SetColor(j, col_tension);
                            L_colours.Add(col_tension);
                        }
                        else
                        {
                            for (int j = 0; j < m.Vertices.Count; j++) m.VertexColors.SetColor(j, col);
                            L_colours.Add(col);
                        }
                    }
                    // Flips vertex normals, face normals and face orientation of the arrow, then
                    // removes unused parts and merges identical vertices. Normals are recomputed
                    // and unified before the validity check.
                    m.Flip(true, true, true);
                    m.Compact();
                    m.Vertices.CombineIdentical(true, true);
                    m.Normals.ComputeNormals();
                    m.UnifyNormals();
                    // Only valid arrows reach the mesh list, while every edge adds its line and,
                    // for colour types 1 and 2, its colour. The mesh list can therefore be shorter
                    // than the line and colour lists.
                    if(m != null && m.IsValid) L_meshes.Add(m);
                    L_lines.Add(edge.Line);
                }

                // The clamped index is used as a list position. The selected edge's arrow is 1.5
                // times the size its force maps to, chosen by edge type and force type.
                Edge selected_edge = L_edges[i];
                double F_selected = selected_edge.ForceIntensity;
                double F_remapped_selected = 1.5 * AA_Numbers.RemapNumber(F_selected, F_domain, preview_domain);
                Mesh mSel = new Mesh();
                if (selected_edge.Type == Enumerations.EdgeType.Inner)
                {
                    if (selected_edge.ForceType == Enumerations.ForceType.Compression)
                        mSel = Useful.ForceArrowCompressionInternal(selected_edge.Line, F_remapped_selected);
                    else if (selected_edge.ForceType == Enumerations.ForceType.Tension)
                        mSel = Useful.ForceArrowTensionInternal(selected_edge.Line, F_remapped_selected);
                    else mSel = Useful.ForceArrowCompressionInternal(selected_edge.Line, F_remapped_selected);
                }
                else
                {
                    if (selected_edge.ForceType == Enumerations.ForceType.Compression)
                        mSel = Useful.ForceArowCompressionExternal(selected_edge.Line, F_remapped_selected);
                    else if (selected_edge.ForceType == Enumerations.ForceType.Tension)
                        mSel = Useful.ForceArrowTensionExternal(selected_edge.Line, F_remapped_selected);
                    else mSel = Useful.ForceArrowCompressionInternal(selected_edge.Line, F_remapped_selected);
                }
                // L_meshSelected stays an empty mesh unless the arrow is valid. It then refers to
                // the same mesh as mSel, so the colour set below reaches the output too.
                if(mSel != null && mSel.IsValid) L_meshSelected = mSel;

                Color colSelected = new Color();
                colSelected = Color.FromArgb(255, 255, 255, 125);
                // Every vertex of the selected arrow gets RGB 255,255,125, whatever the colour
                // type.
                for (int j = 0; j < mSel.Vertices.Count; j++) mSel.VertexColors.SetColor(j, colSelected);

                // Sets every edge that is not in tension to compression after the preview is
                // built, so tension members keep their force type in the returned data.
                foreach (var edge in L_edges) if (edge.ForceType != Enumerations.ForceType.Tension) edge.ForceType = Enumerations.ForceType.Compression;

                List<double> L_checkMin = new List<double>();
                List<double> L_checkMax = new List<double>();
                // Each node's range runs from the smallest to the largest absolute force among its
                // connected edges, so a node touching forces 40 and -120 gets 40..120. Each node
                // needs at least one connected edge, since Min and Max throw on an empty list.
                foreach (var node in threeDGS.FormDiagram.Nodes)
                {
                    List<double> dum = new List<double>();
                    for (int e = 0; e < node.Connectivity_Edges.Count; e++)
                    {
                        dum.Add(Math.Abs(node.Connectivity_Edges[e].ForceIntensity));
                    }
                    node.ForceIntensities = new Interval(dum.Min(), dum.Max());
                    L_checkMin.Add(dum.Min());
                    L_checkMax.Add(dum.Max());
                }

                // The overall domain runs from the smallest node minimum to the largest node
                // maximum, and it needs at least one node.
                Interval forceIntensities_In_3DGS = new Interval(L_checkMin.Min(), L_checkMax.Max());

                threeDGS.ForcesDomain = forceIntensities_In_3DGS;

                // The same GS3D object that came in is passed on, now carrying the updated forces,
                // force types and domains.
                DA.SetData(0, threeDGS);
                DA.SetData(1, L_meshSelected);
                DA.SetDataList(2, L_meshes);
                DA.SetDataList(3, L_lines);
                DA.SetDataList(4, L_forces);
                DA.SetDataList(5, L_colours);
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._2_2_UpdateForces;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("b30a8280-8ba4-4d8f-bf1d-ad99b57f40b7"); }
        }
    }
}
