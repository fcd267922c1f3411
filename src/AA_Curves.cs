/*
 * A stateless set of static Rhino geometry helpers for lines, polylines, regular polygons,
 * rectangles, arcs and general curves, plus checks and conversions to Grasshopper wrapper types.
 * Most methods report success as a bool and hand their geometry back through an out parameter.
 * ExtendRectangle and ExtendArc also have overloads that return an Unset value when the bool form
 * fails. The summing methods filter their input through TestCurve_Universal, SplitCurves loops
 * over SplitCurve, and ShortenLine and ExtendLine read the model absolute tolerance from
 * RhinoDoc.ActiveDoc.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections; // For RhinoList
using Rhino.Display;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    /// <summary>
    /// Holds no fields, so calls are independent and can run in any order; each method builds new
    /// geometry from its arguments.
    /// </summary>
    public class AA_Curves
    {
        // ======================================= Line methods ======================================= //
        public static bool ShortenLine(Line line, double d0, double d1, out Line result)
        {
            result = new Line();
            // On this early exit, result keeps the default Line set above.
            if (!line.IsValid || line.Length < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) return false;
            // The combined trim must leave something: on a line of length 10, d0 = 3 and d1 = 7
            // reach the full length and are refused.
            if (d0 + d1 >= line.Length) return false;

            // The offset points are built from a unit direction vector, so d0 and d1 are model
            // distances.
            Vector3d dir = line.Direction; dir.Unitize();
            // Trims d0 from the start and d1 from the end; with From (0,0,0), To (10,0,0), d0 = 2
            // and d1 = 3, the result runs from (2,0,0) to (7,0,0).
            result = new Line(line.From + dir * d0, line.To - dir * d1);

            // Even after the length test above, a result at or below the tolerance counts as a
            // failure.
            if (result.IsValid && result.Length > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) return true;
            else return false;
        }

        public static Line ExtendLine(Line line, double d0, double d1)
        {
            Line outLine = new Line();
            // Taking absolute values means negative inputs still push the ends outward, so this
            // method can never shorten a line.
            d0 = Math.Abs(d0); d1 = Math.Abs(d1);
            // Failure is not signalled: a degenerate or invalid line comes back unchanged.
            if (!line.IsValid || line.Length < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) return line;

            Vector3d dir = line.Direction; dir.Unitize();

            outLine = new Line(line.From - dir * d0, line.To + dir * d1);

            if (outLine.IsValid) return outLine;
            else return line;
        }

        /// <summary>
        /// Reorients inputLine to agree with the guide direction by testing which of From ± unit
        /// guide lies nearer to To. For example, (0,0,0)→(5,0,0) with a guide along -X gives pt1
        /// (-1,0,0) at distance 6 and pt2 (1,0,0) at distance 4, so the line is flipped and
        /// flipResult is true.
        /// </summary>
        public static Line FlipLineDirection(Line inputLine, Line guide, out bool flipResult)
        {
            flipResult = false;
            Vector3d dir = guide.Direction;
            dir.Unitize();
            Point3d pt1 = inputLine.From + dir;
            Point3d pt2 = inputLine.From - dir;
            Line lineResult;

            // Equal distances, as for a line perpendicular to the guide, fall to the flipping
            // branch.
            if (inputLine.To.DistanceTo(pt1) < inputLine.To.DistanceTo(pt2))
            {
                lineResult = new Line(inputLine.From, inputLine.To);
                flipResult = false;
            }

            else
            {
                lineResult = new Line(inputLine.To, inputLine.From);
                flipResult = true;
            }
            return lineResult;
        }

        /// <summary>
        /// With towardsPoint the result ends at the endpoint nearer guidePt; otherwise it starts
        /// there. If both endpoints are equally far away, the line is returned unflipped in either
        /// mode.
        /// </summary>
        public static Line FlipLineDirection(Line inputLine, Point3d guidePt, bool towardsPoint, out bool flipResult)
        {
            flipResult = false;
            Line lineResult;
            double d1 = guidePt.DistanceTo(inputLine.From);
            double d2 = guidePt.DistanceTo(inputLine.To);
            if (towardsPoint)
            {
                if (d1 < d2)
                {
                    lineResult = new Line(inputLine.To, inputLine.From);
                    flipResult = true;
                }
                else
                {
                    lineResult = new Line(inputLine.From, inputLine.To);
                    flipResult = false;
                }
            }

            else
            {
                if (d1 > d2)
                {
                    lineResult = new Line(inputLine.To, inputLine.From);
                    flipResult = true;
                }
                else
                {
                    lineResult = new Line(inputLine.From, inputLine.To);
                    flipResult = false;
                }
            }
            return lineResult;
        }

        /// <summary>
        /// Offsets the line within localPlane toward the side that holds ptSide. It returns either
        /// just the offset copy or a closed band joining the line to that copy.
        /// </summary>
        public static bool OffsetLine(Line line, Plane localPlane, double offset, Point3d ptSide, bool closed, out Polyline polyline)
        {
            polyline = null;

            if (localPlane == Plane.Unset || !localPlane.IsValid ||
                line == Line.Unset || !line.IsValid ||
                ptSide == Point3d.Unset || !ptSide.IsValid) return false;

            // The plane normal crossed with the line direction gives an in-plane vector at right
            // angles to the line.
            Vector3d perp = Vector3d.CrossProduct(localPlane.Normal, line.Direction);
            perp.Unitize();
            Point3d pt1 = line.PointAt(0.5) + (perp * offset);
            Point3d pt2 = line.PointAt(0.5) - (perp * offset);
            // Trial points at the midpoint on each side pick the side; perp is flipped when ptSide
            // is nearer the minus side. Because both signs are tested, a negative offset still
            // lands on ptSide's side.
            if (ptSide.DistanceTo(pt2) < ptSide.DistanceTo(pt1)) perp *= -1.0;

            polyline = new Polyline();
            if (closed)
            {
                // The closed band runs From, To, offset To, offset From, and back to From, so the
                // five points close the loop.
                polyline.Add(new Point3d(line.From));
                polyline.Add(new Point3d(line.To));
                polyline.Add(new Point3d(line.To + (perp * offset)));
                polyline.Add(new Point3d(line.From + (perp * offset)));
                polyline.Add(new Point3d(line.From));
            }

            else
            {
                // The open result lists the offset endpoints To first, so it points the opposite
                // way from the input line.
                polyline.Add(new Point3d(line.To + (perp * offset)));
                polyline.Add(new Point3d(line.From + (perp * offset)));

            }

            if (polyline.IsValid && polyline.Count > 0)
            {
                // A closed request only succeeds if the polyline reports itself closed.
                if (closed)
                {
                    if (polyline.IsClosed) return true;
                    else return false;
                }

                else
                {
                    return true;
                }
            }
            else return false;
        }

        // ======================================= Polylines & related method ======================================= //
        public static bool ConstructRegularPolygon(Plane plane, int sides, int type, double value, bool closed, out Polyline polygon)
        {
            polygon = null;
            // Floor for value, so a zero or tiny size still gives a polygon with a non-zero
            // radius.
            double miVkm = 0.000001;

            bool valueNumb;
            AA_Numbers.TestNumberNaN(value, out valueNumb);

            // A value that the number helper flags is refused, as is an unset or invalid plane.
            if (plane == Plane.Unset || !plane.IsValid || valueNumb == true) return false;
            if (sides < 0) sides = Math.Abs(sides);
            // Negative side counts are mirrored first, so -5 becomes 5, and anything below 3
            // becomes a triangle.
            if (sides < 3) sides = 3;
            if (value < 0) value = Math.Abs(value);
            if (value < miVkm) value = miVkm;
            if (type < 0) type = Math.Abs(type);
            // Negative types are mirrored; any type above 2 is treated as a side length.
            if (type > 2) type = 2;

            double Rc, Rb, L;

            // alpha is half the central angle of one side. For a hexagon given a side length of 2,
            // alpha = π/6, Rc = 2/(2·0.5) = 2 and Rb = 2·cos(π/6) ≈ 1.732.
            double alpha = Math.PI / sides;
            if (type == 0) // Radius circle
            {
                Rc = value;
                Rb = Rc * Math.Cos(alpha);
                L = Rc * 2.0 * Math.Sin(alpha);
            }
            else if (type == 1) // Radius b
            {
                Rb = value;
                Rc = Rb / Math.Cos(alpha);
                L = Rc * 2.0 * Math.Sin(alpha);
            }
            else // Side length
            {
                L = value;
                Rc = L / (2.0 * Math.Sin(alpha));
                Rb = Rc * Math.Cos(alpha);
            }

            polygon = new Polyline();
            // Only the circumscribed radius Rc drives the construction; the vertices lie on a
            // circle of that radius in the plane.
            polygon = Polyline.CreateInscribedPolygon(new Circle(plane, Rc), sides);
            if (polygon == null || !polygon.IsValid) { polygon = null; return false; }

            // Dropping the final point, which repeats the first on the closed polygon, leaves one
            // vertex per side.
            if (!closed) polygon.RemoveAt(polygon.Count - 1);

            return true;
        }

        /// <summary>
        /// Turns a curve into a polyline through its segment endpoints, so any curvature inside a
        /// segment is replaced by a straight chord.
        /// </summary>
        public static bool CurveSegmentsToPolyline(Curve curve, double tolerance, bool closed, out Polyline polyline)
        {
            polyline = null;
            if (curve == null || curve.GetLength() < tolerance) return false;
            // Segments come from a duplicate, so the caller's curve is not split apart.
            Curve[] procCurves = curve.DuplicateCurve().DuplicateSegments();
            if (procCurves == null || procCurves.Length < 1) return false;
            Point3dList pointsAll = new Point3dList();
            foreach (Curve crv in procCurves)
            {
                // Invalid segments and segments shorter than tolerance add no points.
                if (crv == null || !crv.IsValid || crv.GetLength() < tolerance) continue;
                // Neighbouring segments share endpoints, so each corner is collected twice before
                // the duplicate pass at tolerance.
                pointsAll.Add(new Point3d(crv.PointAtStart));
                pointsAll.Add(new Point3d(crv.PointAtEnd));
            }

            Point3dList removeDups;
            AA_Points.RemoveDuplicatePoints(pointsAll, tolerance, out removeDups);
            if (removeDups == null || removeDups.Count < 1) return false;

            polyline = new Polyline();

            // Points are joined in the order they are left in after duplicate removal.
            foreach (Point3d pt in removeDups) if (pt.IsValid) polyline.Add(pt);

            // Closing appends the first point again as the final vertex.
            if (closed) polyline.Add(polyline[0]);

            return true;
        }

        /// <summary>
        /// Drops interior vertices that lie within tolerance of the segment joining their
        /// neighbours, which works on a filtered copy so the input stays untouched.
        /// </summary>
        public static bool ReducePolyline(Polyline polyline, double tolerance, out Polyline reducedPoly)
        {
            reducedPoly = null;
            if (polyline == null || polyline.Count < 3) return false;
            reducedPoly = new Polyline();
            // Unset and invalid points are filtered out before the collinearity pass.
            foreach (Point3d pt in polyline) if (pt != Point3d.Unset && pt.IsValid) reducedPoly.Add(pt);
            if (reducedPoly == null || reducedPoly.Count < 3) return false;
            for (int i = 1; i < reducedPoly.Count - 1; i++)
            {
                Line tLine = new Line(reducedPoly[i - 1], reducedPoly[i + 1]);
                // The distance is measured to the finite segment. For (0,0,0), (1,0.001,0),
                // (2,0,0) and a tolerance of 0.01, the middle point is 0.001 away and is removed.
                double distToLine = tLine.DistanceTo(reducedPoly[i], true);
                if (distToLine < tolerance)
                {
                    reducedPoly.RemoveAt(i);
                    // Stepping back retests the same index against its new neighbour, so runs of
                    // nearly collinear points collapse. The first and last points are never
                    // removed.
                    i--;
                }

            }

            if (!reducedPoly.IsValid || reducedPoly.Count < 1) return false;
            return true;
        }

        /// <summary>
        /// Sums the lengths of curves that are valid and at least tolerance long, skipping the
        /// rest. It reports false when nothing contributed, leaving totalLength at 0.
        /// </summary>
        public static bool TotalCurveLengths(List<Curve> curves, double tolerance, out double totalLength)
        {
            totalLength = double.NaN;

            if (curves == null || curves.Count < 1) return false;
            totalLength = 0;
            foreach (Curve crv in curves)
            {
                bool test = TestCurve_Universal(crv, true, true, tolerance, false, false, false, tolerance);
                if (!test) continue;
                totalLength += crv.GetLength();
            }
            if(totalLength > 0) return true; else return false;
        }

        /// <summary>
        /// Same as the list overload, applied to an array.
        /// </summary>
        public static bool TotalCurveLengths(Curve[] curves, double tolerance, out double totalLength)
        {
            totalLength = double.NaN;

            if (curves == null || curves.Length < 1) return false;
            totalLength = 0;
            foreach (Curve crv in curves)
            {
                bool test = TestCurve_Universal(crv, true, true, tolerance, false, false, false, tolerance);
                if (!test) continue;
                totalLength += crv.GetLength();
            }
            if (totalLength > 0) return true; else return false;
        }

        /// <summary>
        /// Splits at the curve parameters closest to those points that lie within distTolerance of
        /// the curve. If no point qualifies, the same curve instance is returned as the only
        /// segment.
        /// </summary>
        public static bool SplitCurve(Curve crv, List<Point3d> pts, double distTolerance, out List<Curve> segments)
        {
            segments = null;

            if (crv == null || !crv.IsValid || crv.GetLength() < 1.0E-18) return false;
            if (pts == null || pts.Count < 1) return false;

            // A NaN tolerance is refused; a negative one accepts no points, so the unsplit curve
            // comes back.
            if (double.IsNaN(distTolerance)) return false;

            segments = new List<Curve>();
            List<double> tees = new List<double>();
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    ;
                }
                else
                {
                    double uOut = double.NaN;
                    // uOut is the parameter of the closest point, and the distance test below
                    // rejects points that are too far from the curve.
                    crv.ClosestPoint(pt, out uOut);
                    if (!double.IsNaN(uOut))
                        if (pt.DistanceTo(crv.PointAt(uOut)) < distTolerance) tees.Add(uOut);
                }
                
            }

            if (tees != null && tees.Count > 0) segments.AddRange(crv.Split(tees));
            else segments.Add(crv);

            return true;
        }

        /// <summary>
        /// Applies the same point list to every curve and gathers all pieces. Curves that
        /// SplitCurve rejects are dropped without notice, and the result can be empty while the
        /// method still returns true.
        /// </summary>
        public static bool SplitCurves(List<Curve> crvs, List<Point3d> pts, double distTolerance, out List<Curve> segments)
        {
            segments = null;

            if (crvs == null || crvs.Count < 1 || pts == null || pts.Count < 1) return false;

            if (double.IsNaN(distTolerance)) return false;

            segments = new List<Curve>();
            foreach (Curve crv in crvs)
            {
                bool split = SplitCurve(crv, pts, distTolerance, out var segs);
                if (split && segs != null && segs.Count > 0) segments.AddRange(segs);
            }

            return true;
        }

        /// <summary>
        /// Wraps the bool overload and returns Rectangle3d.Unset when it fails.
        /// </summary>
        public static Rectangle3d ExtendRectangle(Rectangle3d rec, double xStart, double xEnd, double yStart, double yEnd)
        {
            bool extend = ExtendRectangle(rec, xStart, xEnd, yStart, yEnd, out Rectangle3d outRec);
            if (extend) { return outRec; }
            else { return Rectangle3d.Unset; }
        }

        /// <summary>
        /// Grows each side of the rectangle along its own plane axes; positive values expand,
        /// negative values shrink, and NaN leaves that side alone.
        /// </summary>
        public static bool ExtendRectangle(Rectangle3d rec, double xStart, double xEnd, double yStart, double yEnd, out Rectangle3d newRec)
        {
            newRec = Rectangle3d.Unset;
            if (!rec.IsValid || rec.Plane == Plane.Unset || !rec.Plane.IsValid || rec.X == Interval.Unset || !rec.X.IsValid || rec.Y == Interval.Unset || !rec.Y.IsValid) return false;

            Interval x = rec.X;
            Interval y = rec.Y;

            // Start amounts are subtracted from T0 and end amounts added to T1, so X [0,10] with
            // xStart 2 and xEnd 3 becomes [-2,13].
            if (!double.IsNaN(xStart)) { x = new Interval(x.T0 - xStart, x.T1); }
            if (!double.IsNaN(xEnd)) { x = new Interval(x.T0, x.T1 + xEnd); }

            if (!double.IsNaN(yStart)) { y = new Interval(y.T0 - yStart, y.T1); }
            if (!double.IsNaN(yEnd)) { y = new Interval(y.T0, y.T1 + yEnd); }

            newRec = new Rectangle3d(rec.Plane, x, y);
            return true;
        }

        /// <summary>
        /// Wraps the bool overload and returns Arc.Unset when it fails.
        /// </summary>
        public static Arc ExtendArc(Arc arc, double start, double end)
        {
            bool extend = ExtendArc(arc, start, end, out Arc outArc);
            if (extend) { return outArc; }
            else { return Arc.Unset; }
        }

        /// <summary>
        /// start and end are arc-length distances added before the start and after the end. Each is
        /// turned into an angle, and the arc is rebuilt from a rotated plane.
        /// </summary>
        public static bool ExtendArc(Arc arc, double start, double end, out Arc newArc)
        {
            newArc = Arc.Unset;
            if (arc == Arc.Unset || !arc.IsValid || arc.Plane == Plane.Unset || !arc.Plane.IsValid || arc.Center == Point3d.Unset || !arc.Center.IsValid || double.IsNaN(arc.Radius) || double.IsNaN(arc.Length) || Math.Abs(arc.Radius) < 1.0E-15 || Math.Abs(arc.Length) < 1.0E-15) return false;
            Plane pln = arc.Plane;
            double rad = arc.Radius;

            double angle = arc.Angle;

            double sDeg = 0;
            double eDeg = 0;

            if (!double.IsNaN(start))
            {
                // Multiplying by 2π over the circumference is the same as dividing by the radius;
                // sDeg and eDeg hold radians. With radius 5 and start = π, sDeg = 0.2.
                sDeg = start * 2 * Math.PI / arc.Circumference;
            }
            if (!double.IsNaN(end))
            {
                eDeg = end * 2 * Math.PI / arc.Circumference;
            }

            // Rotating the plane back by sDeg moves the arc's start point backwards around the
            // centre while the radius stays fixed.
            Transform rot = Transform.Rotation(-sDeg, pln.ZAxis, pln.Origin);
            pln.Transform(rot);
            angle += sDeg + eDeg;
            // The sweep is capped at a full circle; negative inputs shorten the arc instead.
            if (angle > 2 * Math.PI) { angle = 2 * Math.PI; }
            newArc = new Arc(pln, rad, angle);
            return true;
        }

        /// <summary>
        /// Planarity is judged by the largest point deviation from a best-fit plane, which is also
        /// passed out.
        /// </summary>
        public static bool IsPlanarPolyline(Polyline polyline, double tolerance, out double maxDeviation)
        {
            Plane.FitPlaneToPoints((IEnumerable<Point3d>)polyline, out Plane _, out maxDeviation);
            if (maxDeviation > tolerance) return false;
            else return true;
        }

        /// <summary>
        /// Same planarity test, without returning the deviation.
        /// </summary>
        public static bool IsPlanarPolyline(Polyline polyline, double tolerance)
        {
            Plane.FitPlaneToPoints((IEnumerable<Point3d>)polyline, out Plane _, out double maxDeviation);
            if (maxDeviation > tolerance) return false;
            else return true;
        }

        /// <summary>
        /// Same test, also returning the fitted plane.
        /// </summary>
        public static bool IsPlanarPolyline(Polyline polyline, double tolerance, out Plane testPlane, out double maxDeviation)
        {
            Plane.FitPlaneToPoints((IEnumerable<Point3d>)polyline, out testPlane, out maxDeviation);
            if (maxDeviation > tolerance) return false;
            else return true;
        }

        // ================================================ Universal testing functionalities ========================================= //

        public static bool TestLine_Universal(Line line, bool ifValid, bool ifNotTiny, double miLength)
        {
            if (ifValid) { if (!line.IsValid) return false; }
            if (ifNotTiny) { if (line.Length < miLength) return false; }
            if (!ifValid && !ifNotTiny) return false;
            return true;
        }

        /// <summary>
        /// The checks run in the order listed and stop at the first failure. Calling with every
        /// flag off always gives false.
        /// </summary>
        public static bool TestCurve_Universal(Curve crv, bool ifValid, bool ifNotShort, double miLength, bool ifClosed, bool ifPeriodic, bool ifPlanar, double plTolerance)
        {
            if (ifValid) { if (!crv.IsValid) return false; }
            if (ifNotShort) { if (crv.GetLength() < miLength) return false; }
            if (ifClosed) { if (!crv.IsClosed) return false; }
            if (ifPeriodic) { if (!crv.IsPeriodic) return false; }
            if (ifPlanar) { if (!crv.IsPlanar(plTolerance)) return false; }
            if (!ifValid && !ifNotShort && !ifClosed && !ifPeriodic && !ifPlanar) return false;

            return true;
        }

        public static bool TestPolyline_Universal(Polyline polyline, bool ifValid, bool ifNotShort, double miLength, bool ifClosed, bool ifPlanar, double plTolerance)
        {
            if (ifValid) { if (!polyline.IsValid) return false; }
            if (ifNotShort) { if (polyline.Length < miLength) return false; }
            if (ifClosed) { if (!polyline.IsClosed) return false; }
            // Polyline planarity uses the best-fit plane deviation, as IsPlanarPolyline does,
            // rather than a curve planarity test.
            if (ifPlanar) { Plane.FitPlaneToPoints((IEnumerable<Point3d>)polyline, out var _, out var maxDeviation); if (maxDeviation > plTolerance) return false; }
            if (!ifValid && !ifNotShort && !ifClosed && !ifPlanar) return false;
            return true;
        }

        /// <summary>
        /// Wraps each Line in a GH_Line in the same order; an empty or null list gives false with a
        /// null output.
        /// </summary>
        public static bool ConvertToGHLines(List<Line> lines, out List<GH_Line> ghLines)
        {
            ghLines = null;
            if (lines == null || lines.Count < 1) return false;

            ghLines = new List<GH_Line>();
            foreach (Line ln in lines) ghLines.Add(new GH_Line(ln));
            if (lines.Count == ghLines.Count) return true;
            else return false;
        }

        /// <summary>
        /// Each polyline is converted to a NURBS curve before being wrapped, so the output order
        /// matches the input.
        /// </summary>
        public static bool ConvertToGHCurves(List<Polyline> polylines, out List<GH_Curve> ghLines)
        {
            ghLines = null;
            if (polylines == null || polylines.Count < 1) return false;

            ghLines = new List<GH_Curve>();
            foreach (Polyline pl in polylines) ghLines.Add(new GH_Curve(pl.ToNurbsCurve()));
            if (polylines.Count == ghLines.Count) return true;
            else return false;
        }

        /// <summary>
        /// Curves are wrapped as they are, in input order, without a conversion step.
        /// </summary>
        public static bool ConvertToGHCurves(List<Curve> curves, out List<GH_Curve> ghLines)
        {
            ghLines = null;
            if (curves == null || curves.Count < 1) return false;

            ghLines = new List<GH_Curve>();
            foreach (Curve pl in curves) ghLines.Add(new GH_Curve(pl));
            if (curves.Count == ghLines.Count) return true;
            else return false;
        }
    }
}
