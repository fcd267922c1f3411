/*
 * Grasshopper component that reduces a list of booleans to a single majority result computed by
 * AA_Booleans.Gate_Multiple_Majority. Collection, the empty-list guard and output work as in the
 * other multiple-gate components; only the helper called differs. Any rule for ties or counting
 * lives in that helper.
 */
using System;
using System.Collections.Generic;
using GH = Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class MultipleGateMAJORITY : GH.GH_Component
    {
        public MultipleGateMAJORITY()
            : base("Multiple Gate Majority", "M-MJR",
            "The result is a boolean that represents the majority",
                Universal.Plugin(), Universal.SubC_U1_Math())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.secondary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Bool", "B", "Boolean", GH.GH_ParamAccess.list);
            // Because the input is optional, a missing input still leads into SolveInstance
            // instead of raising a missing-data error for this parameter.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Result", "R", "Result", GH.GH_ParamAccess.item);
        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {
            List<bool> booleans = new List<bool>();
            DA.GetDataList(0, booleans);
            // With zero booleans the method exits early and output R stays empty, so the helper is
            // never called with an empty list.
            if (booleans == null || booleans.Count < 1) return;

            bool resBoolean = AA_Booleans.Gate_Multiple_Majority(booleans);

            DA.SetData(0, resBoolean);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4a_2_GateMajority;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8A661E5F-5EF5-43DA-90F6-916577F73CA8"); }
        }
    }
}
