using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using Rhino.Collections;
using System.Drawing;
using GraphicStatics3D.Properties;

namespace GraphicStatics3D
{
    /// <summary>
    /// Builds 3DGS solver data from a force diagram given as brep polyhedra, for the direct method,
    /// and outputs form-diagram preview lines.
    /// </summary>
    public class ConstructorForceD : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ConstructorForceD class.
        /// </summary>
        public ConstructorForceD()
          : base("Constructor for the DIRECT method", "DIRECT",
              "This component will construct 3DGS data for solver from Force Diagram (Breps). This is for the direct method.",
              Universal.Plugin(), Universal.SubC_Processor())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            pManager.AddBrepParameter("Breps", "Brep", "List of Breps (polysurface polyhedra)", GH_ParamAccess.list);
            // When true, the solver data is built in parallel.
            pManager.AddBooleanParameter("Parallel computing", "Parallel", "If true, parallel computing is activated", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The generic output carries the GS3D object itself for downstream solver components.
            pManager.AddGenericParameter("3DGS", "3DGS", "3DGS data for solver", GH_ParamAccess.item);
            pManager.AddLineParameter("Preview Lines", "prev.L", "Preview of Form Diagram at first iteration", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // generic inputs
            List<Brep> polyhedrons = new List<Brep>();
            DA.GetDataList(0, polyhedrons);
            bool parallel = true;
            DA.GetData(1, ref parallel);

            // generic variables
            double approxTolerance = GlobalParameters.GetTestDistanceTolerance();
            // Both tolerances come from the plugin-wide settings, so every constructor and
            // subdivision component shares them.
            double minEdgeLen = GlobalParameters.GetMinEdgeLength();

            // logic
            GS3D gS3D = new GS3D(polyhedrons, approxTolerance, minEdgeLen, parallel, out string logForces, out string logForm);
            if (logForces == null) logForces = "";
            if (logForm == null) logForm = "";

            // A null or invalid construction returns before any output is set, so both outputs
            // stay empty for this solve and no message is raised.
            if (gS3D == null || !gS3D.IsValid) return;

            // These preview lines show the form diagram at the first iteration only.
            List<Line> previewLines = gS3D.ExtractPreviewLines();

            // generic output
            DA.SetData(0, gS3D);
            DA.SetDataList(1, previewLines);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources._2_1_CDirect;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5f62a544-dcce-4301-aee2-746d4eab3e8e");
    }
}
