/*
 * Extrudes a planar brep by separate distances on the positive and negative sides of its local
 * plane, as the input descriptions state. The inputs are not checked here. AA_Breps.Extrude
 * receives the raw brep and distances with a 1e-4 tolerance, and returns a success flag, the
 * extrusion and an error message. The Test output reports that flag so downstream components can
 * branch on it.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace GraphicStatics3D
{
    public class ExtrudeBrep_MinMax : GH_Component
    {
        public ExtrudeBrep_MinMax() : base("Extrude Brep - Pos/Neg", "Ext.Brep",
            "Extrude Planar Brep on positive and/or negative side", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Input planar brep", GH_ParamAccess.item);
            pManager.AddNumberParameter("Positive", "p", "Extrusion value at positive side of the curve (+Z axis of the local plane)", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Negative", "n", "Extrusion value at negative side of the curve (-Z axis of the local plane)", GH_ParamAccess.item, 0.0);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Extrusion", "E", "Extrusion result", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Test", "T", "True if the operation is successful; False if not", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Null stays in place if no brep arrives; AA_Breps.Extrude is called regardless, and
            // its success flag and errorMSG report the outcome.
            Brep IN_Brep = null;
            double IN_Positive = 1.0;
            double IN_Negative = 0.0;

            DA.GetData(0, ref IN_Brep);
            DA.GetData(1, ref IN_Positive);
            DA.GetData(2, ref IN_Negative);

            /// Create extrusion
            var success = AA_Breps.Extrude(IN_Brep, IN_Positive, IN_Negative, 1.0e-4, out Extrusion OUT_Extrusion, out var errorMSG);
            // The warning fires on a false flag or on a null or invalid extrusion, and includes
            // the helper's message.
            if (success is false || OUT_Extrusion is null || !OUT_Extrusion.IsValid)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform extrusion: " + errorMSG);

            // Output is chosen by the success flag alone. On failure, null is set explicitly so
            // the slot is emptied rather than left without data.
            if (success)
                DA.SetData(0, new GH_Extrusion(OUT_Extrusion));
            else
                DA.SetData(0, null);

            // Mirrors the same flag, so Test and the presence of an extrusion agree.
            DA.SetData(1, success);
        }
        protected override Bitmap Icon => Properties.Resources._4d_2_ExtrudeBrep_MinMax;
        public override Guid ComponentGuid => new Guid("1ADA363A-AB81-464E-9A8A-3042CF09537A");
    }
}
