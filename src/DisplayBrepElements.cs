/*
 * Previews a Brep's faces, edges and vertices in the Rhino viewport as labelled geometry, and
 * produces no output parameters. SolveInstance reads the brep and the per-kind switches and text
 * sizes. It then asks the AA_Breps helpers for a face mesh, edge curves and vertex points, each
 * with label points, indices, label strings and colours, and stores them in private parallel
 * DataTrees. DrawViewportMeshes and DrawViewportWires read those trees on every redraw, so each
 * solve must leave trees of matching shape behind. ClippingBox reports an enlarged box around the
 * brep so the viewport keeps the preview in range.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    /// <summary>
    /// Grasshopper component with no outputs; its whole result is the viewport preview built from
    /// the fields declared at the end of the class.
    /// </summary>
    public class DisplayBrepElements : GH_Component
    {

        //InitialSetup
        public DisplayBrepElements() : base("Display Brep Elements", "Display Brep", "Display Brep Elements - Vertices, Edges, Faces", Universal.Plugin(), Universal.SubC_U6_Display()) { }


        //Custom UI
        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }


        //Input and output
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Only the brep input is required; the six inputs after it are made optional below, so
            // an unconnected switch or size falls back to the default given here.
            pManager.AddBrepParameter("Brep", "Bp", "Brep", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Faces", "bF", "Display brep faces", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeF", "sF", "Size of textual data related to brep faces", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("Edges", "bE", "Display brep edges", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeE", "sE", "Size of textual data related to brep edges", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("Vertices", "bV", "Display brep vertices", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeV", "sV", "Size of textual data related to brep vertices", GH_ParamAccess.item, 0.25);

            // Indices follow the registration order above: 1 to 6 are the three switch-and-size
            // pairs, while index 0, the brep, stays required.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }


        //Working
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Input data
            Brep brep = new Brep();
            // If nothing arrives, brep stays the empty Brep created above, which has no faces and
            // is rejected by the validity check further down.
            DA.GetData(0, ref brep);

            // Locals start at the same values as the parameter defaults, and GetData leaves a
            // local untouched when it has no data, so these values then stay in effect.
            bool DisplayFaces = true;
            bool DisplayEdges = true;
            bool DisplayVertices = true;
            double FaceTextSize = 0.25;
            double EdgeTextSize = 0.25;
            double VertTextSize = 0.25;

            DA.GetData(1, ref DisplayFaces);
            DA.GetData(2, ref FaceTextSize);
            DA.GetData(3, ref DisplayEdges);
            DA.GetData(4, ref EdgeTextSize);
            DA.GetData(5, ref DisplayVertices);
            DA.GetData(6, ref VertTextSize);

            // The previewed trees are cleared first, so a solve that ends with a warning below
            // draws nothing of the last brep.
            Text3D_Text.Clear(); Points.Clear(); Curves.Clear(); Meshes.Clear();
            // A null, invalid, faceless or vertexless brep stops the solve with a warning; the
            // size checks after it reject NaN and infinities the same way, and finite sizes are
            // normalised below.
            if (brep == null || !brep.IsValid || brep.Faces.Count < 1 || brep.Vertices.Count < 1) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Brep"); return; }
            if (double.IsNaN(FaceTextSize) || double.IsInfinity(FaceTextSize) || double.IsNegativeInfinity(FaceTextSize)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeF"); return; }
            if (double.IsNaN(EdgeTextSize) || double.IsInfinity(EdgeTextSize) || double.IsNegativeInfinity(EdgeTextSize)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeE"); return; }
            if (double.IsNaN(VertTextSize) || double.IsInfinity(VertTextSize) || double.IsNegativeInfinity(VertTextSize)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeV"); return; }
            // Negative sizes are mirrored, then anything below 0.000001 is raised to that floor,
            // so text height is always positive: -0.5 becomes 0.5, and both 0 and 1e-9 become
            // 0.000001.
            if (FaceTextSize < 0) { FaceTextSize = Math.Abs(FaceTextSize); }
            if (FaceTextSize < 0.000001) { FaceTextSize = 0.000001; }
            if (EdgeTextSize < 0) { EdgeTextSize = Math.Abs(EdgeTextSize); }
            if (EdgeTextSize < 0.000001) { EdgeTextSize = 0.000001; }
            if (VertTextSize < 0) { VertTextSize = Math.Abs(VertTextSize); }
            if (VertTextSize < 0.000001) { VertTextSize = 0.000001; }


            //Work

            //Bounding box
            BoundingBox BrepBB = brep.GetBoundingBox(true);
            // A fifth of the box diagonal is passed as each of the six extension amounts; a brep
            // whose box diagonal is 10 gives 2 for each. The resulting box is what ClippingBox
            // returns.
            double DiagonalOffset = BrepBB.Diagonal.Length * 0.2;
            ClippingBoundingBox = AA_Breps.ExtendBox(new Box(BrepBB), DiagonalOffset, DiagonalOffset, DiagonalOffset, DiagonalOffset, DiagonalOffset, DiagonalOffset).BoundingBox;

            // Each solve replaces every preview tree with a new empty one. The six Text3D trees
            // are parallel: item j of branch i in each describes the same label, and
            // DrawViewportWires relies on that.
            Text3D_Text = new DataTree<string>();
            Text3D_Colours = new DataTree<System.Drawing.Color>();
            Text3D_Plane = new DataTree<Plane>();
            Text3D_Height = new DataTree<double>();
            Text3D_Horizontal = new DataTree<Rhino.DocObjects.TextHorizontalAlignment>();
            Text3D_Vertical = new DataTree<Rhino.DocObjects.TextVerticalAlignment>();

            // Text labels are grouped by kind, with branch 0 for faces, 1 for edges and 2 for
            // vertices, set just before each loop. Geometry of every kind goes to branch 0 of its
            // own tree.
            Grasshopper.Kernel.Data.GH_Path pth0_Text = new Grasshopper.Kernel.Data.GH_Path(0);


            Points = new DataTree<Point3d>();
            Point_Colours = new DataTree<System.Drawing.Color>();
            Point_AddThickness = new DataTree<int>();

            Grasshopper.Kernel.Data.GH_Path pth0_Points = new Grasshopper.Kernel.Data.GH_Path(0);


            Curves = new DataTree<Curve>();
            Curve_Colours = new DataTree<System.Drawing.Color>();
            Curve_AddThickness = new DataTree<int>();

            Grasshopper.Kernel.Data.GH_Path pth0_Curves = new Grasshopper.Kernel.Data.GH_Path(0);


            Meshes = new DataTree<Mesh>();
            Mesh_Colours = new DataTree<System.Drawing.Color>();

            Grasshopper.Kernel.Data.GH_Path pth0_Meshes = new Grasshopper.Kernel.Data.GH_Path(0);


            //Faces
            if (DisplayFaces == true)
            {
                // On failure only a blank-level message is added and face drawing is skipped;
                // edges and vertices are still processed.
                bool bl = AA_Breps.DisplayBrepFaces(brep, out Mesh outmesh, out List<Point3d> outFCenterPts, out List<int> outIndices, out List<System.Drawing.Color> outColors, out string outfail);
                if (bl == false) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd faces - " + outfail); }
                else
                {
                    pth0_Text = new Grasshopper.Kernel.Data.GH_Path(0);

                    // The loop runs over the centre points and indexes the index and colour lists
                    // with the same i, so the helper's lists must be of equal length.
                    for (int i = 0; i < outFCenterPts.Count; i++)
                    {
                        Text3D_Text.Add("F: " + outIndices[i].ToString(), pth0_Text);
                        Text3D_Colours.Add(outColors[i], pth0_Text);
                        // A world XY-aligned plane at each centre, so every label lies in the same
                        // plane whatever the face's orientation.
                        Text3D_Plane.Add(new Plane(outFCenterPts[i], Vector3d.XAxis, Vector3d.YAxis), pth0_Text);
                        Text3D_Height.Add(FaceTextSize, pth0_Text);
                        Text3D_Horizontal.Add(Rhino.DocObjects.TextHorizontalAlignment.Center, pth0_Text);
                        Text3D_Vertical.Add(Rhino.DocObjects.TextVerticalAlignment.Middle, pth0_Text);
                    }


                    pth0_Meshes = new Grasshopper.Kernel.Data.GH_Path(0);
                    // Semi-transparent fill with alpha 100 of 255. Each mesh vertex gets this
                    // colour because DrawMeshFalseColors draws from the mesh's vertex colours.
                    System.Drawing.Color colorsHard = System.Drawing.Color.FromArgb(100, 207, 226, 230);
                    for (int i = 0; i < outmesh.Vertices.Count; i++)
                    {
                        outmesh.VertexColors.Add(colorsHard);
                    }

                    Meshes.Add(outmesh, pth0_Meshes);
                    Mesh_Colours.Add(colorsHard, pth0_Meshes);
                }
            }


            //Edges
            if (DisplayEdges == true)
            {
                // Each edge label shows the index and the helper's string for that edge; that same
                // string also decides the line weight below.
                bool bl = AA_Breps.DisplayBrepEdges(brep, out List<Curve> outEdges, out List<Point3d> outECenterPts, out List<int> outIndices, out List<string> outBools, out List<System.Drawing.Color> outEdColors, out string outfail);
                if (bl == false) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd edges"); }
                else
                {
                    pth0_Text = new Grasshopper.Kernel.Data.GH_Path(1);

                    for (int i = 0; i < outECenterPts.Count; i++)
                    {
                        Text3D_Text.Add("E: " + outIndices[i].ToString() + ", " + outBools[i], pth0_Text);
                        Text3D_Colours.Add(outEdColors[i], pth0_Text);
                        Text3D_Plane.Add(new Plane(outECenterPts[i], Vector3d.XAxis, Vector3d.YAxis), pth0_Text);
                        Text3D_Height.Add(EdgeTextSize, pth0_Text);
                        // Left/Top anchoring places edge text below and to the right of its point,
                        // whereas face labels are centred on theirs.
                        Text3D_Horizontal.Add(Rhino.DocObjects.TextHorizontalAlignment.Left, pth0_Text);
                        Text3D_Vertical.Add(Rhino.DocObjects.TextVerticalAlignment.Top, pth0_Text);
                    }


                    pth0_Curves = new Grasshopper.Kernel.Data.GH_Path(0);
                    // Curves, their colours and their thickness increments must line up one to
                    // one, since DrawViewportWires reads all three with the same branch and item
                    // indices.
                    Curves.AddRange(outEdges, pth0_Curves);
                    Curve_Colours.AddRange(outEdColors);
                    for (int i = 0; i < outECenterPts.Count; i++)
                    {
                        // An edge whose string contains "naked" in any letter case is drawn 2
                        // units thicker than the default curve thickness, and any other edge 1
                        // unit thicker.
                        if (outBools[i].ToLower().Contains("naked"))
                            Curve_AddThickness.Add(2, pth0_Curves);
                        else
                            Curve_AddThickness.Add(1, pth0_Curves);
                    }
                }
            }


            //Vertices
            if (DisplayVertices == true)
            {
                bool bl = AA_Breps.DisplayBrepVertices(brep, out List<Point3d> outVerticesPts, out List<int> outIndices, out List<string> outBools, out List<System.Drawing.Color> outColors, out string outfail);
                // Unlike the face and edge branches, a failure here returns from the solve, but
                // the text, curves and meshes already collected stay in the fields and are still
                // drawn.
                if (bl == false) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd vertices"); return; }

                
                pth0_Text = new Grasshopper.Kernel.Data.GH_Path(2);

                for (int i = 0; i < outVerticesPts.Count; i++)
                {
                    // The leading spaces push the vertex label away from the point marker, since
                    // the text is anchored on its left at that point.
                    Text3D_Text.Add("  V: " + outIndices[i].ToString() + ", " + outBools[i], pth0_Text);
                    Text3D_Colours.Add(outColors[i], pth0_Text);
                    Text3D_Plane.Add(new Plane(outVerticesPts[i], Vector3d.XAxis, Vector3d.YAxis), pth0_Text);
                    Text3D_Height.Add(VertTextSize, pth0_Text);
                    Text3D_Horizontal.Add(Rhino.DocObjects.TextHorizontalAlignment.Left, pth0_Text);
                    Text3D_Vertical.Add(Rhino.DocObjects.TextVerticalAlignment.Middle, pth0_Text);
                }


                pth0_Points = new Grasshopper.Kernel.Data.GH_Path(0);

                // As with edges, points, colours and thickness values are read in parallel by
                // index when drawing.
                Points.AddRange(outVerticesPts, pth0_Points);
                Point_Colours.AddRange(outColors);
                for (int i = 0; i < outVerticesPts.Count; i++)
                {
                    // Vertices whose string contains "naked" get X markers of size 8, and the
                    // others size 5.
                    if (outBools[i].ToLower().Contains("naked"))
                        Point_AddThickness.Add(8, pth0_Points);
                    else 
                        Point_AddThickness.Add(5, pth0_Points);
                }
            }
        }


        //Drawing
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Shaded pass: draws every stored mesh with its per-vertex colours; the null and
            // DataCount guard skips this when the last solve stored no mesh.
            if (Meshes != null && Meshes.DataCount > 0)
            {
                for (int i = 0; i < Meshes.BranchCount; i++)
                {
                    for (int j = 0; j < Meshes.Branches[i].Count; j++)
                    {
                        args.Display.DrawMeshFalseColors(Meshes.Branches[i][j]);
                    }
                }
            }
        }
        /// <summary>
        /// Wire pass for vertex markers, edge curves and all text labels. Each block walks one
        /// driving tree and reads its companion trees at the same branch and item, so those trees
        /// must share its shape.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Points != null && Points.DataCount > 0)
            {
                for (int i = 0; i < Points.BranchCount; i++)
                {
                    for (int j = 0; j < Points.Branches[i].Count; j++)
                    {
                        args.Display.DrawPoint(Points.Branches[i][j], Rhino.Display.PointStyle.X, Point_AddThickness.Branches[i][j], Point_Colours.Branches[i][j]);
                    }
                }
            }

            if (Curves != null && Curves.DataCount > 0)
            {
                // The display's current default curve thickness is the base, and the stored
                // increment is added to it per curve.
                int oldThickness = args.Display.DefaultCurveThickness;
                for (int i = 0; i < Curves.BranchCount; i++)
                {
                    for (int j = 0; j < Curves.Branches[i].Count; j++)
                    {
                        args.Display.DrawCurve(Curves.Branches[i][j], Curve_Colours.Branches[i][j], oldThickness + Curve_AddThickness.Branches[i][j]);
                    }
                }
            }

            if (Text3D_Text != null && Text3D_Text.DataCount > 0)
            {
                for (int i = 0; i < Text3D_Text.BranchCount; i++)
                {
                    for (int j = 0; j < Text3D_Text.Branches[i].Count; j++)
                    {
                        // Labels use a fixed font, neither bold nor italic, at the height and
                        // alignments stored for that label.
                        args.Display.Draw3dText(Text3D_Text.Branches[i][j], Text3D_Colours.Branches[i][j], Text3D_Plane.Branches[i][j], Text3D_Height.Branches[i][j], "Century Gothic", false, false, Text3D_Horizontal.Branches[i][j], Text3D_Vertical.Branches[i][j]);
                    }
                }
            }
        }

        /// <summary>
        /// Grasshopper uses this box to fit viewport clipping to the preview; it holds the enlarged
        /// box from the last solve that got past the input checks.
        /// </summary>
        public override BoundingBox ClippingBox { get { return ClippingBoundingBox; } }
        private BoundingBox ClippingBoundingBox = new BoundingBox();
        /// <summary>
        /// Preview state written by SolveInstance and read by the draw overrides; each geometry
        /// tree is paired with colour and thickness trees of the same shape.
        /// </summary>
        private DataTree<Point3d> Points = new DataTree<Point3d>();
        private DataTree<System.Drawing.Color> Point_Colours = new DataTree<System.Drawing.Color>();
        private DataTree<int> Point_AddThickness = new DataTree<int>();
        private DataTree<Curve> Curves = new DataTree<Curve>();
        private DataTree<System.Drawing.Color> Curve_Colours = new DataTree<System.Drawing.Color>();
        private DataTree<int> Curve_AddThickness = new DataTree<int>();
        private DataTree<string> Text3D_Text = new DataTree<string>();
        private DataTree<System.Drawing.Color> Text3D_Colours = new DataTree<System.Drawing.Color>();
        private DataTree<Plane> Text3D_Plane = new DataTree<Plane>();
        private DataTree<double> Text3D_Height = new DataTree<double>();
        private DataTree<Rhino.DocObjects.TextHorizontalAlignment> Text3D_Horizontal = new DataTree<Rhino.DocObjects.TextHorizontalAlignment>();
        private DataTree<Rhino.DocObjects.TextVerticalAlignment> Text3D_Vertical = new DataTree<Rhino.DocObjects.TextVerticalAlignment>();
        private DataTree<Mesh> Meshes = new DataTree<Mesh>();
        private DataTree<System.Drawing.Color> Mesh_Colours = new DataTree<System.Drawing.Color>();


        //Icon
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources._4f_2_DisplayElements_Brep; } }


        //ID
        public override Guid ComponentGuid { get { return new Guid("2AD4113B-F63C-4E98-9BD9-75EF28130039"); } }
    }
}
