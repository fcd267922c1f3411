/*
 * Grasshopper component that offsets a SubD by a distance through AA_SubD.OffsetSubD, with an
 * iteration count passed on to that routine. SolveInstance first checks that the SubD is present,
 * valid and non-empty, and that the distance is a finite number. It then runs the offset and
 * accepts the result only if it is non-null, valid and non-empty. Any failed check adds a warning
 * and leaves the output unset.
 */
using Grasshopper.Kernel;
using System;

namespace GraphicStatics3D
{
    public class OffsetSubD : GH_Component
    {
        public OffsetSubD() : base("Offset SubD",
          "Offset SubD", "Offset SubD by keeping the normals from the control mesh polygon of the initial subd",
          Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);

            // The registered default is 1.0; the 0.0 assigned in SolveInstance only remains if
            // GetData fetches nothing.
            double distance = 1.0;
            pManager.AddNumberParameter("Offset", "D", "Offset distance", GH_ParamAccess.item, distance);

            const int maxInterations = 50;
            pManager.AddIntegerParameter("Iterations", "I", "Iterations", GH_ParamAccess.item, maxInterations);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSubDParameter("SubD", "SD", "SubD", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // INPUT
            Rhino.Geometry.SubD subd = new Rhino.Geometry.SubD();
            DA.GetData(0, ref subd);

            double offset = 0.0;
            DA.GetData(1, ref offset);

            int maxIterations = 50;
            DA.GetData(2, ref maxIterations);

            // ----------

            // NULLS
            if ((subd == null) || (!subd.IsValid) || (subd.Faces.Count < 1) || (subd.Vertices.Count < 1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - SubD");
                return;
            }

            // NaN or infinite offsets are refused; any finite value, including zero or a negative
            // number, goes on to the offset routine.
            if (double.IsNaN(offset) || double.IsInfinity(offset) || double.IsNegativeInfinity(offset))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Offset");
                return;
            }

            if (double.IsNaN(maxIterations) || double.IsInfinity(maxIterations) || double.IsNegativeInfinity(maxIterations))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input - Iterations");
                return;
            }


            // ----------

            bool success = AA_SubD.OffsetSubD(subd, offset, maxIterations, out Rhino.Geometry.SubD subdOffset, out string msg);
            // The same validity tests applied to the input are repeated on the offset result.
            if (!(success == true && subdOffset != null && subdOffset.IsValid == true && subdOffset.Faces.Count >= 1 && subdOffset.Vertices.Count >= 1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform offset function: " + msg);
                return;
            }

            // OUTPUT
            DA.SetData(0, subdOffset);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_5_OffsetSubD;

        public override Guid ComponentGuid => new Guid("A4C215DB-0517-443A-B8F8-F4AFE1025679");
    }
}
