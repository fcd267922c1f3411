// Stand-in for the host (Grasshopper): canvas drawing, component attributes and number sliders.
// Simplified: there is no canvas window; a capsule draws a plain filled rectangle on the Graphics given.
using System;
using System.Drawing;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
    public class GH_Canvas { }

    public enum GH_CanvasChannel { First, Groups, Wires, Objects, Overlay, Last }

    public enum GH_Palette { Normal, Hidden, Locked, Warning, Error, White, Grey, Black, Pink, Brown, Blue, Transparent }

    public class GH_Capsule : IDisposable
    {
        private readonly RectangleF bounds;
        private readonly GH_Palette palette;
        private GH_Capsule(RectangleF bounds, GH_Palette palette) { this.bounds = bounds; this.palette = palette; }

        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette) => new GH_Capsule(box, palette);

        public void Render(Graphics graphics, bool selected, bool locked, bool hidden)
        {
            Color fill = palette == GH_Palette.Brown ? Color.SaddleBrown : Color.LightGray;
            if (locked) fill = Color.Gray;
            using (var brush = new SolidBrush(fill)) graphics.FillRectangle(brush, bounds);
            using (var pen = new Pen(selected ? Color.Green : Color.Black)) graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        public void Dispose() { }
    }
}

namespace Grasshopper.GUI.Base
{
    public class GH_SliderBase
    {
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; } = 1m;
        public decimal Value { get; set; }
        public decimal NormalizedValue => Maximum == Minimum ? 0m : (Value - Minimum) / (Maximum - Minimum);
        public decimal Epsilon { get; set; } = 0.001m;
    }
}

namespace Grasshopper.Kernel
{
    public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        protected GH_Attributes(T owner) { Owner = owner; }
        public T Owner { get; }
        public RectangleF Bounds { get; set; } = new RectangleF(0, 0, 100, 60);
        public bool Selected { get; set; }
        public PointF Pivot { get; set; }
    }
}

namespace Grasshopper.Kernel.Attributes
{
    public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
    {
        public GH_ComponentAttributes(IGH_Component owner) : base(owner) { }

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Objects) RenderComponentCapsule(canvas, graphics, true, true, true, true, true, true);
        }

        protected void RenderComponentCapsule(GH_Canvas canvas, Graphics graphics, bool drawComponentBaseBox, bool drawComponentNameBox,
            bool drawJaggedEdges, bool drawParameterGrips, bool drawParameterNames, bool drawZuiElements)
        {
            // Every flag is ignored, the palette is always Normal and hidden is passed as false;
            // Grasshopper's version draws the name box, grips and parameter names as the flags
            // ask, and colours the capsule by the component's state.
            using (var capsule = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Normal)) capsule.Render(graphics, Selected, Owner.Locked, false);
        }
    }
}

namespace Grasshopper.Kernel.Special
{
    public class GH_NumberSlider : GH_ActiveObject
    {
        public GH_NumberSlider() : base("Number Slider", "Slider", "Numeric slider for single values", "Params", "Input") { }
        public override Guid ComponentGuid => new Guid("7ce821e5-8123-43a3-bc96-a6167f37d2d3");
        public Grasshopper.GUI.Base.GH_SliderBase Slider { get; } = new Grasshopper.GUI.Base.GH_SliderBase();
        /// <summary>
        /// Does nothing here, so the slider never yields a value; in Grasshopper the slider is a
        /// number parameter whose data is its current value.
        /// </summary>
        public override void ComputeData() { }
    }
}

// Namespaces the plug-in names in `using` lines and takes nothing from.
namespace GH_IO { internal static class NamespaceAnchor { } }
namespace GH_IO.Serialization { internal static class NamespaceAnchor { } }
namespace Grasshopper.Documentation { internal static class NamespaceAnchor { } }
namespace Grasshopper.GUI.Canvas.Interaction { internal static class NamespaceAnchor { } }
namespace Grasshopper.Kernel.Geometry.SpatialTrees { internal static class NamespaceAnchor { } }
namespace Grasshopper.Kernel.Structs { internal static class NamespaceAnchor { } }
namespace Grasshopper.Plugin { internal static class NamespaceAnchor { } }
