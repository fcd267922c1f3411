/*
 * A Grasshopper component grows or shrinks a box independently at both ends of its local X, Y and
 * Z directions. SolveInstance reads the box and six amounts. It rejects a box that is invalid,
 * encloses almost no volume, or has an unset or invalid axis interval. Next it rejects any NaN
 * amount, and only then calls AA_Breps.ExtendBox and writes the new box. Each failed check adds
 * one warning and returns with the output empty, so only the first problem found is reported.
 */
using System;

using Rhino;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace GraphicStatics3D
{
    public class ExtendBox : GH_Component
    {
        public ExtendBox()
        : base("Extend Box", "Ex-Box",
             "Extend box and start/end for local X, Y and Z direction. " +
             "Use negative values to shrink box",
              Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        /// <summary>
        /// Primary exposure places it in the first row of its panel, here under the surface
        /// subcategory rather than the curve one.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Box to extend", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extend X0", "X0", "Extend at the start for X direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend X1", "X1", "Extend at the end for X direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend Y0", "Y0", "Extend at the start for Y direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend Y1", "Y1", "Extend at the end for Y direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend Z0", "Z0", "Extend at the start for Z direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend Z1", "Z1", "Extend at the end for Z direction", GH_ParamAccess.item, 1);

            // All six amounts are optional, so with only a box connected each of them is read as
            // 1.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Extended Box", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A default Box encloses no volume, so if GetData leaves it in place the volume test
            // below rejects it.
            Box box = new Box();
            DA.GetData(0, ref box);

            // This 0 only remains if GetData fails; an unconnected input reads its registered
            // default of 1.
            double extendX0 = 0;
            DA.GetData(1, ref extendX0);

            double extendX1 = 0;
            DA.GetData(2, ref extendX1);

            double extendY0 = 0;
            DA.GetData(3, ref extendY0);

            double extendY1 = 0;
            DA.GetData(4, ref extendY1);

            double extendZ0 = 0;
            DA.GetData(5, ref extendZ0);

            double extendZ1 = 0;
            DA.GetData(6, ref extendZ1);

            // The 1e-12 volume threshold rejects flat boxes. A 10 by 10 by 0 box has volume 0 and
            // is refused, while a 1 by 1 by 0.001 box has volume 0.001 and passes. Each axis
            // interval must then also be set and valid on its own.
            if (!box.IsValid || box.Volume < 1e-12 || box.X == Interval.Unset || box.Y == Interval.Unset || box.Z == Interval.Unset || !box.X.IsValid || !box.Y.IsValid || !box.Z.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input rectangle");
                return;
            }

            // Amounts are tested in input order X0, X1, Y0, Y1, Z0, Z1, and only NaN is refused;
            // infinite values reach the helper.
            if (double.IsNaN(extendX0))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the X0");
                return;
            }

            if (double.IsNaN(extendX1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the X1");
                return;
            }

            if (double.IsNaN(extendY0))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the Y0");
                return;
            }

            if (double.IsNaN(extendY1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the Y1");
                return;
            }

            if (double.IsNaN(extendZ0))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the Z0");
                return;
            }

            if (double.IsNaN(extendZ1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the Z1");
                return;
            }


            // The helper used here is AA_Breps rather than AA_Curves. Arguments follow input
            // order: start, then end, for X, Y and Z in turn.
            Box newBox = AA_Breps.ExtendBox(box, extendX0, extendX1, extendY0, extendY1, extendZ0, extendZ1);

            DA.SetData(0, newBox);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_1_ExtendBox;
        public override Guid ComponentGuid => new Guid("D7FE96E0-DF1A-4506-A4DC-B4756E5972DD");
    }
}
