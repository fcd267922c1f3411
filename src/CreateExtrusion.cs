/*
 * Builds an extrusion from a closed planar boundary curve, optional hole curves, a height range
 * and an open/closed flag. The boundary is checked first and a failure stops the solve with a
 * warning. Invalid holes are dropped rather than failing the whole solve. A missing or invalid
 * range is reset to 0 to 1. The cleaned inputs are then passed to AA_Breps.Extrude with a
 * tolerance of 1e-4, and the result is output only if it comes back valid.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GraphicStatics3D
{
    public class CreateExtrusion : GH_Component
    {
        public CreateExtrusion() : base("Create Extrusion", "Extrusion",
            "Create oepn or closed extrusion with or without holes.", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Boundary", "B", "Boundary as a planar curve", GH_ParamAccess.item);
            pManager.AddCurveParameter("Holes", "H", "A list of holes as planar curves within the boundary (Optional)", GH_ParamAccess.list);
            pManager.AddIntervalParameter("Range", "R", "Height range for the extrusion", GH_ParamAccess.item, new Interval(0.0, 1.0));
            pManager.AddBooleanParameter("Closed", "C", "Create closed extrusion", GH_ParamAccess.item, true);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Extrusion", "E", "Extrusion", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Starts as an empty LineCurve so the reference is not null before GetData; a supplied
            // boundary replaces it.
            Curve IN_Boundary = new LineCurve();
            DA.GetData(0, ref IN_Boundary);

            List<Curve> IN_Holes = new List<Curve>();
            DA.GetDataList(1, IN_Holes);

            // Matches the registered default range, so the value is the same whether or not
            // GetData delivers one.
            Interval IN_Height = new Interval(0.0, 1.0);
            DA.GetData(2, ref IN_Height);

            bool IN_Closed = true;
            DA.GetData(3, ref IN_Closed);

            // The checks form an else-if chain, so only the first failure is reported. The length
            // test and the planarity test both use the same 1e-4 tolerance later handed to the
            // extrusion.
            if (IN_Boundary is null || !IN_Boundary.IsValid || (IN_Boundary.GetLength()) < 1.0e-4)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input boundary curve is invalid");
            else if (!IN_Boundary.IsClosed)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input boundary curve is not closed");
            else if (!IN_Boundary.IsPlanar(1.0e-4))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input boundary curve is not planar");
            else
            {
                /// Check and adjust the Height interval
                if (IN_Height == Interval.Unset || !IN_Height.IsValid)
                {
                    // Falls back to the registered default and raises only a remark, so the
                    // extrusion still runs with a height of 1.
                    IN_Height = new Interval(0.0, 1.0);
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input height range was adjusted to domain '0 To 1'");
                }

                /// Checkhold curves
                if (IN_Holes != null && IN_Holes.Count > 0)
                {
                    /// Create a valid list of holes
                    var testHoles = true;
                    // Removes invalid holes in place. After RemoveAt, i is stepped back so the
                    // curve that shifted into slot i is tested next. For [A valid, B open, C
                    // valid], B is removed at i = 1 and i drops to 0. The loop then tests C at
                    // index 1, leaving [A, C].
                    for (int i = 0; i < IN_Holes.Count; i++)
                    {
                        if (IN_Holes[i] is null || !IN_Holes[i].IsValid || (IN_Holes[i].GetLength()) < 1.0e-4 || !IN_Holes[i].IsClosed || !IN_Holes[i].IsPlanar(1.0e-4))
                        {
                            testHoles = false;
                            IN_Holes.RemoveAt(i);
                            i--;
                        }
                    }
                    // The flag only tells whether anything was removed; the remark does not say
                    // which holes or how many.
                    if (testHoles is false)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some holes were invalid (null, open or not planar) and therefore removed from the list");
                    }
                }

                /// Create extrusion
                var success = AA_Breps.Extrude(IN_Boundary, IN_Holes, IN_Height, IN_Closed, 1.0e-4, out Extrusion OUT_Extrusion, out var errorMSG);
                // A true return is not enough on its own; a null or invalid extrusion also
                // suppresses the output, and errorMSG is appended to the warning.
                if (success is false || OUT_Extrusion is null || !OUT_Extrusion.IsValid)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perform extrusion: " + errorMSG);
                else
                    DA.SetData(0, new GH_Extrusion(OUT_Extrusion));
            }
        }
        protected override Bitmap Icon => Properties.Resources._4d_2_CreateExtrusion;
        public override Guid ComponentGuid => new Guid("DC5DF4E2-08B2-4054-966B-E1AAFF1FF97E");
    }
}
