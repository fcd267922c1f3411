/*
 * Builds a snub cube as a closed Rhino Brep, sized by a radius and placed on a given plane.
 * Snub_Cube first checks and normalizes its numeric inputs, then fills a table of face outlines at
 * a fixed size around the world origin. It turns each outline into a planar surface and joins them
 * into one solid. That solid is scaled about the origin and then moved from WorldXY onto the
 * caller's plane, in that order. Any failed step returns false, leaving the output null; on
 * success it returns true with the finished Brep.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    public partial class AA_Archimedean
    {
        /// <summary>
        /// Returns true only when every stage succeeds and the result is a valid closed solid. The
        /// out parameter is assigned on every path, so callers can test the bool and then use
        /// archimedean without a separate null check.
        /// </summary>
        public static bool Snub_Cube(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Assigned first so that each early "return false" below leaves the out value null
            // rather than unassigned.
            archimedean = null;

            bool isNanOuterRadius;
            // The out flags from AA_Numbers.TestNumberNaN are combined with the plane checks in
            // the single early return below. No other numeric validation happens before the values
            // are used.
            AA_Numbers.TestNumberNaN(outerRadius, out isNanOuterRadius);
            bool isNanTolerance;
            AA_Numbers.TestNumberNaN(tolerance, out isNanTolerance);

            // Both the Unset comparison and IsValid are tested before any geometry is built, so a
            // degenerate plane fails fast. Without this, the final PlaneToPlane transform would
            // run on a bad frame.
            if (plane == Plane.Unset || !plane.IsValid || isNanOuterRadius || isNanTolerance)
                return false;

            // A negative tolerance is taken as its magnitude rather than rejected; for example,
            // -0.001 becomes 0.001. This matters because tolerance is used only to set the radius
            // floor a few lines down.
            if (tolerance < 0.0)
                tolerance = Math.Abs(tolerance);

            // The sign of outerRadius is likewise dropped, so -5 yields the same solid as 5.
            if (outerRadius < 0.0)
                outerRadius = Math.Abs(outerRadius);
            // Sets a minimum size of ten tolerances, so a zero or tiny radius never produces a
            // vanishing solid. For example, with tolerance 0.01 a requested radius of 0.05 is
            // raised to 0.1, while a radius of 5 is kept.
            if (outerRadius < tolerance * 10.0)
                outerRadius = tolerance * 10.0;

            // Face outlines at a fixed size, centred on the world origin. The first six entries
            // are closed four-sided loops (five points, the last repeating the first); the
            // remaining thirty-two are closed triangles. That gives thirty-eight faces in all.
            // Every vertex is a signed permutation of the same three magnitudes, so all vertices
            // lie at one common distance from the origin.
            List<Polyline> polylines = new List<Polyline>();
            // Entry 0 is read again during scaling: its first vertex supplies the reference
            // distance. Reordering the table therefore keeps the size correct only while the new
            // first entry still starts at a vertex.
            polylines.Add(new Polyline() { new Point3d(288.6751345949, -156.9495000823, 85.3317193822), new Point3d(288.6751345949, -85.3317193822, -156.9495000823), new Point3d(288.6751345949, 156.9495000823, -85.3317193822), new Point3d(288.6751345949, 85.3317193822, 156.9495000823), new Point3d(288.6751345949, -156.9495000823, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, 288.6751345949, -156.9495000823), new Point3d(-156.9495000823, 288.6751345949, -85.3317193822), new Point3d(-85.3317193822, 288.6751345949, 156.9495000823), new Point3d(156.9495000823, 288.6751345949, 85.3317193822), new Point3d(85.3317193822, 288.6751345949, -156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, -156.9495000823, -85.3317193822), new Point3d(-288.6751345949, -85.3317193822, 156.9495000823), new Point3d(-288.6751345949, 156.9495000823, 85.3317193822), new Point3d(-288.6751345949, 85.3317193822, -156.9495000823), new Point3d(-288.6751345949, -156.9495000823, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, -288.6751345949, 156.9495000823), new Point3d(-156.9495000823, -288.6751345949, 85.3317193822), new Point3d(-85.3317193822, -288.6751345949, -156.9495000823), new Point3d(156.9495000823, -288.6751345949, -85.3317193822), new Point3d(85.3317193822, -288.6751345949, 156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(156.9495000823, 85.3317193822, -288.6751345949), new Point3d(85.3317193822, -156.9495000823, -288.6751345949), new Point3d(-156.9495000823, -85.3317193822, -288.6751345949), new Point3d(-85.3317193822, 156.9495000823, -288.6751345949), new Point3d(156.9495000823, 85.3317193822, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(-156.9495000823, 85.3317193822, 288.6751345949), new Point3d(-85.3317193822, -156.9495000823, 288.6751345949), new Point3d(156.9495000823, -85.3317193822, 288.6751345949), new Point3d(85.3317193822, 156.9495000823, 288.6751345949), new Point3d(-156.9495000823, 85.3317193822, 288.6751345949) });
            // From here on each face is a triangle. Adjacent faces must reuse exactly the same
            // coordinates for shared corners so the join below finds matching edges within its
            // 1e-5 tolerance.
            polylines.Add(new Polyline() { new Point3d(156.9495000823, -288.6751345949, -85.3317193822), new Point3d(288.6751345949, -85.3317193822, -156.9495000823), new Point3d(288.6751345949, -156.9495000823, 85.3317193822), new Point3d(156.9495000823, -288.6751345949, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(156.9495000823, 85.3317193822, -288.6751345949), new Point3d(288.6751345949, 156.9495000823, -85.3317193822), new Point3d(288.6751345949, -85.3317193822, -156.9495000823), new Point3d(156.9495000823, 85.3317193822, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(156.9495000823, 288.6751345949, 85.3317193822), new Point3d(288.6751345949, 85.3317193822, 156.9495000823), new Point3d(288.6751345949, 156.9495000823, -85.3317193822), new Point3d(156.9495000823, 288.6751345949, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(156.9495000823, -85.3317193822, 288.6751345949), new Point3d(288.6751345949, -156.9495000823, 85.3317193822), new Point3d(288.6751345949, 85.3317193822, 156.9495000823), new Point3d(156.9495000823, -85.3317193822, 288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, 156.9495000823, 288.6751345949), new Point3d(156.9495000823, 288.6751345949, 85.3317193822), new Point3d(-85.3317193822, 288.6751345949, 156.9495000823), new Point3d(85.3317193822, 156.9495000823, 288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(288.6751345949, 156.9495000823, -85.3317193822), new Point3d(85.3317193822, 288.6751345949, -156.9495000823), new Point3d(156.9495000823, 288.6751345949, 85.3317193822), new Point3d(288.6751345949, 156.9495000823, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-85.3317193822, 156.9495000823, -288.6751345949), new Point3d(-156.9495000823, 288.6751345949, -85.3317193822), new Point3d(85.3317193822, 288.6751345949, -156.9495000823), new Point3d(-85.3317193822, 156.9495000823, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, 156.9495000823, 85.3317193822), new Point3d(-85.3317193822, 288.6751345949, 156.9495000823), new Point3d(-156.9495000823, 288.6751345949, -85.3317193822), new Point3d(-288.6751345949, 156.9495000823, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-156.9495000823, 85.3317193822, 288.6751345949), new Point3d(-288.6751345949, 156.9495000823, 85.3317193822), new Point3d(-288.6751345949, -85.3317193822, 156.9495000823), new Point3d(-156.9495000823, 85.3317193822, 288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(-156.9495000823, 288.6751345949, -85.3317193822), new Point3d(-288.6751345949, 85.3317193822, -156.9495000823), new Point3d(-288.6751345949, 156.9495000823, 85.3317193822), new Point3d(-156.9495000823, 288.6751345949, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-156.9495000823, -85.3317193822, -288.6751345949), new Point3d(-288.6751345949, -156.9495000823, -85.3317193822), new Point3d(-288.6751345949, 85.3317193822, -156.9495000823), new Point3d(-156.9495000823, -85.3317193822, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(-156.9495000823, -288.6751345949, 85.3317193822), new Point3d(-288.6751345949, -85.3317193822, 156.9495000823), new Point3d(-288.6751345949, -156.9495000823, -85.3317193822), new Point3d(-156.9495000823, -288.6751345949, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, -156.9495000823, -85.3317193822), new Point3d(-85.3317193822, -288.6751345949, -156.9495000823), new Point3d(-156.9495000823, -288.6751345949, 85.3317193822), new Point3d(-288.6751345949, -156.9495000823, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, -156.9495000823, -288.6751345949), new Point3d(156.9495000823, -288.6751345949, -85.3317193822), new Point3d(-85.3317193822, -288.6751345949, -156.9495000823), new Point3d(85.3317193822, -156.9495000823, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(288.6751345949, -156.9495000823, 85.3317193822), new Point3d(85.3317193822, -288.6751345949, 156.9495000823), new Point3d(156.9495000823, -288.6751345949, -85.3317193822), new Point3d(288.6751345949, -156.9495000823, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-85.3317193822, -156.9495000823, 288.6751345949), new Point3d(-156.9495000823, -288.6751345949, 85.3317193822), new Point3d(85.3317193822, -288.6751345949, 156.9495000823), new Point3d(-85.3317193822, -156.9495000823, 288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, 85.3317193822, -156.9495000823), new Point3d(-85.3317193822, 156.9495000823, -288.6751345949), new Point3d(-156.9495000823, -85.3317193822, -288.6751345949), new Point3d(-288.6751345949, 85.3317193822, -156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, 288.6751345949, -156.9495000823), new Point3d(156.9495000823, 85.3317193822, -288.6751345949), new Point3d(-85.3317193822, 156.9495000823, -288.6751345949), new Point3d(85.3317193822, 288.6751345949, -156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(288.6751345949, -85.3317193822, -156.9495000823), new Point3d(85.3317193822, -156.9495000823, -288.6751345949), new Point3d(156.9495000823, 85.3317193822, -288.6751345949), new Point3d(288.6751345949, -85.3317193822, -156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(-85.3317193822, -288.6751345949, -156.9495000823), new Point3d(-156.9495000823, -85.3317193822, -288.6751345949), new Point3d(85.3317193822, -156.9495000823, -288.6751345949), new Point3d(-85.3317193822, -288.6751345949, -156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, -288.6751345949, 156.9495000823), new Point3d(156.9495000823, -85.3317193822, 288.6751345949), new Point3d(-85.3317193822, -156.9495000823, 288.6751345949), new Point3d(85.3317193822, -288.6751345949, 156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(288.6751345949, 85.3317193822, 156.9495000823), new Point3d(85.3317193822, 156.9495000823, 288.6751345949), new Point3d(156.9495000823, -85.3317193822, 288.6751345949), new Point3d(288.6751345949, 85.3317193822, 156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(-85.3317193822, 288.6751345949, 156.9495000823), new Point3d(-156.9495000823, 85.3317193822, 288.6751345949), new Point3d(85.3317193822, 156.9495000823, 288.6751345949), new Point3d(-85.3317193822, 288.6751345949, 156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, -85.3317193822, 156.9495000823), new Point3d(-85.3317193822, -156.9495000823, 288.6751345949), new Point3d(-156.9495000823, 85.3317193822, 288.6751345949), new Point3d(-288.6751345949, -85.3317193822, 156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(156.9495000823, 288.6751345949, 85.3317193822), new Point3d(85.3317193822, 156.9495000823, 288.6751345949), new Point3d(288.6751345949, 85.3317193822, 156.9495000823), new Point3d(156.9495000823, 288.6751345949, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(288.6751345949, 156.9495000823, -85.3317193822), new Point3d(156.9495000823, 85.3317193822, -288.6751345949), new Point3d(85.3317193822, 288.6751345949, -156.9495000823), new Point3d(288.6751345949, 156.9495000823, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-85.3317193822, 288.6751345949, 156.9495000823), new Point3d(-288.6751345949, 156.9495000823, 85.3317193822), new Point3d(-156.9495000823, 85.3317193822, 288.6751345949), new Point3d(-85.3317193822, 288.6751345949, 156.9495000823) });
            polylines.Add(new Polyline() { new Point3d(-85.3317193822, 156.9495000823, -288.6751345949), new Point3d(-288.6751345949, 85.3317193822, -156.9495000823), new Point3d(-156.9495000823, 288.6751345949, -85.3317193822), new Point3d(-85.3317193822, 156.9495000823, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, -156.9495000823, -85.3317193822), new Point3d(-156.9495000823, -85.3317193822, -288.6751345949), new Point3d(-85.3317193822, -288.6751345949, -156.9495000823), new Point3d(-288.6751345949, -156.9495000823, -85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(85.3317193822, -156.9495000823, -288.6751345949), new Point3d(288.6751345949, -85.3317193822, -156.9495000823), new Point3d(156.9495000823, -288.6751345949, -85.3317193822), new Point3d(85.3317193822, -156.9495000823, -288.6751345949) });
            polylines.Add(new Polyline() { new Point3d(288.6751345949, -156.9495000823, 85.3317193822), new Point3d(156.9495000823, -85.3317193822, 288.6751345949), new Point3d(85.3317193822, -288.6751345949, 156.9495000823), new Point3d(288.6751345949, -156.9495000823, 85.3317193822) });
            polylines.Add(new Polyline() { new Point3d(-288.6751345949, -85.3317193822, 156.9495000823), new Point3d(-156.9495000823, -288.6751345949, 85.3317193822), new Point3d(-85.3317193822, -156.9495000823, 288.6751345949), new Point3d(-288.6751345949, -85.3317193822, 156.9495000823) });

            List<Brep> breps = new List<Brep>();

            // Each face is converted independently. The tolerance passed here is a fixed 1e-6, not
            // the caller's tolerance.
            foreach (Polyline polyline in polylines)
            {
                // A face counts only when exactly one valid planar Brep comes back. A null result,
                // several pieces or an invalid Brep is skipped silently here and caught by the
                // count check below.
                Brep[] planaryBreps = Brep.CreatePlanarBreps(polyline.ToNurbsCurve(), 1e-6);
                if (planaryBreps != null && planaryBreps.Length == 1 && planaryBreps[0] != null && planaryBreps[0].IsValid)
                    breps.Add(planaryBreps[0]);
            }

            // Requires all thirty-eight faces to have survived. One missing face would leave a
            // hole, and the join could then never yield a closed solid.
            if (!(breps.Count == polylines.Count))
                return false;

            // Joins the faces with a fixed 1e-5 tolerance. Success means one valid piece that is
            // also closed (IsSolid); several pieces or an open shell both end in false.
            Brep[] joinedBreps = Brep.JoinBreps(breps, 1e-5);
            if (!(joinedBreps != null && joinedBreps.Length == 1 && joinedBreps[0] != null && joinedBreps[0].IsValid) || !joinedBreps[0].IsSolid)
                return false;

            // Later transforms change this Brep in place. Working on a duplicate keeps the joined
            // result from JoinBreps untouched.
            Brep solid = joinedBreps[0].DuplicateBrep();

            //Scale using outerRadius
            double length_BottomPolyline = Point3d.Origin.DistanceTo(polylines[0][0]);

            // Maps that reference distance onto outerRadius. For example, outerRadius 10 gives a
            // factor of about 10 / 339.48 ≈ 0.02946, and afterwards every vertex lies 10 units
            // from the centre.
            double scaleFactor = outerRadius / length_BottomPolyline;

            // Scaling about the world origin keeps the solid centred there, which the later plane
            // mapping relies on.
            Transform scalingTrafo = Transform.Scale(Point3d.Origin, scaleFactor);

            // Brep.Transform reports failure through its bool result. That result is checked
            // rather than assumed, so a failed transform ends in false.
            bool isScaled = solid.Transform(scalingTrafo);
            if (!isScaled)
                return false;

            //Reorient according to input plane
            Transform orientTrafo = Transform.PlaneToPlane(Plane.WorldXY, plane);
            bool isOriented = solid.Transform(orientTrafo);
            if (!isOriented)
                return false;

            // The caller receives a separate Brep from the working copy that was transformed
            // above.
            archimedean = solid.DuplicateBrep();
            return true;
        }
    }
}
