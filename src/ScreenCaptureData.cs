using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Geometry.Collections;
using System.Drawing;

namespace GraphicStatics3D
{
    /// <summary>
    /// Holds the options for one screen-capture run. The larger constructor clamps each value into
    /// the range the capture methods branch on, so later code can index and compare without more
    /// checks.
    /// </summary>
    public class ScreenCaptureData
    {
        public bool LargerConstructor { get; set; }
        public Int32 ViewportType { get; set; }
        public List<int> DisplayModes { get; set; }
        public bool Transparent { get; set; }
        public List<Int32> Drawings { get; set; }
        public Int32 ColourMode { get; set; }
        public double WireThicknessScale { get; set; }
        public double PointSizeMillimenters { get; set; }
        public int Resolution { get; set; }
        public List<double> Margins { get; set; }

        // empty constructor
        public ScreenCaptureData()
        {
            this.LargerConstructor = false;

            this.ViewportType = 0;
            this.DisplayModes = new List<int> { };
            this.Transparent = false;
            this.Drawings = new List<Int32> { };
            this.Drawings.Add(0);
            this.ColourMode = 0;
            this.WireThicknessScale = 1;
            this.PointSizeMillimenters = 1;
            this.Resolution = 300;
            this.Margins = new List<double>() { };
        }

        // larger constructor
        public ScreenCaptureData(Int32 viewType, List<Int32> displayModes, bool transparent, List<Int32> drawings, Int32 colourMode, double wireThicknessScale, double ptSize, int resolution, List<double> margins)
        {
            this.LargerConstructor = true;
            // Negative values are mirrored and then capped, so -5 becomes 5 and then 2. The result
            // always lies in 0..2, which GenerateRhinoViews expects.
            if (viewType < 0) viewType = Math.Abs(viewType);
            if (viewType > 2) viewType = 2;
            this.ViewportType = viewType;

            int maxDisplayModes = 9;
            if (displayModes == null) displayModes = new List<int> { };
            // Values are rewritten in place in the caller's list, so the list passed in comes back
            // clamped, sorted and without duplicates.
            for(int i = 0; i < displayModes.Count; i++)
            {
                int dm = displayModes[i];
                if (dm < 0) dm = Math.Abs(dm);
                // Values are capped at 9 because GetDisplayModeDescription knows codes 0..9. Any
                // larger request, such as 15, becomes mode 9.
                if (dm > maxDisplayModes) dm = maxDisplayModes;
                displayModes.RemoveAt(i);
                displayModes.Insert(i, dm);
            }
            // Sorting and removing duplicates gives one entry per mode, for example {3,1,3,12}
            // becomes {1,3,9}.
            AA_Numbers.SortIntegers(displayModes);
            AA_Numbers.SortAndRemoveDuplicateIntegers(displayModes);
            this.DisplayModes = new List<int>() { };
            foreach(int dM in displayModes) this.DisplayModes.Add(dM);

            this.Transparent = transparent;

            int maxDrawings = 5;
            if (drawings == null) drawings = new List<int> { };
            for (int i = 0; i < drawings.Count; i++)
            {
                int dr = drawings[i];
                // Only values below -1 are mirrored, so -1 itself survives. In
                // GenerateViewCaptureSettings, -1 matches none of the codes 0..5, and every
                // optional element is switched off.
                if (dr < -1) dr = Math.Abs(dr);
                if (dr > maxDrawings) dr = maxDrawings;
                drawings.RemoveAt(i);
                drawings.Insert(i, dr);
            }
            // Drawings are sorted but not deduplicated. Duplicates do no harm, because
            // GenerateViewCaptureSettings only tests for membership with Contains.
            AA_Numbers.SortIntegers(drawings);
            this.Drawings = new List<int>() { };
            foreach (int d in drawings) this.Drawings.Add(d);

            if (colourMode < 0) colourMode = Math.Abs(colourMode);
            if (colourMode > 2) colourMode = 2;
            this.ColourMode = colourMode;

            if (Double.IsNaN(wireThicknessScale)) wireThicknessScale = 1;
            if (wireThicknessScale < 0) wireThicknessScale = Math.Abs(wireThicknessScale);
            this.WireThicknessScale = wireThicknessScale;

            if (Double.IsNaN(ptSize)) ptSize = 1;
            // A negative point size becomes 0 instead of being mirrored, while a negative wire
            // scale is mirrored.
            if (ptSize < 0) ptSize = 0;
            this.PointSizeMillimenters = ptSize;

            // Resolution ends up in 0..1200 dpi, and 0 is allowed. For example, 2400 becomes 1200
            // and -150 becomes 150.
            if (resolution < 0) resolution = Math.Abs(resolution);
            if (resolution > 1200) resolution = 1200;
            this.Resolution = resolution;

            if (margins == null) margins = new List<double> { };
            for(int i = 0; i < margins.Count; i++)
            {
                double m = margins[i];
                if (m < 0) m = Math.Abs(m);
                margins.RemoveAt(i);
                margins.Insert(i, m);
            }
            // One to three margins are padded to four by repeating the last value. For example,
            // {5} gives {5,5,5,5} and {5,2} gives {5,2,2,2}.
            if(margins.Count > 0 && margins.Count < 4)
            {
                int pos = (margins.Count - 1);
                for(int i = margins.Count; i < 4; i++)
                {
                    margins.Add(margins[pos]);
                }
            }
            this.Margins = new List<double> { };
            // Margins is either empty, which means no margins are drawn, or holds exactly four
            // values. Entries after the fourth are dropped. GenerateViewCaptureSettings reads
            // indices 0..3 whenever the list is not empty.
            if(margins.Count < 1)
            {
                this.Margins = new List<double>() { };
            }
            else
            {
                for (int i = 0; i < 4; i++) this.Margins.Add(margins[i]);
            }
        }

