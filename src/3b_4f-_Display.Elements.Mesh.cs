/*
 * Previews a mesh in the Rhino viewport with numbered labels on its faces, edges and topology
 * vertices, and has no outputs. SolveInstance reads the mesh, three show toggles and three label
 * sizes, and checks them. The AA_Meshes helpers supply label points, numbers, types and colours,
 * which it stores in parallel data trees held in fields. DrawViewportMeshes and DrawViewportWires
 * read those fields on every redraw to draw a translucent mesh, edge curves, vertex markers and 3D
 * text. ClippingBox hands Grasshopper a box built from the mesh bounds plus a margin, so the
 * latest solve decides what each redraw shows.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Linq;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects;

namespace GraphicStatics3D
{
    public class DisplayMeshElements : GH_Component
    {
        /// <summary>
        /// Set only when a solve passes every check. Grasshopper reads it through ClippingBox to
        /// size the viewport clipping region; the draw methods never touch it.
        /// </summary>
        private BoundingBox ClippingBoundingBox;

        //Elements to display
        private Grasshopper.DataTree<Point3d> Points;
        /// <summary>
        /// The draw loop reads the colour at the same branch and index as each point, so this tree
        /// must keep the same layout as Points.
        /// </summary>
        private Grasshopper.DataTree<System.Drawing.Color> Point_Colours;
        /// <summary>
        /// Marker size handed to DrawPoint for each point: 8 for vertices whose type contains
        /// "naked", 5 for the rest.
        /// </summary>
        private Grasshopper.DataTree<int> Point_AddThickness;

        private Grasshopper.DataTree<Curve> Curves;
        /// <summary>
        /// Read at the same branch and index as Curves when drawing, so the two trees must line up
        /// item for item.
        /// </summary>
        private Grasshopper.DataTree<System.Drawing.Color> Curve_Colours;
        /// <summary>
        /// Pixels added to the viewport's default curve thickness for each curve.
        /// </summary>
        private Grasshopper.DataTree<int> Curve_AddThickness;

        /// <summary>
        /// The six Text3D trees get one entry each per label, so item j of branch i describes the
        /// same label in all of them. Face labels go to path {0}, edge labels to {1} and vertex
        /// labels to {2}.
        /// </summary>
        private Grasshopper.DataTree<string> Text3D_Text;
        private Grasshopper.DataTree<System.Drawing.Color> Text3D_Colours;
        private Grasshopper.DataTree<Plane> Text3D_Plane;
        private Grasshopper.DataTree<double> Text3D_Height;
        private Grasshopper.DataTree<TextHorizontalAlignment> Text3D_Horizontal;
        private Grasshopper.DataTree<TextVerticalAlignment> Text3D_Vertical;

        /// <summary>
        /// Holds at most one mesh per solve: the coloured copy made when faces are shown.
        /// </summary>
        private Grasshopper.DataTree<Mesh> Meshes;
        private Grasshopper.DataTree<System.Drawing.Color> Mesh_Colours;

        public DisplayMeshElements()
          : base("Display Mesh Elements", "Display Mesh",
              "Description",
              Universal.Plugin(), Universal.SubC_U6_Display())
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => GraphicStatics3D.Properties.Resources._4f_2_DisplayElements_Mesh;
        /// <summary>
        /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
        /// breaks existing files that use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D404549E-35D4-4D6C-A9F4-1E1A37649322");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Only this input is required. The six after it are made optional below, and
            // SolveInstance repeats their defaults in its local variables.
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Faces", "bF", "Display mesh faces", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeF", "sF", "Size of textual data related to mesh faces", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("Edges", "bE", "Display mesh edges", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeE", "sE", "Size of textual data related to mesh edges", GH_ParamAccess.item, 0.25);
            pManager.AddBooleanParameter("Vertices", "bV", "Display mesh topology vertices", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("SizeV", "sV", "Size of textual data related to mesh topology vertices", GH_ParamAccess.item, 0.25);

            //Making a few of these parameters optional
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;

        }

        /// <summary>
        /// There are no outputs; the viewport preview is the component's only result.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        { }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When no mesh arrives, this empty mesh fails the face-count check below and raises
            // the mesh warning.
            Mesh M = new Mesh();
            DA.GetData(0, ref M);

            //Optional parameters
            bool bF = true;
            bool bE = true;
            bool bV = true;

            double sF = 0.25;
            double sE = 0.25;
            double sV = 0.25;

            // Each toggle and size keeps its local default when its optional input is empty.
            DA.GetData(1, ref bF);
            DA.GetData(2, ref sF);

            DA.GetData(3, ref bE);
            DA.GetData(4, ref sE);

            DA.GetData(5, ref bV);
            DA.GetData(6, ref sV);

            // The previewed trees are dropped first, so a solve that ends with a warning below
            // draws nothing of the last mesh.
            Points = null; Curves = null; Text3D_Text = null; Meshes = null;

            //Check inputs
            if ((M is null || !M.IsValid || M.Faces.Count < 1 || M.Vertices.Count < 1))
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Mesh");
            else if (double.IsNaN(sF) || double.IsInfinity(sF) || double.IsNegativeInfinity(sF))
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeF");
            else if (double.IsNaN(sE) || double.IsInfinity(sE) || double.IsNegativeInfinity(sE))
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeE");
            else if (double.IsNaN(sV) || double.IsInfinity(sV) || double.IsNegativeInfinity(sV))
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SizeV");
            else
            {
                //Always small/positive sizes
                if (sF < 0) sF = Math.Abs(sF);
                // Each size is made positive and given a floor of 1e-06, so -0.3 becomes 0.3 and 0
                // becomes 1e-06. Text height therefore never reaches zero.
                if (sF < 1e-06) sF = 1e-06;

                if (sE < 0) sE = Math.Abs(sE);
                if (sE < 1e-06) sE = 1e-06;

                if (sV < 0) sV = Math.Abs(sV);
                if (sV < 1e-06) sV = 1e-06;


                //A. Get bounding box of the mesh
                BoundingBox mesh_BB = M.GetBoundingBox(true);
                // The margin is a fifth of the bounding-box diagonal. A 3 by 4 by 0 box has
                // diagonal 5, so Me is 1, and that value is passed for all six extension amounts.
                // This keeps labels near the mesh border inside the clipping box.
                double Me = mesh_BB.Diagonal.Length * 0.2;
                this.ClippingBoundingBox = AA_Breps.ExtendBox(new Box(mesh_BB), Me, Me, Me, Me, Me, Me).BoundingBox;


                //B. Start fresh - delete all
                Text3D_Text = new Grasshopper.DataTree<string>();
                // The nulling above covers only the four trees the draw methods test. Their
                // companion trees are replaced only here, so they stay in step with them.
                Text3D_Colours = new Grasshopper.DataTree<System.Drawing.Color>();
                Text3D_Plane = new Grasshopper.DataTree<Plane>();
                Text3D_Height = new Grasshopper.DataTree<double>();
                Text3D_Horizontal = new Grasshopper.DataTree<TextHorizontalAlignment>();
                Text3D_Vertical = new Grasshopper.DataTree<TextVerticalAlignment>();

                // The three path variables are reassigned before each use below. Their starting
                // value, {0}, is the single branch used for points, curves and the mesh.
                Grasshopper.Kernel.Data.GH_Path path_Data = new Grasshopper.Kernel.Data.GH_Path(0);
                Points = new Grasshopper.DataTree<Point3d>();
                Point_Colours = new Grasshopper.DataTree<System.Drawing.Color>();
                Point_AddThickness = new Grasshopper.DataTree<int>();

                Grasshopper.Kernel.Data.GH_Path path_Lines = new Grasshopper.Kernel.Data.GH_Path(0);
                Curves = new Grasshopper.DataTree<Curve>();
                Curve_Colours = new Grasshopper.DataTree<System.Drawing.Color>();
                Curve_AddThickness = new Grasshopper.DataTree<int>();

                Grasshopper.Kernel.Data.GH_Path path_Meshes = new Grasshopper.Kernel.Data.GH_Path(0);
                Meshes = new Grasshopper.DataTree<Mesh>();
                Mesh_Colours = new Grasshopper.DataTree<System.Drawing.Color>();


                //C. Display mesh faces  ----------------
                path_Meshes = new Grasshopper.Kernel.Data.GH_Path(0);

                if (bF == true)
                {
                    List<Point3d> fPts; List<int> fNum; List<System.Drawing.Color> fCol; string fSTR;
                    // On failure the helper returns false and puts a reason in fSTR. The loop
                    // below assumes fPts, fNum and fCol come back with equal lengths.
                    bool b1 = AA_Meshes.DisplayMeshFaces(M, out fPts, out fNum, out fCol, out fSTR);
                    if (!b1)
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd faces - " + fSTR);
                    else
                    {

                        //Add data
                        path_Data = new Grasshopper.Kernel.Data.GH_Path(0);
                        // Each face label is centred on its point and lies in a plane parallel to
                        // world XY.
                        for(int i = 0; i < fPts.Count; i++)
                        {
                            this.Text3D_Text.Add("F: " + fNum[i].ToString(), path_Data);
                            this.Text3D_Colours.Add(fCol[i], path_Data);
                            this.Text3D_Plane.Add(new Plane(fPts[i], Vector3d.XAxis, Vector3d.YAxis), path_Data);

                            this.Text3D_Height.Add(sF, path_Data);
                            this.Text3D_Horizontal.Add(TextHorizontalAlignment.Center, path_Data);
                            this.Text3D_Vertical.Add(TextVerticalAlignment.Middle, path_Data);
                        }

                        //Display mesh
                        path_Meshes = new Grasshopper.Kernel.Data.GH_Path(0);
                        System.Drawing.Color mesh_colour = System.Drawing.Color.FromArgb(100, 207, 226, 230);
                        // DrawMeshFalseColors shades from the vertex colours, so every vertex gets
                        // one. Alpha 100 of 255 makes the faces translucent. The colours go on a
                        // copy of M, so the input mesh keeps its own.
                        M = M.DuplicateMesh(); M.VertexColors.Clear();
                        for (int i = 0; i < M.Vertices.Count; i++) { M.VertexColors.Add(mesh_colour); }
                        this.Meshes.Add(M, path_Meshes);
                        this.Mesh_Colours.Add(mesh_colour, path_Meshes);
                    }
                }

                //D. Display mesh edges  ----------------
                if (bE == true)
                {
                    List<Curve> eCrvs; List<Point3d> ePts; List<int> eNum;
                    List<string> eTyp; List<System.Drawing.Color> eCol; string eSTR;
                    // Returns false when edge data can't be produced. The loops below index eNum,
                    // eTyp and eCol by ePts, so all of them must have equal length.
                    bool b1 = AA_Meshes.DisplayMeshEdges(M, out eCrvs, out ePts, out eNum, out eTyp, out eCol, out eSTR);
                    if (!b1)
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd edges");
                    else
                    {
                        //Add data
                        path_Data = new Grasshopper.Kernel.Data.GH_Path(1);
                        // Edge labels use Left/Top alignment, so each starts at its point and
                        // extends right and down, unlike the centred face labels.
                        for (int i = 0; i < ePts.Count; i++)
                        {
                            this.Text3D_Text.Add("E: " + eNum[i].ToString() + ", " + eTyp[i].ToString(), path_Data);
                            this.Text3D_Colours.Add(eCol[i], path_Data);
                            this.Text3D_Plane.Add(new Plane(ePts[i], Vector3d.XAxis, Vector3d.YAxis), path_Data);

                            this.Text3D_Height.Add(sE, path_Data);
                            this.Text3D_Horizontal.Add(TextHorizontalAlignment.Left, path_Data);
                            this.Text3D_Vertical.Add(TextVerticalAlignment.Top, path_Data);
                        }

                        //Display curves
                        path_Lines = new Grasshopper.Kernel.Data.GH_Path(0);
                        // Curves and colours are appended in the same order, so each curve takes
                        // the colour of its label.
                        this.Curves.AddRange(eCrvs, path_Lines);
                        this.Curve_Colours.AddRange(eCol);

                        // One thickness is added per label point, so ePts must match eCrvs in
                        // length for every curve to find an entry when drawing. The type is
                        // matched in lower case. With a default thickness of 1, naked edges draw
                        // at 3 pixels and the others at 2.
                        for (int i = 0; i < ePts.Count; i++)
                        {
                            //Border edges get more thickness so they
                            //stand out for their textual tag text
                            if (eTyp[i].ToLower().Contains("naked") == true)
                                this.Curve_AddThickness.Add(2, path_Lines);
                            else
                                this.Curve_AddThickness.Add(1, path_Lines);
                        }
                    }
                }

                //E. Display mesh vertices  ----------------
                if (bV == true)
                {
                    List<Point3d> vPts; List<int> vNum;
                    List<string> vTyp; List<System.Drawing.Color> vCol; string vSTR;
                    // Returns false when vertex data can't be produced. The lists are indexed
                    // together below, so vPts, vNum, vTyp and vCol must have equal length.
                    bool b1 = AA_Meshes.DisplayMeshVertices(M, out vPts, out vNum, out vTyp, out vCol, out vSTR);
                    if (!b1)
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Unable to extract subd vertices");
                    else
                    {
                        //Add data
                        path_Data = new Grasshopper.Kernel.Data.GH_Path(2);
                        // The two leading spaces in each left-aligned label put a gap between the
                        // text and the vertex marker drawn at the same point.
                        for (int i = 0; i < vPts.Count; i++) 
                        {
                            this.Text3D_Text.Add("  V: " + vNum[i].ToString() + ", " + vTyp[i].ToString(), path_Data);
                            this.Text3D_Colours.Add(vCol[i], path_Data);
                            this.Text3D_Plane.Add(new Plane(vPts[i], Vector3d.XAxis, Vector3d.YAxis), path_Data);

                            this.Text3D_Height.Add(sV, path_Data);
                            this.Text3D_Horizontal.Add(TextHorizontalAlignment.Left, path_Data);
                            this.Text3D_Vertical.Add(TextVerticalAlignment.Middle, path_Data);
                        }

                        //Display mesh vertices
                        path_Data = new Grasshopper.Kernel.Data.GH_Path(0);
                        // Markers reuse vPts and vCol, so each marker takes the colour of its
                        // label.
                        this.Points.AddRange(vPts, path_Data);
                        this.Point_Colours.AddRange(vCol);

                        for (int i = 0; i < vPts.Count; i++)
                        {
                            // The type is matched in lower case, so any type containing "naked"
                            // gets the larger marker.
                            if (vTyp[i].ToLower().Contains("naked") == true)
                                this.Point_AddThickness.Add(8, path_Data);
                            else
                                this.Point_AddThickness.Add(5, path_Data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs in the shaded pass. DrawMeshFalseColors shades each face from the vertex colours
        /// set in SolveInstance.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            //Mesh
            if (this.Meshes != null && this.Meshes.DataCount > 0)
            {
                for (int i = 0; i < this.Meshes.BranchCount; i++)
                {
                    for (int j = 0; j < this.Meshes.Branches[i].Count; j++)
                    {
                        args.Display.DrawMeshFalseColors(this.Meshes.Branches[i][j]);
                    }
                }
            }
        }

        /// <summary>
        /// Walks each tree by branch and item and reads its companion trees at the same indices,
        /// which relies on SolveInstance having filled them in lockstep.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            //Points
            if (this.Points != null && this.Points.DataCount > 0)
            {
                for (int i = 0; i < this.Points.BranchCount; i++)
                {
                    for (int j = 0; j < this.Points.Branches[i].Count; j++)
                    {
                        args.Display.DrawPoint(this.Points.Branches[i][j], Rhino.Display.PointStyle.X,
                                this.Point_AddThickness.Branches[i][j], this.Point_Colours.Branches[i][j]);
                    }
                }
            }

            //Curves
            if (this.Curves != null && this.Curves.DataCount > 0)
            {
                // Read on each redraw, so edge widths follow the viewport's current default plus
                // the stored extra pixels.
                int curve_thickness = args.Display.DefaultCurveThickness;
                for (int i = 0; i < this.Curves.BranchCount; i++)
                {
                    for (int j = 0; j < this.Curves.Branches[i].Count; j++)
                    {
                        args.Display.DrawCurve(this.Curves.Branches[i][j], 
                            this.Curve_Colours.Branches[i][j],
                            (curve_thickness + this.Curve_AddThickness.Branches[i][j]));
                    }
                }
            }

            //Text objects
            if (this.Text3D_Text != null && this.Text3D_Text.DataCount > 0)
            {
                for (int i = 0; i < this.Text3D_Text.BranchCount; i++)
                {
                    for (int j = 0; j < this.Text3D_Text.Branches[i].Count; j++)
                    {
                        // Labels are drawn in Century Gothic, neither bold nor italic, at the
                        // stored height in model units.
                        args.Display.Draw3dText(this.Text3D_Text.Branches[i][j],
                                this.Text3D_Colours.Branches[i][j], this.Text3D_Plane.Branches[i][j],
                                this.Text3D_Height.Branches[i][j], "Century Gothic",
                                false, false, this.Text3D_Horizontal.Branches[i][j], this.Text3D_Vertical.Branches[i][j]);
                    }
                }
            }
        }

        /// <summary>
        /// After a warning this still returns the box from the last valid solve, but the draw
        /// methods then find null trees and draw nothing.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get { return this.ClippingBoundingBox; }
        }
    }
}
