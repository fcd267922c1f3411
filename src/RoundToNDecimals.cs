/*
 * Grasshopper component that passes a list of numbers and a decimal-place count to
 * AA_Numbers.RoundToDecimals. It outputs the three resulting number lists as GH_Number values.
 * Unlike the divisor components, the count is only made non-negative, so 0 decimal places is
 * passed through.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class RoundToNDecimals : GH_Component
    {
        public RoundToNDecimals()
          : base("Round To N Decimals", "toDec",
              "This component will set specified number of decimal places.",
              Universal.Plugin(), Universal.SubC_U1_Math())
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Number", "num", "Number", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Decimal places", "dec", "Decimal places", GH_ParamAccess.item, 2);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("numClosest", "numCl", "Closest integer to the number", GH_ParamAccess.list);
            pManager.AddNumberParameter("numUp", "numUp", "First higher integer to the number", GH_ParamAccess.list);
            pManager.AddNumberParameter("numDn", "numDn", "First lower integer to the number", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> nums = new List<double>();
            DA.GetDataList(0, nums);

            // The local 2 matches the registered default and applies only if GetData does not
            // assign.
            int n = 2;
            DA.GetData(1, ref n);
            // A negative count uses its magnitude, so -3 becomes 3. A count of 0 stays 0, and no
            // upper limit is applied here.
            if (n < 0) n = Math.Abs(n);

            AA_Numbers.RoundToDecimals(nums, n, out List<double> cl, out List<double> up, out List<double> dn);

            AA_Numbers.ConvertToGHNumbers(cl, out List<GH_Number> ghCl);
            AA_Numbers.ConvertToGHNumbers(up, out List<GH_Number> ghUp);
            AA_Numbers.ConvertToGHNumbers(dn, out List<GH_Number> ghDn);

            DA.SetDataList(0, ghCl);
            DA.SetDataList(1, ghUp);
            DA.SetDataList(2, ghDn);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4a_1_RoundToNDecimals;

        public override Guid ComponentGuid => new Guid("5035e17f-e087-49c5-aa66-6ad8ce830360");
    }
}