        /// <summary>
        /// Turns the mode codes into display mode descriptions. The output follows the fixed code
        /// order 0..9, not the order of the input list. Code 0 adds every installed mode, so
        /// combining it with other codes lists those modes twice and captures them twice.
        /// </summary>
        public static void GetDisplayModeDescription(ScreenCaptureData screenCaptureData, out List<Rhino.Display.DisplayModeDescription> displayDescriptions)
        {
            displayDescriptions = new List<Rhino.Display.DisplayModeDescription>() { };
            List<int> displayModes = new List<int>() { };
            displayModes = screenCaptureData.DisplayModes;

            if (displayModes.Contains(0))
            {
                var modes = Rhino.Display.DisplayModeDescription.GetDisplayModes();
                for (int i = 0; i < modes.Length; i++)
                {
                    // Null entries are skipped so that later calls never receive a null
                    // description.
                    if (!((modes[i]) is null))
                    {
                        Rhino.Display.DisplayModeDescription.UpdateDisplayMode(modes[i]);
                        displayDescriptions.Add(modes[i]);
                    }
                }
            }
            if (displayModes.Contains(1))
            {
                if (Rhino.Display.DisplayModeDescription.WireframeId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.WireframeId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            if (displayModes.Contains(2))
            {
                if (Rhino.Display.DisplayModeDescription.ShadedId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.ShadedId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            if (displayModes.Contains(3))
            {
                if (Rhino.Display.DisplayModeDescription.RenderedShadowsId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.RenderedShadowsId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            if (displayModes.Contains(4))
            {
                if (Rhino.Display.DisplayModeDescription.GhostedId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.GhostedId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            if (displayModes.Contains(5))
            {
                if (Rhino.Display.DisplayModeDescription.XRayId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.XRayId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            if (displayModes.Contains(6))
            {
                if (Rhino.Display.DisplayModeDescription.TechId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.TechId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            // Code 7 copies the Technical mode under the name "Archi-3DGS" the first time, then
            // rewrites all of its attributes on every call. Changes made to that mode by hand are
            // therefore overwritten by the next capture.
            if (displayModes.Contains(7))
            {
                // Archi-3DGS
                string displayName = "Archi-3DGS";
                System.Drawing.Color ambient      = System.Drawing.Color.LightGray;
                System.Drawing.Color curveColor   = System.Drawing.Color.DarkGray;
                System.Drawing.Color objectColor  = System.Drawing.Color.White;
                System.Drawing.Color shadowColor  = System.Drawing.Color.DimGray;
                int curveThickness = 1;
                double pointSize = 3.0;

                var dispMode = Rhino.Display.DisplayModeDescription.FindByName(displayName);

                // The copy is only made when no mode with this name exists. This keeps repeated
                // calls from adding more copies.
                if (dispMode is null)
                {
                    Guid newPipelineId = Rhino.Display.DisplayModeDescription.CopyDisplayMode(Rhino.Display.DisplayModeDescription.TechId, displayName);
                    dispMode = Rhino.Display.DisplayModeDescription.GetDisplayMode(newPipelineId);
                }

                dispMode.EnglishName = displayName;
                dispMode.DisplayAttributes.EnglishName = displayName;
                dispMode.SupportsShading = true;
                dispMode.SupportsShadeCommand = true;

                // Sets whether locked objects are drawn behind other objects.
                dispMode.DisplayAttributes.LockedObjectsDrawBehindOthers = false;

                // Sets whether or not Rhino annotation objects are displayed.
                dispMode.DisplayAttributes.ShowAnnotations = true;

                // Sets whether or not Rhino clipping-plane objects are displayed.
                dispMode.DisplayAttributes.ShowClippingPlanes = false;

                // Sets whether or not Rhino curve objects are displayed.
                dispMode.DisplayAttributes.ShowCurves = true;

                // Sets whether control vertices of curves, polysurfaces, surfaces, and so on are displayed.
                dispMode.DisplayAttributes.ShowGrips = true;

                // Sets whether surface isocurves are displayed.
                dispMode.DisplayAttributes.ShowIsoCurves = false;

                // Sets whether or not Rhino light objects are displayed.
                dispMode.DisplayAttributes.ShowLights = false;

                // Sets whether or not Rhino point clouds are displayed.
                dispMode.DisplayAttributes.ShowPointClouds = true;

                // Sets whether or not Rhino point clouds are displayed.
                dispMode.DisplayAttributes.ShowPointClouds = true;

                // Sets whether or not Rhino point objects are displayed.
                dispMode.DisplayAttributes.ShowPoints = true;

                // Sets whether or not Rhino point clouds are displayed.
                dispMode.DisplayAttributes.ShowPointClouds = true;

                // Sets whether the realtime render progress bar is visible in the corner of the viewport.
                dispMode.DisplayAttributes.ShowRealtimeRenderProgressBar = true;

                // Sets whether surface and polysurface surface edges are displayed.
                dispMode.DisplayAttributes.ShowSurfaceEdges = true;

                // Sets whether tangent edges are displayed.
                dispMode.DisplayAttributes.ShowTangentEdges = true;

                // Sets whether tangent seams are displayed.
                dispMode.DisplayAttributes.ShowTangentSeams = true;

                // Sets whether or not Rhino text objects are displayed.
                dispMode.DisplayAttributes.ShowText = true;

                // Sets whether all objects are drawn in x-ray mode.
                dispMode.DisplayAttributes.XrayAllObjects = false;

                // Sets the background fill colour.
                dispMode.DisplayAttributes.SetFill(System.Drawing.Color.White);

                // Returns or sets ambient light color.
                dispMode.DisplayAttributes.AmbientLightingColor = ambient;

                // Sets whether objects cast shadows.
                dispMode.DisplayAttributes.CastShadows = true;

                // Returns or sets shadow color.
                dispMode.DisplayAttributes.ShadowColor = shadowColor;

                // Returns or sets whether or not highlight coloring is ignored.
                dispMode.DisplayAttributes.IgnoreHighlights = false;

                // Sets whether objects shade with per-vertex colors.
                dispMode.DisplayAttributes.ShadeVertexColors = false;

                // Sets whether shaded mode is enabled.
                dispMode.DisplayAttributes.ShadingEnabled = false;

                // Returns or sets the color of curves.
                dispMode.DisplayAttributes.CurveColor = curveColor;

                // Sets the thickness of curve objects.
                dispMode.DisplayAttributes.CurveThickness = curveThickness;

                // Sets whether curve objects are drawn with a single color.
                dispMode.DisplayAttributes.UseSingleCurveColor = true;

                // Returns or sets whether or not transparency is disabled.
                dispMode.DisplayAttributes.DisableTransparency = true;

                // Sets the fill mode of the display.
                dispMode.DisplayAttributes.FillMode = Rhino.Display.DisplayPipelineAttributes.FrameBufferFillMode.DefaultColor;

                // Returns or sets the object color, which is the color used when objects are not selected or given a custom color.
                dispMode.DisplayAttributes.ObjectColor = objectColor;

                // Returns the surface edge thickness.
                dispMode.DisplayAttributes.SurfaceEdgeThickness = curveThickness;

                // Sets value of the point radius slider.
                dispMode.DisplayAttributes.PointRadius = (float)pointSize;

                // Returns or sets value of the point style.
                dispMode.DisplayAttributes.PointStyle = Rhino.Display.PointStyle.RoundControlPoint;

                // Returns or sets the colour of all mesh wires.
                dispMode.DisplayAttributes.MeshSpecificAttributes.AllMeshWiresColor = curveColor;

                // Sets whether mesh edges are highlighted.
                dispMode.DisplayAttributes.MeshSpecificAttributes.HighlightMeshes = true;

                // Returns or sets the thickness of mesh wires (triangles and quadrangle edges).
                dispMode.DisplayAttributes.MeshSpecificAttributes.MeshWireThickness = curveThickness;

                // Sets whether the mesh vertices are drawn.
                dispMode.DisplayAttributes.MeshSpecificAttributes.ShowMeshVertices = false;

                // Sets whether the mesh wires (triangle and quad edges) are drawn.
                dispMode.DisplayAttributes.MeshSpecificAttributes.ShowMeshWires = false;

                // Sets whether transparent and translucent axes and grid lines are used to draw the document grid.
                dispMode.DisplayAttributes.ViewSpecificAttributes.BlendGrid = false;

                // Sets whether the grid is drawn.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawGrid = false;

                // Sets whether the grid axes are drawn.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawGridAxes = false;

                // Sets whether the transparent grid plane is shown in a view.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawTransparentGridPlane = false;

                // Sets whether or not the world axis, an icon in the lower left hand corner of the viewport, is displayed.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawWorldAxes = false;

                // Sets whether the z-axis is displayed.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawZAxis = false;

                // Sets whether the grid displays above or underneath objects.
                dispMode.DisplayAttributes.ViewSpecificAttributes.ShowGridOnTop = false;

                // Sets whether the document grid settings are used.
                dispMode.DisplayAttributes.ViewSpecificAttributes.UseDocumentGrid = false;

                // Returns or sets the horizontal viewport scale.
                dispMode.DisplayAttributes.ViewSpecificAttributes.HorizontalViewportScale = 1;

                // Returns or sets the vertical viewport scale.
                dispMode.DisplayAttributes.ViewSpecificAttributes.VerticalViewportScale = 1;

                // The edited attributes only reach the viewport after UpdateDisplayMode and a
                // redraw.
                Rhino.Display.DisplayModeDescription.UpdateDisplayMode(dispMode);
                RhinoDoc.ActiveDoc.Views.Redraw();

                displayDescriptions.Add(dispMode);
            }
            if (displayModes.Contains(8))
            {
                if (Rhino.Display.DisplayModeDescription.PenId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.PenId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            if (displayModes.Contains(9))
            {
                if (Rhino.Display.DisplayModeDescription.AmbientOcclusionId != Guid.Empty)
                {
                    var displayDescription = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.AmbientOcclusionId);
                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(displayDescription);
                    displayDescriptions.Add(displayDescription);
                }
            }
            // Code 10 is never reached through the larger constructor, because it caps codes at 9.
            if (displayModes.Contains(10))
            {
            }

            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            int dispLength = displayDescriptions.Count();
        }

        /// <summary>
        /// Captures every selected view in every prepared display mode and returns the base file
        /// names written, without extension. Each image is named name_counter, then _viewportName
        /// when more than one view is captured, then _modeName when more than one mode is used. For
        /// example, counter 3 with views Top and Perspective and modes Shaded and Pen gives
        /// "ViewCapture_3_Top_Shaded" and three more names like it.
        /// </summary>
        public static void CaptureViewsToBitmaps(string path, string name, int counter, int iExtension, int width, int height, ScreenCaptureData screenCaptureData, List<Rhino.Display.DisplayModeDescription> displayDescriptions, out List<string> filenames)
        {
            filenames = new List<string>() { };

            // A blank path falls back to the Desktop folder, and a blank name falls back to
            // "ViewCapture". iExtension is kept in 0..2, which stands for jpg, png and tif.
            if (string.IsNullOrEmpty(path) || string.IsNullOrWhiteSpace(path)) path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name)) name = "ViewCapture";
            if (iExtension < 0) iExtension = Math.Abs(iExtension);
            if (iExtension > 2) iExtension = 2;

            // Sizes are mirrored and then held within 12..8000 pixels on each side. For example,
            // -5 becomes 5 and then 12.
            if (width < 0) width = Math.Abs(width);
            if (width < 12) width = 12;
            if (width > 8000) width = 8000;
            if (height < 0) height = Math.Abs(height);
            if (height < 12) height = 12;
            if (height > 8000) height = 8000;

            // Generate list with views you want to capture.
            List<Rhino.Display.RhinoView> rhinoViews = new List<Rhino.Display.RhinoView>() { };
            bool generatedNewRhinoViews = GenerateRhinoViews(screenCaptureData, out rhinoViews);

            // Generate and Save Screenshots for each view.
            for (int i = 0; i < rhinoViews.Count; i++)
            {
                Rhino.Display.RhinoView myActiveView = rhinoViews[i];
                string filename = "";
                string newestFileName = "";

                // Set file name for viewport screenshot.
                if (rhinoViews.Count > 1)   filename = System.IO.Path.Combine(path, name + "_" + counter.ToString() + "_" + myActiveView.ActiveViewport.Name);
                else                        filename = System.IO.Path.Combine(path, name + "_" + counter.ToString());

                // Without listing the chosen DisplayModes, the ActiveViewport's DisplayMode will be further used.
                if (displayDescriptions.Count < 1) 
                {
                    Rhino.Display.ViewCaptureSettings viewCaptureSettings;
                    GenerateViewCaptureSettings(screenCaptureData, myActiveView, width, height, out viewCaptureSettings);

                    Rhino.Display.DisplayModeDescription.UpdateDisplayMode(myActiveView.ActiveViewport.DisplayMode);
                    Rhino.RhinoDoc.ActiveDoc.Views.Redraw();

                    GenerateAndSaveBitmaps(width, height, viewCaptureSettings, filename, iExtension, screenCaptureData);
                    filenames.Add(filename);
                }

                // Else: We loop through a list of chosen display modes (see GetDisplayModeDescription above):
                // public enum DisplayModeType
                // {
                //     All, 0
                //     Wireframe, 1
                //     Shaded, 2
                //     RenderedShadows, 3
                //     Ghosted, 4
                //     XRay, 5
                //     Technique, 6
                //     Archi-3DGS, 7
                //     Pen, 8
                //     AmbientOcclusion 9
                // }
                else 
                {
                    for(int j = 0; j < displayDescriptions.Count; j++)
                    {
                        // Apply each DisplayMode to the ActiveViewport of the ActiveView
                        myActiveView.ActiveViewport.DisplayMode = displayDescriptions[j];
                        Rhino.Display.DisplayModeDescription.UpdateDisplayMode(myActiveView.ActiveViewport.DisplayMode);
                        Rhino.RhinoDoc.ActiveDoc.Views.Redraw();

                        // Generate the settings for screenshot:
                        Rhino.Display.ViewCaptureSettings viewCaptureSettings;
                        GenerateViewCaptureSettings(screenCaptureData, myActiveView, width, height, out viewCaptureSettings);
                        

                        // The mode name is only added to the file name when several modes are
                        // captured. Otherwise a single file name per view is kept.
                        if(displayDescriptions.Count > 1) newestFileName = System.IO.Path.Combine(filename + "_" + displayDescriptions[j].EnglishName);
                        else newestFileName = System.IO.Path.Combine(filename);

                        GenerateAndSaveBitmaps(width, height, viewCaptureSettings, newestFileName, iExtension, screenCaptureData);
                        filenames.Add(newestFileName);
                    }
                }

                // Only views opened by GenerateRhinoViews are closed. Existing views stay open and
                // keep the last display mode applied in the loop above.
                if (generatedNewRhinoViews) myActiveView.Close();
            }
        }

        /// <summary>
        /// Chooses the views from ViewportType: 0 is the active view, 1 is the standard views, and
        /// 2 is one new view per named view. It returns true only when it opened new views, because
        /// the caller must close those views and only those. When no standard or named views exist,
        /// it falls back to the active view, and that view is never closed.
        /// </summary>
        public static bool GenerateRhinoViews(ScreenCaptureData screenCaptureData, out List<Rhino.Display.RhinoView> rhinoViews)
        {
            rhinoViews = new List<Rhino.Display.RhinoView>() { };
            bool generatedNewRhinoViews = false;

            // Capture Only Active View.
            if (screenCaptureData.ViewportType == 0) 
            {
                var activeView = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView;
                if (!(activeView is null)) rhinoViews.Add(activeView);
                generatedNewRhinoViews = false;
            }

            // Capture The Standard Rhino Views: Top, Front, Right, Perspective 
            else if (screenCaptureData.ViewportType == 1) 
            {
                var standardRhinoViews =  Rhino.RhinoDoc.ActiveDoc.Views.GetStandardRhinoViews();

                if (!(standardRhinoViews is null) && standardRhinoViews.Length != 0) 
                {
                    foreach (var sRV in standardRhinoViews) if (!(sRV is null)) rhinoViews.Add(sRV);
                }
                else
                {
                    var activeView = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView;
                    if (!(activeView is null)) rhinoViews.Add(activeView);
                }
                generatedNewRhinoViews = false;
            }

            // Parse Rhino Doc for Named Views:
            else if (screenCaptureData.ViewportType == 2) 
            {
                var namedViewsTable = Rhino.RhinoDoc.ActiveDoc.NamedViews;
                if (!(namedViewsTable is null) && namedViewsTable.Count > 0)
                {
                    for(int i = 0; i < namedViewsTable.Count; i++)
                    {
                        var currentNamedView = namedViewsTable[i];
                        // A new floating view is opened at the named view's screen size, and the
                        // named view is restored into it. The Top projection is only a starting
                        // state that the restore replaces.
                        var isNewView = Rhino.RhinoDoc.ActiveDoc.Views.Add(currentNamedView.Name, Rhino.Display.DefinedViewportProjection.Top, currentNamedView.Viewport.ScreenPort, true);

                        // Restore NamedView to View
                        Rhino.RhinoDoc.ActiveDoc.NamedViews.Restore(i, isNewView.ActiveViewport);

                        // Add View to collection:
                        if (!(isNewView is null)) rhinoViews.Add(isNewView);
                    }

                    // This flag is set after the loop, so every view made here is reported as new
                    // and is closed after its capture.
                    generatedNewRhinoViews = true;
                }
                else
                {
                    var activeView = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView;
                    if (!(activeView is null)) rhinoViews.Add(activeView);
                    generatedNewRhinoViews = false;
                }
            }

            return generatedNewRhinoViews;
        }

        /// <summary>
        /// Builds capture settings for one view from the options. The 300 dpi passed to the
        /// constructor is replaced straight away by the stored resolution, which can range from 0
        /// to 1200.
        /// </summary>
        public static void GenerateViewCaptureSettings(ScreenCaptureData screenCaptureData, Rhino.Display.RhinoView myActiveView, int width, int height, out Rhino.Display.ViewCaptureSettings viewCaptureSettings)
        {
            viewCaptureSettings = new Rhino.Display.ViewCaptureSettings(myActiveView, new System.Drawing.Size(width, height), 300);

            // Raster: Gives us the option to save as JPG, PNG, TIFF.
            // Native: Allows us to output it as PDF, AI, PS, DWG, DXF
            viewCaptureSettings.RasterMode = true;

            viewCaptureSettings.Resolution = screenCaptureData.Resolution;

            // For transparent output, every background layer is left out of the capture.
            if (screenCaptureData.Transparent)
            {
                viewCaptureSettings.DrawBackground = false;
                viewCaptureSettings.DrawBackgroundBitmap = false;
                viewCaptureSettings.DrawWallpaper = false;
            }
            else
            {
                viewCaptureSettings.DrawBackground = true;
                viewCaptureSettings.DrawBackgroundBitmap = true;
                viewCaptureSettings.DrawWallpaper = true;
            }

            // An empty Drawings list switches every optional element off. Code 0 switches them all
            // on, whatever else the list holds. Otherwise codes 1..5 switch on the axis, grid,
            // clipping planes, lights and locked objects one by one.
            if (screenCaptureData.Drawings.Count < 1)
            {
                viewCaptureSettings.DrawAxis = false;
                viewCaptureSettings.DrawGrid = false;
                viewCaptureSettings.DrawClippingPlanes = false;
                viewCaptureSettings.DrawLights = false;
                viewCaptureSettings.DrawLockedObjects = false;
            }
            else if(screenCaptureData.Drawings.Contains(0))
            {
                viewCaptureSettings.DrawAxis = true;
                viewCaptureSettings.DrawGrid = true;
                viewCaptureSettings.DrawClippingPlanes = true;
                viewCaptureSettings.DrawLights = true;
                viewCaptureSettings.DrawLockedObjects = true;
            }
            else
            {
                if (screenCaptureData.Drawings.Contains(1)) viewCaptureSettings.DrawAxis = true;
                else viewCaptureSettings.DrawAxis = false;
                if (screenCaptureData.Drawings.Contains(2)) viewCaptureSettings.DrawGrid = true;
                else viewCaptureSettings.DrawGrid = false;
                if (screenCaptureData.Drawings.Contains(3)) viewCaptureSettings.DrawClippingPlanes = true;
                else viewCaptureSettings.DrawClippingPlanes = false;
                if (screenCaptureData.Drawings.Contains(4)) viewCaptureSettings.DrawLights = true;
                else viewCaptureSettings.DrawLights = false;
                if (screenCaptureData.Drawings.Contains(5)) viewCaptureSettings.DrawLockedObjects = true;
                else viewCaptureSettings.DrawLockedObjects = false;
            }

            // ColourMode maps 0 to display colour, 1 to print colour and 2 to black and white. The
            // last branch only applies to objects whose properties were set without going through
            // the constructor.
            if (screenCaptureData.ColourMode == 0) viewCaptureSettings.OutputColor = Rhino.Display.ViewCaptureSettings.ColorMode.DisplayColor;
            else if (screenCaptureData.ColourMode == 1) viewCaptureSettings.OutputColor = Rhino.Display.ViewCaptureSettings.ColorMode.PrintColor;
            else if (screenCaptureData.ColourMode == 2) viewCaptureSettings.OutputColor = Rhino.Display.ViewCaptureSettings.ColorMode.BlackAndWhite;
            else viewCaptureSettings.OutputColor = Rhino.Display.ViewCaptureSettings.ColorMode.DisplayColor;


            // The scale to apply to all wire thicknesses
            // View capture wire thickness has a magnification of 2x compared to screen display.
            viewCaptureSettings.WireThicknessScale = screenCaptureData.WireThicknessScale;

            // Point size in millimeters when drawn in output
            viewCaptureSettings.PointSizeMillimeters = screenCaptureData.PointSizeMillimenters;

            // Margins is read as left, top, right, bottom, in millimetres. The four indices are
            // valid because the constructor stores either none or exactly four values.
            if (screenCaptureData.Margins.Count < 1)
            {
                viewCaptureSettings.DrawMargins = false;
            } 
            else
            {
                viewCaptureSettings.DrawMargins = true;
                double marginLeft = screenCaptureData.Margins[0];
                double marginTop = screenCaptureData.Margins[1];
                double marginRight = screenCaptureData.Margins[2];
                double marginBottom = screenCaptureData.Margins[3];
                viewCaptureSettings.SetMargins(Rhino.UnitSystem.Millimeters, marginLeft, marginTop, marginRight, marginBottom);
            }

        }

        /// <summary>
        /// Captures one bitmap, saves it with the extension for iExtension, and disposes it. The
        /// Bitmap built from width and height is replaced at once by the capture, whose size comes
        /// from the settings.
        /// </summary>
        public static void GenerateAndSaveBitmaps(int width, int height, Rhino.Display.ViewCaptureSettings viewCaptureSettings, string filename, int iExtension, ScreenCaptureData screenCaptureData)
        {
            System.Drawing.Bitmap generatedImage = new System.Drawing.Bitmap(width, height);
            generatedImage = Rhino.Display.ViewCapture.CaptureToBitmap(viewCaptureSettings);

            if (screenCaptureData.Transparent)
            {
                // MakeTransparent() without an argument makes the colour of the bottom-left pixel
                // transparent in the whole image, so it depends on the background colour at that
                // corner. JPEG output keeps no alpha channel.
                generatedImage.MakeTransparent();
            }

            if(iExtension == 0)         
            {
                filename = System.IO.Path.Combine(filename + ".jpg");
                generatedImage.Save(filename, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            else if(iExtension == 1)    
            {
                filename = System.IO.Path.Combine(filename + ".png");
                generatedImage.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
            }
            else                        
            {
                filename = System.IO.Path.Combine(filename + ".tif");
                generatedImage.Save(filename, System.Drawing.Imaging.ImageFormat.Tiff);
            }

            generatedImage.Dispose();
        }

        /// <summary>
        /// Captures the active view once for each built-in mode and once for the "AA_Archi" mode.
        /// It returns false only when name or folder is blank. A folder that does not exist falls
        /// back to the Desktop.
        /// </summary>
        public static bool CustomCapture(RhinoDoc rhDoc, string name, int variation, int iExtension, string folder, int width, int height, int sleep_ms)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(folder) || string.IsNullOrWhiteSpace(folder)) return false;
            if (!System.IO.Directory.Exists(folder)) folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            string path = System.IO.Path.Combine(folder, name);

            // The variation is held in 0..9999 and padded to four digits. For example, 7 gives
            // "0007", 42 gives "0042" and 12345 gives "9999".
            if (variation < 0) variation = 0;
            if (variation > 9999) variation = 9999;
            string number = variation.ToString();
            if (variation < 10) number = "000" + number;
            else if (variation < 100) number = "00" + number;
            else if (variation < 1000) number = "0" + number;

            // Sizes are held within 12..8000 pixels, in the same way as in CaptureViewsToBitmaps.
            if (width < 0) width = Math.Abs(width);
            if (width < 12) width = 12;
            if (width > 8000) width = 8000;
            if (height < 0) height = Math.Abs(height);
            if (height < 12) height = 12;
            if (height > 8000) height = 8000;


            // Set Up the View Capture Information

            Rhino.Display.RhinoView view = rhDoc.Views.ActiveView;
            Rhino.Display.ViewCaptureSettings viewCaptureSettings = new Rhino.Display.ViewCaptureSettings(view, new System.Drawing.Size(width, height), 300.0);


            // Raster: Gives us the option to save as JPG, PNG, TIFF.
            // Native: Allows us to output it as PDF, AI, PS, DWG, DXF
            viewCaptureSettings.RasterMode = true;

            viewCaptureSettings.Resolution = 300.0;


            viewCaptureSettings.DrawBackground = false;
            viewCaptureSettings.DrawBackgroundBitmap = false;
            viewCaptureSettings.DrawWallpaper = false;

            viewCaptureSettings.DrawAxis = false;
            viewCaptureSettings.DrawGrid = false;
            viewCaptureSettings.DrawClippingPlanes = false;
            viewCaptureSettings.DrawLights = false;
            viewCaptureSettings.DrawLockedObjects = false;

            viewCaptureSettings.OutputColor = Rhino.Display.ViewCaptureSettings.ColorMode.DisplayColor;

            // The scale to apply to all wire thicknesses
            // View capture wire thickness has a magnification of 2x compared to screen display.
            viewCaptureSettings.WireThicknessScale = 1.0;

            // Point size in millimeters when drawn in output
            viewCaptureSettings.PointSizeMillimeters = 1.0;

            viewCaptureSettings.DrawMargins = false;


            // Create Custom Display Mode with Transparency
            List<Guid> renderingMode = new List<Guid>();
            List<string> renderingModeNames = new List<string>();
            string modeNamePrivate;
            // updateD is false, so an existing "AA_Archi" mode is used with its current
            // attributes. A new one is an unmodified copy of Technical.
            CreateDisplayMode_AA(rhDoc, false, out modeNamePrivate);
            renderingMode.Add(Rhino.Display.DisplayModeDescription.FindByName(modeNamePrivate).Id);
            renderingModeNames.Add(modeNamePrivate);
            renderingMode.Add(Rhino.Display.DisplayModeDescription.ShadedId);
            renderingModeNames.Add("Shaded");
            renderingMode.Add(Rhino.Display.DisplayModeDescription.TechId);
            renderingModeNames.Add("Technical");
            renderingMode.Add(Rhino.Display.DisplayModeDescription.PenId);
            renderingModeNames.Add("Pen");
            renderingMode.Add(Rhino.Display.DisplayModeDescription.AmbientOcclusionId);
            renderingModeNames.Add("AmbientOcclusion");
            renderingMode.Add(Rhino.Display.DisplayModeDescription.RenderedId);
            renderingModeNames.Add("Rendered");
            renderingMode.Add(Rhino.Display.DisplayModeDescription.RenderedShadowsId);
            renderingModeNames.Add("RenderedShadows");

            // Each file is named path_modeName_number plus the extension, for example
            // "model_Pen_0007.png". Modes that are not installed are skipped.
            for (int i = 0; i < renderingMode.Count; i++)
            {
                // Check to see if 'displayType[i]' is null
                if (Rhino.Display.DisplayModeDescription.GetDisplayMode(renderingMode[i]) is null) continue;

                view.MainViewport.DisplayMode = Rhino.Display.DisplayModeDescription.GetDisplayMode(renderingMode[i]);
                rhDoc.Views.Redraw();
                // The pause gives the viewport time to finish redrawing in the new mode before it
                // is captured.
                System.Threading.Thread.Sleep(sleep_ms);

                System.Drawing.Bitmap bitmap = Rhino.Display.ViewCapture.CaptureToBitmap(viewCaptureSettings);
                // The background here is always made transparent, using the bottom-left pixel
                // colour, whatever format is chosen.
                bitmap.MakeTransparent();
                if (iExtension == 0) bitmap.Save(System.IO.Path.Combine(path + "_" + renderingModeNames[i] + "_" + number + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                else if (iExtension == 1) bitmap.Save(System.IO.Path.Combine(path + "_" + renderingModeNames[i] + "_" + number + ".png"), System.Drawing.Imaging.ImageFormat.Png);
                else bitmap.Save(System.IO.Path.Combine(path + "_" + renderingModeNames[i] + "_" + number + ".tif"), System.Drawing.Imaging.ImageFormat.Tiff);
                bitmap.Dispose();
            }

            // The view is left in Shaded mode afterwards, whatever mode it showed before.
            view.MainViewport.DisplayMode = Rhino.Display.DisplayModeDescription.GetDisplayMode(Rhino.Display.DisplayModeDescription.ShadedId);
            rhDoc.Views.Redraw();

            return true;
        }

        /// <summary>
        /// Makes sure a display mode named "AA_Archi" exists, as a copy of Technical when it is
        /// missing, and returns its name. Its attributes are only rewritten when updateD is true.
        /// </summary>
        public static void CreateDisplayMode_AA(RhinoDoc rhDoc, bool updateD, out string displayName)
        {
            displayName = "AA_Archi";
            System.Drawing.Color ambient = System.Drawing.Color.LightGray;
            System.Drawing.Color curveColor = System.Drawing.Color.DarkGray;
            System.Drawing.Color objectColor = System.Drawing.Color.White;
            System.Drawing.Color shadowColor = System.Drawing.Color.DimGray;
            int curveThickness = 1;
            double pointSize = 2.0;

            var dispMode = Rhino.Display.DisplayModeDescription.FindByName(displayName);

            if (dispMode is null)
            {
                Guid newPipelineId = Rhino.Display.DisplayModeDescription.CopyDisplayMode(Rhino.Display.DisplayModeDescription.TechId, displayName);
                dispMode = Rhino.Display.DisplayModeDescription.GetDisplayMode(newPipelineId);
            }

            if(updateD)
            {
                dispMode.EnglishName = displayName;
                dispMode.DisplayAttributes.EnglishName = displayName;
                dispMode.SupportsShading = true;
                dispMode.SupportsShadeCommand = true;

                // Sets whether locked objects are drawn behind other objects.
                dispMode.DisplayAttributes.LockedObjectsDrawBehindOthers = false;

                // Sets whether or not Rhino annotation objects are displayed.
                dispMode.DisplayAttributes.ShowAnnotations = true;

                // Sets whether or not Rhino clipping-plane objects are displayed.
                dispMode.DisplayAttributes.ShowClippingPlanes = false;

                // Sets whether or not Rhino curve objects are displayed.
                dispMode.DisplayAttributes.ShowCurves = true;

                // Sets whether control vertices of curves, polysurfaces, surfaces, and so on are displayed.
                dispMode.DisplayAttributes.ShowGrips = true;

                // Sets whether surface isocurves are displayed.
                dispMode.DisplayAttributes.ShowIsoCurves = false;

                // Sets whether or not Rhino light objects are displayed.
                dispMode.DisplayAttributes.ShowLights = false;

                // Sets whether or not Rhino point clouds are displayed.
                dispMode.DisplayAttributes.ShowPointClouds = true;

                // Sets whether or not Rhino point clouds are displayed.
                dispMode.DisplayAttributes.ShowPointClouds = true;

                // Sets whether or not Rhino point objects are displayed.
                dispMode.DisplayAttributes.ShowPoints = true;

                // Sets whether or not Rhino point clouds are displayed.
                dispMode.DisplayAttributes.ShowPointClouds = true;

                // Sets whether the realtime render progress bar is visible in the corner of the viewport.
                dispMode.DisplayAttributes.ShowRealtimeRenderProgressBar = true;

                // Sets whether surface and polysurface surface edges are displayed.
                dispMode.DisplayAttributes.ShowSurfaceEdges = true;

                // Sets whether tangent edges are displayed.
                dispMode.DisplayAttributes.ShowTangentEdges = true;

                // Sets whether tangent seams are displayed.
                dispMode.DisplayAttributes.ShowTangentSeams = true;

                // Sets whether or not Rhino text objects are displayed.
                dispMode.DisplayAttributes.ShowText = true;

                // Sets whether all objects are drawn in x-ray mode.
                dispMode.DisplayAttributes.XrayAllObjects = false;

                // The fill mode is set before SetFill so the white solid colour is used as the
                // background.
                dispMode.DisplayAttributes.FillMode = Rhino.Display.DisplayPipelineAttributes.FrameBufferFillMode.SolidColor;
                // Sets the background fill colour.
                dispMode.DisplayAttributes.SetFill(System.Drawing.Color.White);

                // Disables the transparent mode in the display pipeline. This is useful for producing output that does not contain any soft (alpha blended or dithered) edges. 
                dispMode.DisplayAttributes.DisableTransparency = false;

                // Returns or sets ambient light color.
                dispMode.DisplayAttributes.AmbientLightingColor = ambient;

                // Sets whether objects cast shadows.
                dispMode.DisplayAttributes.CastShadows = true;

                // Returns or sets shadow color.
                dispMode.DisplayAttributes.ShadowColor = shadowColor;

                // Returns or sets whether or not highlight coloring is ignored.
                dispMode.DisplayAttributes.IgnoreHighlights = false;

                // Sets whether objects shade with per-vertex colors.
                dispMode.DisplayAttributes.ShadeVertexColors = false;

                // Sets whether shaded mode is enabled.
                dispMode.DisplayAttributes.ShadingEnabled = true;

                // Returns or sets the color of curves.
                dispMode.DisplayAttributes.CurveColor = curveColor;

                // Sets the thickness of curve objects.
                dispMode.DisplayAttributes.CurveThickness = curveThickness;

                // Sets whether curve objects are drawn with a single color.
                dispMode.DisplayAttributes.UseSingleCurveColor = true;

                // Returns or sets the object color, which is the color used when objects are not selected or given a custom color.
                dispMode.DisplayAttributes.ObjectColor = objectColor;

                // Gets or sets whether or not objects are to use the material assigned to the object rather than any custom material in the RhinoViewport.
                dispMode.DisplayAttributes.UseAssignedObjectMaterial = false;

                // Object color settings
                dispMode.DisplayAttributes.UseCustomObjectColor = false;              // Gets or sets whether or not objects are drawn with a custom object colour.
                // With custom colours turned off, objects are drawn in their own layer or object
                // colours in this mode.
                dispMode.DisplayAttributes.UseCustomObjectColorBackfaces = false;     // Gets or sets whether or not backfaces are drawn with a custom object colour.

                // Returns the surface edge thickness.
                dispMode.DisplayAttributes.SurfaceEdgeThickness = curveThickness;

                // Sets value of the point radius slider.
                dispMode.DisplayAttributes.PointRadius = (float)pointSize;

                // Returns or sets value of the point style.
                dispMode.DisplayAttributes.PointStyle = Rhino.Display.PointStyle.RoundControlPoint;

                // Returns or sets the colour of all mesh wires.
                dispMode.DisplayAttributes.MeshSpecificAttributes.AllMeshWiresColor = curveColor;

                // Sets whether mesh edges are highlighted.
                dispMode.DisplayAttributes.MeshSpecificAttributes.HighlightMeshes = true;

                // Returns or sets the thickness of mesh wires (triangles and quadrangle edges).
                dispMode.DisplayAttributes.MeshSpecificAttributes.MeshWireThickness = curveThickness;

                // Sets whether the mesh vertices are drawn.
                dispMode.DisplayAttributes.MeshSpecificAttributes.ShowMeshVertices = false;

                // Sets whether the mesh wires (triangle and quad edges) are drawn.
                dispMode.DisplayAttributes.MeshSpecificAttributes.ShowMeshWires = false;

                // Sets whether transparent and translucent axes and grid lines are used to draw the document grid.
                dispMode.DisplayAttributes.ViewSpecificAttributes.BlendGrid = false;

                // Sets whether the grid is drawn.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawGrid = false;

                // Sets whether the grid axes are drawn.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawGridAxes = false;

                // Sets whether the transparent grid plane is shown in a view.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawTransparentGridPlane = false;

                // Sets whether or not the world axis, an icon in the lower left hand corner of the viewport, is displayed.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawWorldAxes = false;

                // Sets whether the z-axis is displayed.
                dispMode.DisplayAttributes.ViewSpecificAttributes.DrawZAxis = false;

                // Sets whether the grid displays above or underneath objects.
                dispMode.DisplayAttributes.ViewSpecificAttributes.ShowGridOnTop = false;

                // Sets whether the document grid settings are used.
                dispMode.DisplayAttributes.ViewSpecificAttributes.UseDocumentGrid = false;

                // Returns or sets the horizontal viewport scale.
                dispMode.DisplayAttributes.ViewSpecificAttributes.HorizontalViewportScale = 1;

                // Returns or sets the vertical viewport scale.
                dispMode.DisplayAttributes.ViewSpecificAttributes.VerticalViewportScale = 1;

                Rhino.Display.DisplayModeDescription.UpdateDisplayMode(dispMode);
                rhDoc.Views.Redraw();
            }
        }

        // Turns off the preview of curves on a layer tree if an isosurface was used.
        public static void DisableIsoSurfacePreview(RhinoDoc rhDoc, string layer, out int count)
        {
            // A count of -1 means the layer name was not found. Otherwise the count is the number
            // of objects processed.
            count = -1;
            //defines lists for layers and bjects to be processed
            List<Layer> layers = new List<Layer>();
            List<RhinoObject> objects;

            //gets the flowlayer and its sublayers from rhino, adds them to the layer list
            Layer flowLayer = rhDoc.Layers.FindName(layer);
            if (flowLayer == null) return;
            Layer[] sublayers = flowLayer.GetChildren();
            layers.Add(flowLayer);
            if (sublayers != null && sublayers.Length != 0) layers.AddRange(sublayers);

            //searches if the sublayers have sublayers themselves and adds to the layer list
            for (int i = 0; i < layers.Count; i++)
            {
                Layer[] sublayerCheck = layers[i].GetChildren();
                if (sublayerCheck != null && sublayerCheck.Length != 0) layers.AddRange(sublayerCheck);
            }

            //gets all objects from rhino on the so-far found layers, add to object list
            objects = new List<RhinoObject>();
            for (int i = 0; i < layers.Count; i++)
            {
                RhinoObject[] foundObjects = rhDoc.Objects.FindByLayer(layers[i]);
                if (foundObjects != null && foundObjects.Length != 0) objects.AddRange(foundObjects);
            }

            //switch off streamline(=wiredensity) preview for each found object
            foreach (RhinoObject ro in objects)
            {
                // The attributes are changed on a copy, assigned back, and committed. A wire
                // density of -1 hides the surface isocurves.
                var roAttributes = ro.Attributes;
                roAttributes.WireDensity = -1;
                ro.Attributes = roAttributes;
                ro.CommitChanges();
            }
            count = objects.Count;
            rhDoc.Views.Redraw();
        }
}
}
