/*
 * Grasshopper component that takes one interval and two amounts, rejects unusable input with a
 * warning, and otherwise returns the interval produced by AA_Numbers.ExtendInterval. Inputs are
 * read first, then checked in a fixed order: domain, start amount, end amount. Only the first
 * failing check is reported, and on any failure the output is left without a value. All arithmetic
 * on the interval is done in the helper.
 */
using System;
using GH = Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtendDomain : GH.GH_Component
    {
        public ExtendDomain()
            : base("Extend Domain", "Ex-Dom",
            "Extend domain at the start or at the end. Use negative values to shrink it."
                , Universal.Plugin(), Universal.SubC_U1_Math())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddIntervalParameter("Domain", "D", "Domain to extend", GH.GH_ParamAccess.item, new Interval(0,1));
            pManager.AddNumberParameter("Extend Start", "E0", "Extend at the start of the domain", GH.GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend End", "E1", "Extend at the end of the domain", GH.GH_ParamAccess.item, 1);
            // Both amounts are optional with registered defaults of 1, so an unconnected E0 or E1
            // feeds 1 into the solve rather than blocking it.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntervalParameter("Domain", "D", "Extended domain", GH.GH_ParamAccess.item);
        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {
            Interval inputDomain = new Interval(0, 1);
            DA.GetData(0, ref inputDomain);
            // The 0 here is only a fallback kept when GetData supplies no value; normally the
            // registered default or the connected value overwrites it.
            double extendStart = 0;
            DA.GetData(1, ref extendStart);
            double extendEnd = 0;
            DA.GetData(2, ref extendEnd);


            // Checks if nothing is wrong
            if (inputDomain == Interval.Unset || !inputDomain.IsValid)
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid input domain");
                return;
            }
            else if (double.IsNaN(extendStart))
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid value for the start");
                return;
            }
            else if (double.IsNaN(extendEnd))
            {
                AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Invalid value for the end");
                return;
            }


            // The amounts are passed in input order, start before end, so swapping E0 and E1 here
            // would swap which end of the domain moves.
            Interval extDomain = AA_Numbers.ExtendInterval(inputDomain, extendStart, extendEnd);


            DA.SetData(0, extDomain);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4a_3_ExtendDomain;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("A52308ED-EB58-4E9C-9950-6E7A5EB893B0"); }
        }
    }
}
