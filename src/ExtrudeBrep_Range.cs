/*
 * Extrudes a planar brep over an interval along its local Z axis. The brep and domain go unchecked
 * to AA_Breps.Extrude with a 1e-4 tolerance. The call returns a success flag, the extrusion and an
 * error message. The flag drives both the Extrusion output and the Test output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace GraphicStatics3D
{
    public class ExtrudeBrep_Range : GH_Component
    {
        public ExtrudeBrep_Range() : base("Extrude Brep - Range", "Ext.Brep (R)",
            "Extrude Planar Brep with domain", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Input planar brep", GH_ParamAccess.item);
            pManager.AddIntervalParameter("Domain", "d", "Interval along the local Z axis", GH_ParamAccess.item, new Interval(0.0, 1.0));
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Extrusion", "E", "Extrusion result", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Test", "T", "True if the operation is successful; False if not", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Brep IN_Brep = null;
            // Same as the registered default of 0 to 1, so an unread domain still extrudes a
            // height of 1 from the base plane.
            Interval IN_Domain = new Interval(0.0, 1.0);

            DA.GetData(0, ref IN_Brep);
            DA.GetData(1, ref IN_Domain);

            /// Create extrusion
            var success = AA_Breps.Extrude(IN_Brep, IN_Domain, 1.0e-4, out Extrusion OUT_Extrusion, out var errorMSG);
            // Warns on a false flag or a null or invalid result, appending errorMSG from the
            // helper.
            if (success is false || OUT_Extrusion is null || !OUT_Extrusion.IsValid)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform extrusion: " + errorMSG);

            // Only the success flag picks the output. Null is set on failure so the slot is
            // explicitly empty.
            if (success)
                DA.SetData(0, new GH_Extrusion(OUT_Extrusion));
            else
                DA.SetData(0, null);

            // Test carries the same flag used to choose the Extrusion output.
            DA.SetData(1, success);
        }
        protected override Bitmap Icon => Properties.Resources._4d_2_ExtrudeBrep_Range;
        public override Guid ComponentGuid => new Guid("8F0C8EA1-15F6-4FBB-B0CB-9E1B09D0F1B2");
    }
}
