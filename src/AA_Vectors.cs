/*
 * Small vector and plane helpers over RhinoCommon types, several offered both as a return value
 * and as an out parameter. They cover angles and cross products, flipping a plane's normal toward
 * or away from a point or vector, and offsetting a plane toward a point. Also included are
 * least-squares plane fitting, screening vectors for usable length, and wrapping vectors as
 * Grasshopper GH_Vector values. Plane flips swap the X and Y axes, which reverses Z. The members
 * share no state.
 */
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    public class AA_Vectors
    {
        /// <summary>
        /// Compute angle between two vectors.
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <param name="asDegree">Return angle in degrees or radians</param>
        /// <returns>The calculated angle</returns>
        public static double AngleTwoVectors(Vector3d vec1, Vector3d vec2, bool asDegree)
        {
            // VectorAngle gives radians in [0, π]; degrees are returned only when asDegree is set,
            // e.g. perpendicular vectors give π/2 or 90.
            double angle = Vector3d.VectorAngle(vec1, vec2);
            if (asDegree)
                angle = RhinoMath.ToDegrees(angle);
            return angle;
        }
        /// <summary>
        /// Compute angle between two vectors.
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <param name="asDegree">Return angle in degrees or radians</param>
        /// <param name="angle">The calculated angle</param>
        public static void AngleTwoVectors(Vector3d vec1, Vector3d vec2, bool asDegree, out double angle)
        {
            angle = Vector3d.VectorAngle(vec1, vec2);
            if (asDegree)
                angle = RhinoMath.ToDegrees(angle);
        }
        /// <summary>
        /// Cross product of two vectors.
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <param name="unitize"></param>
        /// <returns></returns>
        public static Vector3d CrossProduct(Vector3d vec1, Vector3d vec2, bool unitize)
        {
            // The result is perpendicular to both inputs. Unless unitize is set, its length is
            // |vec1|·|vec2|·sin θ, so parallel inputs give a zero vector.
            Vector3d crossVec = Vector3d.CrossProduct(vec1, vec2);
            if (unitize)
                crossVec.Unitize();
            return crossVec;
        }
        /// <summary>
        /// Same computation as the returning overload, delivered through crossVec.
        /// </summary>
        public static void CrossProduct(Vector3d vec1, Vector3d vec2, bool unitize, out Vector3d crossVec)
        {
            crossVec = Vector3d.CrossProduct(vec1, vec2);
            if (unitize)
                crossVec.Unitize();
        }
        /// <summary>
        /// Compares testPt's distance to points 10 units above and below the origin along Z; the
        /// nearer side is the side the normal points to. Example: Z up, origin at 0, testPt at
        /// (0,0,-5) gives distances 15 and 5, so with normalTowardsPoint the plane flips. A point
        /// at equal distances keeps the plane.
        /// </summary>
        public static void OrientPlane(Plane plane, Point3d testPt, bool normalTowardsPoint, out Plane resutPlane)
        {
            Point3d plusPt = plane.Origin + plane.ZAxis * 10;
            Point3d minusPt = plane.Origin - plane.ZAxis * 10;
            double plusPtDist = testPt.DistanceTo(plusPt);
            double minusPtDist = testPt.DistanceTo(minusPt);
            if (normalTowardsPoint)
            {
                // Swapping X and Y reverses the normal because Z is X cross Y.
                if (plusPtDist > minusPtDist)
                    resutPlane = new Plane(plane.Origin, plane.YAxis, plane.XAxis);
                else
                    resutPlane = plane;
            }
            else
            {
                if (plusPtDist < minusPtDist)
                    resutPlane = new Plane(plane.Origin, plane.YAxis, plane.XAxis);
                else
                    resutPlane = plane;
            }
        }
        public static void OrientPlane(Plane plane, Vector3d testVec, bool alignedToVector, out Plane resutPlane)
        {
            // Measures the angle in degrees between testVec and the normal. With alignedToVector,
            // angles over 90 flip the plane; without it, angles under 90 flip it. An angle of
            // exactly 90 keeps the plane in both modes.
            double angle = RhinoMath.ToDegrees(Vector3d.VectorAngle(testVec, plane.Normal));
            if (alignedToVector)
            {
                if (angle > 90)
                    resutPlane = new Plane(plane.Origin, plane.YAxis, plane.XAxis);
                else
                    resutPlane = plane;
            }
            else
            {
                if (angle < 90)
                    resutPlane = new Plane(plane.Origin, plane.YAxis, plane.XAxis);
                else
                    resutPlane = plane;
            }
        }
        /// <summary>
        /// Offset plane along its normal
        /// </summary>
        /// <param name="inputPlane"></param>
        /// <param name="offset"></param>
        /// <param name="orientationSide">Use it to orient offset alomg normal to side of a point</param>
        /// <param name="offsetPlane"></param>
        /// <returns></returns>
        public static bool OffsetPlaneWithOrinetation(Plane inputPlane, double offset, Point3d orientationSide, out Plane offsetPlane)
        {
            offsetPlane = Plane.Unset;
            // Both candidates keep the input axes and differ only in the sign of the offset along
            // Z. The candidate whose absolute DistanceTo value to orientationSide is smaller is chosen.
            Plane testPlane1 = new Plane(inputPlane.Origin + offset * inputPlane.ZAxis, inputPlane.XAxis, inputPlane.YAxis);
            Plane testPlane2 = new Plane(inputPlane.Origin - offset * inputPlane.ZAxis, inputPlane.XAxis, inputPlane.YAxis);
            // Example: Z up, offset 2 and orientationSide at z = 5 give candidates at z = 2 and z
            // = -2, 3 and 7 away, so the upper one is chosen. A tie picks testPlane2.
            if (Math.Abs(testPlane1.DistanceTo(orientationSide)) < Math.Abs(testPlane2.DistanceTo(orientationSide)))
                offsetPlane = new Plane(testPlane1);
            else
                offsetPlane = new Plane(testPlane2);
            if (offsetPlane != Plane.Unset && offsetPlane.IsValid)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Needs at least 3 points; a closed polyline repeats its start, so a closed triangle
        /// passes with 4. Success is judged by the fitted plane's validity, not by
        /// FitPlaneToPoints' return code. deviation stays NaN on an early return.
        /// </summary>
        public static bool FitPlane(Polyline polyline, out Plane plane, out double deviation)
        {
            plane = Plane.Unset;
            deviation = double.NaN;
            if (polyline == null || polyline.IsValid == false || polyline.Count < 3)
                return false;
            Plane.FitPlaneToPoints(polyline, out plane, out deviation);
            if (plane.IsValid && plane != Plane.Unset)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same fit for a Point3dList: fewer than 3 points returns false with plane unset and
        /// deviation NaN.
        /// </summary>
        public static bool FitPlane(Point3dList points, out Plane plane, out double deviation)
        {
            plane = Plane.Unset;
            deviation = double.NaN;
            if (points == null || points.Count < 3)
                return false;
            Plane.FitPlaneToPoints(points, out plane, out deviation);
            if (plane.IsValid && plane != Plane.Unset)
                return true;
            else
                return false;
        }
        /// <summary>
        /// A vector is usable only if it is valid, not exactly zero, and not tiny under the given
        /// tolerance; any of these failing returns false.
        /// </summary>
        public static bool TestRegularVector(Vector3d vec, double tolerance)
        {
            if (vec.IsValid == false)
                return false;
            if (vec.IsZero == true)
                return false;
            if (vec.IsTiny(tolerance) == true)
                return false;
            return true;
        }
        /// <summary>
        /// Same tests as the returning overload; result stays false on any rejection.
        /// </summary>
        public static void TestRegularVector(Vector3d vec, double tolerance, out bool result)
        {
            result = false;
            if (vec.IsValid == false)
                return;
            if (vec.IsZero == true)
                return;
            if (vec.IsTiny(tolerance) == true)
                return;
            result = true;
        }
        /// <summary>
        /// Adds one flag per input vector, in order. A false return with valid left null comes from
        /// a null or empty list.
        /// </summary>
        public static bool TestRegularVector(List<Vector3d> vecs, double tolerance, out List<bool> valid)
        {
            valid = null;
            if (vecs == null || vecs.Count < 1)
                return false;
            valid = new List<bool>();
            foreach (Vector3d vec in vecs)
            {
                valid.Add(TestRegularVector(vec, tolerance));
            }
            if (vecs.Count == valid.Count)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Wraps each Vector3d in a GH_Vector for Grasshopper output, keeping the input order. A
        /// null or empty list returns false with ghVecs left null.
        /// </summary>
        public static bool ConvertToGHVectors(List<Vector3d> vecs, out List<GH_Vector> ghVecs)
        {
            ghVecs = null;
            if (vecs == null || vecs.Count < 1)
                return false;
            ghVecs = new List<GH_Vector>();
            foreach(Vector3d vector in vecs)
                ghVecs.Add(new GH_Vector(vector));
            if (vecs.Count == ghVecs.Count)
                return true;
            else
                return false;
        }
    }
}
