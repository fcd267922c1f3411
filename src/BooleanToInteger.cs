/*
 * Grasshopper component that reads one list of booleans, hands it to
 * AA_Booleans.ConvertBooleanToIntegers, and writes the two integer lists that helper returns to
 * its two outputs. The first returned list goes to output 0 ("True") and the second to output 1
 * ("False"). The component itself does no per-element work.
 */
using System;
using System.Collections.Generic;
using GH = Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class BooleanToInteger : GH.GH_Component
    {
        public BooleanToInteger()
            : base("Boolean List To Integers", "T/1",
            "Convert boolean to integers"
                , Universal.Plugin(), Universal.SubC_U1_Math())
        {
        }

        public override GH.GH_Exposure Exposure => GH.GH_Exposure.secondary;

        protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Boolean", "b", "Boolean to change", GH.GH_ParamAccess.list);

        }

        protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("True", "i(T)", "Indices in list od elements that were 'True'", GH.GH_ParamAccess.list);
            pManager.AddIntegerParameter("False", "i(F)", "Indices in list od elements that were 'False'", GH.GH_ParamAccess.list);

        }

        protected override void SolveInstance(GH.IGH_DataAccess DA)
        {
            List<bool> inputBooleans = new List<bool>();
            // If the input yields nothing, the list stays empty and the helper is still called
            // with that empty list.
            DA.GetDataList(0, inputBooleans);

            // Output order matters: indicesOfTrue is bound to output 0 and indicesOfFalse to
            // output 1, matching the registration order above.
            AA_Booleans.ConvertBooleanToIntegers(inputBooleans, out List<int> indicesOfTrue, out List<int> indicesOfFalse);

            DA.SetDataList(0, indicesOfTrue);
            DA.SetDataList(1, indicesOfFalse);


        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4a_2_BooleanToInteger;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("75a18fb7-dec8-4928-9c07-7be4d2853659"); }
        }
    }
}
