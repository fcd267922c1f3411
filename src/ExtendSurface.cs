/*
 * Extends a surface past its edges by four distances: start and end in U, and start and end in V.
 * A flag selects a smooth extension. The surface is checked for null, overall validity and usable
 * U and V domains. Each distance is then checked for NaN in the order U0, U1, V0, V1, and only the
 * first NaN found is reported. When all checks pass, AA_Breps.ExtendSurface receives the values
 * and its returned surface goes directly to the output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace GraphicStatics3D
{
    public class ExtendSurface : GH_Component
    {
        public ExtendSurface() : base("Extend Surface", "Ex-Srf",
            "Extend surface at start/end for local U and V direction", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "S", "Surface to extend", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extend U0", "U0", "Extend at the start for U direction", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Extend U1", "U1", "Extend at the end for U direction", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Extend V0", "V0", "Extend at the start for V direction", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Extend V1", "V1", "Extend at the end for V direction", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("Smooth", "S", "Smooth extension", GH_ParamAccess.item, true);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "S", "Extended surface", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Stays null when no surface arrives, which the first validity test then catches.
            Surface IN_Srf = null;
            DA.GetData(0, ref IN_Srf);

            // These zeros are fallbacks only; each optional distance input has a registered
            // default of 1.0.
            double IN_U0 = 0;
            DA.GetData(1, ref IN_U0);

            double IN_U1 = 0;
            DA.GetData(2, ref IN_U1);

            double IN_V0 = 0;
            DA.GetData(3, ref IN_V0);

            double IN_V1 = 0;
            DA.GetData(4, ref IN_V1);

            bool IN_Smooth = true;
            DA.GetData(5, ref IN_Smooth);

            // Besides IsValid, the U domain (Domain(0)) and V domain (Domain(1)) must be neither
            // Unset nor invalid, because the extension is measured along them.
            if (IN_Srf is null || !IN_Srf.IsValid || IN_Srf.Domain(0) == Interval.Unset || IN_Srf.Domain(1) == Interval.Unset || !IN_Srf.Domain(0).IsValid || !IN_Srf.Domain(1).IsValid)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input surface");
            else if (Double.IsNaN(IN_U0))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the U0");
            else if (Double.IsNaN(IN_U1))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the U1");
            else if (Double.IsNaN(IN_V0))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the V0");
            else if (Double.IsNaN(IN_V1))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the V1");
            else
            {
                // The six values are passed in input order: surface, U0, U1, V0, V1, smooth. The
                // returned surface is set on the output without a further check here.
                Surface OUT_Srf = AA_Breps.ExtendSurface(IN_Srf, IN_U0, IN_U1, IN_V0, IN_V1, IN_Smooth);
                DA.SetData(0, OUT_Srf);
            }
        }
        protected override Bitmap Icon => Properties.Resources._4d_1_ExtendSurface;
        public override Guid ComponentGuid => new Guid("93E494A2-8E0C-4E3A-992E-C6DCA98740BB");
    }
}
