/*
 * Grasshopper component that extends a two-dimensional UV interval by four separate amounts, one
 * for each end of the U and V directions, by delegating to AA_Numbers.ExtendIntervalUV. It follows
 * the same pattern as the one-dimensional Extend Domain component. It reads all inputs, then runs
 * a chain of checks that stops at the first problem with a warning and no output, and finally
 * computes and emits a single UVInterval. Arguments reach the helper in the order U0, U1, V0, V1,
 * matching input indices 1 to 4.
 */
using System;
using GH = Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtendDomain2 : GH.GH_Component
    {
        public ExtendDomain2()
            : base("Extend Domain2", "Ex-Dom2",
            "Extend domain at the start or at the end. Use negative values to shrink it."
                , Universal.Plugin(), Universal.SubC_U1_Math())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            // Unlike the four amounts, this input is registered without a default value and is not
            // marked optional.
            pManager.AddInterval2DParameter("UV Domain", "D2", "UV Domain to extend", GH.GH_ParamAccess.item);
            pManager.AddNumberParameter("Extend U0", "U0", "Extend at the start for U direction", GH.GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend U1", "U1", "Extend at the end for U direction", GH.GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend V0", "V0", "Extend at the start for V direction", GH.GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend V1", "V1", "Extend at the end for V direction", GH.GH_ParamAccess.item, 1);
            // Each amount is optional with a registered default of 1, so leaving it unconnected
            // still supplies 1.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddInterval2DParameter("UV Domain", "D2", "Extended UV Domain", GH.GH_ParamAccess.item);
        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {

            // This is the unit square in both directions and serves only as the fallback if
            // GetData does not assign the UV input.
            UVInterval inputUVDom = new UVInterval(new Interval(0, 1), new Interval(0, 1));
            DA.GetData(0, ref inputUVDom);
            // Each 0 is likewise only a fallback for when GetData assigns nothing.
            double extendU0 = 0;
            DA.GetData(1, ref extendU0);
            double extendU1 = 0;
            DA.GetData(2, ref extendU1);
            double extendV0 = 0;
            DA.GetData(3, ref extendV0);
            double extendV1 = 0;
            DA.GetData(4, ref extendV1);

            // Checks if nothing is wrong
            if (!inputUVDom.IsValid || inputUVDom.U == Interval.Unset || inputUVDom.V == Interval.Unset || !inputUVDom.U.IsValid || !inputUVDom.V.IsValid)
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid input domain");
                return;
            }
            else if (double.IsNaN(extendU0))
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid value for the U0");
                return;
            }
            else if (double.IsNaN(extendU1))
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid value for the U1");
                return;
            }
            else if (double.IsNaN(extendV0))
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid value for the V0");
                return;
            }
            else if (double.IsNaN(extendV1))
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid value for the V1");
                return;
            }


            UVInterval finalUVInt = AA_Numbers.ExtendIntervalUV(inputUVDom, extendU0, extendU1, extendV0, extendV1);


            DA.SetData(0, finalUVInt);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4a_3_ExtendDomain2;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0FFE4A98-C867-4AB4-ADBA-DEFCD539004C"); }
        }
    }
}
