/*
 * Tests the screen capture components against the running Rhino document. ScreenCaptureSettings
 * turns its inputs into a ScreenCaptureData, and ScreenCapture uses that data to write one image
 * file for each view and display mode. Further tests call ScreenCaptureData's static helpers
 * directly. Each test instance gets its own temporary folder, which the constructor creates and
 * Dispose deletes with its contents. The collection runs these tests one at a time, because
 * captures open views and add display modes in the shared document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>The captures change the one document's views and display modes: run alone, after the others.</summary>
    [CollectionDefinition("Screen capture", DisableParallelization = true)]
    public class ScreenCaptureCollection { }

    /// <summary>Area L: Screen Capture Settings, Screen Capture, and the ScreenCaptureData rules they rest on.</summary>
    [Collection("Screen capture")]
    public class ScreenCaptureTests : IDisposable
    {
        /// <summary>
        /// The GUID gives each test its own folder, so file counts and names never see another
        /// test's output.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gs3d-capture-" + Guid.NewGuid().ToString("N"));

        public ScreenCaptureTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Solves the settings component and returns its single ScreenCaptureData output.
        /// </summary>
        private static ScreenCaptureData Settings(params object[] inputs) => Host.Solve(new ScreenCaptureSettings(), inputs).Out<ScreenCaptureData>(0).Single();

        /// <summary>Solves the same component again with new input, as a user changing its wires would.</summary>
        private static List<string> Again(GH_Component c, params object[] inputs)
        {
            // Input data is emptied first so that only the new inputs reach the next solve. The
            // component object is kept, so any counter it holds carries on between solves.
            foreach (var p in c.Params.Input) p.ClearData();
            return Host.Solve(c, inputs).Out<string>(0);
        }

        private static (int, int, Guid) Image(string file)
        {
            // Width, height and file format of an image. The using block disposes the bitmap, so
            // the file is not held open when Dispose deletes the folder.
            using (var b = new Bitmap(file)) return (b.Width, b.Height, b.RawFormat.Guid);
        }

        /// <summary>
        /// File names sorted ordinally, which puts "n_10" before "n_2".
        /// </summary>
        private static string[] Files(string folder) => Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray();

        [Fact]
        public void SettingsClampSortAndPadTheirInputs()
        {
            // Inputs in order: viewport type, display modes, transparent, drawing options, colour
            // mode, wire thickness scale, point size, resolution, margins.
            var s = Settings(-5, new List<int> { 3, 1, 3, 12, -2 }, true, new List<int> { -3, 7, 1, -1 }, 5, -2.0, -1.0, -2400, new List<double> { 5, -2 });
            Assert.True(s.LargerConstructor);
            Assert.Equal(2, s.ViewportType);
            // {3,1,3,12,-2} becomes {1,2,3,9}: the duplicate goes, -2 is mirrored to 2, 12 is held
            // at 9, and the result is sorted.
            Assert.Equal(new[] { 1, 2, 3, 9 }, s.DisplayModes);
            Assert.True(s.Transparent);
            // Only values below -1 are mirrored: -1 stays and matches no drawing option.
            Assert.Equal(new[] { -1, 1, 3, 5 }, s.Drawings);
            // Colour 5 comes out as 2, wire scale -2 as 2, point size -1 as 0, and resolution
            // -2400 as 1200.
            Assert.Equal((2, 2.0, 0.0, 1200), (s.ColourMode, s.WireThicknessScale, s.PointSizeMillimenters, s.Resolution));
            // The mirrored -2 becomes 2 and is repeated until there are four margins.
            Assert.Equal(new[] { 5.0, 2, 2, 2 }, s.Margins);

            // Unwired lists stay empty: no modes, no drawing options, no margins.
            var d = Settings(1);
            // Defaults for the unwired scalar inputs.
            Assert.Equal((1, false, 0, 1.0, 1.0, 300), (d.ViewportType, d.Transparent, d.ColourMode, d.WireThicknessScale, d.PointSizeMillimenters, d.Resolution));
            Assert.Empty(d.DisplayModes);
            Assert.Empty(d.Drawings);
            Assert.Empty(d.Margins);
        }

        [Fact]
        public void CaptureWritesOneImagePerViewAndModeOnlyWhenAsked()
        {
            // Viewport type 1 is the four standard views. Modes 8 and 1 come out as Pen and
            // Wireframe, with Wireframe listed first.
            var settings = Settings(1, new List<int> { 8, 1 });
            var c = new ScreenCapture();
            // Capture inputs in order: capture flag, folder, name, extension, width, height,
            // settings, counter start, reset.
            Assert.Empty(Again(c, false, dir, "cap", 1, 64, 48, settings, 3, false));
            Assert.Empty(Directory.GetFiles(dir));

            var paths = Again(c, true, dir, "cap", 1, 64, 48, settings, 3, false);
            // Returned paths have no extension and follow name_counter_view_mode: 4 views by 2
            // modes gives 8 paths.
            var expected = new[] { "Top", "Front", "Right", "Perspective" }.SelectMany(v => new[] { "Wireframe", "Pen" }.Select(m => Path.Combine(dir, $"cap_3_{v}_{m}"))).ToList();
            Assert.Equal(expected, paths);
            // Extension code 1 writes PNG.
            Assert.Equal(expected.Select(p => Path.GetFileName(p) + ".png").OrderBy(f => f, StringComparer.Ordinal), Files(dir));
            Assert.All(paths, p => Assert.Equal((64, 48, ImageFormat.Png.Guid), Image(p + ".png")));

            // Without Capture the last paths come out again and nothing more is written.
            Assert.Equal(expected, Again(c, false, dir, "cap", 1, 64, 48, settings, 3, false));
            // Still only the eight files from the single capture.
            Assert.Equal(8, Directory.GetFiles(dir).Length);
        }

        [Fact]
        public void CounterStartsAtTheStartAdvancesPerCaptureAndResets()
        {
            // Settings not made by the Settings component are replaced by the defaults: the active view only, in its own mode.
            var loose = new ScreenCaptureData { ViewportType = 1, DisplayModes = new List<int> { 1, 8 } };
            // One component object across all runs, so the counter carries over from run to run.
            var c = new ScreenCapture();
            // Start 3 gives 3, then 4. A lower start of 2 still gives 5, and a higher start of 10
            // jumps to 10. A reset returns to the start, 2. Paths have no view or mode part here.
            var runs = new (int start, bool reset, int number)[] { (3, false, 3), (3, false, 4), (2, false, 5), (10, false, 10), (2, true, 2) };
            foreach (var (start, reset, number) in runs)
                Assert.Equal(new[] { Path.Combine(dir, "n_" + number) }, Again(c, true, dir, "n", 0, 30, 20, loose, start, reset));
            // Extension code 0 writes JPEG.
            Assert.Equal(new[] { "n_10.jpg", "n_2.jpg", "n_3.jpg", "n_4.jpg", "n_5.jpg" }, Files(dir));
            Assert.Equal((30, 20, ImageFormat.Jpeg.Guid), Image(Path.Combine(dir, "n_3.jpg")));
        }

        [Fact]
        public void CaptureMendsABlankNameAndHoldsExtensionAndSizeInRange()
        {
            // A blank name is "ViewCapture", extension -1 is png and 9 is tif, sizes are held within 12..8000.
            Assert.Equal(new[] { Path.Combine(dir, "ViewCapture_0") }, Host.Solve(new ScreenCapture(), true, dir, " ", -1, -5, 20000).Out<string>(0));
            Assert.Equal((12, 8000, ImageFormat.Png.Guid), Image(Path.Combine(dir, "ViewCapture_0.png")));
            // Height 7 is raised to the minimum of 12.
            Host.Solve(new ScreenCapture(), true, dir, "t", 9, 40, 7);
            Assert.Equal((40, 12, ImageFormat.Tiff.Guid), Image(Path.Combine(dir, "t_0.tif")));
            Assert.Equal(new[] { "ViewCapture_0.png", "t_0.tif" }, Files(dir));
        }

        [Fact]
        public void SettingsConstructorMendsNaNsNullsAndExtraMargins()
        {
            // Called directly, the constructor turns null lists into empty ones and NaN scales
            // into 1. It keeps a resolution of 0, and it keeps only the first four margins, with
            // -2 mirrored.
            var s = new ScreenCaptureData(0, null, false, null, 1, double.NaN, double.NaN, 0, new List<double> { 1, -2, 3, 4, 5, 6 });
            Assert.Empty(s.DisplayModes);
            Assert.Empty(s.Drawings);
            Assert.Equal((1.0, 1.0, 0), (s.WireThicknessScale, s.PointSizeMillimenters, s.Resolution));
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, s.Margins);
            // The empty constructor draws everything (option 0) and is not taken as the component's settings.
            var d = new ScreenCaptureData();
            // LargerConstructor stays false, which is how the capture component tells these
            // settings from the Settings component's.
            Assert.False(d.LargerConstructor);
            Assert.Equal(new[] { 0 }, d.Drawings);
        }

        [Fact]
        public void DisplayModesFollowTheCodeOrderAndArchiIsMadeOnce()
        {
            var data = new ScreenCaptureData { DisplayModes = new List<int> { 9, 7, 2, 1 } };
            // The modes come out in ascending code order (1, 2, 7, 9), not in the order they were
            // given.
            ScreenCaptureData.GetDisplayModeDescription(data, out var modes);
            Assert.Equal(new[] { "Wireframe", "Shaded", "Archi-3DGS", "Ambient Occlusion" }, modes.Select(m => m.EnglishName));
            // The mode count is taken after the first call, so the second call must not add a
            // second Archi-3DGS.
            int count = DisplayModeDescription.GetDisplayModes().Length;
            ScreenCaptureData.GetDisplayModeDescription(data, out modes);
            Assert.Equal(count, DisplayModeDescription.GetDisplayModes().Length);
            Assert.Single(DisplayModeDescription.GetDisplayModes(), m => m.EnglishName == "Archi-3DGS");

            // Archi-3DGS is a copy of Technical with the code's own attributes stored.
            var archi = DisplayModeDescription.FindByName("Archi-3DGS").DisplayAttributes;
            Assert.Equal((Color.DarkGray, 1, 3f, false, false), (archi.CurveColor, archi.CurveThickness, archi.PointRadius, archi.ShadingEnabled, archi.ViewSpecificAttributes.DrawGrid));

            // Code 0 is every mode there is, Archi-3DGS included.
            ScreenCaptureData.GetDisplayModeDescription(new ScreenCaptureData { DisplayModes = new List<int> { 0 } }, out modes);
            // Code 0 returns the same modes as GetDisplayModes, in the same order.
            Assert.Equal(DisplayModeDescription.GetDisplayModes().Select(m => m.Id), modes.Select(m => m.Id));
        }

        [Fact]
        public void CaptureSettingsFollowTheDrawingOptionsAndColour()
        {
            RhinoView view = RhinoDoc.ActiveDoc.Views.ActiveView;
            ViewCaptureSettings Make(List<int> drawings, int colour, List<double> margins, bool transparent = false)
            {
                // The settings use resolution 600 and a 100 by 80 capture size; the colour mode is
                // set after construction.
                ScreenCaptureData.GenerateViewCaptureSettings(new ScreenCaptureData(0, null, transparent, drawings, 0, 1, 1, 600, margins) { ColourMode = colour }, view, 100, 80, out var s);
                return s;
            }
            // Drawing options 1 to 5 map, in this order, to axis, grid, clipping planes, lights
            // and locked objects.
            bool[] Drawn(ViewCaptureSettings s) => new[] { s.DrawAxis, s.DrawGrid, s.DrawClippingPlanes, s.DrawLights, s.DrawLockedObjects };

            // An empty option list draws none of them, while option 0 draws all of them.
            Assert.Equal(new bool[5], Drawn(Make(new List<int>(), 0, null)));
            Assert.Equal(new[] { true, true, true, true, true }, Drawn(Make(new List<int> { 3, 0 }, 0, null)));
            // Options 5 and 2 switch on only locked objects and grid.
            Assert.Equal(new[] { false, true, false, false, true }, Drawn(Make(new List<int> { 5, 2 }, 0, null)));

            // Colour 7 is outside 0..2 and falls back to display colour.
            var colours = new[] { 0, 1, 2, 7 }.Select(k => Make(null, k, null).OutputColor).ToArray();
            Assert.Equal(new[] { ViewCaptureSettings.ColorMode.DisplayColor, ViewCaptureSettings.ColorMode.PrintColor, ViewCaptureSettings.ColorMode.BlackAndWhite, ViewCaptureSettings.ColorMode.DisplayColor }, colours);

            var opaque = Make(null, 0, null);
            // Opaque captures keep the background, background bitmap and wallpaper; margins are
            // not drawn.
            Assert.Equal((true, true, true, 600.0, false), (opaque.DrawBackground, opaque.DrawBackgroundBitmap, opaque.DrawWallpaper, opaque.Resolution, opaque.DrawMargins));
            var clear = Make(null, 0, null, true);
            Assert.Equal((false, false, false), (clear.DrawBackground, clear.DrawBackgroundBitmap, clear.DrawWallpaper));
        }

        [Fact]
        public void CaptureDrawsInsideTheMarginsLeftTopRightBottom()
        {
            // 127 dpi is 5 pixels a millimetre: margins of 5, 10, 20 and 40 mm leave x 25..400 and y 50..300 of 500 x 500.
            Guid box = RhinoDoc.ActiveDoc.Objects.AddBox(new Box(Plane.WorldXY, new Interval(0, 2), new Interval(0, 1), new Interval(0, 1)), null);
            try
            {
                // Viewport type 0 captures the active view, at 127 dpi, with margins given as
                // left, top, right, bottom.
                var settings = Settings(0, null, false, null, 0, 1.0, 1.0, 127, new List<double> { 5, 10, 20, 40 });
                var path = Host.Solve(new ScreenCapture(), true, dir, "m", 1, 500, 500, settings).Out<string>(0).Single();
                // The bounds start beyond the image, so the first non-background pixel sets all
                // four.
                int x0 = 500, y0 = 500, x1 = -1, y1 = -1;
                using (var b = new Bitmap(path + ".png"))
                {
                    // The corner lies inside the margin, so its colour is taken as the background.
                    Color background = b.GetPixel(0, 0);
                    for (int x = 0; x < 500; x++)
                        for (int y = 0; y < 500; y++)
                            if (b.GetPixel(x, y) != background) { x0 = Math.Min(x0, x); y0 = Math.Min(y0, y); x1 = Math.Max(x1, x); y1 = Math.Max(y1, y); }
                }
                // The drawing sits in the middle of that area and fills 90% of it one way.
                Assert.True(x0 >= 25 && x1 <= 400 && y0 >= 50 && y1 <= 300, $"drawn in {x0}..{x1} x {y0}..{y1}");
                // The drawable area centres on x (25+400)/2 = 212.5 and y (50+300)/2 = 175.
                Assert.InRange((x0 + x1) / 2.0, 211.5, 213.5);
                Assert.InRange((y0 + y1) / 2.0, 174, 176);
                // The area is 375 by 250, and 90% of that is 337.5 by 225.
                Assert.True(Math.Abs(x1 - x0 - 337.5) <= 2 || Math.Abs(y1 - y0 - 225) <= 2, $"drawn in {x0}..{x1} x {y0}..{y1}");
            }
            finally { RhinoDoc.ActiveDoc.Objects.Delete(box, true); }
        }

        [Fact]
        public void ViewsAreTheActiveTheStandardOrNewViewsRestoredFromNamedOnes()
        {
            var views = RhinoDoc.ActiveDoc.Views;
            RhinoView active = views.ActiveView;
            // Default data returns false and gives the active view.
            Assert.False(ScreenCaptureData.GenerateRhinoViews(new ScreenCaptureData(), out var found));
            Assert.Equal(new[] { active }, found);
            // Type 1 gives the four standard views and also returns false.
            Assert.False(ScreenCaptureData.GenerateRhinoViews(new ScreenCaptureData { ViewportType = 1 }, out found));
            Assert.Equal(new[] { "Top", "Front", "Right", "Perspective" }, found.Select(v => v.ActiveViewport.Name));
            RhinoView front = found[1], right = found[2];
            // Without named views, type 2 falls back to the active view. Two named views are then
            // added from the Front and Right viewports.
            if (RhinoDoc.ActiveDoc.NamedViews.Count == 0)
            {
                // With no named views the active view is taken, and not closed.
                Assert.False(ScreenCaptureData.GenerateRhinoViews(new ScreenCaptureData { ViewportType = 2 }, out found));
                Assert.Equal(new[] { active }, found);
                RhinoDoc.ActiveDoc.NamedViews.Add("North", front.MainViewport);
                RhinoDoc.ActiveDoc.NamedViews.Add("East", right.MainViewport);
            }

            // Each named view opens a new view in its projection; the capture closes them again.
            Assert.True(ScreenCaptureData.GenerateRhinoViews(new ScreenCaptureData { ViewportType = 2 }, out found));
            Assert.Equal(new[] { "North", "East" }, found.Select(v => v.ActiveViewport.Name));
            // Each new view's camera axes match the viewport its named view was saved from.
            Assert.Equal((front.MainViewport.CameraX, front.MainViewport.CameraY), (found[0].MainViewport.CameraX, found[0].MainViewport.CameraY));
            Assert.Equal((right.MainViewport.CameraX, right.MainViewport.CameraY), (found[1].MainViewport.CameraX, found[1].MainViewport.CameraY));
            Assert.All(found, v => Assert.True(v.Close()));

            var data = new ScreenCaptureData(2, null, false, null, 0, 1, 1, 300, null);
            // With an empty mode list the file names carry the view name but no mode.
            ScreenCaptureData.CaptureViewsToBitmaps(dir, "nv", 0, 1, 20, 20, data, new List<DisplayModeDescription>(), out var names);
            Assert.Equal(new[] { "nv_0_North.png", "nv_0_East.png" }, names.Select(n => Path.GetFileName(n) + ".png"));
            Assert.Equal(2, Directory.GetFiles(dir).Length);
            // After capturing through the named views, the active view is still the one it was
            // before.
            Assert.Same(active, views.ActiveView);
        }

        [Fact]
        public void TransparentCapturesLoseTheirBackground()
        {
            foreach (bool transparent in new[] { false, true })
            {
                // Display mode 1 is Wireframe.
                var settings = Settings(0, new List<int> { 1 }, transparent);
                // The name differs per pass (bgFalse or bgTrue), so the two images do not
                // overwrite each other.
                var path = Host.Solve(new ScreenCapture(), true, dir, "bg" + transparent, 1, 40, 30, settings).Out<string>(0).Single();
                using (var b = new Bitmap(path + ".png"))
                    Assert.Equal(transparent ? 0 : 255, b.GetPixel(0, b.Height - 1).A);
            }
        }
    }
}
