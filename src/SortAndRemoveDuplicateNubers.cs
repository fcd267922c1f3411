/*
 * Grasshopper component that sorts a list of numbers, removes near-duplicates within a tolerance,
 * does both, or does neither, depending on two boolean switches. Each combination is routed to a
 * different AA_Numbers helper, and the case with both switches off copies the input through
 * unchanged. Every branch leaves the same three lists filled, and these are then set on outputs 0
 * to 2.
 */
using System;
using System.Collections.Generic;
using GH = Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class SortAndRemoveDuplicateNubers : GH.GH_Component
    {
        public SortAndRemoveDuplicateNubers()
            : base("Sort And Remove Duplicate Numbers", "SR-Num",
            "This component will sort numbers in list and/or remove duplicates."
                , Universal.Plugin(), Universal.SubC_U1_Math())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.primary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Numbers", "num", "Numbers", GH.GH_ParamAccess.list);
            pManager.AddBooleanParameter("Sort", "s", "Sort numbers", GH.GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Remove", "r", "Remove duplicates", GH.GH_ParamAccess.item, true);
            // The registered default tolerance is 1E-9, which is what an unconnected tol input
            // delivers.
            pManager.AddNumberParameter("Tolerance", "tol", "Tolerance", GH.GH_ParamAccess.item, 1E-9);

        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Result", "R", "Result", GH.GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices i+", "i+", "Indices of remained elements in the old list", GH.GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices i-", "i-", "Indices of removed elements in the old list", GH.GH_ParamAccess.list);

        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {
            List<double> inputNumbers = new List<double>();
            DA.GetDataList(0, inputNumbers);
            bool sort = true;
            DA.GetData(1, ref sort);
            bool removeDuplicates = true;
            DA.GetData(2, ref removeDuplicates);
            // 1E-6 is only the fallback if GetData assigns nothing; in normal use the registered
            // 1E-9 or a connected value replaces it.
            double tol = 1E-6;
            DA.GetData(3, ref tol);

            // These initial lists matter. The helpers reassign them through out parameters, but
            // the sort-only branch never assigns removedIndices and the last branch fills the
            // lists itself, so output i- stays empty in both of those cases.
            List<double> outNumbers = new List<double>();
            List<int> remainedIndices = new List<int>();
            List<int> removedIndices = new List<int>();

            if (sort && !removeDuplicates)
            {
                AA_Numbers.SortNumbers(inputNumbers, tol, out outNumbers, out remainedIndices);
            }
            else if (!sort && removeDuplicates)
            {
                AA_Numbers.RemoveDuplicateNumbers(inputNumbers, tol, out outNumbers, out remainedIndices, out removedIndices);
            }
            else if (sort && removeDuplicates)
            {
                AA_Numbers.SortAndRemoveDuplicateNumbers(inputNumbers, tol, out outNumbers, out remainedIndices, out removedIndices);
            }
            else
            {
                // In the pass-through case, input [3, 1, 3] gives outputs [3, 1, 3], i+ = [0, 1,
                // 2] and an empty i-.
                for (int i = 0; i < inputNumbers.Count; i++)
                {
                    outNumbers.Add(inputNumbers[i]);
                    remainedIndices.Add(i);
                }
            }

            DA.SetDataList(0, outNumbers);
            DA.SetDataList(1, remainedIndices);
            DA.SetDataList(2, removedIndices);


        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4a_1_SortNumbers;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("031dda89-0fe4-4cb8-aa69-d45646a97758"); }
        }
    }
}
