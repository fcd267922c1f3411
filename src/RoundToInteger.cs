/*
 * Grasshopper component that hands a list of numbers to AA_Numbers.RoundToInteger and outputs its
 * closest, up and down integer lists. There is no other input and no checking here. Each result
 * list is converted to GH_Integer values and written to outputs 0, 1 and 2 in that order.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class RoundToInteger : GH_Component
    {
        public RoundToInteger()
          : base("Round To Integer", "toInt",
              "This component will round number to integer.",
              Universal.Plugin(), Universal.SubC_U1_Math())
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Number", "num", "Number", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("numClosest", "numCl", "Closest integer to the number", GH_ParamAccess.list);
            pManager.AddIntegerParameter("numUp", "numUp", "First higher integer to the number", GH_ParamAccess.list);
            pManager.AddIntegerParameter("numDn", "numDn", "First lower integer to the number", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> nums = new List<double>();
            // An unconnected or empty input leaves nums empty, and the list is passed on as it is.
            DA.GetDataList(0, nums);

            AA_Numbers.RoundToInteger(nums, out List<int> cl, out List<int> up, out List<int> dn);

            AA_Numbers.ConvertToGHIntegers(cl, out List<GH_Integer> ghCl);
            AA_Numbers.ConvertToGHIntegers(up, out List<GH_Integer> ghUp);
            AA_Numbers.ConvertToGHIntegers(dn, out List<GH_Integer> ghDn);

            DA.SetDataList(0, ghCl);
            DA.SetDataList(1, ghUp);
            DA.SetDataList(2, ghDn);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4a_1_RoundToInteger;

        public override Guid ComponentGuid => new Guid("4cfbd126-3e56-4f8b-bfb8-30cd4e7ce224");
    }
}
