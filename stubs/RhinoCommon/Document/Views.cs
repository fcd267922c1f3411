// Stand-in for the host (RhinoCommon): views, viewports and view capture. Simplified: a viewport is
// a parallel projection (its screen right/up axes) and a display mode; a capture is drawn by the
// stand-in as the background and each visible object's bounding box outline, fitted to the image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    public enum DefinedViewportProjection
    {
        Top = 1,
    }

    public class RhinoView
    {
        internal RhinoView(RhinoDoc document, RhinoViewport viewport)
        {
            Document = document;
            MainViewport = viewport;
        }

        internal readonly RhinoDoc Document;

        public RhinoViewport MainViewport { get; }
        public RhinoViewport ActiveViewport => MainViewport;

        /// <summary>Closes the view; false when it was already closed.</summary>
        public bool Close() => Document.Views.Close(this);
    }

    public class RhinoViewport
    {
        Guid displayModeId;

        internal RhinoViewport(string name, Vector3d cameraX, Vector3d cameraY, Rectangle screenPort, Guid displayModeId)
        {
            Name = name;
            CameraX = cameraX;
            CameraY = cameraY;
            ScreenPort = screenPort;
            this.displayModeId = displayModeId;
        }

        public string Name { get; }

        /// <summary>World directions of the screen's right and up axes.</summary>
        internal Vector3d CameraX, CameraY;
        internal readonly Rectangle ScreenPort;

        /// <summary>A copy of the viewport's display mode, as stored by the mode list.</summary>
        public DisplayModeDescription DisplayMode
        {
            get => DisplayModeDescription.GetDisplayMode(displayModeId);
            set { if (value != null) displayModeId = value.Id; }
        }
    }

    public class ViewCaptureSettings
    {
        public enum ColorMode
        {
            DisplayColor = 0,
            PrintColor = 1,
            BlackAndWhite = 2,
        }

        public ViewCaptureSettings(RhinoView sourceView, Size mediaSize, double dpi)
        {
            View = sourceView;
            MediaSize = mediaSize;
            Resolution = dpi;
        }

        internal readonly RhinoView View;
        internal readonly Size MediaSize;
        /// <summary>Left, top, right and bottom margins in millimetres.</summary>
        internal double[] MarginsMm = new double[4];

        public bool DrawAxis { get; set; }
        public bool DrawBackground { get; set; } = true;
        public bool DrawBackgroundBitmap { get; set; } = true;
        public bool DrawClippingPlanes { get; set; }
        public bool DrawGrid { get; set; }
        public bool DrawLights { get; set; }
        public bool DrawLockedObjects { get; set; } = true;
        public bool DrawMargins { get; set; }
        public bool DrawWallpaper { get; set; } = true;
        public ColorMode OutputColor { get; set; } = ColorMode.DisplayColor;
        public double PointSizeMillimeters { get; set; } = 1;
        public bool RasterMode { get; set; } = true;
        /// <summary>Dots per inch; turns margins in millimetres into pixels.</summary>
        public double Resolution { get; set; }
        public double WireThicknessScale { get; set; } = 1;

        public void SetMargins(UnitSystem lengthUnits, double left, double top, double right, double bottom)
        {
            if (lengthUnits != UnitSystem.Millimeters) throw new NotImplementedException("stand-in: ViewCaptureSettings.SetMargins (units other than millimetres)");
            MarginsMm = new[] { left, top, right, bottom };
        }
    }

    public sealed class ViewCapture
    {
        ViewCapture() { }

        /// <summary>
        /// An image of the settings' size: the background (the display mode's solid fill, or white
        /// without background), then the outline of each visible object's bounding box (locked ones
        /// only with DrawLockedObjects) projected by the viewport and fitted inside the margins, in
        /// the object's display, print or black colour; with DrawAxis, the world X (red) and Y
        /// (green) axes. Null when the view is missing or the size is empty.
        /// </summary>
        public static Bitmap CaptureToBitmap(ViewCaptureSettings settings)
        {
            RhinoDoc doc = settings?.View?.Document;
            int width = settings?.MediaSize.Width ?? 0, height = settings?.MediaSize.Height ?? 0;
            if (doc == null || width < 1 || height < 1) return null;
            RhinoViewport viewport = settings.View.MainViewport;
            DisplayPipelineAttributes mode = viewport.DisplayMode?.DisplayAttributes;

            var boxes = new List<(Point3d[] Corners, Color Color)>();
            foreach (RhinoObject obj in doc.Objects.Live)
            {
                if (!obj.Visible || (obj.Attributes.Locked && !settings.DrawLockedObjects)) continue;
                Point3d[] corners = DocGeometry.Corners(obj.Geometry.GetBoundingBox(true));
                if (corners != null) boxes.Add((corners, DrawColor(obj, settings.OutputColor, doc)));
            }

            // Screen coordinates: u to the right, v up.
            Func<Point3d, PointF> uv = p => new PointF(
                (float)(p.X * viewport.CameraX.X + p.Y * viewport.CameraX.Y + p.Z * viewport.CameraX.Z),
                (float)(p.X * viewport.CameraY.X + p.Y * viewport.CameraY.Y + p.Z * viewport.CameraY.Z));
            List<PointF> all = boxes.SelectMany(b => b.Corners.Select(uv)).ToList();
            if (all.Count == 0) all.Add(uv(Point3d.Origin));
            float uMin = all.Min(p => p.X), uMax = all.Max(p => p.X), vMin = all.Min(p => p.Y), vMax = all.Max(p => p.Y);

            double mmToPx = settings.DrawMargins ? settings.Resolution / 25.4 : 0;
            float left = (float)(settings.MarginsMm[0] * mmToPx), top = (float)(settings.MarginsMm[1] * mmToPx);
            float right = (float)(settings.MarginsMm[2] * mmToPx), bottom = (float)(settings.MarginsMm[3] * mmToPx);
            var area = new RectangleF(left, top, width - left - right, height - top - bottom);
            if (area.Width < 1 || area.Height < 1) area = new RectangleF(0, 0, width, height);

            // 5% free space on each side; a single point sits in the middle.
            float du = uMax - uMin, dv = vMax - vMin;
            float scale = Math.Min(du > 0 ? area.Width / du : float.PositiveInfinity, dv > 0 ? area.Height / dv : float.PositiveInfinity);
            scale = float.IsInfinity(scale) ? 1 : 0.9f * scale;
            float uMid = (uMin + uMax) / 2, vMid = (vMin + vMax) / 2;
            Func<Point3d, PointF> toPixel = p =>
            {
                PointF q = uv(p);
                return new PointF(area.X + area.Width / 2 + (q.X - uMid) * scale, area.Y + area.Height / 2 - (q.Y - vMid) * scale);
            };

            var bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Color background = !settings.DrawBackground ? Color.White
                    : mode != null && mode.FillMode == DisplayPipelineAttributes.FrameBufferFillMode.SolidColor ? mode.FillColor
                    : Color.FromArgb(160, 160, 160);
                g.Clear(background);
                float penWidth = (float)Math.Max(1, settings.WireThicknessScale);
                foreach (var (corners, color) in boxes)
                {
                    using (var pen = new Pen(color, penWidth))
                    {
                        for (int i = 0; i < 8; i++)
                            foreach (int bit in new[] { 1, 2, 4 })
                                if ((i & bit) == 0) g.DrawLine(pen, toPixel(corners[i]), toPixel(corners[i | bit]));
                    }
                }
                if (settings.DrawAxis)
                {
                    double length = Math.Max(du, dv) / 2;
                    if (length <= 0) length = 1;
                    using (var red = new Pen(Color.Red, penWidth))
                        g.DrawLine(red, toPixel(Point3d.Origin), toPixel(new Point3d(length, 0, 0)));
                    using (var green = new Pen(Color.Green, penWidth))
                        g.DrawLine(green, toPixel(Point3d.Origin), toPixel(new Point3d(0, length, 0)));
                }
            }
            return bitmap;
        }

        static Color DrawColor(RhinoObject obj, ViewCaptureSettings.ColorMode mode, RhinoDoc doc)
        {
            ObjectAttributes a = obj.Attributes;
            if (mode == ViewCaptureSettings.ColorMode.BlackAndWhite) return Color.Black;
            if (mode == ViewCaptureSettings.ColorMode.PrintColor) return a.PlotColor;
            if (a.ColorSource == ObjectColorSource.ColorFromObject) return a.ObjectColor;
            return doc.Layers.FindIndex(a.LayerIndex)?.Color ?? Color.Black;
        }
    }
}
