using System;
using Grasshopper.Kernel;

namespace GraphicStatics3D
{
    /// <summary>
    /// Grasshopper component that extrudes one closed planar curve over an interval measured along
    /// the curve's local Z axis.
    /// </summary>
    public class ExtrudeCurve_Range : GH_Component
    {
       
        /// <summary>
        /// Initializes a new instance of the ExtrudeCurve_Range class.
        /// </summary>
        public ExtrudeCurve_Range()
          : base("Extrude Curve - Range", "Ext.Crv (R)", "Extrude Closed Planar Curve with domain"
              , Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        // Register Input Params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Input clsoed planar curve", GH_ParamAccess.item);
            pManager.AddIntervalParameter("Domain", "d", "Interval along the local Z axis", GH_ParamAccess.item, new Rhino.Geometry.Interval(0, 1));
        }

        // Register Output Params
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Extrusion", "E", "Extrusion result", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Test", "T", "True if the operation is successful; False if not", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Input variables
            Rhino.Geometry.Curve curve = null;
            // Default interval 0 to 1 matches the registered input default, for example an
            // extrusion from the plane up one unit.
            Rhino.Geometry.Interval domain = new Rhino.Geometry.Interval(0, 1);

            // Access input Variables
            DA.GetData(0, ref curve);
            // If reading fails the 0 to 1 interval stays, so the result never depends on an
            // uninitialised domain.
            DA.GetData(1, ref domain);

            // Perform task
            bool test = AA_Breps.Extrude(curve, domain, 0.0001, out var extrusion, out string exception);

            // Also warns when test is true but the extrusion is null or invalid.
            if (!(test && extrusion != null && extrusion.IsValid))  // If the extrusion failed or is invalid: warn
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform extrusion: " + exception);
            }

            // The output follows the test flag alone, so an invalid extrusion with a true test is
            // still passed on.
            if (test)
                DA.SetData(0, new Grasshopper.Kernel.Types.GH_Extrusion(extrusion)); // SUCCESS
            else
                DA.SetData(0, null); // If fails

            DA.SetData(1, test);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4d_2_ExtrudeCurve_Range;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("70B30584-2CB2-4468-9A1C-AAA4151976F7"); } }

    }
}
