/*
 * Grasshopper component that turns a list of booleans into one boolean via
 * AA_Booleans.Gate_Multiple_Nor. The input uses list access, so one call of SolveInstance handles
 * the whole list and emits a single item. Only the call to the helper distinguishes it from the
 * sibling gate components.
 */
using System;
using System.Collections.Generic;
using GH = Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class MultipleGateNOR : GH.GH_Component
    {
        public MultipleGateNOR()
            : base("Multiple Gate Nor", "M-NOR",
            "The result is true when all input booleans are false",
                Universal.Plugin(), Universal.SubC_U1_Math())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.secondary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Bool", "B", "Boolean", GH.GH_ParamAccess.list);
            // The optional flag keeps an unconnected input from blocking the solve; the empty case
            // is handled in SolveInstance.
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
            // Stopping here when no booleans arrived means the helper never decides what an empty
            // list yields, and R gets no value.
            if (booleans == null || booleans.Count < 1) return;

            bool resBoolean = AA_Booleans.Gate_Multiple_Nor(booleans);

            DA.SetData(0, resBoolean);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4a_2_GateNor;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("CE827CD9-47BB-4CB2-8575-36EBD2EF4FFD"); }
        }
    }
}
