/*
 * Grasshopper component that collects capture options and packs them into one ScreenCaptureData
 * object for the Settings input of ScreenCapture. It reads nine inputs: view type, display modes,
 * transparency, drawing options, output colour, wire thickness, point size, resolution and
 * margins. Three of them are lists starting empty, and all nine go unchanged to the
 * ScreenCaptureData constructor. No validation happens here; how the values are interpreted is
 * left to ScreenCaptureData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GraphicStatics3D.Properties;

#pragma warning disable CS0618 // Type or member is obsolete



namespace GraphicStatics3D
{
    public class ScreenCaptureSettings : GH_Component
    {
        public ScreenCaptureSettings()
          : base("Screen Capture Settings", "Capture Settings", "Additional options for Screen Capture component.", Universal.Plugin(), Universal.SubC_U6_Display())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Index codes listed in these descriptions are only passed through as integers; their
            // meaning is fixed where ScreenCaptureData uses them.
            pManager.AddIntegerParameter("Views", "Views", "0-Active view, 1-Standard views, 2-Named views", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Display modes", "Modes", "0-all, 1-wireframe, 2-shaded, 3-rendered, 4-ghosted, 5-xRay, 6-technical, 7-architectural, 8-pen, 9-ambient occlusion", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Transparent", "Transparent", "Transparent background", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Drawing options", "Options", "Set drawing options: (Empty list)None, (0)All, (1)Axis, (2)Grid, (3)ClippingPlanes, (4)Lights, (5)LockedObjects", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Output colour", "Colour", "Output colour: (0)Display colour, (1)Print colour, (2)Black & white", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Thickness", "Thickness", "Wire thickness Scale (Default: 1)", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Point Size", "Pt.size", "Point size, units in mm (Default: 1mm)", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Resolution (dpi)", "Resolution", "Image resolution, dpi - dots per inch (Default: 300)", GH_ParamAccess.item, 300);
            pManager.AddNumberParameter("Margins", "Margins", "(Optional) Values for margins (units in mm): left, top, right, bottom; Empty list = no margins; One number can be used to set all values;", GH_ParamAccess.list);

            // Only the three list inputs are optional, so an unconnected list stays empty instead
            // of blocking the solution.
            pManager[1].Optional = true;
            pManager[3].Optional = true;
            pManager[8].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Screen Capture Settings", "Settings", "Additional Sceen Capture settings", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var viewType = 0;
            DA.GetData("Views", ref viewType);

            // Lists start empty so an unconnected input passes an empty list, not null, to the
            // constructor.
            var displayModes = new List<int> { };
            DA.GetDataList("Display modes", displayModes);

            var transparent = false;
            DA.GetData("Transparent", ref transparent);

            var drawings = new List<int> { };
            DA.GetDataList("Drawing options", drawings);

            var colourMode = 0;
            DA.GetData("Output colour", ref colourMode);

            var wireThicknessScale = 1.0;
            DA.GetData("Thickness", ref wireThicknessScale);

            var ptSize = 1.0;
            DA.GetData("Point Size", ref ptSize);

            var resolution = 300;
            DA.GetData("Resolution (dpi)", ref resolution);

            var margins = new List<double> { };
            DA.GetDataList("Margins", margins);

            // Arguments are positional and must follow the constructor's parameter order, since
            // several neighbouring parameters share a type (int lists, doubles) and a swap would
            // still compile.
            var screenCaptureData = new ScreenCaptureData(viewType, displayModes, transparent, drawings, colourMode, wireThicknessScale, ptSize, resolution, margins);
            // ScreenCapture replaces any settings object whose LargerConstructor flag is false
            // with a default, so this object only takes effect if that flag is set.
            DA.SetData(0, screenCaptureData);
        }

        protected override Bitmap Icon => Resources._4f_1_ScreenCaptureSettings;

        public override Guid ComponentGuid => new("8150bb62-389f-49dc-974a-7157cc9034ac");
    }

#pragma warning restore CS0618
}
