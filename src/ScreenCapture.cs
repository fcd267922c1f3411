/*
 * Grasshopper component that saves viewport images to files when its Capture input is true,
 * numbering each capture with a counter kept between solutions. Optional settings arrive as a
 * ScreenCaptureData object, usually built by the ScreenCaptureSettings component. On capture it
 * asks ScreenCaptureData for display-mode descriptions, passes them with path, name, counter,
 * extension index and pixel size to CaptureViewsToBitmaps, then advances the counter. The list of
 * file paths from the latest capture is output on every solution, including ones that do not
 * capture.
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
    public class ScreenCapture : GH_Component
    {
        /// <summary>
        /// Persists across solutions, so successive captures get increasing numbers until a reset.
        /// </summary>
        private int Counter;
        /// <summary>
        /// Holds the paths from the most recent capture and is unassigned until the first one.
        /// </summary>
        private List<string> Filenames;
        public ScreenCapture()
          : base("Screen Capture", "Screen Capture", "View Capture to File command within grasshopper. Make sure that the folder path exists.", Universal.Plugin(), Universal.SubC_U6_Display())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Capture", "Capture", "View Capture to File", GH_ParamAccess.item, false);
            pManager.AddTextParameter("File path", "Path", "File path", GH_ParamAccess.item);
            pManager.AddTextParameter("File name", "Name", "File name", GH_ParamAccess.item, "ViewCapture");
            pManager.AddIntegerParameter("Extension", "Extension", "0-jpg, 1-png, 2-tif", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Width", "Width", "Width in pixels", GH_ParamAccess.item, 1920);
            pManager.AddIntegerParameter("Height", "Height", "Height in pixels", GH_ParamAccess.item, 1080);
            pManager.AddGenericParameter("Screen Capture Settings", "Settings", "Additional Sceen Capture settings (optional)", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Counter start", "Start", "Counter start", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Reset counter", "Reset", "Reset counter", GH_ParamAccess.item, false);

            // Only the settings input is optional; the others fall back to their registered
            // defaults.
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Full paths", "Paths", "Full paths for generated images", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var capture = false;
            DA.GetData("Capture", ref capture);

            // Desktop folder is the fallback if GetData supplies no path.
            var path = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            DA.GetData("File path", ref path);

            var name = "ViewCapture";
            DA.GetData("File name", ref name);

            var iExtension = 0;
            DA.GetData("Extension", ref iExtension);

            var width = 1920;
            DA.GetData("Width", ref width);

            var height = 1080;
            DA.GetData("Height", ref height);

            var screenCaptureData = new ScreenCaptureData();
            DA.GetData("Screen Capture Settings", ref screenCaptureData);

            var counterStart = 0;
            DA.GetData("Counter start", ref counterStart);

            var resetCounter = false;
            DA.GetData("Reset counter", ref resetCounter);
            // Settings that are missing or whose LargerConstructor flag is false are replaced by a
            // default ScreenCaptureData.
            if (screenCaptureData == null || !screenCaptureData.LargerConstructor) screenCaptureData = new ScreenCaptureData();
            // The counter is lifted to the start value only when below start + 1. Example: start
            // 5, Counter 0 becomes 5 and a capture makes it 6; on the next solve 6 is not below 6,
            // so it stays 6. Lowering the start later does not lower the counter without a reset.
            if (Counter < counterStart + 1) { Counter = counterStart; }
            if (Counter < 0) { Counter = 0; }
            if (resetCounter == true) { Counter = counterStart; }
            if (capture == true)
            {
                ScreenCaptureData.GetDisplayModeDescription(screenCaptureData, out var displayDescriptions);
                ScreenCaptureData.CaptureViewsToBitmaps(path, name, Counter, iExtension, width, height, screenCaptureData, displayDescriptions, out Filenames);
                // Incrementing after the call means the next capture receives a new counter value.
                Counter++;
            }
            DA.SetDataList(0, Filenames);
        }

        protected override Bitmap Icon => Resources._4f_1_ScreenCapture;

        public override Guid ComponentGuid => new("5ef30225-e141-403c-aaba-a112dbcfec0e");
    }

#pragma warning restore CS0618
}
