using Rhino;
using Rhino.Collections;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Helper class to be used to encode data which user can input for AGS branches in 3d.
    /// </summary>
    public class Edge3DInfo
    {
        public int Sides { get; set; }
        public Interval Radius { get; set; }
        public Interval Fillet { get; set; }
        public Interval Scaling { get; set; }
        public double Rotation { get; set; }
        public Interval Twist { get; set; }
        public int TwistSnap { get; set; }

        public Edge3DInfo()
        {
            Sides = 3;
            Radius = new Interval(double.NaN, double.NaN);
            Fillet = new Interval(double.NaN, double.NaN);
            Scaling = new Interval(double.NaN, double.NaN);
            Rotation = 0;
            Twist = new Interval(double.NaN, double.NaN);
            TwistSnap = 0;
        }
        /// <summary>
        /// Each end of the radius and scaling intervals is made non-negative and raised to at least
        /// ten tolerances; sides are clamped to 3..24. Fillet, rotation and twist intervals are
        /// kept unchanged.
        /// </summary>
        public Edge3DInfo(int sides, Interval radius, Interval fillet, Interval scaling, double rotation, Interval twist, int twistSnap, double tolerance)
        {
            if (sides < 0)
                sides = Math.Abs(sides);
            if (sides < 3)
                sides = 3;
            if (sides > 24)
                sides = 24;
            Sides = sides;

            if (radius.T0 < 0)
                radius.T0 = Math.Abs(radius.T0);
            if (radius.T0 < tolerance * 10)
                radius.T0 = tolerance * 10;
            if (radius.T1 < 0)
                radius.T1 = Math.Abs(radius.T1);
            if (radius.T1 < tolerance * 10)
                radius.T1 = tolerance * 10;
            Radius = radius;

            Fillet = fillet;

            if (scaling.T0 < 0)
                scaling.T0 = Math.Abs(scaling.T0);
            if (scaling.T0 < tolerance * 10)
                scaling.T0 = tolerance * 10;
            if (scaling.T1 < 0)
                scaling.T1 = Math.Abs(scaling.T1);
            if (scaling.T1 < tolerance * 10)
                scaling.T1 = tolerance * 10;
            Scaling = scaling;

            Rotation = rotation;

            Twist = twist;

            if (twistSnap < 0)
                twistSnap = Math.Abs(twistSnap);
            TwistSnap = twistSnap;
        }

        /// <summary>
        /// This method performs a loft operation of the init-generated cross section cage.
        /// </summary>
        /// <param name="edgeIndex">Branch Index.</param>
        /// <param name="threeDGS">AGS' input</param>
        /// <param name="edge3D">Edge3DInfo class input</param>
        /// <param name="node3D">Node3DInfo class input</param>
        /// <param name="resolution">Resolution of 3d geometry</param>
        /// <param name="cap">True will cap open edges (this does not affect edges with cut, which are always capped)</param>
        /// <param name="cut">True will cut caps at nodes if radii are higher than node size; False will not cut edges and as such will not cause possible caping</param>
        /// <param name="tolerance">Precision of operation</param>
        /// <param name="edgeLengths">Lengths of edge for remapping operations. Minimum at T0 and maximum at T1</param>
        /// <param name="edgeBrep">Resulting branch Brep</param>
        /// <param name="success">True for sucess False for failure</param>
        public static void LoftEdge3D(int edgeIndex, GS3D threeDGS, Edge3DInfo edge3D, Node3DInfo node3D, int resolution, bool cap, bool cut, double tolerance, Interval edgeLengths, out Brep edgeBrep, out bool success)
        {
            edgeBrep = new Brep();
            success = false;

            // find branch
            Edge edge = threeDGS.FormDiagram.Edges[edgeIndex];
            Line edgeLine = edge.Line;

            // cut branch
            if (cut)
            {
                // Calculate possible radii at the both ends of edge
                double radiusStartThick = AA_Numbers.RemapNumber(edge.StartNode.ForceIntensities.T1, threeDGS.ForcesDomain, new Interval(node3D.RadiusMin, node3D.RadiusMax));
                double radiusEndFlange = AA_Numbers.RemapNumber(edge.EndNode.ForceIntensities.T1, threeDGS.ForcesDomain, new Interval(node3D.RadiusMin, node3D.RadiusMax));

                // Clamp them to possible percentage
                double percentage = Node3DInfo.GetNodePercentageSize();
                // Each cut is capped at 40% of the member length, so two cuts leave at least 20%
                // of it, e.g. a 10 long member keeps at least 2.
                if (radiusStartThick > edgeLine.Length * percentage)
                    radiusStartThick = edgeLine.Length * percentage;
                if (radiusEndFlange > edgeLine.Length * percentage)
                    radiusEndFlange = edgeLine.Length * percentage;

                Vector3d unitVector = edgeLine.Direction;
                unitVector.Unitize();
                // Outer members are only cut at the start node; their end stays where it was.
                if (edge.Type == Enumerations.EdgeType.Outer)
                {
                    // Lerp the reduced radius length with point representing edge length to cut edge
                    edgeLine = new Line(edgeLine.From + unitVector * radiusStartThick, edgeLine.To);
                }
                else
                {
                    // Lerp the reduced radius length with point representing edge length to cut edge
                    edgeLine = new Line(edgeLine.From + unitVector * radiusStartThick, edgeLine.To - unitVector * radiusEndFlange);
                }
            }


            // cross-section -----------------------------------------------------------------------------
            // -- radius of polygon

            // User determines edge's radius domain
            double radius = AA_Numbers.RemapNumber(edge.ForceIntensity, threeDGS.ForcesDomain, edge3D.Radius);

            // -- number of sides of polygon
            int sides = edge3D.Sides;

            // -- filleted polygon
            double fillet = AA_Numbers.RemapNumber(edge.ForceIntensity, threeDGS.ForcesDomain, edge3D.Fillet);

            // -- scaling
            // User determines edge's scale domain

            Interval currentDomain = new Interval(edgeLengths.T0 * threeDGS.ForcesDomain.T0, edgeLengths.T1 * threeDGS.ForcesDomain.T1);
            double scaling = Math.Abs(AA_Numbers.RemapNumber(edge.ForceIntensity * edge.Line.Length, currentDomain, edge3D.Scaling));


            // -- rotation
            double rotation = edge3D.Rotation;

            // -- twist
            // User determines edge's twist domain
            double twist = Math.Abs(AA_Numbers.RemapNumber(edgeLine.Length, edgeLengths, edge3D.Twist));

            // Twist snap
            if (edge3D.TwistSnap != 0)
            {
                AA_Numbers.RoundToDivisibleInteger(twist, edge3D.TwistSnap, out int roundedNumber, out int roundedClosestNumberDown, out int roundedClosestNumberUp);
                twist = roundedNumber;
            }

            // -------------------------------------------------------------------------------------------

            // Cross sections for loft
            GenerateCrossSectionsWithMapping(edgeLine.ToNurbsCurve(), radius, sides, resolution, fillet, scaling, rotation, twist, tolerance, out List<Curve> crossSections, out Point3dList _);

            // Sorting the crossSections
            Int32 step = Convert.ToInt32(crossSections.Count / Math.Max(resolution, 3));

            // Lofting it
            List<Brep> loftedBreps = new List<Brep>();
            for (int i = 0; i < step; i++)
            {
                List<Curve> crossSectionsLoft = new List<Curve>();
                for (int j = 0; j < crossSections.Count; j++)
                {
                    if (j % step == i)
                        crossSectionsLoft.Add(crossSections[j]);
                }
                Brep[] brepArray = Brep.CreateFromLoft(crossSectionsLoft, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
                if ((brepArray != null) && (brepArray.Length == 1) && (brepArray[0].IsValid))
                    loftedBreps.Add(brepArray[0]);
            }
            // Caps are built only from naked edges of the first piece of the join.
            if (cap && loftedBreps.Count > 0)
            {
                Brep[] brepArray = Brep.JoinBreps(loftedBreps, tolerance);
                Curve[] curveArray = brepArray[0].DuplicateNakedEdgeCurves(true, false);
                Brep[] patch = Brep.CreatePlanarBreps(curveArray, tolerance);
                if (patch != null && patch.Length > 0)
                {
                    foreach (Brep currentBrep in patch)
                        if ((currentBrep.IsValid) && (currentBrep != null))
                            loftedBreps.Add(currentBrep);
                }
            }
            Brep[] finalBrepArray = Brep.JoinBreps(loftedBreps, tolerance);
            if ((finalBrepArray != null) && (finalBrepArray.Length == 1) && (finalBrepArray[0].IsValid))
            {
                edgeBrep = finalBrepArray[0];
                success = true;
            }
            else
            {
                edgeBrep = null;
                success = false;
            }
        }

        /// <summary>
        /// This method generates cross sections based on radius of polygon, number of sides of polygon, its fillet, scaling, rotation and twist domain w.r.t. number of target cross sections.
        /// </summary>
        /// <param name="rail">A curve to which the cross sections will be attached to</param>
        /// <param name="radius"> Radius of polygon</param>
        /// <param name="sides">number of sides of polygon</param>
        /// <param name="resolution">resolution of 3d geometry</param>
        /// <param name="fillet">filleted polygon</param>
        /// <param name="scaling">downscaling of polygon's radius along the curve</param>
        /// <param name="rotation">rotation of polygon around the lofted curve</param>
        /// <param name="twist">twist of polygon around its origin</param>
        /// <param name="tolerance">precision of operation</param>
        /// <param name="allCrossSegments">resulting array of polygon cross sections</param>
        /// <param name="origins"> resulting origins of individual cross sections lying in a 1:1 relation with allCrossSegments</param>
        public static void GenerateCrossSectionsWithMapping(Curve rail, double radius, int sides, int resolution, double fillet, double scaling, double rotation, double twist, double tolerance, out List<Curve> allCrossSegments, out Point3dList origins)
        {
            allCrossSegments = new List<Curve>();
            origins = new Point3dList();
            // Fewer than three stations are raised to three, so callers dividing by their own
            // resolution must pass at least three to match.
            if (resolution < 3)
                resolution = 3;
            // Control domain
            Interval currentDomain = rail.Domain;
            // Resetting the rail domain to 0..1 lets param be read as a fraction of the rail. It
            // changes the caller's curve and the saved domain is never restored.
            rail.Domain = new Interval(0, 1);

            // Generate template based on sides, fillet, and return the list for cross segments
            List<Curve> crossSegments = new List<Curve>();
            bool valid = false;
            // The template is built once at the rail start and then copied and moved to each
            // station.
            Plane basePlane = new Plane(rail.PointAtStart, rail.TangentAtStart);
            // Fillets inside ±tolerance count as none; the sign picks a positive or negative
            // fillet. The returned valid flag is not checked.
            if (fillet > tolerance)
            {
                valid = PresetSweep.PolygonPositiveFillet(out crossSegments, basePlane, sides, radius, fillet, tolerance);
            }
            else if (fillet < -tolerance)
            {
                valid = PresetSweep.PolygonNegativeFillet(out crossSegments, basePlane, sides, radius, fillet, tolerance);
            }
            else
            {
                valid = PresetSweep.PolygonNoFillet(out crossSegments, basePlane, sides, radius, tolerance);
            }

            // Find cross sections positioning
            double stepSize = 1.0 / (Convert.ToDouble(resolution) - 1);

            // Generate cross sections
            Point3dList testPts = new Point3dList();
            for (int i = 0; i < resolution; i++)
            {
                List<Curve> crossSectionsLocal = new List<Curve>();
                foreach (Curve cross in crossSegments)
                    crossSectionsLocal.Add(cross.DuplicateCurve());

                // Get positions, xDirections, xAxes and rotations where we need to generate each cross segment
                double param = i * stepSize;
                Point3d basePoint = rail.PointAt(param);
                Vector3d originalVector = rail.TangentAt(param);
                // The station plane normal is the reversed tangent, so rotation and twist below
                // turn about that direction.
                Plane xDirSys = new Plane(basePoint, -originalVector);
                testPts.Add(basePoint);
                origins.Add(basePoint);

                // Transform
                var xform = new Transform();
                xform = Transform.PlaneToPlane(basePlane, xDirSys);
                for (int j = 0; j < crossSectionsLocal.Count; j++)
                {
                    crossSectionsLocal[j].Transform(xform);
                }

                // Rotation
                if (rotation > 0)
                {
                    double xAngleR = RhinoMath.ToRadians(rotation);
                    Transform xRot;
                    xRot = new Transform();
                    xRot = Transform.Rotation(xAngleR, xDirSys.ZAxis, xDirSys.Origin);
                    for (int j = 0; j < crossSectionsLocal.Count; j++)
                    {
                        crossSectionsLocal[j].Transform(xRot);
                    }
                }

                // Downscaling
                if (scaling != 1)
                {
                    Interval scalingInterval = new Interval(scaling, 1);
                    double intervalLength = Math.Abs(scalingInterval.Length);
                    double intervalMin = scalingInterval.Min;
                    // A parabola in param: scale is 1 at both ends and reaches scaling at
                    // mid-rail. For scaling 0.5 the factors are 1 at 0, 0.625 at 0.25 and 0.5 at
                    // 0.5.
                    double scaledDownValue = 4 * ((param - 0.5) * (param - 0.5)) * intervalLength + intervalMin;

                    // upscale
                    if (scalingInterval.Length < 0)
                    {
                        double intevalMax = 1 * intervalLength + intervalMin;
                        double intevalMean = 1;
                        double center = (intevalMax + intevalMean) / 2;
                        double down = 2 * center - scaledDownValue;
                        scaledDownValue = down;
                    }

                    Transform xScale;
                    xScale = new Transform();
                    xScale = Transform.Scale(basePoint, scaledDownValue);
                    for (int j = 0; j < crossSectionsLocal.Count; j++)
                    {
                        crossSectionsLocal[j].Transform(xScale);
                    }
                }

                // Twist
                if (twist > 0)
                {
                    double xKneeTwist = RhinoMath.ToRadians(twist);
                    // Twist grows linearly from 0 at the start to the full angle at the end; only
                    // positive values apply.
                    double finalTwist = xKneeTwist * param;
                    Transform xTwist;
                    xTwist = new Transform();
                    xTwist = Transform.Rotation(finalTwist, xDirSys.ZAxis, xDirSys.Origin);
                    for (int j = 0; j < crossSectionsLocal.Count; j++)
                    {
                        crossSectionsLocal[j].Transform(xTwist);
                    }
                }

                // Segments are appended station by station, which the step-based grouping in the
                // loft callers depends on.
                for (int j = 0; j < crossSegments.Count; j++)
                {
                    Curve cross = crossSectionsLocal[j];
                    allCrossSegments.Add(cross);
                }
            }
        }
    }
}
