/*
 * Offsets a brep by a distance, with flags for extending and for producing a solid. Every input is
 * optional, so the solve can run with no brep at all. That case is caught by the null, validity,
 * face-count and vertex-count test. A NaN offset is rejected next. Otherwise AA_Breps.OffsetBrep
 * runs with a 1e-6 tolerance and its array of breps becomes the list output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;

namespace GraphicStatics3D
{
    public class OffsetBrep : GH_Component
    {
        public OffsetBrep() : base("Offset Brep", "Offset Brep",
            "Offset brep (polysurface)", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "O", "Offset value", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("Extend", "E", "Extend", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Solid", "S", "Solid", GH_ParamAccess.item, true);

            // Making the brep optional lets the component solve and warn, instead of halting on a
            // missing input.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Brep IN_Brep = null;
            DA.GetData(0, ref IN_Brep);

            double IN_Offset = 0;
            DA.GetData(1, ref IN_Offset);

            bool IN_Extend = true;
            DA.GetData(2, ref IN_Extend);

            bool IN_Solid = true;
            DA.GetData(3, ref IN_Solid);


            // A brep must have at least one face and one vertex, besides being non-null and valid.
            if (IN_Brep is null || !IN_Brep.IsValid || IN_Brep.Faces.Count < 1 || IN_Brep.Vertices.Count < 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Brep");
            else if (Double.IsNaN(IN_Offset))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Offset");
            else
            {
                // The helper takes the solid flag before the extend flag, the reverse of the input
                // order. Keep this order when editing the call.
                bool success = AA_Breps.OffsetBrep(IN_Brep, IN_Offset, IN_Solid, IN_Extend, 1e-06, out Brep[] OUT_Brep);
                
                // Any of three conditions suppresses output: a false flag, a null array or an
                // empty array.
                if (success is false || OUT_Brep is null || OUT_Brep.Length < 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform offset function");
                else
                    DA.SetDataList(0, OUT_Brep.ToList());
            }
        }
        protected override Bitmap Icon => Properties.Resources._4d_1_OffsetBrep;
        public override Guid ComponentGuid => new Guid("D5FE3922-A5B3-4FD8-BC7E-16A0FBA6808F");
    }
}
