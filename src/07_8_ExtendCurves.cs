/*
 * Two Grasshopper components lengthen or shorten planar curve primitives. ExtendArc takes an arc
 * and two end amounts. ExtendRectangle takes a rectangle and four amounts, one for each end of its
 * X and Y directions. Each SolveInstance reads every input first, then checks the geometry, then
 * checks the amounts for NaN one at a time. Only when every check passes does it call AA_Curves
 * and write the single result. A failed check adds one warning and returns with the output empty,
 * so only the first problem found is reported.
 */
using System;

using Rhino;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace GraphicStatics3D
{
    /// <summary>
    /// Grasshopper component around AA_Curves.ExtendArc; amounts of either sign are passed to that
    /// helper unchanged.
    /// </summary>
    public class ExtendArc : GH_Component
    {
        public ExtendArc()
          : base("Extend Arc", "Ex-Arc",
              "Extend arc at the ends. Use negative values to shrink it.",
              Universal.Plugin(), Universal.SubC_U3_Curve())
        { }

        /// <summary>
        /// Primary exposure places the component in the first row of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddArcParameter("Arc", "A", "Arc to extend", GH_ParamAccess.item);
            // The default of 1 is what SolveInstance reads when E0 is left unconnected, because
            // the input is marked optional below.
            pManager.AddNumberParameter("Extend Start", "E0", "Extend at the start of the domain", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend End", "E1", "Extend at the end of the domain", GH_ParamAccess.item, 1);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddArcParameter("Arc", "A", "Extended arc", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A default-constructed arc has zero radius, so if GetData leaves it in place the
            // IsValid test below rejects it.
            Arc arc = new Arc();
            DA.GetData(0, ref arc);

            // This 0 only remains if GetData cannot read a value; with nothing connected, the
            // registered default of 1 is read instead.
            double extend0 = 0;
            DA.GetData(1, ref extend0);

            double extend1 = 0;
            DA.GetData(2, ref extend1);

            // Geometry is checked before the amounts, so a bad arc is the warning shown even when
            // an amount is also NaN.
            if (arc == Arc.Unset || !arc.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input arc");
                return;
            }

            // Only NaN is rejected here; infinite amounts pass on to AA_Curves.ExtendArc
            // unchanged.
            if (double.IsNaN(extend0))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the start");
                return;
            }

            if (double.IsNaN(extend1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid value for the end");
                return;
            }

            // The start amount goes with the start of the arc's domain and the end amount with its
            // end; for example, E0 = 2 and E1 = -1 are passed as 2 and -1 in that order.
            Arc arcNew = AA_Curves.ExtendArc(arc, extend0, extend1);

            DA.SetData(0, arcNew);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4c_1_ExtendArc;
        /// <summary>
        /// The GUID identifies the component in saved definitions, so changing it stops existing
        /// files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("75B2A5B6-B297-4CFB-9E24-2EC4F077A772");
    }

    /// <summary>
    /// Grasshopper component around AA_Curves.ExtendRectangle, with separate start and end amounts
    /// for each of the rectangle's two in-plane directions.
    /// </summary>
    public class ExtendRectangle : GH_Component
    {
        public ExtendRectangle()
          : base("Extend Rectangle", "Ex-Rec",
              "Extend rectangle at start/end for both X and Y direction. Use negative values to shrink it.",
              Universal.Plugin(), Universal.SubC_U3_Curve())
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddRectangleParameter("Rectangle", "R", "Rectangle to extend", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extend X0", "X0", "Extend at the start for X direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend X1", "X1", "Extend at the end for X direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend Y0", "Y0", "Extend at the start for Y direction", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Extend Y1", "Y1", "Extend at the end for Y direction", GH_ParamAccess.item, 1);

            // All four amounts are optional, so with only a rectangle connected each amount is
            // read as 1.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddRectangleParameter("Rectangle", "R", "Extended rectangle", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rectangle3d rectangle = new Rectangle3d();
            DA.GetData(0, ref rectangle);

            double extendX0 = 0;
            DA.GetData(1, ref extendX0);

            double extendX1 = 0;
            DA.GetData(2, ref extendX1);

            double extendY0 = 0;
            DA.GetData(3, ref extendY0);

            double extendY1 = 0;
            DA.GetData(4, ref extendY1);

            // Besides the overall IsValid test, the X and Y intervals must each be set and valid
            // on their own.
            if (!rectangle.IsValid || rectangle.X == Interval.Unset || rectangle.Y == Interval.Unset || !rectangle.X.IsValid || !rectangle.Y.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input rectangle");
                return;
            }

            // Amounts are tested in the order X0, X1, Y0, Y1, returning at the first NaN; if X1
            // and Y0 are both NaN, only the X1 warning appears.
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

            // Argument order is X start, X end, Y start, Y end, matching inputs 1 to 4.
            Rectangle3d rectangleNew = AA_Curves.ExtendRectangle(rectangle, extendX0, extendX1, extendY0, extendY1);

            DA.SetData(0, rectangleNew);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4c_1_ExtendRectangle;
        public override Guid ComponentGuid => new Guid("0446EBE0-F89F-4FE9-A80F-75D90F691C0D");
    }
}
