using System;
using Grasshopper.Kernel;

namespace GraphicStatics3D
{
    /// <summary>
    /// Grasshopper component that extrudes one closed planar curve to both sides of its own plane,
    /// with separate positive and negative amounts.
    /// </summary>
    public class ExtrudeCurve_MinMax : GH_Component
    {
      
        /// <summary>
        /// Initializes a new instance of the ExtrudeCurve_MinMax class.
        /// </summary>
        public ExtrudeCurve_MinMax()
          : base("Extrude Curve - Pos/Neg", "Ext.Crv", "Extrude Closed Planar Curve on positive and/or negative side"
              , Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        // Register Input Params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Input clsoed planar curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Positive", "p", "Extrusion value at positive side of the curve (+Z axis of the local plane)", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Negative", "n", "Extrusion value at negative side of the curve (-Z axis of the local plane)", GH_ParamAccess.item, 0.0);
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
            // Same values as the registered defaults (1.0 and 0.0), so an unread input keeps the
            // documented behaviour.
            double posValue = 1;
            double negValue = 0;

            // Access input Variables
            DA.GetData(0, ref curve);
            // Return values are ignored: if an input cannot be read, the local default above stays
            // in place.
            DA.GetData(1, ref posValue);
            DA.GetData(2, ref negValue);

            // Perform task
            bool test = AA_Breps.Extrude(curve, posValue, negValue, 0.0001, out var extrusion, out string exception); 
            
            // Warns on a valid-but-false result too: a true test with a null or invalid extrusion
            // still raises the warning.
            if (!(test && extrusion != null && extrusion.IsValid))  // If the extrusion failed or is invalid: warn
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform extrusion: " + exception);
            }

            // Only the test flag decides the output, so a warned, invalid extrusion can still be
            // emitted when test is true.
            if (test)
                DA.SetData(0, new Grasshopper.Kernel.Types.GH_Extrusion(extrusion)); // SUCCESS
            else
                DA.SetData(0, null); // If fails

            // Test is output separately so downstream logic can filter failures without inspecting
            // geometry.
            DA.SetData(1, test);
        }


        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4d_2_ExtrudeCurve_MinMax;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("15FBB846-17EB-4C76-A1DC-B30DDC1F5727"); } }

    }
}
