// Stand-in for the host (RhinoCommon): the display pipeline a component draws its preview with.
// Simplified: nothing is rendered; each Draw* call is recorded (kind and arguments, in call order)
// so the host and the tests can see what a component previews.
using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.Geometry;
using Color = System.Drawing.Color;

namespace Rhino.Display
{
    public class DisplayPipeline
    {
        /// <summary>Made by the host (the Grasshopper stand-in) for each preview it asks for.</summary>
        internal DisplayPipeline() { }

        /// <summary>
        /// What was drawn: Kind is the method name ("DrawPoint", "DrawCurve", "DrawMeshFalseColors",
        /// "Draw3dText") and Args its arguments as passed, in order (geometry is not copied).
        /// </summary>
        internal readonly List<(string Kind, object[] Args)> Drawn = new List<(string Kind, object[] Args)>();

        /// <summary>The viewport's curve thickness, in pixels.</summary>
        public int DefaultCurveThickness { get; internal set; } = 1;

        public void Draw3dText(string text, Color color, Plane textPlane, double height, string fontface, bool bold, bool italic,
            TextHorizontalAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment) =>
            Drawn.Add(("Draw3dText", new object[] { text, color, textPlane, height, fontface, bold, italic, horizontalAlignment, verticalAlignment }));

        public void DrawCurve(Curve curve, Color color, int thickness) =>
            Drawn.Add(("DrawCurve", new object[] { curve, color, thickness }));

        public void DrawMeshFalseColors(Mesh mesh) =>
            Drawn.Add(("DrawMeshFalseColors", new object[] { mesh }));

        public void DrawPoint(Point3d point, PointStyle style, int radius, Color color) =>
            Drawn.Add(("DrawPoint", new object[] { point, style, radius, color }));
    }
}
