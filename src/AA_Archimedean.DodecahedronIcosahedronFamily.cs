/*
 * Builds Archimedean solids of the dodecahedron/icosahedron family as Breps, and converts between
 * outer radius, inner radius and edge length for them and for the snub cube. Each constructor
 * follows the same path: check for NaN and an unusable plane, take absolute values, raise the
 * outer radius to at least ten times the tolerance, then place one plane on each of a set of
 * directions from the world origin, scaled from the outer radius. It passes those planes to
 * AA_Breps.PolyhedronCell_Optimized and maps the result from WorldXY onto the target plane. Each
 * GetValues helper rescales three fixed reference lengths by one ratio, so its constants must
 * match the ones its constructor uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Commands;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public partial class AA_Archimedean
    {
        #region methods - getting values

        /// <summary>
        /// Derives all three sizes of the snub cube from whichever one constrType names, using
        /// three fixed reference lengths that keep their proportions at any scale.
        /// </summary>
        static bool Snub_Cube_GetValues(ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            #region out default 

            // Outputs start as NaN, so a false return leaves no usable size behind.
            outerRadius = Double.NaN;
            innerRadius = Double.NaN;
            edgeLength = Double.NaN;

            #endregion

            #region boolean tests

            bool b01;
            // A NaN constrValue makes the method return false before any arithmetic.
            AA_Numbers.TestNumberNaN(constrValue, out b01);
            bool b02;
            AA_Numbers.TestNumberNaN(constrValue, out b02);

            if (b01 | b02)
                return false;

            #endregion

            #region test tolerance

            // A negative size is treated as its magnitude, and a size below ten times the
            // tolerance is raised to that floor. For example, with tolerance 0.001 an input of
            // -0.005 becomes 0.005 and then 0.01.
            if (constrValue < 0.0)
                constrValue = Math.Abs(constrValue);

            if (constrValue < tolerance * 10.0)
                constrValue = tolerance * 10.0;

            #endregion

            #region main

            // The three reference lengths belong to one solid, so only their ratios matter. For
            // example, an edge length of 505.2892036462 gives divFactor 2, outer radius
            // 678.9638613 and inner radius 577.35026918.
            double factor_Outer = 339.4819306506;
            double factor_Inner = 288.67513459;
            double factor_Length = 252.6446018231;

            // divFactor is the given value divided by its own reference length, and each of the
            // other outputs is its reference length times that divFactor.
            if (constrType == ConstructorType.OuterRaius)
            {
                double divFactor = constrValue / factor_Outer;
                outerRadius = constrValue;
                innerRadius = factor_Inner * divFactor;
                edgeLength = factor_Length * divFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                double divFactor = constrValue / factor_Inner;
                outerRadius = factor_Outer * divFactor;
                innerRadius = constrValue;
                edgeLength = factor_Length * divFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                double divFactor = constrValue / factor_Length;
                outerRadius = factor_Outer * divFactor;
                innerRadius = factor_Inner * divFactor;
                edgeLength = constrValue;
            }
            else
            {
                // Any other constructor type is handled as an outer radius.
                double divFactor = constrValue / factor_Outer;
                outerRadius = constrValue;
                innerRadius = factor_Inner * divFactor;
                edgeLength = factor_Length * divFactor;
            }           

            #endregion

            return true;
        }

        #endregion

        #region methods - archimedean polyhedron - Icosidodecahedron

        /// <summary>
        /// Constructs the archimedean polyhedron from the outer radius.
        /// </summary>
        /// <returns>The cell.</returns>
        public static bool Icosidodecahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Cleared first so that every early false return leaves archimedean null.
            archimedean = null;

            #region test for null & NaN

            bool b03;
            AA_Numbers.TestNumberNaN(outerRadius, out b03);
            bool b04;
            AA_Numbers.TestNumberNaN(tolerance, out b04);

            // Rejects an unset or invalid target plane and a NaN radius or tolerance. Other bad
            // values are corrected below rather than rejected.
            if (plane == Plane.Unset | plane.IsValid == false | b03 | b04)
                return false;

            #endregion

            #region test tolerance

            // The tolerance is made positive first because the radius floor below is computed from
            // it.
            if (tolerance < 0.0)
                tolerance = Math.Abs(tolerance);

            if (outerRadius < 0.0)
                outerRadius = Math.Abs(outerRadius);

            // The radius floor stops the cell from collapsing below tolerance. For example,
            // tolerance 0.01 raises any smaller radius to 0.1.
            if (outerRadius < tolerance * 10.0)
                outerRadius = tolerance * 10.0;

            #endregion

            #region normalized geometry

            // These twelve points serve only as directions, because each one is unitized before
            // use. Their lengths do not affect the result.
            Point3dList points_inner_normalized = new Point3dList();
            points_inner_normalized.Add(new Point3d(2.1963709427902174, -6.7597346921555435, 3.5538028373372232));
            points_inner_normalized.Add(new Point3d(-5.750173780127438, -4.1777457946839345, 3.5538028373372215));
            points_inner_normalized.Add(new Point3d(-5.750173780127438, 4.177745794683933, 3.5538028373372232));
            points_inner_normalized.Add(new Point3d(2.1963709427902156, 6.759734692155542, 3.5538028373372237));
            points_inner_normalized.Add(new Point3d(7.107605674674445, 0.0, 3.5538028373372255));
            points_inner_normalized.Add(new Point3d(0.0, 0.0, 7.946544722917659));
            points_inner_normalized.Add(new Point3d(-2.1963709427902174, 6.7597346921555435, -3.5538028373372232));
            points_inner_normalized.Add(new Point3d(5.750173780127438, 4.1777457946839345, -3.5538028373372215));
            points_inner_normalized.Add(new Point3d(5.750173780127438, -4.177745794683933, -3.5538028373372232));
            points_inner_normalized.Add(new Point3d(-2.1963709427902156, -6.759734692155542, -3.5538028373372237));
            points_inner_normalized.Add(new Point3d(-7.107605674674445, 0.0, -3.5538028373372246));
            points_inner_normalized.Add(new Point3d(0.0, 0.0, -7.946544722917659));
            // The twenty directions of the second group of planes, which sit at a different
            // distance from the first twelve.
            Point3dList points_outer_normalized = new Point3dList();
            points_outer_normalized.Add(new Point3d(3.0353099910334267, -9.341723589627152, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-3.035309991033433, -9.341723589627152, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-1.8759247408508015, -5.773502691896255, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(4.911234731884226, -3.568220897730897, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(7.946544722917656, -5.773502691896256, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-7.946544722917659, -5.773502691896253, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-9.822469463768456, 0.0, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-6.0706199821066855, 0.0, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(-7.946544722917656, 5.773502691896257, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-3.0353099910334276, 9.341723589627154, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-1.8759247408507953, 5.773502691896256, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(3.0353099910334307, 9.341723589627152, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(7.946544722917659, 5.773502691896255, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(4.911234731884229, 3.568220897730895, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(9.822469463768456, 0.0, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(1.8759247408508015, 5.773502691896255, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(-4.911234731884226, 3.568220897730897, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(6.0706199821066855, 0.0, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(1.8759247408507953, -5.773502691896256, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(-4.911234731884229, -3.568220897730895, -7.946544722917659));

            #endregion

            #region main

            // The solid is built around the world origin and only moved onto the target plane at
            // the end.
            Point3d centroid = Plane.WorldXY.Origin;

            // The outer reference value must equal factor_Outer in Icosidodecahedron_GetValues, so
            // that both methods give the same size for the same outer radius. The two plane
            // distances are given at that reference scale.
            double constrValue_outer_normalized = 9.341723589627154;
            double constrValue_inner_normalized = 7.946544722917659;
            double distanceCentroid_post_outer = 8.726779962499648;
            double distanceCentroid_post_inner = constrValue_inner_normalized;
            // factor rescales the reference geometry. For example, outerRadius 18.683447179254308
            // gives factor 2, which puts the twelve planes at about 15.893 and the twenty planes
            // at about 17.454 from the origin.
            double factor = outerRadius / constrValue_outer_normalized;

            List<Plane> planes = new List<Plane>();
            // Each plane passes through the point at the scaled distance along its direction, and
            // its normal is that same outward direction. The twelve then bound the cell at equal
            // distance.
            foreach (Point3d point3d in points_inner_normalized)
            {
                Vector3d vec_outer = new Vector3d(point3d - centroid);
                vec_outer.Unitize();
                vec_outer = vec_outer * distanceCentroid_post_inner * factor;
                planes.Add(new Plane(centroid + vec_outer, vec_outer));
            }
            // The same construction for the twenty directions, using the larger distance. This
            // gives 32 planes in all.
            foreach (Point3d point3d in points_outer_normalized)
            {
                Vector3d vec_outer = new Vector3d(point3d - centroid);
                vec_outer.Unitize();
                vec_outer = vec_outer * distanceCentroid_post_outer * factor;
                planes.Add(new Plane(centroid + vec_outer, vec_outer));
            }

            // The planes and the origin are handed to the cell builder. If it fails, the method
            // returns false with a null output.
            bool success = AA_Breps.PolyhedronCell_Optimized(centroid, planes, tolerance, false, out Brep brep);

            if (success == false)
            {
                archimedean = null;
                return false;
            }
            
            // Moves the finished cell from WorldXY onto the requested plane. A failed transform
            // also returns false with a null output.
            Transform xform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            bool result = brep.Transform(xform);

            if (result == false)
            {
                archimedean = null;
                return false;
            }

            // The transformed Brep is duplicated into the out parameter.
            archimedean = brep.DuplicateBrep();            

            #endregion

            return true;
        }

        /// <summary>
        /// Gets the radii and edge length from the archimedean polyhedron.
        /// </summary>
        /// <returns><c>true</c>, if archimedean polyhedron was gotten, <c>false</c> otherwise.</returns>
        static bool Icosidodecahedron_GetValues(ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            #region out default 

            // NaN outputs mark the failure result.
            outerRadius = Double.NaN; 
            innerRadius = Double.NaN; 
            edgeLength = Double.NaN;

            #endregion

            #region boolean tests

            bool b01; 
            // NaN input makes the method return false. A negative value or one below ten times the
            // tolerance is then corrected, as in the constructor.
            AA_Numbers.TestNumberNaN(constrValue, out b01);
            bool b02; 
            AA_Numbers.TestNumberNaN(constrValue, out b02);

            if (b01 | b02)
                return false;

            #endregion

            #region test tolerance

            if (constrValue < 0.0)
                constrValue = Math.Abs(constrValue);

            if (constrValue < tolerance * 10.0)
                constrValue = tolerance * 10.0;

            #endregion

            #region main

            // factor_Outer matches the constant Icosidodecahedron uses for its outer radius. For
            // example, an outer radius of 18.683447179254308 gives divFactor 2, inner radius
            // 15.893089445835318 and edge length 11.547005383792526.
            double factor_Outer = 9.341723589627154;
            double factor_Inner = 7.946544722917659;
            double factor_Length = 5.773502691896263;

            // The known quantity sets divFactor, and the other two outputs are scaled from their
            // reference lengths by it.
            if (constrType == ConstructorType.OuterRaius)
            {
                double divFactor = constrValue / factor_Outer;
                outerRadius = constrValue;
                innerRadius = factor_Inner * divFactor;
                edgeLength = factor_Length * divFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                double divFactor = constrValue / factor_Inner;
                outerRadius = factor_Outer * divFactor;
                innerRadius = constrValue;
                edgeLength = factor_Length * divFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                double divFactor = constrValue / factor_Length;
                outerRadius = factor_Outer * divFactor;
                innerRadius = factor_Inner * divFactor;
                edgeLength = constrValue;
            }
            else
            {
                // An unrecognized constructor type is treated as an outer radius.
                double divFactor = constrValue / factor_Outer;
                outerRadius = constrValue;
                innerRadius = factor_Inner * divFactor;
                edgeLength = factor_Length * divFactor;
            }            

            #endregion

            return true;
        }

        #endregion

        #region methods - archimedean polyhedron - Truncated Dodecahedron

        /// <summary>
        /// Constructs the archimedean polyhedron from the outer radius.
        /// </summary>
        /// <returns>The cell.</returns>
        public static bool Truncated_Dodecahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Cleared so that any failure path returns null.
            archimedean = null;

            #region test for null & NaN

            bool b03;
            AA_Numbers.TestNumberNaN(outerRadius, out b03);
            bool b04;
            AA_Numbers.TestNumberNaN(tolerance, out b04);

            // An unset or invalid plane, or a NaN radius or tolerance, ends the call with false.
            if (plane == Plane.Unset | plane.IsValid == false | b03 | b04)
                return false;

            #endregion

            #region test tolerance

            // Absolute values come first, then the radius is raised to at least ten times the
            // tolerance.
            if (tolerance < 0.0)
                tolerance = Math.Abs(tolerance);

            if (outerRadius < 0.0)
                outerRadius = Math.Abs(outerRadius);

            if (outerRadius < tolerance * 10.0)
                outerRadius = tolerance * 10.0;

            #endregion

            #region normalized geometry

            // These direction sets are the same as in Icosidodecahedron. The two solids differ
            // only in the distances and the outer reference value below.
            Point3dList points_inner_normalized = new Point3dList();
            points_inner_normalized.Add(new Point3d(2.1963709427902174, -6.7597346921555435, 3.5538028373372232));
            points_inner_normalized.Add(new Point3d(-5.750173780127438, -4.1777457946839345, 3.5538028373372215));
            points_inner_normalized.Add(new Point3d(-5.750173780127438, 4.177745794683933, 3.5538028373372232));
            points_inner_normalized.Add(new Point3d(2.1963709427902156, 6.759734692155542, 3.5538028373372237));
            points_inner_normalized.Add(new Point3d(7.107605674674445, 0.0, 3.5538028373372255));
            points_inner_normalized.Add(new Point3d(0.0, 0.0, 7.946544722917659));
            points_inner_normalized.Add(new Point3d(-2.1963709427902174, 6.7597346921555435, -3.5538028373372232));
            points_inner_normalized.Add(new Point3d(5.750173780127438, 4.1777457946839345, -3.5538028373372215));
            points_inner_normalized.Add(new Point3d(5.750173780127438, -4.177745794683933, -3.5538028373372232));
            points_inner_normalized.Add(new Point3d(-2.1963709427902156, -6.759734692155542, -3.5538028373372237));
            points_inner_normalized.Add(new Point3d(-7.107605674674445, 0.0, -3.5538028373372246));
            points_inner_normalized.Add(new Point3d(0.0, 0.0, -7.946544722917659));
            // The twenty directions for the second group of planes. Only their unit direction is
            // used.
            Point3dList points_outer_normalized = new Point3dList();
            points_outer_normalized.Add(new Point3d(3.0353099910334267, -9.341723589627152, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-3.035309991033433, -9.341723589627152, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-1.8759247408508015, -5.773502691896255, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(4.911234731884226, -3.568220897730897, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(7.946544722917656, -5.773502691896256, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-7.946544722917659, -5.773502691896253, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-9.822469463768456, 0.0, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-6.0706199821066855, 0.0, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(-7.946544722917656, 5.773502691896257, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-3.0353099910334276, 9.341723589627154, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(-1.8759247408507953, 5.773502691896256, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(3.0353099910334307, 9.341723589627152, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(7.946544722917659, 5.773502691896255, 1.8759247408507989));
            points_outer_normalized.Add(new Point3d(4.911234731884229, 3.568220897730895, 7.946544722917659));
            points_outer_normalized.Add(new Point3d(9.822469463768456, 0.0, -1.8759247408507989));
            points_outer_normalized.Add(new Point3d(1.8759247408508015, 5.773502691896255, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(-4.911234731884226, 3.568220897730897, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(6.0706199821066855, 0.0, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(1.8759247408507953, -5.773502691896256, -7.946544722917659));
            points_outer_normalized.Add(new Point3d(-4.911234731884229, -3.568220897730895, -7.946544722917659));

            #endregion

            #region main

            // The build happens at the world origin, and the result is placed on the target plane
            // afterwards.
            Point3d centroid = Plane.WorldXY.Origin;

            // The outer reference value 9.477037495968723 must equal factor_Outer in
            // Truncated_Dodecahedron_GetValues. The twenty planes here sit at 9.296181273332767,
            // farther out than in Icosidodecahedron.
            double constrValue_outer_normalized = 9.477037495968723;
            double constrValue_inner_normalized = 7.946544722917659;
            double distanceCentroid_post_outer = 9.296181273332767;
            double distanceCentroid_post_inner = constrValue_inner_normalized;

            // For example, outerRadius 9.477037495968723 gives factor 1, so the reference
            // distances are used unchanged.
            double factor = outerRadius / constrValue_outer_normalized;

            List<Plane> planes = new List<Plane>();
            // Each plane lies at the scaled inner distance along its direction, with its normal
            // pointing away from the origin.
            foreach (Point3d point3d in points_inner_normalized)
            {
                Vector3d vec_outer = new Vector3d(point3d - centroid);
                vec_outer.Unitize();
                vec_outer = vec_outer * distanceCentroid_post_inner * factor;
                planes.Add(new Plane(centroid + vec_outer, vec_outer));
            }
            // The twenty second-group planes use the larger scaled distance.
            foreach (Point3d point3d in points_outer_normalized)
            {
                Vector3d vec_outer = new Vector3d(point3d - centroid);
                vec_outer.Unitize();
                vec_outer = vec_outer * distanceCentroid_post_outer * factor;
                planes.Add(new Plane(centroid + vec_outer, vec_outer));
            }

            // A failed cell build returns false with archimedean null.
            bool success = AA_Breps.PolyhedronCell_Optimized(centroid, planes, tolerance, false, out Brep brep);

            if (success == false)
            {
                archimedean = null;
                return false;
            }

            // Maps WorldXY onto the caller's plane. If the transform fails, the result is null.
            Transform xform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            bool result = brep.Transform(xform);

            if (result == false)
            {
                archimedean = null;
                return false;
            }

            archimedean = brep.DuplicateBrep();

            #endregion

            return true;
        }

        /// <summary>
        /// Gets the radii and edge length from the archimedean polyhedron.
        /// </summary>
        /// <returns><c>true</c>, if archimedean polyhedron was gotten, <c>false</c> otherwise.</returns>
        static bool Truncated_Dodecahedron_GetValues(ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            #region out default 

            // NaN outputs remain if the input is rejected.
            outerRadius = Double.NaN;
            innerRadius = Double.NaN;
            edgeLength = Double.NaN;

            #endregion

            #region boolean tests

            bool b01;
            // NaN input returns false. Negative or tiny values are then corrected to the
            // ten-times-tolerance floor.
            AA_Numbers.TestNumberNaN(constrValue, out b01);
            bool b02;
            AA_Numbers.TestNumberNaN(constrValue, out b02);

            if (b01 | b02)
                return false;

            #endregion

            #region test tolerance

            if (constrValue < 0.0)
                constrValue = Math.Abs(constrValue);

            if (constrValue < tolerance * 10.0)
                constrValue = tolerance * 10.0;

            #endregion

            #region main

            // For example, edge length 6.3829275888492914 gives divFactor 2, outer radius
            // 18.954074991937446 and inner radius 15.893089445835318.
            double factor_Outer = 9.477037495968723;
            double factor_Inner = 7.946544722917659;
            double factor_Length = 3.1915137944246457;

            if (constrType == ConstructorType.OuterRaius)
            {
                double divFactor = constrValue / factor_Outer;
                outerRadius = constrValue;
                innerRadius = factor_Inner * divFactor;
                edgeLength = factor_Length * divFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                double divFactor = constrValue / factor_Inner;
                outerRadius = factor_Outer * divFactor;
                innerRadius = constrValue;
                edgeLength = factor_Length * divFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                // With an edge length, divFactor is the edge divided by its reference length, and
                // both radii are scaled from it.
                double divFactor = constrValue / factor_Length;
                outerRadius = factor_Outer * divFactor;
                innerRadius = factor_Inner * divFactor;
                edgeLength = constrValue;
            }
            else
            {
                // Any other constructor type is handled as an outer radius.
                double divFactor = constrValue / factor_Outer;
                outerRadius = constrValue;
                innerRadius = factor_Inner * divFactor;
                edgeLength = factor_Length * divFactor;
            }            

            #endregion

            return true;
        }

        #endregion

        #region methods - archimedean polyhedron - Truncated Icosahedron

        /// <summary>
        /// Constructs the archimedean polyhedron from the outer radius.
        /// </summary>
        /// <returns>The cell.</returns>
        public static bool Truncated_Icosahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Cleared so that each failure path returns null.
            archimedean = null;

            #region test for null & NaN

            bool b01;
            AA_Numbers.TestNumberNaN(outerRadius, out b01);
            bool b02;
            AA_Numbers.TestNumberNaN(tolerance, out b02);

            // An unset or invalid plane, or a NaN radius or tolerance, gives false.
            if (plane == Plane.Unset | plane.IsValid == false | b01 | b02)
                return false;

            #endregion

            #region test tolerance

            // Absolute values come first, then the radius is raised to at least ten times the
            // tolerance.
            if (tolerance < 0.0)
                tolerance = Math.Abs(tolerance);

            if (outerRadius < 0.0)
                outerRadius = Math.Abs(outerRadius);

            if (outerRadius < tolerance * 10.0)
                outerRadius = tolerance * 10.0;

            #endregion

            #region main

            // Unlike the other constructors, the reference geometry comes from an icosahedron wire
            // of size 10 built on WorldXY. If that build fails, the method returns false.
            bool success = AA_Platonic.Icosahedron_Wire(Plane.WorldXY, 10, tolerance, out Point3dList points, out List<Polyline> lines, out Point3dList vectors);

            if (success == false)
                return false;

            Point3d centroid = Plane.WorldXY.Origin;
            // The point one third of the way along the edge from points[0] to points[1] is used as
            // the reference for the outer radius.
            Line line_edge = new Line(points[0], points[1]);
            Point3d pt_edgeCenter = line_edge.PointAt(0.3333333333333333);
            // The average of the first three wire points, named the face center, gives the
            // distance of the first group of planes.
            Point3d pt_faceCenter = (points[0] + points[1] + points[2]) / 3;
            double distToEdgeCenter = centroid.DistanceTo(pt_edgeCenter);
            double distToFaceCenter = centroid.DistanceTo(pt_faceCenter);

            // Projecting the one-third point onto the line from the origin to points[0] gives a
            // foot point. A plane through that foot point, with its normal along the line, also
            // contains the one-third point, so it cuts the corner there.
            Line line_spoke = new Line(centroid, points[0]);
            Point3d pt_spokePerp = line_spoke.ClosestPoint(pt_edgeCenter, true);
            double distToSpokePerp = centroid.DistanceTo(pt_spokePerp);
            double distanceCentroid_post_inner = distToFaceCenter;

            // Scales the geometry so that the one-third point lands at outerRadius. For example,
            // if distToEdgeCenter were 5, an outer radius of 10 would double every distance.
            double factor = outerRadius / distToEdgeCenter;

            List<Plane> planes = new List<Plane>();
            // Each entry of vectors is used as a direction from the origin. A plane is placed at
            // the scaled face-center distance along it.
            foreach (Point3d point3d in vectors)
            {
                Vector3d vec_outer = new Vector3d(point3d - centroid);
                vec_outer.Unitize();
                vec_outer = vec_outer * distanceCentroid_post_inner * factor;
                planes.Add(new Plane(centroid + vec_outer, vec_outer));
            }
            // One corner-cutting plane per wire point, at the scaled foot-point distance along
            // that point's direction.
            foreach (Point3d point3d in points)
            {
                Vector3d vec_inner = new Vector3d(point3d - centroid);
                vec_inner.Unitize();
                vec_inner = vec_inner * distToSpokePerp * factor;
                planes.Add(new Plane(centroid + vec_inner, vec_inner));
            }

            // A failed cell build returns false with a null output.
            success = AA_Breps.PolyhedronCell_Optimized(centroid, planes, tolerance, false, out Brep brep);

            if (success == false)
            {
                archimedean = null;
                return false;
            }

            // Maps WorldXY onto the requested plane. A failed transform returns false and null.
            Transform xform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            bool result = brep.Transform(xform);

            if (result == false)
            {
                archimedean = null;
                return false;
            }

            archimedean = brep.DuplicateBrep();

            #endregion

            return true;
        }

        /// <summary>
        /// Gets the radii and edge length from the archimedean polyhedron.
        /// </summary>
        /// <returns><c>true</c>, if archimedean polyhedron was gotten, <c>false</c> otherwise.</returns>
        static bool Truncated_Icosahedron_GetValues(ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            #region out default 

            // NaN outputs mark a false result.
            outerRadius = Double.NaN;
            innerRadius = Double.NaN;
            edgeLength = Double.NaN;

            #endregion

            #region boolean tests

            // NaN input returns false. A negative value or one below ten times the tolerance is
            // then corrected.
            bool b01;
            AA_Numbers.TestNumberNaN(constrValue, out b01);
            bool b02;
            AA_Numbers.TestNumberNaN(constrValue, out b02);

            if (b01 | b02)
                return false;

            #endregion

            #region test tolerance

            if (constrValue < 0.0)
                constrValue = Math.Abs(constrValue);

            if (constrValue < tolerance * 10.0)
                constrValue = tolerance * 10.0;

            #endregion

            #region main

            // The reference lengths are measured on a fresh size-10 icosahedron wire, the same one
            // the constructor uses, so both methods agree. If the wire cannot be built, the method
            // returns false.
            bool success = AA_Platonic.Icosahedron_Wire(Plane.WorldXY, 10, tolerance, out Point3dList points, out List<Polyline> lines, out Point3dList vectors);

            if (success == false)
                return false;

            // These distances are measured the same way as in Truncated_Icosahedron, so an outer
            // radius here matches the one passed to that constructor.
            Line line_edge = new Line(points[0], points[1]);
            Point3d pt_edgeCenter = line_edge.PointAt(0.3333333333333333);
            Point3d pt_faceCenter = (points[0] + points[1] + points[2]) / 3;
            double distToEdgeCenter = Plane.WorldXY.Origin.DistanceTo(pt_edgeCenter);
            double distToFaceCenter = Plane.WorldXY.Origin.DistanceTo(pt_faceCenter);
            // The edge of the result is one third of the icosahedron edge, because both ends lie
            // at one-third points.
            double edgeLength_normalized = line_edge.Length / 3;

            // The known quantity divided by its reference length gives divFactor, and the other
            // outputs are scaled by it.
            if (constrType == ConstructorType.OuterRaius)
            {
                double divFactor = constrValue / distToEdgeCenter;
                outerRadius = constrValue;
                innerRadius = distToFaceCenter * divFactor;
                edgeLength = edgeLength_normalized * divFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                double divFactor = constrValue / distToFaceCenter;
                outerRadius = distToEdgeCenter * divFactor;
                innerRadius = constrValue;
                edgeLength = edgeLength_normalized * divFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                // For example, if edgeLength_normalized were 2, an edge length of 4 would give
                // divFactor 2 and double both reference radii.
                double divFactor = constrValue / edgeLength_normalized;
                outerRadius = distToEdgeCenter * divFactor;
                innerRadius = distToFaceCenter * divFactor;
                edgeLength = constrValue;
            }
            else
            {
                // An unrecognized constructor type is treated as an outer radius.
                double divFactor = constrValue / distToEdgeCenter;
                outerRadius = constrValue;
                innerRadius = distToFaceCenter * divFactor;
                edgeLength = edgeLength_normalized * divFactor;
            }

            #endregion

            return true;

        }

        #endregion
    }
}
