/*
 * Draws a Grasshopper component as a brown capsule, with its nickname in a top band and each input
 * and output nickname beside its grip. All drawing happens inside the Wires-channel branch, and
 * the base Render is not called, so other canvas channels get nothing from this override.
 */
using System.Drawing;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace GraphicStatics3D
{
    public class CustomGHAttributes : GH_ComponentAttributes
    {
        public CustomGHAttributes(GH_Component owner) : base(owner) { }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Wires)
            {
                // set the color of the GhUI component
                GH_Palette palette = GH_Palette.Brown;

                // create a capsule of your component that uses the palette style
                var capsule = GH_Capsule.CreateCapsule(Bounds, palette);

                // render the capsule
                this.RenderComponentCapsule(canvas, graphics, true, true, true, true, true, true);
                // The brown capsule is drawn after the standard component capsule, so it covers
                // it. It is disposed right away because it is not used again.
                capsule.Render(graphics, Selected, Owner.Locked, false);
                capsule.Dispose();

                // render the component nickname
                var centerStringFormat = new System.Drawing.StringFormat()
                {
                    Alignment = System.Drawing.StringAlignment.Center,
                    LineAlignment = System.Drawing.StringAlignment.Center,
                };

                var headerBounds = Bounds;
                // Bounds is a struct, so this edits a copy. Height 20 followed by Inflate(-5, -5)
                // leaves a band 10 high, inset 5 on each side: for a component 100 wide at (0, 0)
                // the text box is (5, 5, 90, 10).
                headerBounds.Height = 20;
                headerBounds.Inflate(-5, -5);

                graphics.DrawString(Owner.NickName, GH_FontServer.StandardBold, System.Drawing.Brushes.Black, headerBounds, centerStringFormat);

                // render the component inputs/outputs nicknames
                foreach (var input in this.Owner.Params.Input)
                {
                    var pivot = input.Attributes.Pivot;
                    var name = input.NickName;

                    // Each label starts 10 units left of and above the parameter's grip pivot and
                    // is drawn from its top-left corner.
                    graphics.DrawString(name, GH_FontServer.Standard, System.Drawing.Brushes.Black, pivot.X - 10, pivot.Y - 10);
                }
                foreach (var output in this.Owner.Params.Output)
                {
                    var pivot = output.Attributes.Pivot;
                    var name = output.NickName;

                    graphics.DrawString(name, GH_FontServer.Standard, System.Drawing.Brushes.Black, pivot.X - 10, pivot.Y - 10);
                }
            }
        }
    }
}
