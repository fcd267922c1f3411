/*
 * Previews a SubD's faces, edges and vertices in the Rhino viewport as a translucent face mesh,
 * coloured edge curves, X-shaped vertex markers and 3D text labels, and has no outputs.
 * SolveInstance validates the SubD and the three label sizes, then asks the AA_SubD helpers for
 * the geometry, ids, tags and colours of each enabled element kind. It stores the results in
 * private DataTree fields. DrawViewportMeshes and DrawViewportWires read those fields on each
 * redraw, and ClippingBox returns a box widened around the SubD. The trees that describe one kind
 * of item are read together by the same branch and item indices, so they must be filled in step.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using System.Drawing;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using Grasshopper.Kernel.Data;


namespace GraphicStatics3D
{
    /// <summary>
    /// The preview lives only in the fields below, so each solve rebuilds them from scratch.
    /// </summary>
    public class DisplaySubdElements : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public constructor without any arguments.
        /// Category represents the Tab in which the component will appear, Subcategory the panel.
        /// </summary>
        public DisplaySubdElements()
          : base("Display Subd Elements", "Display SubD", "Display Subd Elements - Vertices, Edges, Faces", Universal.Plugin(), Universal.SubC_U6_Display())
        {
        }

        // Display information for ResourceX
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Faces", "bF", "Display subd faces", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeF", "sF", "Size of textual data related to subd faces", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("Edges", "bE", "Display subd edges", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeE", "sE", "Size of textual data related to subd edges", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("Vertices", "bV", "Display subd vertices", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeV", "sV", "Size of textual data related to subd vertices", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("ControlPoly", "CP", "If true, use control polygon geometry. Otherwise, use subd geometry", GH_ParamAccess.item, false);
            
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// Input 0 is the only required input, and the booleans pick which of the three element
        /// kinds are extracted and labelled.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SubD subDInput = new SubD();
            DA.GetData(0, ref subDInput);

            // Clearing before validation means any early return below leaves the viewport empty,
            // because the draw methods test these fields for null.
            Points = null;
            Curves = null;
            Text3D_Text = null;
            Meshes = null;

            bool bF = true, bE = true, bV = true;
            double sF = 0.25, sE = 0.25, sV = 0.25;

            DA.GetData(1, ref bF);
            DA.GetData(2, ref sF);

            DA.GetData(3, ref bE);
            DA.GetData(4, ref sE);

            DA.GetData(5, ref bV);
            DA.GetData(6, ref sV);

            bool bCP = true;
            DA.GetData(7, ref bCP);

            //Input check
            if (subDInput == null || subDInput.IsValid == false || subDInput.Faces.Count < 1 || subDInput.Vertices.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SubD");
                return;
            }

            // IsInfinity already covers negative infinity; any non-finite size stops the solve
            // with the previous preview already cleared.
            if (Double.IsNaN(sF) || Double.IsInfinity(sF) || Double.IsNegativeInfinity(sF))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeF");
                return;
            }
            if (Double.IsNaN(sE) || Double.IsInfinity(sE) || Double.IsNegativeInfinity(sE))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeE");
                return;
            }
            if (Double.IsNaN(sV) || Double.IsInfinity(sV) || Double.IsNegativeInfinity(sV))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeV");
                return;
            }
            
            //Simplify input
            if (sF < 0.0) { sF = Math.Abs(sF); }
            // The size is made positive and given a floor, so every text height stays above zero.
            // For example, -0.5 becomes 0.5, and 0 becomes 1e-06.
            if (sF < 1e-06) { sF = 1e-06; }

            if (sE < 0.0) { sE = Math.Abs(sE); }
            if (sE < 1e-06) { sE = 1e-06; }

            if (sV < 0.0) { sV = Math.Abs(sV); }
            if (sV < 1e-06) { sV = 1e-06; }

            // The true argument requests an accurate box. It sets the clipping box, so labels and
            // markers near the surface are not cut off by the near and far planes.
            BoundingBox bbox = subDInput.GetBoundingBox(true);
            // For example, a box diagonal of 10 gives 2, and ExtendBox receives that value for all
            // six of its extension arguments.
            double expandValue = bbox.Diagonal.Length * 0.2;
            Box extendedBox = AA_Breps.ExtendBox(new Box(bbox), expandValue, expandValue, expandValue, expandValue, expandValue, expandValue);
            ClippingBoundingBox = extendedBox.BoundingBox;

            Text3D_Text = new DataTree<String>();
            Text3D_Colours = new DataTree<Color>();
            Text3D_Plane = new DataTree<Plane>();
            Text3D_Height = new DataTree<double>();
            Text3D_Horizontal = new DataTree<TextHorizontalAlignment>();
            Text3D_Vertical = new DataTree<TextVerticalAlignment>();

            // All four paths start at {0}. The text path is later set to {0}, {1} and {2}, one
            // branch for each element kind.
            GH_Path SubDPath0 = new GH_Path(0);

            Points = new DataTree<Point3d>();
            Point_Colours = new DataTree<Color>();
            Point_AddThickness = new DataTree<int>();

            GH_Path SubDPath1 = new GH_Path(0);

            Curves = new DataTree<Curve>();
            Curve_Colours = new DataTree<Color>();
            Curve_AddThickness = new DataTree<int>();

            GH_Path SubDPath2 = new GH_Path(0);

            Meshes = new DataTree<Mesh>();
            Mesh_Colours = new DataTree<Color>();

            GH_Path SubDPath3 = new GH_Path(0);
            
            if (bF == true)
            {
                bool check;
                // The out lists are read in parallel by index, so the code assumes ids, coloursF
                // and textCentroids hold one entry per face.
                check = AA_SubD.DisplaySubDFaces(subDInput, bCP,
                    out List<SubDFace> faces, out Mesh displaySubDFaces,
                    out List<Point3d> textCentroids,
                    out List<int> ids, out List<Color> coloursF, out string debug);
                if (check == false)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd faces");
                }
                else
                {
                    SubDPath0 = new GH_Path(0);
                    for (int i = 0; i < faces.Count; i++)
                    {
                        Text3D_Text.Add("F: " + ids[i].ToString(), SubDPath0);
                        Text3D_Colours.Add(coloursF[i], SubDPath0);
                        // Every label plane uses the world X and Y axes, so the text lies flat in
                        // world XY whatever the face orientation.
                        Text3D_Plane.Add(new Plane(textCentroids[i], Vector3d.XAxis, Vector3d.YAxis), SubDPath0);
                        Text3D_Height.Add(sF, SubDPath0);
                        Text3D_Horizontal.Add(Rhino.DocObjects.TextHorizontalAlignment.Center, SubDPath0);
                        Text3D_Vertical.Add(TextVerticalAlignment.Middle, SubDPath0);
                    }

                    SubDPath3 = new GH_Path(0);
                    // Alpha 100 makes the face mesh translucent. The colour is written to every
                    // mesh vertex because DrawMeshFalseColors draws with the mesh's vertex
                    // colours.
                    Color colorM = Color.FromArgb(100, 207, 226, 230);
                    for (int i = 0; i < displaySubDFaces.Vertices.Count; i++)
                    {
                        displaySubDFaces.VertexColors.Add(colorM);
                    }
                    // The face mesh is one mesh added as a single item on branch {0}.
                    Meshes.Add(displaySubDFaces, SubDPath3);
                    Mesh_Colours.Add(colorM, SubDPath3);
                }
            }

            if (bE == true)
            {
                bool check;
                check = AA_SubD.DisplaySubDEdges(subDInput, bCP,
                    out List<SubDEdge> edges,
                    out List<Curve> curves,
                    out List<Point3d> textMidpoints,
                    out List<int> ids, out List<SubDEdgeTag> endConditions, out List<Color> coloursE, out string debug);
                if (check == false)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd edges");
                }
                else
                {
                    // Edge labels go on branch {1}, apart from face labels on {0}, and share index
                    // positions with the other Text3D trees.
                    SubDPath0 = new GH_Path(1);
                    for (int i = 0; i < edges.Count; i++)
                    {
                        // The label shows the edge id followed by its SubDEdgeTag name.
                        Text3D_Text.Add("E: "+ ids[i].ToString() + ", " + endConditions[i].ToString(), SubDPath0);
                        Text3D_Colours.Add(coloursE[i], SubDPath0);
                        Text3D_Plane.Add(new Plane(textMidpoints[i], Vector3d.XAxis, Vector3d.YAxis), SubDPath0);
                        Text3D_Height.Add(sE, SubDPath0);
                        Text3D_Horizontal.Add(Rhino.DocObjects.TextHorizontalAlignment.Left, SubDPath0);
                        Text3D_Vertical.Add(TextVerticalAlignment.Top, SubDPath0);
                    }

                    SubDPath2 = new GH_Path(0);
                    Curves.AddRange(curves, SubDPath2);
                    Curve_Colours.AddRange(coloursE);
                    for (int i = 0; i < edges.Count; i++)
                    {
                        // Crease edges get 2 and other edges get 1. DrawViewportWires adds this to
                        // the display's default curve thickness, so creases draw one pixel
                        // thicker.
                        if (endConditions[i] == SubDEdgeTag.Crease)
                        {
                            Curve_AddThickness.Add(2, SubDPath2);
                        }
                        else
                        {
                            Curve_AddThickness.Add(1, SubDPath2);
                        }
                    }
                }
            }

            if (bV == true)
            {
                bool check;
                check = AA_SubD.DisplaySubDVertices(subDInput, bCP,
                    out List<SubDVertex> vertices,
                    out List<Point3d> points,
                    out List<int> ids, out List<SubDVertexTag> endConditions, out List<Color> coloursV, out string debug);
                if (check == false)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd vertices");
                }
                else
                {
                    // Vertex labels go on branch {2} of the same text trees.
                    SubDPath0 = new GH_Path(2);
                    for (int i = 0; i < vertices.Count; i++)
                    {
                        // Labels are left-aligned at the vertex point itself, and the leading
                        // spaces keep the text clear of the X marker drawn there.
                        Text3D_Text.Add("  V: " + ids[i].ToString() + ", " + endConditions[i].ToString(), SubDPath0);
                        Text3D_Colours.Add(coloursV[i], SubDPath0);
                        Text3D_Plane.Add(new Plane(points[i], Vector3d.XAxis, Vector3d.YAxis), SubDPath0);
                        Text3D_Height.Add(sV, SubDPath0);
                        Text3D_Horizontal.Add(Rhino.DocObjects.TextHorizontalAlignment.Left, SubDPath0);
                        Text3D_Vertical.Add(TextVerticalAlignment.Middle, SubDPath0);
                    }

                    SubDPath2 = new GH_Path(0);
                    Points.AddRange(points, SubDPath2);
                    Point_Colours.AddRange(coloursV);
                    for (int i = 0; i < vertices.Count; i++)
                    {
                        // Crease, corner and dart vertices get marker size 8 and all other tags
                        // get 5, so special vertices stand out. The value is passed as the point
                        // radius in DrawViewportWires.
                        if (endConditions[i] == SubDVertexTag.Crease || endConditions[i] == SubDVertexTag.Corner || endConditions[i] == SubDVertexTag.Dart)
                        {
                            Point_AddThickness.Add(8, SubDPath2);
                        }
                        else
                        {
                            Point_AddThickness.Add(5, SubDPath2);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only the face mesh is drawn here, in the shaded mesh pass, while points, curves and text
        /// are drawn in the wire pass.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (Meshes != null && Meshes.DataCount > 0)
            {
                for (int m1 = 0; m1 < Meshes.BranchCount; m1++)
                {
                    for (int m2 = 0; m2 < Meshes.Branches[m1].Count; m2++)
                    {
                        args.Display.DrawMeshFalseColors(Meshes.Branches[m1][m2]);
                    }
                }
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Points != null && Points.DataCount > 0)
            {
                for (int p1 = 0; p1 < Points.BranchCount; p1++)
                {
                    for (int p2 = 0; p2 < Points.Branches[p1].Count; p2++)
                    {
                        // Marker size and colour are read with the same branch and item indices as
                        // the point, so Point_AddThickness and Point_Colours must match Points in
                        // shape.
                        args.Display.DrawPoint(Points.Branches[p1][p2], PointStyle.X, Point_AddThickness.Branches[p1][p2], Point_Colours.Branches[p1][p2]);
                    }
                }
            }

            if (Curves != null && Curves.DataCount > 0)
            {
                // Edge thickness is relative to the viewport's current default, not an absolute
                // pixel width.
                int thickness = args.Display.DefaultCurveThickness;
                for (int c1 = 0; c1 < Curves.BranchCount; c1++)
                {
                    for (int c2 = 0; c2 < Curves.Branches[c1].Count; c2++)
                    {
                        args.Display.DrawCurve(Curves.Branches[c1][c2], Curve_Colours.Branches[c1][c2], thickness + Curve_AddThickness.Branches[c1][c2]);
                    }
                }
            }

            if (Text3D_Text != null && Text3D_Text.DataCount > 0)
            {
                for (int t1 = 0; t1 < Text3D_Text.BranchCount; t1++)
                {
                    for (int t2 = 0; t2 < Text3D_Text.Branches[t1].Count; t2++)
                    {
                        // All labels use the named font with bold and italic off, and the height
                        // and alignment are taken per item from the parallel trees.
                        args.Display.Draw3dText(Text3D_Text.Branches[t1][t2], Text3D_Colours.Branches[t1][t2],
                            Text3D_Plane.Branches[t1][t2], Text3D_Height.Branches[t1][t2], "Century Gothic", false, false,
                            Text3D_Horizontal.Branches[t1][t2], Text3D_Vertical.Branches[t1][t2]);
                    }
                }
            }
        }

        /// <summary>
        /// Widened box computed in SolveInstance. It keeps its last value when a solve returns
        /// early.
        /// </summary>
        private BoundingBox ClippingBoundingBox;
        /// <summary>
        /// These trees are parallel by kind, so each colour, thickness, plane, height and alignment
        /// tree is indexed like its matching geometry or text tree.
        /// </summary>
        private DataTree<Point3d> Points;
        private DataTree<Color> Point_Colours;
        private DataTree<int> Point_AddThickness;
        private DataTree<Curve> Curves;
        private DataTree<Color> Curve_Colours;
        private DataTree<int> Curve_AddThickness;
        private DataTree<string> Text3D_Text;
        private DataTree<Color> Text3D_Colours;
        private DataTree<Plane> Text3D_Plane;
        private DataTree<double> Text3D_Height;
        private DataTree<Rhino.DocObjects.TextHorizontalAlignment> Text3D_Horizontal;
        private DataTree<Rhino.DocObjects.TextVerticalAlignment> Text3D_Vertical;
        private DataTree<Mesh> Meshes;
        private DataTree<Color> Mesh_Colours;

        /// <summary>
        /// Grasshopper uses this box so preview items outside the SubD's own bounds, such as
        /// labels, stay inside the viewport's clipping range.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                return ClippingBoundingBox;
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4f_2_DisplayElements_SubD;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper uses this fixed GUID to identify the component in saved definitions.
            get { return new Guid("69AD70C2-42CD-41F4-BACC-31478C0CBFC9"); }
        }
    }

}
