/*
 * Lengthens or shortens an existing extrusion at its start and end by two distances. The geometry
 * arrives through a generic input as a GH_Extrusion. The wrapper and its inner Extrusion are each
 * checked for null and validity, and both distances are checked for NaN. The extrusion is then
 * handed by reference to AA_Breps.ExtendExtrusion. The possibly replaced extrusion is re-checked
 * before it is wrapped again for output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace GraphicStatics3D
{
    public class ExtendExtrusion : GH_Component
    {
        public ExtendExtrusion() : base("Extend Extrusion", "Ex-Extr",
            "Extend extrusion at start/end. Use negative values to shrink surface", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Extrusion", "Ex", "Extrusion", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extend Start", "E0", "Extend at the start of the domain", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Extend End", "E1", "Extend at the end of the domain", GH_ParamAccess.item, 1.0);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Extrusion", "Ex", "Extrusion", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Placeholder instance; GetData overwrites the reference when a value arrives.
            GH_Extrusion IN_Extrusion = new GH_Extrusion();
            DA.GetData(0, ref IN_Extrusion);

            // The 0.0 start values are only fallbacks. The optional inputs carry registered
            // defaults of 1.0, which GetData normally delivers.
            double IN_Extend_0 = 0.0;
            DA.GetData(1, ref IN_Extend_0);

            double IN_Extend_1 = 0.0;
            DA.GetData(2, ref IN_Extend_1);

            // The wrapper is validated before Value is read, so the inner Extrusion is never
            // dereferenced through a null wrapper.
            if (IN_Extrusion is null || !IN_Extrusion.IsValid)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input extrusion");
            else
            {
                Extrusion m_extrusion = IN_Extrusion.Value;
                if (m_extrusion is null || !m_extrusion.IsValid)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid conversion to extrusion");
                else if (Double.IsNaN(IN_Extend_0))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the start");
                else if (Double.IsNaN(IN_Extend_1))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the end");
                else
                {
                    // m_extrusion is passed by ref, so the helper may replace it. That is why it
                    // is tested again for null and validity after the call, not just the success
                    // flag.
                    var success = AA_Breps.ExtendExtrusion(ref m_extrusion, IN_Extend_0, IN_Extend_1, out var errorMSG);
                    if (success is false || m_extrusion is null || !m_extrusion.IsValid)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform extrusion: " + errorMSG);
                    else
                        DA.SetData(0, new GH_Extrusion(m_extrusion));
                }
            }
        }
        protected override Bitmap Icon => Properties.Resources._4d_2_ExtendExtrusion;
        public override Guid ComponentGuid => new Guid("7EC99DF8-06E8-4F77-B43C-40E1F5AF9E9D");
    }
}
