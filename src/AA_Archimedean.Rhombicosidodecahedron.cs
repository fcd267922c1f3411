/*
 * Builds a closed rhombicosidodecahedron solid as a Rhino Brep, scaled to a requested radius and
 * placed on a given plane. A fixed table of 62 closed face outlines (triangles, quadrilaterals and
 * pentagons) in world coordinates around the origin is turned into one planar face per outline.
 * The faces are joined into a single closed Brep. That solid is then scaled about the world origin
 * and mapped from the world XY plane onto the caller's plane. Any failed step returns false and
 * leaves the out Brep null, so callers must check the return value before using the result.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public partial class AA_Archimedean
    {
        /// <summary>
        /// Returns true with a valid, closed solid in archimedean, or false with archimedean null.
        /// The plane sets both where the solid's centre lands and how it is oriented. outerRadius
        /// is the distance from that centre to each vertex after scaling. tolerance is used only to
        /// set a lower limit on outerRadius. The face and join steps use their own fixed
        /// tolerances.
        /// </summary>
        public static bool Rhombicosidodecahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // An out parameter must be assigned before any return, so it is set to null first.
            // Every false return below leaves it null. Only the success path just before the final
            // return true assigns it.
            archimedean = null;

            // Both numeric inputs are passed to AA_Numbers.TestNumberNaN, and its out flags are
            // kept in _1 and _2. The validity check below uses these flags, so neither number is
            // used before that check runs.
            AA_Numbers.TestNumberNaN(outerRadius, out bool _1);
            AA_Numbers.TestNumberNaN(tolerance, out bool _2);

            // Rejects an unset or invalid plane, and rejects either input whose flag was raised.
            // This happens before any geometry is built, so a bad call costs nothing and
            // archimedean stays null.
            if (plane == Plane.Unset || plane.IsValid == false || _1 || _2) return false;

            // A negative tolerance is not an error here; only its magnitude is kept. For example,
            // -0.01 becomes 0.01. The same happens to the radius on the next line.
            if (tolerance < 0) tolerance = Math.Abs(tolerance);
            // A negative radius is flipped to its magnitude, so -5 gives the same solid as 5
            // rather than a mirrored one. This must run before the clamp below, which compares
            // against a positive lower limit.
            if (outerRadius < 0) outerRadius = Math.Abs(outerRadius);
            // Sets a floor on the final size: outerRadius is raised to at least ten times the
            // tolerance. For example, with tolerance 0.01 a requested radius of 0.05 becomes 0.1,
            // while 3.0 stays 3.0. With tolerance 0 and radius 0, nothing is raised, and the scale
            // factor later works out to 0.
            if (outerRadius < tolerance * 10) outerRadius = tolerance * 10; // make sure the polysurface will close up

            //unscaled archimedean rhombicosidodecahedron data
            List<Polyline> rhombicosidodecahedronPiecePolylines = new();

            //ss0
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, 587.7852522924, -2427.0509831243), new Point3d(-1809.0169943747, 587.7852522923, -1809.0169943747), new Point3d(-1118.0339887496, 1538.8417685877, -1809.0169943748), new Point3d(-809.0169943748, 587.7852522924, -2427.0509831243) });

            //ss1
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, 587.7852522924, -2427.0509831243), new Point3d(-1118.0339887496, 1538.8417685877, -1809.0169943748), new Point3d(0, 1902.11303259, -1809.0169943748), new Point3d(309.0169943748, 951.0565162953, -2427.0509831243), new Point3d(-809.0169943748, 587.7852522924, -2427.0509831243) });

            //ss2
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(309.0169943748, -951.0565162953, -2427.0509831243), new Point3d(1118.0339887502, -1538.8417685876, -1809.0169943747), new Point3d(0, -1902.1130325906, -1809.0169943748), new Point3d(309.0169943748, -951.0565162953, -2427.0509831243) });

            //ss3
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, -587.7852522924, -2427.0509831243), new Point3d(309.0169943748, -951.0565162953, -2427.0509831243), new Point3d(0, -1902.1130325906, -1809.0169943748), new Point3d(-1118.0339887496, -1538.8417685877, -1809.0169943748), new Point3d(-809.0169943748, -587.7852522924, -2427.0509831243) });

            //ss4
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1118.0339887502, 1538.8417685876, -1809.0169943747), new Point3d(309.0169943748, 951.0565162953, -2427.0509831243), new Point3d(0, 1902.11303259, -1809.0169943748), new Point3d(1118.0339887502, 1538.8417685876, -1809.0169943747) });

            //ss5
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1809.0169943748, 587.7852522924, -1809.0169943748), new Point3d(1000, 0, -2427.0509831243), new Point3d(309.0169943748, 951.0565162953, -2427.0509831243), new Point3d(1118.0339887502, 1538.8417685876, -1809.0169943747), new Point3d(1809.0169943748, 587.7852522924, -1809.0169943748) });

            //ss6
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-2309.0169943749, 951.0565162953, -809.0169943748), new Point3d(-1809.0169943747, 587.7852522923, -1809.0169943747), new Point3d(-1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(-2309.0169943755, -951.0565162953, -809.0169943748), new Point3d(-2618.0339887502, 0, -190.9830056252), new Point3d(-2309.0169943749, 951.0565162953, -809.0169943748) });

            //ss7
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(-809.0169943748, -587.7852522924, -2427.0509831243), new Point3d(-1118.0339887496, -1538.8417685877, -1809.0169943748), new Point3d(-1809.0169943748, -587.7852522924, -1809.0169943748) });

            //ss8
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, -587.7852522924, -2427.0509831243), new Point3d(-1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(-1809.0169943747, 587.7852522923, -1809.0169943747), new Point3d(-809.0169943748, 587.7852522924, -2427.0509831243), new Point3d(-809.0169943748, -587.7852522924, -2427.0509831243) });

            //ss9
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-2427.0509831251, 587.7852522924, 809.0169943748), new Point3d(-2618.0339887502, 0, -190.9830056252), new Point3d(-2427.050983125, -587.7852522924, 809.0169943748), new Point3d(-2427.0509831251, 587.7852522924, 809.0169943748) });

            //ss10
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-2309.0169943755, -951.0565162953, -809.0169943748), new Point3d(-2118.0339887502, -1538.8417685876, 190.9830056252), new Point3d(-2427.050983125, -587.7852522924, 809.0169943748), new Point3d(-2618.0339887502, 0, -190.9830056252), new Point3d(-2309.0169943755, -951.0565162953, -809.0169943748) });

            //ss11
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-2309.0169943749, 951.0565162953, -809.0169943748), new Point3d(-2618.0339887502, 0, -190.9830056252), new Point3d(-2427.0509831251, 587.7852522924, 809.0169943748), new Point3d(-2118.0339887502, 1538.8417685877, 190.9830056252), new Point3d(-2309.0169943749, 951.0565162953, -809.0169943748) });

            //ss12
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-2309.0169943755, -951.0565162953, -809.0169943748), new Point3d(-1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(-1118.0339887496, -1538.8417685877, -1809.0169943748), new Point3d(-1618.0339887502, -1902.1130325906, -809.0169943748), new Point3d(-2309.0169943755, -951.0565162953, -809.0169943748) });

            //ss13
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(190.9830056252, -2489.898284883, -809.0169943748), new Point3d(1309.0169943748, -2126.6270208801, -809.0169943748), new Point3d(809.0169943748, -2489.898284883, 190.9830056252), new Point3d(190.9830056252, -2489.898284883, -809.0169943748) });

            //ss14
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1309.0169943748, -2126.6270208801, -809.0169943748), new Point3d(190.9830056252, -2489.898284883, -809.0169943748), new Point3d(0, -1902.1130325906, -1809.0169943748), new Point3d(1118.0339887502, -1538.8417685876, -1809.0169943747), new Point3d(1309.0169943748, -2126.6270208801, -809.0169943748) });

            //ss15
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, -2489.898284883, -190.9830056252), new Point3d(190.9830056252, -2489.898284883, -809.0169943748), new Point3d(809.0169943748, -2489.898284883, 190.9830056252), new Point3d(-190.9830056252, -2489.8982848829, 809.0169943747), new Point3d(-809.0169943748, -2489.898284883, -190.9830056252) });

            //ss16
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, -2489.898284883, -190.9830056252), new Point3d(-1309.0169943748, -2126.6270208801, 809.0169943748), new Point3d(-2118.0339887502, -1538.8417685876, 190.9830056252), new Point3d(-1618.0339887502, -1902.1130325906, -809.0169943748), new Point3d(-809.0169943748, -2489.898284883, -190.9830056252) });

            //ss17
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(2427.050983125, 587.7852522923, -809.0169943748), new Point3d(2618.0339887502, 0, 190.9830056252), new Point3d(2427.0509831251, -587.7852522924, -809.0169943748), new Point3d(2427.050983125, 587.7852522923, -809.0169943748) });

            //ss18
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1809.0169943748, 587.7852522924, -1809.0169943748), new Point3d(2427.050983125, 587.7852522923, -809.0169943748), new Point3d(2427.0509831251, -587.7852522924, -809.0169943748), new Point3d(1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(1809.0169943748, 587.7852522924, -1809.0169943748) });

            //ss19
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(2309.0169943749, -951.0565162953, 809.0169943748), new Point3d(2118.0339887502, -1538.8417685876, -190.9830056252), new Point3d(2427.0509831251, -587.7852522924, -809.0169943748), new Point3d(2618.0339887502, 0, 190.9830056252), new Point3d(2309.0169943749, -951.0565162953, 809.0169943748) });

            //ss20
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1618.0339887502, -1902.1130325906, 809.0169943748), new Point3d(809.0169943748, -2489.898284883, 190.9830056252), new Point3d(1309.0169943748, -2126.6270208801, -809.0169943748), new Point3d(2118.0339887502, -1538.8417685876, -190.9830056252), new Point3d(1618.0339887502, -1902.1130325906, 809.0169943748) });

            //ss21 
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(1000, 0, -2427.0509831243), new Point3d(1809.0169943748, 587.7852522924, -1809.0169943748), new Point3d(1809.0169943748, -587.7852522924, -1809.0169943748) });

            //ss22
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1309.0169943755, 2126.62702088, -809.0169943748), new Point3d(190.9830056252, 2489.8982848829, -809.0169943747), new Point3d(809.0169943748, 2489.898284883, 190.9830056252), new Point3d(1309.0169943755, 2126.62702088, -809.0169943748) });

            //ss23 
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1309.0169943755, 2126.62702088, -809.0169943748), new Point3d(1118.0339887502, 1538.8417685876, -1809.0169943747), new Point3d(0, 1902.11303259, -1809.0169943748), new Point3d(190.9830056252, 2489.8982848829, -809.0169943747), new Point3d(1309.0169943755, 2126.62702088, -809.0169943748) });

            //ss24
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(2118.0339887503, 1538.8417685877, -190.9830056252), new Point3d(2309.0169943755, 951.0565162953, 809.0169943748), new Point3d(2618.0339887502, 0, 190.9830056252), new Point3d(2427.050983125, 587.7852522923, -809.0169943748), new Point3d(2118.0339887503, 1538.8417685877, -190.9830056252) });

            //ss25
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748), new Point3d(-2309.0169943749, 951.0565162953, -809.0169943748), new Point3d(-2118.0339887502, 1538.8417685877, 190.9830056252), new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748) });

            //ss26
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748), new Point3d(-1118.0339887496, 1538.8417685877, -1809.0169943748), new Point3d(-1809.0169943747, 587.7852522923, -1809.0169943747), new Point3d(-2309.0169943749, 951.0565162953, -809.0169943748), new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748) });

            //ss27
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, 2489.898284883, -190.9830056252), new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748), new Point3d(-2118.0339887502, 1538.8417685877, 190.9830056252), new Point3d(-1309.0169943748, 2126.6270208807, 809.0169943748), new Point3d(-809.0169943748, 2489.898284883, -190.9830056252) });

            //ss28
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, 2489.898284883, -190.9830056252), new Point3d(-190.9830056252, 2489.898284883, 809.0169943748), new Point3d(809.0169943748, 2489.898284883, 190.9830056252), new Point3d(190.9830056252, 2489.8982848829, -809.0169943747), new Point3d(-809.0169943748, 2489.898284883, -190.9830056252) });

            //ss29 
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(809.0169943748, -587.7852522924, 2427.0509831244), new Point3d(1118.0339887496, -1538.8417685876, 1809.0169943747), new Point3d(1809.0169943747, -587.7852522923, 1809.0169943747), new Point3d(809.0169943748, -587.7852522924, 2427.0509831244) });

            //ss30
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-309.0169943748, -951.0565162953, 2427.0509831243), new Point3d(0, -1902.11303259, 1809.0169943742), new Point3d(1118.0339887496, -1538.8417685876, 1809.0169943747), new Point3d(809.0169943748, -587.7852522924, 2427.0509831244), new Point3d(-309.0169943748, -951.0565162953, 2427.0509831243) });

            //ss31 
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-309.0169943748, 951.0565162953, 2427.0509831243), new Point3d(0, 1902.1130325906, 1809.0169943747), new Point3d(-1118.0339887502, 1538.8417685877, 1809.0169943748), new Point3d(-309.0169943748, 951.0565162953, 2427.0509831243) });

            //ss32
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(809.0169943748, 587.7852522924, 2427.0509831243), new Point3d(1118.0339887496, 1538.8417685877, 1809.0169943748), new Point3d(0, 1902.1130325906, 1809.0169943747), new Point3d(-309.0169943748, 951.0565162953, 2427.0509831243), new Point3d(809.0169943748, 587.7852522924, 2427.0509831243) });

            //ss33
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747), new Point3d(0, -1902.11303259, 1809.0169943742), new Point3d(-309.0169943748, -951.0565162953, 2427.0509831243), new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747) });

            //ss34
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1809.0169943748, -587.7852522924, 1809.0169943748), new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747), new Point3d(-309.0169943748, -951.0565162953, 2427.0509831243), new Point3d(-1000, 0, 2427.0509831243), new Point3d(-1809.0169943748, -587.7852522924, 1809.0169943748) });

            //ss35 
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1809.0169943747, -587.7852522923, 1809.0169943747), new Point3d(2309.0169943749, -951.0565162953, 809.0169943748), new Point3d(2618.0339887502, 0, 190.9830056252), new Point3d(2309.0169943755, 951.0565162953, 809.0169943748), new Point3d(1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(1809.0169943747, -587.7852522923, 1809.0169943747) });

            //ss36
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748), new Point3d(2309.0169943755, 951.0565162953, 809.0169943748), new Point3d(2118.0339887503, 1538.8417685877, -190.9830056252), new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748) });

            //ss37
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1118.0339887496, 1538.8417685877, 1809.0169943748), new Point3d(1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(2309.0169943755, 951.0565162953, 809.0169943748), new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748), new Point3d(1118.0339887496, 1538.8417685877, 1809.0169943748) });

            //ss38
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1618.0339887502, -1902.1130325906, 809.0169943748), new Point3d(2118.0339887502, -1538.8417685876, -190.9830056252), new Point3d(2309.0169943749, -951.0565162953, 809.0169943748), new Point3d(1618.0339887502, -1902.1130325906, 809.0169943748) });

            //ss39
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(1118.0339887496, 1538.8417685877, 1809.0169943748), new Point3d(809.0169943748, 587.7852522924, 2427.0509831243), new Point3d(1809.0169943748, 587.7852522924, 1809.0169943748) });

            //ss40
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-190.9830056252, 2489.898284883, 809.0169943748), new Point3d(-809.0169943748, 2489.898284883, -190.9830056252), new Point3d(-1309.0169943748, 2126.6270208807, 809.0169943748), new Point3d(-190.9830056252, 2489.898284883, 809.0169943748) });

            //ss41
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1309.0169943748, 2126.6270208807, 809.0169943748), new Point3d(-1118.0339887502, 1538.8417685877, 1809.0169943748), new Point3d(0, 1902.1130325906, 1809.0169943747), new Point3d(-190.9830056252, 2489.898284883, 809.0169943748), new Point3d(-1309.0169943748, 2126.6270208807, 809.0169943748) });

            //ss42
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(-1118.0339887502, 1538.8417685877, 1809.0169943748), new Point3d(-1309.0169943748, 2126.6270208807, 809.0169943748), new Point3d(-2118.0339887502, 1538.8417685877, 190.9830056252), new Point3d(-2427.0509831251, 587.7852522924, 809.0169943748), new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748) });

            //ss43
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(-1809.0169943748, -587.7852522924, 1809.0169943748), new Point3d(-1000, 0, 2427.0509831243), new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748) });

            //ss44
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-309.0169943748, 951.0565162953, 2427.0509831243), new Point3d(-1118.0339887502, 1538.8417685877, 1809.0169943748), new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(-1000, 0, 2427.0509831243), new Point3d(-309.0169943748, 951.0565162953, 2427.0509831243) });

            //ss45
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747), new Point3d(-1809.0169943748, -587.7852522924, 1809.0169943748), new Point3d(-2427.050983125, -587.7852522924, 809.0169943748), new Point3d(-2118.0339887502, -1538.8417685876, 190.9830056252), new Point3d(-1309.0169943748, -2126.6270208801, 809.0169943748), new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747) });

            //ss46
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1618.0339887502, -1902.1130325906, -809.0169943748), new Point3d(-2118.0339887502, -1538.8417685876, 190.9830056252), new Point3d(-2309.0169943755, -951.0565162953, -809.0169943748), new Point3d(-1618.0339887502, -1902.1130325906, -809.0169943748) });

            //ss47
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(0, -1902.11303259, 1809.0169943742), new Point3d(-190.9830056252, -2489.8982848829, 809.0169943747), new Point3d(809.0169943748, -2489.898284883, 190.9830056252), new Point3d(1618.0339887502, -1902.1130325906, 809.0169943748), new Point3d(1118.0339887496, -1538.8417685876, 1809.0169943747), new Point3d(0, -1902.11303259, 1809.0169943742) });

            //ss48
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(2309.0169943749, -951.0565162953, 809.0169943748), new Point3d(1809.0169943747, -587.7852522923, 1809.0169943747), new Point3d(1118.0339887496, -1538.8417685876, 1809.0169943747), new Point3d(1618.0339887502, -1902.1130325906, 809.0169943748), new Point3d(2309.0169943749, -951.0565162953, 809.0169943748) });

            //ss49
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1309.0169943748, -2126.6270208801, 809.0169943748), new Point3d(-809.0169943748, -2489.898284883, -190.9830056252), new Point3d(-190.9830056252, -2489.8982848829, 809.0169943747), new Point3d(-1309.0169943748, -2126.6270208801, 809.0169943748) });

            //ss50
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1000, 0, -2427.0509831243), new Point3d(309.0169943748, -951.0565162953, -2427.0509831243), new Point3d(-809.0169943748, -587.7852522924, -2427.0509831243), new Point3d(-809.0169943748, 587.7852522924, -2427.0509831243), new Point3d(309.0169943748, 951.0565162953, -2427.0509831243), new Point3d(1000, 0, -2427.0509831243) });

            //ss51
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1000, 0, -2427.0509831243), new Point3d(1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(1118.0339887502, -1538.8417685876, -1809.0169943747), new Point3d(309.0169943748, -951.0565162953, -2427.0509831243), new Point3d(1000, 0, -2427.0509831243) });

            //ss52
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-809.0169943748, -2489.898284883, -190.9830056252), new Point3d(-1618.0339887502, -1902.1130325906, -809.0169943748), new Point3d(-1118.0339887496, -1538.8417685877, -1809.0169943748), new Point3d(0, -1902.1130325906, -1809.0169943748), new Point3d(190.9830056252, -2489.898284883, -809.0169943748), new Point3d(-809.0169943748, -2489.898284883, -190.9830056252) });

            //ss53
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1809.0169943748, -587.7852522924, -1809.0169943748), new Point3d(2427.0509831251, -587.7852522924, -809.0169943748), new Point3d(2118.0339887502, -1538.8417685876, -190.9830056252), new Point3d(1309.0169943748, -2126.6270208801, -809.0169943748), new Point3d(1118.0339887502, -1538.8417685876, -1809.0169943747), new Point3d(1809.0169943748, -587.7852522924, -1809.0169943748) });

            //ss54
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(2118.0339887503, 1538.8417685877, -190.9830056252), new Point3d(2427.050983125, 587.7852522923, -809.0169943748), new Point3d(1809.0169943748, 587.7852522924, -1809.0169943748), new Point3d(1118.0339887502, 1538.8417685876, -1809.0169943747), new Point3d(1309.0169943755, 2126.62702088, -809.0169943748), new Point3d(2118.0339887503, 1538.8417685877, -190.9830056252) });

            //ss55
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748), new Point3d(2118.0339887503, 1538.8417685877, -190.9830056252), new Point3d(1309.0169943755, 2126.62702088, -809.0169943748), new Point3d(809.0169943748, 2489.898284883, 190.9830056252), new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748) });

            //ss56
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748), new Point3d(-809.0169943748, 2489.898284883, -190.9830056252), new Point3d(190.9830056252, 2489.8982848829, -809.0169943747), new Point3d(0, 1902.11303259, -1809.0169943748), new Point3d(-1118.0339887496, 1538.8417685877, -1809.0169943748), new Point3d(-1618.0339887502, 1902.1130325906, -809.0169943748) });

            //ss57
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(809.0169943748, 587.7852522924, 2427.0509831243), new Point3d(-309.0169943748, 951.0565162953, 2427.0509831243), new Point3d(-1000, 0, 2427.0509831243), new Point3d(-309.0169943748, -951.0565162953, 2427.0509831243), new Point3d(809.0169943748, -587.7852522924, 2427.0509831244), new Point3d(809.0169943748, 587.7852522924, 2427.0509831243) });

            //ss58
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(809.0169943748, -587.7852522924, 2427.0509831244), new Point3d(1809.0169943747, -587.7852522923, 1809.0169943747), new Point3d(1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(809.0169943748, 587.7852522924, 2427.0509831243), new Point3d(809.0169943748, -587.7852522924, 2427.0509831244) });

            //ss59
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748), new Point3d(809.0169943748, 2489.898284883, 190.9830056252), new Point3d(-190.9830056252, 2489.898284883, 809.0169943748), new Point3d(0, 1902.1130325906, 1809.0169943747), new Point3d(1118.0339887496, 1538.8417685877, 1809.0169943748), new Point3d(1618.0339887502, 1902.1130325906, 809.0169943748) });

            //ss60
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748), new Point3d(-2427.0509831251, 587.7852522924, 809.0169943748), new Point3d(-2427.050983125, -587.7852522924, 809.0169943748), new Point3d(-1809.0169943748, -587.7852522924, 1809.0169943748), new Point3d(-1809.0169943748, 587.7852522924, 1809.0169943748) });

            //ss61
            rhombicosidodecahedronPiecePolylines.Add(new Polyline() { new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747), new Point3d(-1309.0169943748, -2126.6270208801, 809.0169943748), new Point3d(-190.9830056252, -2489.8982848829, 809.0169943747), new Point3d(0, -1902.11303259, 1809.0169943742), new Point3d(-1118.0339887502, -1538.8417685876, 1809.0169943747) });

            // create the surfaces
            List<Brep> faceSrfList = new();

            // Each outline yields at most one face, in table order. Joining later does not depend
            // on that order, only on neighbouring faces sharing identical edge coordinates. Shared
            // vertices are written with the same digits in every outline that uses them.
            foreach (Polyline rc in rhombicosidodecahedronPiecePolylines)
            {
                // The outline becomes a closed NURBS curve and is filled as a planar Brep using a
                // fixed 1e-6 tolerance. This happens at the table's own size, where the vertex
                // radius is about 2625 units, not at the caller's scale. The small absolute
                // tolerance therefore applies to the unscaled coordinates.
                Brep[] archimedeanPieceBreps = Brep.CreatePlanarBreps(rc.ToNurbsCurve(), 1e-6);

                // A face is kept only if the call produced exactly one valid Brep. A null result,
                // several pieces, or an invalid piece is dropped here without stopping the loop.
                // Dropped faces are caught by the count check that follows.
                if (archimedeanPieceBreps != null && archimedeanPieceBreps.Length == 1 && archimedeanPieceBreps[0] != null && archimedeanPieceBreps[0].IsValid) faceSrfList.Add(archimedeanPieceBreps[0]);
            }

            // If even one of the 62 outlines failed to become a face, the method stops. Returning
            // here avoids joining an open shell that could never pass the closed-solid test below.
            if (faceSrfList.Count != rhombicosidodecahedronPiecePolylines.Count) return false;

            //make the solid
            Brep[] archimedeanBreps = Brep.JoinBreps(faceSrfList, 0.00001);

            // Success requires the join to give exactly one Brep, and that Brep must be valid and
            // closed. If faces stayed separate because of an edge mismatch, Length would exceed 1
            // or IsSolid would be false. Either case falls through to the else branch and returns
            // false.
            if (archimedeanBreps != null && archimedeanBreps.Length == 1 && archimedeanBreps[0] != null && archimedeanBreps[0].IsValid && archimedeanBreps[0].IsSolid)
            {
                // make a copy
                Brep rhombicosidodecahedron3dlAreas = archimedeanBreps[0].DuplicateBrep();

                // scale the archimedean to its new radius
                // get the inner radius from a point and the origin. just radius of region within circle since the 3D has same radii

                double innerRadius = Point3d.Origin.DistanceTo(rhombicosidodecahedronPiecePolylines[0][0]);
                // The reference radius is the distance from the world origin to the first vertex
                // of the first outline. For (-809.017, 587.785, -2427.051) that is about 2625, and
                // the vertex (1000, 0, -2427.051) is the same distance away. For outerRadius 10
                // the factor is about 10 / 2625 ≈ 0.00381. This relies on the table staying
                // centred on the origin, with the chosen vertex at the shared vertex distance.
                double innerOuterScaleFactor = outerRadius / innerRadius;

                // scale the shape
                Transform SCALE = Transform.Scale(Point3d.Origin, innerOuterScaleFactor);
                // Scaling is about the world origin, the centre of the table, so the solid grows
                // or shrinks in place and its centre stays at the origin. It must happen before
                // the plane mapping. Scaling afterwards, still about the world origin, would also
                // scale the solid's offset and move it away from plane.Origin.
                bool SCALESuccess = rhombicosidodecahedron3dlAreas.Transform(SCALE);
                // Transform reports failure through its return value rather than by throwing. The
                // method then returns false, and the partly processed copy is discarded.
                if (SCALESuccess == false) return false;

                // The PlaneToPlane mapping from world XY to the given plane moves the world
                // origin, where the solid is centred, onto plane.Origin. It also turns the world
                // X, Y and Z axes onto the plane's X, Y and normal axes, so the solid's
                // orientation follows the plane.
                Transform PTP_transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
                // This runs on the already scaled copy, so the distance from the placed centre to
                // each vertex equals outerRadius. If the plane is the world XY plane, the
                // placement changes nothing.
                bool PTP_Success = rhombicosidodecahedron3dlAreas.Transform(PTP_transform);
                // As with the scale, a false result from Transform ends the method with
                // archimedean still null.
                if (PTP_Success == false) return false;

                // The caller receives a separate duplicate of the working copy, which was itself a
                // duplicate of the joined Brep.
                archimedean = rhombicosidodecahedron3dlAreas.DuplicateBrep();
                // The method reaches this line only after all 62 faces were built, joined into one
                // closed solid, scaled and placed.
                return true;
            }
            else
                return false;
        }
    }
}
