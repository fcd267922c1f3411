/*
 * Grasshopper component that passes a list of numbers and a divisor to
 * AA_Numbers.RoundToDivisibleNumber and outputs the three resulting number lists as GH_Number
 * values. Before the call, the divisor is made non-negative and raised to at least the active
 * Rhino document's absolute tolerance.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using Rhino;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class RoundToDivisibleNumber : GH_Component
    {
        public RoundToDivisibleNumber()
          : base("Round To Divisible Number", "toDivNum",
              "This component will round number to another divisible number.",
              Universal.Plugin(), Universal.SubC_U1_Math())
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Number", "num", "Number", GH_ParamAccess.list);
            pManager.AddNumberParameter("Divisible number", "div", "Divisible number", GH_ParamAccess.item, 0.25);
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

            // The local 0.25 matches the registered default and applies only if GetData does not
            // assign.
            double n = 0.25;
            DA.GetData(1, ref n);
            // Together with the next line, this keeps the divisor from being zero or below model
            // precision. With a tolerance of 0.001, an input of 0 or -0.0004 becomes 0.001, while
            // -0.5 becomes 0.5.
            if (n < 0) n = Math.Abs(n);
            if (n < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) n = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;

            AA_Numbers.RoundToDivisibleNumber(nums, n, out List<double> cl, out List<double> up, out List<double> dn);

            AA_Numbers.ConvertToGHNumbers(cl, out List<GH_Number> ghCl);
            AA_Numbers.ConvertToGHNumbers(up, out List<GH_Number> ghUp);
            AA_Numbers.ConvertToGHNumbers(dn, out List<GH_Number> ghDn);

            DA.SetDataList(0, ghCl);
            DA.SetDataList(1, ghUp);
            DA.SetDataList(2, ghDn);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4a_1_RoundToDivisibleNumber;

        public override Guid ComponentGuid => new Guid("215ed9b7-0502-467f-b02f-684ec60412e7");
    }
}
