/*
 * Grasshopper component that passes a list of numbers and an integer divisor to
 * AA_Numbers.RoundToDivisibleInteger. It outputs the three resulting integer lists: closest, up
 * and down. The divisor is forced to at least 1 before the call, and each list is wrapped as
 * GH_Integer values before output.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

namespace GraphicStatics3D
{
    public class RoundToDivisibleInteger : GH_Component
    {
        public RoundToDivisibleInteger()
          : base("Round To Divisible Integer", "toDivInt",
              "This component will round number to divisible integer.",
              Universal.Plugin(), Universal.SubC_U1_Math())
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Number", "num", "Number", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Divisible integer", "int", "Divisible integer", GH_ParamAccess.item, 10);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("numClosest", "intCl", "Closest integer to the number", GH_ParamAccess.list);
            pManager.AddIntegerParameter("numUp", "intUp", "First higher integer to the number", GH_ParamAccess.list);
            pManager.AddIntegerParameter("numDn", "intDn", "First lower integer to the number", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> nums = new List<double>();
            DA.GetDataList(0, nums);

            // The local 2 applies only if GetData does not assign. An unconnected input gives the
            // registered default of 10.
            int n = 2;
            DA.GetData(1, ref n);
            // A negative divisor uses its magnitude, so -5 becomes 5. The next line turns 0 into
            // 1, so the divisor passed on is never below 1.
            if (n < 0) n = Math.Abs(n);
            if (n < 1) n = 1;

            AA_Numbers.RoundToDivisibleInteger(nums, n, out List<int> cl, out List<int>  up, out List<int>  dn);

            AA_Numbers.ConvertToGHIntegers(cl, out List<GH_Integer> ghCl);
            AA_Numbers.ConvertToGHIntegers(up, out List<GH_Integer> ghUp);
            AA_Numbers.ConvertToGHIntegers(dn, out List<GH_Integer> ghDn);

            DA.SetDataList(0, ghCl);
            DA.SetDataList(1, ghUp);
            DA.SetDataList(2, ghDn);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4a_1_RoundToDivisibleInteger;

        public override Guid ComponentGuid => new Guid("a4e2df7a-67e9-4d2d-9344-0fb4144ce43d");
    }
}
