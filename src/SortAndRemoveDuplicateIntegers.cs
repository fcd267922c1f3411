/*
 * Grasshopper component that sorts a list of integers, removes duplicates, does both or does
 * neither, as chosen by two flags. Each case calls a matching AA_Numbers method that fills the
 * result and the indices of kept items in the input list. The removal cases also fill the indices
 * of removed items. The three lists are output as Result, i+ and i-.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GraphicStatics3D
{
    public class SortAndRemoveDuplicateIntegers : GH_Component
    {
        public SortAndRemoveDuplicateIntegers()
          : base("Sort And Remove Duplicate Integers", "SR-Int",
              "This component will sort integers in list and/or remove duplicates.",
              Universal.Plugin(), Universal.SubC_U1_Math())
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Integer", "int", "Integer", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Sort", "s", "Sort numbers", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Remove", "r", "Remove duplicates", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Result", "R", "Result", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices i+", "i+", "Indices of remained elements in the old list", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices i-", "i-", "Indices of removed elements in the old list", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<int> nums = new List<int>();
            DA.GetDataList(0, nums);
            bool s = true;
            DA.GetData(1, ref s);
            bool r = true;
            DA.GetData(2, ref r);

            List<int> result = new List<int>();
            List<int> indices = new List<int>();
            // lost is filled only when duplicates are removed, so i- is empty in the sort-only and
            // pass-through cases.
            List<int> lost = new List<int>();

            if ( s && !r)
            {
                AA_Numbers.SortIntegers(nums, out result, out indices);
            }
            else if (!s & r)
            {
                AA_Numbers.RemoveDuplicateIntegers(nums, out result, out indices, out lost);
            }
            else if ( s && r)
            {
                AA_Numbers.SortAndRemoveDuplicateIntegers(nums, out result, out indices, out lost);
            }
            else
            {
                for (int i = 0; i < nums.Count; i++)
                {
                    result.Add(nums[i]);
                    indices.Add(i);
                }
            }


            DA.SetDataList(0, result);
            DA.SetDataList(1, indices);
            DA.SetDataList(2, lost);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4a_1_SortIntegers;

        public override Guid ComponentGuid => new Guid("da48847c-f12e-4372-a3b0-41e66f00aa02");
    }
}
