/*
 * Grasshopper component that asks a GS3D object for a box aligned to a chosen plane and outputs
 * that box with its three side lengths. The flag from input 2 goes straight to GS3D.BoundingBox.
 * The lengths stay NaN unless the box is valid and has positive area. The box itself is always
 * output, so an invalid or degenerate box can appear next to NaN lengths.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtractBoundingBox : GH_Component
    {
        public ExtractBoundingBox() : base("Extract Bounding Box", "BBox GS3D", "Extract Bounding Box from Form Diagram", Universal.Plugin(), Universal.SubC_PostProcessor())
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;


        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Plane", "P", "Local plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddBooleanParameter("Use External", "E", "Use external edges", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddBoxParameter("Box", "B", "Bounding Box", GH_ParamAccess.item);
            pManager.AddNumberParameter("X Length", "x", "Lenght in the local X axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Y Length", "y", "Lenght in the local Y axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Z Length", "z", "Lenght in the local Z axis", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If input 0 gives no value, GetData does not assign, and this default instance stays
            // in place. BoundingBox is then called on an empty solver instead of on null.
            GS3D solver = new GS3D();
            DA.GetData(0, ref solver);
            Plane _plane = Plane.WorldXY;
            DA.GetData(1, ref _plane);
            bool external = false;
            DA.GetData(2, ref external);

            // NaN means "no length" until the validity check below succeeds. Downstream components
            // receive NaN rather than a misleading 0.
            double xlength = double.NaN;
            double ylength = double.NaN;
            double zlength = double.NaN;

            Box BB = solver.BoundingBox(_plane, external);
            // Box.Area is the total surface area. A box flat in one direction, such as 2 × 3 × 0
            // with area 12, still passes this check. Only boxes with two or more zero sides fail
            // it.
            if (BB.IsValid && BB.Area > 0)
            {
                // Each side is an Interval whose Length can be negative when the interval
                // decreases. For example, an X interval from 5 to 2 has Length -3 and is reported
                // as 3.
                xlength = Math.Abs(BB.X.Length);
                ylength = Math.Abs(BB.Y.Length);
                zlength = Math.Abs(BB.Z.Length);
            }

            // The box is written even when the check failed, so this output is not a signal that
            // the lengths are valid.
            DA.SetData(0, BB);
            DA.SetData(1, xlength);
            DA.SetData(2, ylength);
            DA.SetData(3, zlength);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._3_2_BoundingBox; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("2DDA7574-398D-42B3-BA60-6D0CD3819DE3"); }
        }
    }
}
