using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    /// <summary>
    /// Preset profile sweeps. Generates solid elements by sweeping round, IPN, polygonal or rectangular sections along a rail curve.
    /// </summary>
    class PresetSweep
    {
        #region Sweeps
        /// <summary>
        /// Create Round sweep shape from a rail curve and generator.
        /// </summary>
        /// <param name="element">Output Brep</param>
        /// <param name="rail">Rail curve, the directix. Along this curve the generator is extruded in tangent direction.</param>
        /// <param name="radius">The radius of the sweeped pipe element.</param>
        /// <param name="cap">Closes the ends of the pipe with planar caps.</param>
        /// <param name="rotation">Rotation of the profile element along axis in radians.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        public static bool Circle(out Brep element, Curve rail, double radius, bool cap, double rotation, double tolerance)
        {
            element = new Brep();
            
            //Check for inputs and solve.
            if (radius < 0) radius = Math.Abs(radius);
            // A zero radius is replaced by tolerance*100, so the circle is not degenerate.
            if (radius == 0) radius = tolerance * 100;
            

            // The section plane is normal to the rail at its start. The profile is built there and
            // the sweep carries it along the rail.
            Plane plane = new Plane(rail.PointAtStart, rail.TangentAtStart);

            Curve generator = new Circle(plane, radius).ToNurbsCurve();
            if (rotation != 0)
            {
                // The rotation is about the rail tangent at the start point. It turns the section
                // inside its own plane before the sweep.
                Transform xform = Transform.Rotation(rotation, plane.ZAxis, plane.Origin);
                generator.Transform(xform);
            }

            List<Brep> segments = new List<Brep>();
            // The cap flag is passed to the sweep, and planar end caps are also added below for
            // open rails.
            var test = Brep.CreateFromSweep(rail, generator, cap, tolerance);

            if (test.Length == 1 && test[0].IsValid && test[0] != null)
            {
                segments.Add(test[0]);
            }

            // Closed rails have no ends, so no caps are built for them.
            if (cap && !rail.IsClosed)
            {
                Brep[] start = Brep.CreatePlanarBreps(generator.ToNurbsCurve(), tolerance);
                // The end cap circle is built in the plane normal to the rail at its end. The
                // start cap uses the generator, which includes any rotation.
                Brep[] end = Brep.CreatePlanarBreps(new Circle(new Plane(rail.PointAtEnd, rail.TangentAtEnd), radius).ToNurbsCurve(), tolerance);

                if (start.Length == 1 && start[0].IsValid && start != null) segments.Add(start[0]);
                if (end.Length == 1 && end[0].IsValid && end != null) segments.Add(end[0]);
            }

            var joined = Brep.JoinBreps(segments, tolerance);
            if (joined.Length == 1 && joined[0].IsValid && joined[0] != null)
            {
                element = joined[0];
                return true;
            }
            else
            {
                element = null;
                return false;
            }
        }

        /// <summary>
        /// Create IPN (I-beam) sweep shape from a rail curve.
        /// </summary>
        /// <param name="element">Output Brep</param>
        /// <param name="rail">Rail curve, the directix. Along this curve the generator is extruded in tangent direction.</param>
        /// <param name="cap">Closes the ends of the beam with planar caps.</param>
        /// <param name="b">Determines the width of the beam element. Where base plate is length b.</param>
        /// <param name="h">Determines the total height of the beam element.</param>
        /// <param name="s">Indicates the width of the rib. Clipped to b / 8.</param>
        /// <param name="t">Indicates the thickness of the flanges. Clipped to b / 4.</param>
        /// <param name="r1">Represents the rib filleting. Clipped to b / 4 - s / 2.</param>
        /// <param name="r2">Represents the flange edge filleting. Clipped to t.</param>
        /// <param name="rotation">Rotation of the profile element along axis in radians.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        public static bool IPN(out Brep element, Curve rail, bool cap, double b, double h, double s, double t, double r1, double r2, double rotation, double tolerance)
        {
            element = new Brep();
            Plane plane = new Plane(rail.PointAtStart, rail.TangentAtStart);

            //Generate geometry from section.
            List<Curve> segments;
            GenerateIPNsection(out segments, plane, b, h, s, t, r1, r2, tolerance);

            //Rotate generator if rotatation is not equal to 0.
            if (rotation != 0)
            {
                Transform xform = Transform.Rotation(rotation, plane.ZAxis, plane.Origin);
                foreach(Curve con in segments)
                    con.Transform(xform);
            }

            bool agregate = SweepSegments(out element, rail, segments, cap, tolerance);
            return agregate;
        }

        /// <summary>
        /// Builds the I-section centred on the plane origin. Width b runs along the plane's X axis
        /// and height h along its Y axis. With both fillet radii at zero only straight edges are
        /// made; otherwise quarter arcs are added at the rib and flange corners.
        /// </summary>
        private static bool GenerateIPNsection(out List<Curve> segments, Plane plane, double b, double h, double s, double t, double r1, double r2, double tolerance)
        {

            Point3d origin = plane.Origin;
            Vector3d x = plane.XAxis;
            Vector3d y = plane.YAxis;

            //Check for inputs and solve.
            if (b < 0) b = Math.Abs(b);
            if (b == 0) b = tolerance * 100;
            if (h < 0) h = Math.Abs(h);
            if (h == 0) h = tolerance * 100;
            if (s < 0) s = Math.Abs(s);
            // The clamps run in a fixed order. s and t are limited by b, and r1 and r2 then use
            // the clamped s and t, so the order must stay as it is.
            if (s > b / 8) s = b / 8;
            // s and t are floored to tolerance*10 after the clamp, so a zero input still leaves a
            // rib and flanges with thickness.
            if (s == 0) s = tolerance * 10;
            if (t < 0) t = Math.Abs(t);
            if (t > b / 4) t = b / 4;
            if (t == 0) t = tolerance * 10;
            if (r1 < 0) r1 = Math.Abs(r1);
            // Clamping r1 to b/4 - s/2 keeps the rib fillet inside half of the flange overhang.
            // Example: b = 100 and s = 10 give at most 20.
            if (r1 > b / 4 - s / 2) r1 = b / 4 - s / 2;
            if (r2 < 0) r2 = Math.Abs(r2);
            if (r2 > t) r2 = t;

            //Generate edges.

            segments = new List<Curve>();
            // Without fillets the section is twelve straight edges: two full-width flange faces,
            // two rib faces, four inner flange faces and four short flange ends.
            if(r1 == 0 && r2 == 0) // ----------------------Solve the corners without filleting --------------------------------------------
            {
                segments.Add(new LineCurve(origin - x * (b / 2) - (y * h / 2), origin + x * (b / 2) - (y * h / 2)));
                segments.Add(new LineCurve(origin + x * (b / 2) + (y * h / 2), origin - x * (b / 2) + (y * h / 2)));
                segments.Add(new LineCurve(origin + x * (s / 2) - (y * h / 2) + (y * t), origin + x * (s / 2) + (y * h / 2) - (y * t)));
                segments.Add(new LineCurve(origin - x * (s / 2) - (y * h / 2) + (y * t), origin - x * (s / 2) + (y * h / 2) - (y * t)));
                segments.Add(new LineCurve(origin + x * (b / 2) - (y * h / 2) + (y * t), origin + x * (s / 2) - (y * h / 2) + (y * t)));
                segments.Add(new LineCurve(origin + x * (b / 2) + (y * h / 2) - (y * t), origin + x * (s / 2) + (y * h / 2) - (y * t)));
                segments.Add(new LineCurve(origin - x * (b / 2) - (y * h / 2) + (y * t), origin - x * (s / 2) - (y * h / 2) + (y * t)));
                segments.Add(new LineCurve(origin - x * (b / 2) + (y * h / 2) - (y * t), origin - x * (s / 2) + (y * h / 2) - (y * t)));
                segments.Add(new LineCurve(origin + x * (b / 2) - (y * h / 2), origin + x * (b / 2) - (y * h / 2) + (y * t)));
                segments.Add(new LineCurve(origin + x * (b / 2) + (y * h / 2), origin + x * (b / 2) + (y * h / 2) - (y * t)));
                segments.Add(new LineCurve(origin - x * (b / 2) - (y * h / 2), origin - x * (b / 2) - (y * h / 2) + (y * t)));
                segments.Add(new LineCurve(origin - x * (b / 2) + (y * h / 2), origin - x * (b / 2) + (y * h / 2) - (y * t)));
            }
            else // ---------------------------------------------------------------------------------------------------------------------------
            {
                List<Curve> lineCurves = new List<Curve>();
                Curve line = new LineCurve(origin - x * (b / 2) - (y * h / 2), origin + x * (b / 2) - (y * h / 2));
                lineCurves.Add(line);
                line = new LineCurve(origin + x * (b / 2) + (y * h / 2), origin - x * (b / 2) + (y * h / 2));
                lineCurves.Add(line);
                // Rib lines are shortened by r1 at each end, and the inner flange lines are
                // shortened by r2 at the tip and by r1 at the rib. This leaves room for the arcs
                // below.
                line = new LineCurve(origin + x * (s / 2) - (y * h / 2) + (y * t) + (y * r1), origin + x * (s / 2) + (y * h / 2) - (y * t) - (y * r1));
                lineCurves.Add(line);
                line = new LineCurve(origin - x * (s / 2) - (y * h / 2) + (y * t) + (y * r1), origin - x * (s / 2) + (y * h / 2) - (y * t) - (y * r1));
                lineCurves.Add(line);
                line = new LineCurve(origin + x * (b / 2) - (y * h / 2) + (y * t) - (x * r2), origin + x * (s / 2) - (y * h / 2) + (y * t) + (x * r1));
                lineCurves.Add(line);
                line = new LineCurve(origin + x * (b / 2) + (y * h / 2) - (y * t) - (x * r2), origin + x * (s / 2) + (y * h / 2) - (y * t) + (x * r1));
                lineCurves.Add(line);
                line = new LineCurve(origin - x * (b / 2) - (y * h / 2) + (y * t) + (x * r2), origin - x * (s / 2) - (y * h / 2) + (y * t) - (x * r1));
                lineCurves.Add(line);
                line = new LineCurve(origin - x * (b / 2) + (y * h / 2) - (y * t) + (x * r2), origin - x * (s / 2) + (y * h / 2) - (y * t) - (x * r1));
                lineCurves.Add(line);
                line = new LineCurve(origin + x * (b / 2) - (y * h / 2), origin + x * (b / 2) - (y * h / 2) + (y * t) - (y * r2));
                lineCurves.Add(line);
                line = new LineCurve(origin + x * (b / 2) + (y * h / 2), origin + x * (b / 2) + (y * h / 2) - (y * t) + (y * r2));
                lineCurves.Add(line);
                line = new LineCurve(origin - x * (b / 2) - (y * h / 2), origin - x * (b / 2) - (y * h / 2) + (y * t) - (y * r2));
                lineCurves.Add(line);
                line = new LineCurve(origin - x * (b / 2) + (y * h / 2), origin - x * (b / 2) + (y * h / 2) - (y * t) + (y * r2));
                lineCurves.Add(line);

                // Fillet arc from three points: start, mid-point and end. The factor 0.292893 is 1
                // - 1/sqrt(2). Stepping r2 * 0.292893 along both axes from the corner lands on the
                // quarter circle of radius r2. Example: r2 = 10 gives an offset of about 2.93 on
                // each axis.
                Curve arc = new ArcCurve(new Arc(origin + x * (b / 2) - (y * h / 2) + (y * t) - (y * r2),
                    origin + x * (b / 2) - (y * h / 2) + (y * t) - (y * r2) * 0.292893 - (x * r2) * 0.292893,
                    origin + x * (b / 2) - (y * h / 2) + (y * t) - (x * r2)));
                lineCurves.Add(arc);
                arc = new ArcCurve(new Arc(origin + x * (b / 2) + (y * h / 2) - (y * t) - (x * r2),
                    origin + x * (b / 2) + (y * h / 2) - (y * t) - (x * r2) * 0.292893 + (y * r2) * 0.292893,
                    origin + x * (b / 2) + (y * h / 2) - (y * t) + (y * r2)));
                lineCurves.Add(arc);
                arc = new ArcCurve(new Arc(origin - x * (b / 2) - (y * h / 2) + (y * t) - (y * r2),
                    origin - x * (b / 2) - (y * h / 2) + (y * t) - (y * r2) * 0.292893 + (x * r2) * 0.292893,
                    origin - x * (b / 2) - (y * h / 2) + (y * t) + (x * r2)));
                lineCurves.Add(arc);
                arc = new ArcCurve(new Arc(origin - x * (b / 2) + (y * h / 2) - (y * t) + (x * r2),
                    origin - x * (b / 2) + (y * h / 2) - (y * t) + (x * r2) * 0.292893 + (y * r2) * 0.292893,
                    origin - x * (b / 2) + (y * h / 2) - (y * t) + (y * r2)));
                lineCurves.Add(arc);
                // Rib fillets use the same three-point construction with r1. The factor 0.292893
                // keeps the middle point on the quarter arc, so the arc is tangent to both the rib
                // line and the flange line.
                arc = new ArcCurve(new Arc(origin + x * (s / 2) - (y * h / 2) + (y * t) + (x * r1),
                    origin + x * (s / 2) - (y * h / 2) + (y * t) + (x * r1) * 0.292893 + (y * r1) * 0.292893,
                    origin + x * (s / 2) - (y * h / 2) + (y * t) + (y * r1)));
                lineCurves.Add(arc);
                arc = new ArcCurve(new Arc(origin + x * (s / 2) + (y * h / 2) - (y * t) + (x * r1),
                    origin + x * (s / 2) + (y * h / 2) - (y * t) + (x * r1) * 0.292893 - (y * r1) * 0.292893,
                    origin + x * (s / 2) + (y * h / 2) - (y * t) - (y * r1)));
                lineCurves.Add(arc);
                arc = new ArcCurve(new Arc(origin - x * (s / 2) - (y * h / 2) + (y * t) - (x * r1),
                   origin - x * (s / 2) - (y * h / 2) + (y * t) - (x * r1) * 0.292893 + (y * r1) * 0.292893,
                   origin - x * (s / 2) - (y * h / 2) + (y * t) + (y * r1)));
                lineCurves.Add(arc);
                arc = new ArcCurve(new Arc(origin - x * (s / 2) + (y * h / 2) - (y * t) - (x * r1),
                    origin - x * (s / 2) + (y * h / 2) - (y * t) - (x * r1) * 0.292893 - (y * r1) * 0.292893,
                    origin - x * (s / 2) + (y * h / 2) - (y * t) - (y * r1)));
                lineCurves.Add(arc);

                // With one radius at zero, some lines and arcs collapse to zero length, so they
                // are dropped here. This relies on the lines and arcs above meeting end to end
                // once r1 and r2 are applied.
                foreach (Curve seg in lineCurves)
                {
                    if (seg.GetLength()>GlobalParameters.GetTestDistanceTolerance())
                        segments.Add(seg);
                }
            }
            return true;
        }
        #endregion


        #region Polygons

        /// <summary>
        /// Create Polygon sweep from a rail curve with variable number of sides with zero, positive or negative fillet.
        /// </summary>
        /// <param name="element">Output Brep</param>
        /// <param name="rail">Rail curve, the directix. Along this curve the generator is extruded in tangent direction.</param>
        /// <param name="cap">Closes the ends of the element with planar caps.</param>
        /// <param name="sides">The number of sides of the polygon</param>
        /// <param name="radius">Determines the radius of the polygon</param>
        /// <param name="fillet">Determines the fillets of the polygon, note that if the fillets are too wide the resulting polygon might be tiny.</param>
        /// <param name="rotation">Rotation of the profile element along axis in radians.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        public static bool Polygon(out Brep element, Curve rail, bool cap, int sides, double radius, double fillet, double rotation, double tolerance)
        {
            element = new Brep();
            List<Curve> segments = new List<Curve>();
            Plane plane = new Plane(rail.PointAtStart, rail.TangentAtStart);


            //Generate section
            bool success = false;
            // Fillets within plus or minus tolerance are treated as zero. A positive value rounds
            // the corners and a negative value cuts notches.
            if (fillet > tolerance)
            {
                success = PolygonPositiveFillet(out segments, plane, sides, radius, fillet, tolerance);
            }
            else if (fillet < -tolerance)
            {
                success = PolygonNegativeFillet(out segments, plane, sides, radius, fillet, tolerance);
            }
            else
            {
                success = PolygonNoFillet(out segments, plane, sides, radius, tolerance);
            }
            if (!success)
            {
                element = null;
                return false;
            }


            //Rotate generator if rotatation is not equal to 0.
            if (rotation != 0)
            {
                Transform xform = Transform.Rotation(rotation, plane.ZAxis, plane.Origin);
                foreach (Curve con in segments)
                    con.Transform(xform);
            }

            //Sweep segments
            bool agregate = SweepSegments(out element, rail, segments, cap, tolerance);
            return agregate;
        }

        /// <summary>
        /// Generate a closed polyline based on the provided plane with a number of sides and a radius and no fillet.
        /// </summary>
        /// <param name="segments">Output segments.</param>
        /// <param name="plane">Plane on which the circle will be generated at it's origin point.</param>
        /// <param name="sides">Number of sides of the polygon.</param>
        /// <param name="radius">Radius of the circumscribed circle of the polygon.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        public static bool PolygonNoFillet(out List<Curve> segments, Plane plane, int sides, double radius, double tolerance)
        {
            //Check for inputs and solve.
            segments = new List<Curve>();
            if (sides < 0) sides = Math.Abs(sides);
            // Fewer than three sides would not make a polygon, so sides is raised to at least 3
            // after taking the absolute value.
            if (sides < 3) sides = 3;
            if (radius < 0) radius = Math.Abs(radius);
            if (radius == 0) radius = tolerance * 100;

            //Generate polygon.
            Polyline polyline = new Polyline();
            // The vertices lie on the circle. Closure is made explicit by wrapping index (i + 1) %
            // sides back to the first vertex.
            polyline = Polyline.CreateInscribedPolygon(new Circle(plane, radius), sides);

            for (int i = 0; i < sides; i++)
            {
                Curve seg = new Line(polyline[i], polyline[(i + 1) % sides]).ToNurbsCurve();
                if (seg != null && seg.IsValid && seg.GetLength() > tolerance)
                    segments.Add(seg);
            }
            if (segments.Count > 0) return true;
            else return false;
        }

        /// <summary>
        /// Generate a closed polygon based on the provided plane with a number of sides, a radius and rounded corners.
        /// </summary>
        /// <param name="segments">Output segments.</param>
        /// <param name="plane">Plane on which the circle will be generated at it's origin point.</param>
        /// <param name="sides">Number of sides of the polygon.</param>
        /// <param name="radius">Radius of the circumscribed circle of the polygon.</param>
        /// <param name="fillet">Determines the fillets of the polygon, note that if the fillets are too wide the resulting polygon might be tiny.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        public static bool PolygonPositiveFillet(out List<Curve> segments, Plane plane, int sides, double radius, double fillet, double tolerance)
        {
            //Check for inputs and solve.
            segments = new List<Curve>();
            if (sides < 0) sides = Math.Abs(sides);
            if (sides < 3) sides = 3;
            if (radius < 0) radius = Math.Abs(radius);
            if (radius == 0) radius = tolerance * 100;
            //Make positive
            if (fillet < 0) fillet = Math.Abs(fillet);
            //Check limit of curve if there's no fillet
            if (fillet < tolerance * 10) fillet = tolerance * 10;

            //Generate polyline.
            Polyline polyline = new Polyline();
            polyline = Polyline.CreateInscribedPolygon(new Circle(plane, radius), sides);

            //Clip fillet with smallest side of polyline
            double limit = plane.Origin.DistanceTo((polyline[0] + polyline[1]) / 2);
            double limitlimiter = 0.75;
            if (fillet > limit * limitlimiter) fillet = limit * limitlimiter; //Limit allows for some form of polygon

            //Apply fillet to rectangle.
            Curve rectangle = polyline.ToNurbsCurve();

            // MakeClosed joins the polyline's ends within tolerance*10. The closed curve is then
            // filleted at its corners or used in the boolean differences.
            rectangle.MakeClosed(tolerance * 10);
            // The last argument is the angle tolerance. It is set to 0.01 degrees, so that every
            // polygon corner counts as a corner and gets a fillet.
            Curve filletCurve = Curve.CreateFilletCornersCurve(rectangle, fillet, tolerance, RhinoMath.ToRadians(0.01));
            
            Curve[] segs = filletCurve.DuplicateSegments();

            foreach (Curve seg in segs)
                if (seg != null && seg.IsValid && seg.GetLength() > tolerance)
                    segments.Add(seg);
            if (segments.Count > 0) return true;
            else return false;
        }

        /// <summary>
        /// Generate a closed polygon based on the provided plane with a number of sides, a radius and circular notches cut at the corners.
        /// </summary>
        /// <param name="segments">Output segments.</param>
        /// <param name="plane">Plane on which the circle will be generated at it's origin point.</param>
        /// <param name="sides">Number of sides of the polygon.</param>
        /// <param name="radius">Radius of the circumscribed circle of the polygon.</param>
        /// <param name="fillet">Determines the fillets of the polygon, note that if the fillets are too wide the resulting polygon might be tiny.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        public static bool PolygonNegativeFillet(out List<Curve> segments, Plane plane, int sides, double radius, double fillet, double tolerance)
        {
            //Check for inputs and solve.
            segments = new List<Curve>();

            segments = new List<Curve>();
            if (sides < 0) sides = Math.Abs(sides);
            if (sides < 3) sides = 3;
            if (radius < 0) radius = Math.Abs(radius);
            if (radius == 0) radius = tolerance * 100;


            //Calculate length of seg
            double seglength = radius * 2 * Math.Sin(Math.PI / sides);
            //Negate fillet.
            if (fillet > 0) fillet = Math.Abs(fillet) * -1;
            //Check limit of curve if there's no fillet
            if (Math.Abs(fillet) < tolerance * 10) fillet = tolerance * -10;
            //Check limit of seglength:
            if (Math.Abs(fillet) > seglength / 2) fillet = -1 * seglength / 2;



            //Generate polyline.
            Polyline polyline = new Polyline();
            polyline = Polyline.CreateInscribedPolygon(new Circle(plane, radius), sides);

            //Apply fillet substraction
            Curve RectangleCurve = polyline.ToNurbsCurve();
            RectangleCurve.MakeClosed(tolerance * 10);

            //Generate circles for boolean negative
            List<Curve> circles = new List<Curve>();
            for (int i = 0; i < sides; i++)
            {
                // One circle is centred on each corner, lying in the section plane. Subtracting it
                // cuts a concave notch into the corner.
                Curve circle = new Circle(new Plane(polyline[i], plane.XAxis, plane.YAxis), Math.Abs(fillet)).ToNurbsCurve();
                if (circle != null && circle.IsValid && circle.GetLength() > tolerance)
                    circles.Add(circle);
            }

            // Each difference must return exactly one closed curve. That curve becomes the input
            // to the next subtraction. A failing or splitting result is skipped, so that corner
            // stays sharp.
            for (int i = 0; i < circles.Count; i++)
            {
                Curve[] boolResult = Curve.CreateBooleanDifference(RectangleCurve, circles[i], tolerance);
                if (boolResult.Length == 1 && boolResult != null && boolResult[0].GetLength() > tolerance)
                    RectangleCurve = boolResult[0];
            }

            Curve[] filletCurves = RectangleCurve.DuplicateSegments();
            foreach (Curve seg in filletCurves)
                if (seg != null && seg.IsValid && seg.GetLength() > tolerance)
                    segments.Add(seg);
            if (segments.Count > 0) return true;
            else return false;
        }
        #endregion

        #region Rectangles
        /// <summary>
        /// Create rectangle sweep curve from rail with fillet or negative fillet.
        /// </summary>
        /// <param name="element">The output element to be extruded.</param>
        /// <param name="rail">Rail curve, the directix. Along this curve the generator is extruded in tangent direction.</param>
        /// <param name="cap">Determines wether the extrusion is closed in the start and end.</param>
        /// <param name="sideA">The length of one of the sides of the rectangle.</param>
        /// <param name="sideB">The length of one of the sides of the rectangle.</param>
        /// <param name="fillet">Optional fillet parameter.</param>
        /// <param name="rotation">Rotation of the profile element along axis in radians.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if the operation is successful.</returns>
        public static bool Rectangle(out Brep element, Curve rail, bool cap, double sideA, double sideB, double fillet, double rotation, double tolerance)
        {
            element = new Brep();

            //Check for inputs and solve.
            if (sideA < 0) sideA = Math.Abs(sideA);
            // Each side is floored at tolerance*10 so the rectangle never becomes degenerate.
            if (sideA < tolerance * 10) sideA = tolerance * 10;
            if (sideB < 0) sideB = Math.Abs(sideB);
            if (sideB < tolerance * 10) sideB = tolerance * 10;
            
            


            //Generate plane.
            List<Curve> segments = new List<Curve>();
            Plane plane = new Plane(rail.PointAtStart, rail.TangentAtStart);

            // In Rectangle, the success flag from the section generator is ignored. An empty
            // segment list then makes SweepSegments fail.
            if (fillet > tolerance)
            {
                RectanglePositiveFillet(out segments, plane, sideA, sideB, fillet, tolerance);
            }
            else if (fillet < -tolerance)
            {
                RectangleNegativeFillet(out segments, plane, sideA, sideB, fillet, tolerance);
            }
            else
            {
                RectangleNoFillet(out segments, plane, sideA, sideB, tolerance);
            }

            //Rotate generator if rotatation is not equal to 0.
            if (rotation != 0)
            {
                Transform xform = Transform.Rotation(rotation, plane.ZAxis, plane.Origin);
                foreach (Curve con in segments)
                    con.Transform(xform);
            }

            bool agregate = SweepSegments(out element, rail, segments, cap, tolerance);
            return agregate;
        }

        /// <summary>
        /// Generate a closed plyline based on the provided plane and side values.
        /// </summary>
        /// <param name="segments">Output segments</param>
        /// <param name="plane">Plane on which the segments will be generated at it's origin point.</param>
        /// <param name="sideA">The length of one of the sides of the rectangle.</param>
        /// <param name="sideB">The length of one of the sides of the rectangle.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        private static bool RectangleNoFillet(out List<Curve> segments, Plane plane, double sideA, double sideB, double tolerance)
        {
            segments = new List<Curve>();
            //Generate plane
            Point3d origin = plane.Origin;
            Vector3d x = plane.XAxis;
            Vector3d y = plane.YAxis;
            Vector3d z = plane.ZAxis;
            // sideA and sideB are used as half-extents from the origin. The finished rectangle
            // therefore measures 2*sideA by 2*sideB.
            Vector3d extentX = x * sideA;
            Vector3d extentY = y * sideB;

            Point3dList pts = new Point3dList();
            // The first point is repeated at the end, so the four segments pts[i] to pts[i+1]
            // close the loop.
            pts.Add(new Point3d(origin + extentX + extentY));
            pts.Add(new Point3d(origin - extentX + extentY));
            pts.Add(new Point3d(origin - extentX - extentY));
            pts.Add(new Point3d(origin + extentX - extentY));
            pts.Add(new Point3d(origin + extentX + extentY));


            for (int i = 0; i < 4; i++)
            {
                segments.Add(new Line(pts[i], pts[i + 1]).ToNurbsCurve());
            }
            return true;
        }


        /// <summary>
        /// Generate a closed plyline based on the provided plane, side and fillet values.
        /// </summary>
        /// <param name="segments">Output segments</param>
        /// <param name="plane">Plane on which the segments will be generated at it's origin point.</param>
        /// <param name="sideA">The length of one of the sides of the rectangle.</param>
        /// <param name="sideB">The length of one of the sides of the rectangle.</param>
        /// <param name="fillet">Optional fillet parameter.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        private static bool RectanglePositiveFillet(out List<Curve> segments, Plane plane, double sideA, double sideB, double fillet, double tolerance)
        {
            segments = new List<Curve>();
            //Generate plane
            Point3d origin = plane.Origin;
            Vector3d x = plane.XAxis;
            Vector3d y = plane.YAxis;
            Vector3d z = plane.ZAxis;
            Vector3d extentX = x * sideA;
            Vector3d extentY = y * sideB;

            double limit = 0;

            if (sideA < sideB) limit = sideA;
            else limit = sideB;
            // The fillet is capped at 0.4 of the smaller half-extent, so rounded corners never
            // meet along a side. Example: sideA = 5 and sideB = 10 give a fillet of at most 2.
            if (fillet > 0.4 * limit) fillet = 0.4 * limit;

            //Generate polyline
            Polyline rectPlyline = new Polyline();
            rectPlyline.Add(new Point3d(origin + extentX + extentY));
            rectPlyline.Add(new Point3d(origin - extentX + extentY));
            rectPlyline.Add(new Point3d(origin - extentX - extentY));
            rectPlyline.Add(new Point3d(origin + extentX - extentY));
            rectPlyline.Add(new Point3d(origin + extentX + extentY));


            //Apply fillet to rectangle.
            Curve rectangle = rectPlyline.ToNurbsCurve();
            rectangle.MakeClosed(tolerance * 10);
            Curve filletRectangle = Curve.CreateFilletCornersCurve(rectangle, fillet, tolerance, RhinoMath.ToRadians(0.01));


            Curve[] segs = filletRectangle.DuplicateSegments();
            foreach (Curve seg in segs)
                if (seg != null && seg.IsValid && seg.GetLength() > tolerance)
                    segments.Add(seg);
            if (segments.Count > 0) return true;
            else return false;
        }


        /// <summary>
        /// Generate a closed plyline based on the provided plane, side and fillet values.
        /// </summary>
        /// <param name="segments">Output segments.</param>
        /// <param name="plane">Plane on which the circle will be generated at it's origin point.</param>
        /// <param name="sideA">The length of one of the sides of the rectangle.</param>
        /// <param name="sideB">The length of one of the sides of the rectangle.</param>
        /// <param name="fillet">Optional fillet parameter.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        private static bool RectangleNegativeFillet(out List<Curve> segments, Plane plane, double sideA, double sideB, double fillet, double tolerance)
        {
            segments = new List<Curve>();
            //Generate plane
            Point3d origin = plane.Origin;
            Vector3d x = plane.XAxis;
            Vector3d y = plane.YAxis;
            Vector3d z = plane.ZAxis;
            Vector3d extentX = x * sideA;
            Vector3d extentY = y * sideB;


            double limit = 0;
            if (sideA < sideB) limit = sideA;
            else limit = sideB;
            // The notch radius is capped at 0.4 of the smaller half-extent and its sign is kept
            // negative. Only its magnitude is used for the circles.
            if (Math.Abs(fillet) > limit * 0.4) fillet = limit * -0.4;

            //Generate polyline
            Polyline rectPlyline = new Polyline();
            rectPlyline.Add(new Point3d(origin + extentX + extentY));
            rectPlyline.Add(new Point3d(origin - extentX + extentY));
            rectPlyline.Add(new Point3d(origin - extentX - extentY));
            rectPlyline.Add(new Point3d(origin + extentX - extentY));
            rectPlyline.Add(new Point3d(origin + extentX + extentY));

            //Apply fillet substraction
            Curve rectangle = rectPlyline.ToNurbsCurve();
            rectangle.MakeClosed(tolerance * 10);

            //Generate circles for boolean negative
            List<Curve> circles = new List<Curve>();
            for (int i = 0; i < 4; i++)
            {
                Curve circle = new Circle(new Plane(rectPlyline[i], plane.XAxis, plane.YAxis), Math.Abs(fillet)).ToNurbsCurve();
                if (circle != null && circle.IsValid && circle.GetLength() > tolerance)
                    circles.Add(circle);
            }

            for (int i = 0; i < circles.Count; i++)
            {
                Curve[] boolResult = Curve.CreateBooleanDifference(rectangle, circles[i], tolerance);
                if (boolResult.Length == 1 && boolResult != null && boolResult[0].GetLength() > tolerance)
                    rectangle = boolResult[0];
            }

            Curve[] filletCurves = rectangle.DuplicateSegments();
            foreach (Curve seg in filletCurves)
                if (seg != null && seg.IsValid && seg.GetLength() > tolerance)
                    segments.Add(seg);
            if (segments.Count > 0) return true;
            else return false;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Utility sweep function to generate brep given rail and line curve segments.
        /// </summary>
        /// <param name="element">Output Brep.</param>
        /// <param name="rail">Rail along which the element will be swept.</param>
        /// <param name="segments">Segments that get swept over the rail.</param>
        /// <param name="cap">Indicate if the generator is capped or left open.</param>
        /// <param name="tolerance">Absolute tolerance in model units.</param>
        /// <returns>True if operation was successful.</returns>
        private static bool SweepSegments(out Brep element, Curve rail, List<Curve> segments, bool cap, double tolerance)
        {
            element = new Brep();
            List<Brep> strips = new List<Brep>();
            for (int j = 0; j < segments.Count; j++)
            {
                // Each segment is swept on its own into an open strip. The strips are joined
                // afterwards, so the profile never has to be one closed curve.
                Brep[] stripSeg = Brep.CreateFromSweep(rail, segments[j], false, tolerance);
                if (stripSeg != null && stripSeg.Length == 1 && stripSeg[0].IsValid) strips.Add(stripSeg[0]);
            }

            //Extrude caps.
            if (cap)
            {
                // The caps come from the naked edges of the joined strips, which are the open
                // profile loops at the two rail ends. These loops are filled with planar faces.
                var polillaStrip = Brep.JoinBreps(strips, tolerance);
                if (polillaStrip == null || polillaStrip.Length == 0)
                {
                    element = null;
                    return false;
                }
                var nakededges = Curve.JoinCurves(polillaStrip[0].DuplicateNakedEdgeCurves(true, false), tolerance);
                var caps = Brep.CreatePlanarBreps(nakededges, tolerance);
                if (caps != null && caps.Length != 0)
                {
                    foreach (Brep seg in caps) if (seg.IsValid && seg != null) strips.Add(seg);
                }
            }


            // Success only if everything joins into a single valid Brep. Several separate pieces
            // count as a failure and give a null element.
            var joined = Brep.JoinBreps(strips, tolerance);
            if (joined != null && joined.Length == 1 && joined[0].IsValid)
            {
                element = joined[0];
                return true;
            }
            else
            {
                element = null;
                return false;
            }
        }
        #endregion
    }
}
