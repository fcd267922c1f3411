/*
 * Builds Archimedean solids as Rhino Breps and records their sizes, mesh and topology counts. The
 * constructor normalises one size value and asks a per-type *_GetValues method to derive outer
 * radius, inner radius and edge length from whichever of the three was given. It then passes the
 * outer radius to the matching builder, such as Truncated_Tetrahedron or Cuboctahedron. Each
 * builder measures a reference wireframe (a Platonic solid or regular polygons from AA_Platonic
 * and AA_Curves), turns it into cutting planes around the plane origin, and lets
 * AA_Breps.PolyhedronCell_Optimized trim a cell from them. The constructor then meshes the result
 * with a step taken from the closest pair of Brep points, and uses -1 counts and Guid.Empty when
 * the Brep is not a valid solid.
 */
using System;
using System.Collections.Generic;
using Rhino.Collections;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    /// <summary>
    /// Class containting solid archimedean objects and helper functions
    /// </summary>
    public partial class AA_Archimedean
    {
        // Public fields
        public Guid ID { get; set; }
        /// <summary>
        /// True only when the built Brep is non-null, valid and solid; ID, Brep, Mesh and the
        /// counts are filled according to it.
        /// </summary>
        public bool IsValid { get; set; }
        public ArchimedeanType Type { get; set; }
        /// <summary>
        /// Null whenever IsValid is false.
        /// </summary>
        public Brep Brep { get; set; }
        /// <summary>
        /// Can be null even when IsValid is true, if meshing fails.
        /// </summary>
        public Mesh Mesh { get; set; }
        /// <summary>
        /// Holds a copy of the plane passed in; its origin is the center the builders cut around.
        /// </summary>
        public Plane LocalPlane { get; set; }

        /// <summary>
        /// Stored whatever the outcome, so these can be NaN or can describe a solid that failed to
        /// build.
        /// </summary>
        public double RadiusOuter { get; set; }
        public double RadiusInner { get; set; }
        public double EdgeLength { get; set; }

        /// <summary>
        /// Read from the Brep topology, or -1 for an invalid object.
        /// </summary>
        public int FaceCount { get; set; }
        public int EdgeCount { get; set; }
        public int VerticesCount { get; set; }

        // Constructor
        public AA_Archimedean(ArchimedeanType archiType, Plane localPlane, ConstructorType constrType,
            double constrValue, double tolerance)
        {
            // Fields for constructors
            double valueOuterRadius = double.NaN;
            // These stay NaN, and are stored as NaN, if the value lookup returns false.
            double valueInnerRadius = double.NaN;
            double valueEdgeLength = double.NaN;

            // Check value
            if (constrValue < 0) constrValue = Math.Abs(constrValue);
            // Negative sizes are mirrored, then anything below 250 tolerances is raised; e.g.
            // tolerance 0.01 and value -1 give 1, raised to 2.5. For a positive tolerance this
            // floor is above the 10-tolerance floor in the GetValues methods, so they receive the
            // value unchanged.
            if (constrValue < tolerance * 250) constrValue = tolerance * 250;

            // Initialize brep and assign incase of faliure
            Brep tempBrep = new Brep();

            // Construct base on type
            if (archiType == ArchimedeanType.Truncated_Tetrahedron)
            {
                // GetValues turns the one given measure into all three; the builder below is
                // driven only by the outer radius, whatever constrType was.
                var corsResult = Truncated_Tetrahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                // If the lookup fails, tempBrep keeps the empty Brep made above. If the builder
                // fails, it becomes null. Either case is then judged by the null, IsValid and
                // IsSolid test before ID is set.
                if (corsResult)
                {
                    var success_1 = Truncated_Tetrahedron(out Brep newBrep_1, localPlane, valueOuterRadius, tolerance);
                    // tempBrep holds a duplicate of the builder's output rather than the out Brep
                    // itself.
                    if (success_1) tempBrep = newBrep_1.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Cuboctahedron)
            {
                // Same lookup-then-build pattern, with the cuboctahedron's value and builder
                // methods.
                var corsResult = Cuboctahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_2 = Cuboctahedron(out Brep newBrep_2, localPlane, valueOuterRadius, tolerance);
                    if (success_2) tempBrep = newBrep_2.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Truncated_Cube)
            {
                // Same pattern for the truncated cube.
                var corsResult = Truncated_Cube_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_3 = Truncated_Cube(out Brep newBrep_3, localPlane, valueOuterRadius, tolerance);
                    if (success_3) tempBrep = newBrep_3.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Truncated_Octahedron)
            {
                // Same pattern for the truncated octahedron.
                var corsResult = Truncated_Octahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_4 = Truncated_Octahedron(out Brep newBrep_4, localPlane, valueOuterRadius, tolerance);
                    if (success_4) tempBrep = newBrep_4.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Rhombicuboctahedron)
            {
                // The remaining branches repeat the lookup-then-build pattern for their own types.
                var corsResult = Rhombicuboctahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_5 = Rhombicuboctahedron(out Brep newBrep_5, localPlane, valueOuterRadius, tolerance);
                    if (success_5) tempBrep = newBrep_5.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Truncated_Cuboctahedron)
            {
                var corsResult = Truncated_Cuboctahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_6 = Truncated_Cuboctahedron(out Brep newBrep_6, localPlane, valueOuterRadius, tolerance);
                    if (success_6) tempBrep = newBrep_6.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Snub_Cube)
            {
                var corsResult = Snub_Cube_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_7 = Snub_Cube(out Brep newBrep_7, localPlane, valueOuterRadius, tolerance);
                    if (success_7) tempBrep = newBrep_7.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Icosidodecahedron)
            {
                var corsResult = Icosidodecahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_8 = Icosidodecahedron(out Brep newBrep_8, localPlane, valueOuterRadius, tolerance);
                    if (success_8) tempBrep = newBrep_8.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Truncated_Dodecahedron)
            {
                var corsResult = Truncated_Dodecahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_9 = Truncated_Dodecahedron(out Brep newBrep_9, localPlane, valueOuterRadius, tolerance);
                    if (success_9) tempBrep = newBrep_9.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Truncated_Icosahedron)
            {
                var corsResult = Truncated_Icosahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_10 = Truncated_Icosahedron(out Brep newBrep_10, localPlane, valueOuterRadius, tolerance);
                    if (success_10) tempBrep = newBrep_10.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Rhombicosidodecahedron)
            {
                var corsResult = Rhombicosidodecahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_11 = Rhombicosidodecahedron(out Brep newBrep_11, localPlane, valueOuterRadius, tolerance);
                    if (success_11) tempBrep = newBrep_11.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Truncated_Icosidodecahedron)
            {
                var corsResult = Truncated_Icosidodecahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_12 = Truncated_Icosidodecahedron(out Brep newBrep_12, localPlane, valueOuterRadius, tolerance);
                    if (success_12) tempBrep = newBrep_12.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else if (archiType == ArchimedeanType.Snub_Dodecahedron)
            {
                var corsResult = Snub_Dodecahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_13 = Snub_Dodecahedron(out Brep newBrep_13, localPlane, valueOuterRadius, tolerance);
                    if (success_13) tempBrep = newBrep_13.DuplicateBrep();
                    else tempBrep = null;
                }
            }
            else
            {
                // Any type value not matched above falls back to the truncated tetrahedron, while
                // Type below still records the requested archiType.
                var corsResult = Truncated_Tetrahedron_GetValues
                    (
                    constrType, constrValue, tolerance,
                    out valueOuterRadius, out valueInnerRadius, out valueEdgeLength
                    );

                if (corsResult)
                {
                    var success_1 = Truncated_Tetrahedron(out Brep newBrep_1, localPlane, valueOuterRadius, tolerance);
                    if (success_1) tempBrep = newBrep_1.DuplicateBrep();
                    else tempBrep = null;
                }
            }

            // Assign Unique ID, valid and type if successfull
            if (tempBrep != null && tempBrep.IsValid && tempBrep.IsSolid) IsValid = true;
            else IsValid = false;
            // Each valid object gets a fresh Guid; invalid objects all share Guid.Empty.
            if (IsValid) ID = Guid.NewGuid();
            else ID = Guid.Empty;
            // Type is stored even for invalid objects and for the fallback branch.
            Type = archiType;

            // Assign Brep
            if (IsValid)
            {
                // Brep refers to tempBrep itself, which is already a duplicate of the builder's
                // output.
                Brep = new Brep();
                Brep = tempBrep;
            }
            else Brep = null;

            // Calculate step for mesh calc and containers
            if (IsValid)
            {
                // The step starts at 20 tolerances. When a closest point pair is found it becomes
                // half a percent of that distance, but never below 20 tolerances; e.g. tolerance
                // 0.001 and distance 10 give 0.05, while distance 2 gives 0.01, raised to 0.02.
                double meshStep = tolerance * 20;
                var testPoints = AA_Points.ClosestPairOfPoints(tempBrep, out double closestDistance);
                if (testPoints) meshStep = closestDistance * 0.005;
                if (meshStep < tolerance * 20) meshStep = tolerance * 20;

                // Assign Mesh
                var successMesh = AA_Meshes.PolyhedronToMesh(tempBrep, true, tolerance, meshStep, out Mesh archiMesh);
                // A failed mesh leaves Mesh null without clearing IsValid, so callers must check
                // Mesh on its own.
                if (successMesh)
                {
                    Mesh = new Mesh();
                    Mesh = archiMesh.DuplicateMesh();
                }
                else Mesh = null;
            }
            else Mesh = null;

            // Assign LocalPlane
            LocalPlane = new Plane(localPlane);

            // Assign Radii
            RadiusOuter = valueOuterRadius;
            // Assigned for valid and invalid objects alike, straight from the lookup outputs.
            RadiusInner = valueInnerRadius;
            EdgeLength = valueEdgeLength;

            // Assign counts
            if (IsValid)
            {
                // Counts are read from the final Brep's faces, edges and vertices.
                FaceCount = tempBrep.Faces.Count;
                EdgeCount = tempBrep.Edges.Count;
                VerticesCount = tempBrep.Vertices.Count;
            }
            else
            {
                // -1 marks counts that have no Brep behind them.
                FaceCount = -1;
                EdgeCount = -1;
                VerticesCount = -1;
            }
        }

        /// <summary>
        /// Truncated Tetrahedron brep
        /// </summary>
        /// <param name="archimedean">archimedean tetrahedron object</param>
        /// <param name="plane">plane to center archimedean </param>
        /// <param name="outerRadius">distance from center to apex</param>
        /// <param name="tolerance">nunerical limit to 0, in doc units</param>
        public static bool Truncated_Tetrahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Initialize out parameter
            archimedean = null;

            // Test data
            bool dataFaulty;
            // If the NaN tests flag either number, or the plane is unset or invalid, the method
            // returns false with archimedean still null.
            AA_Numbers.TestNumberNaN(outerRadius, out dataFaulty);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceFaulty);
            if (plane == Plane.Unset || !plane.IsValid || dataFaulty || toleranceFaulty) return false;

            // Check values
            if (tolerance < 0) tolerance = Math.Abs(tolerance);
            // Tolerance is made positive first, so the radius floor of 10 tolerances is never
            // negative.
            if (outerRadius < 0) outerRadius = Math.Abs(outerRadius);
            if (outerRadius < tolerance * 10) outerRadius = tolerance * 10;

            // Points
            var center = plane.Origin;

            // Get regluler tetrahedron
            double maxEdgeLength = 10;
            // A reference tetrahedron with fixed size value 10 is built on the same plane.
            // Everything below is measured on it and rescaled by a ratio, so the reference size
            // cancels out.
            var successTet = AA_Platonic.Tetrahedron_Wire
                (
                plane, maxEdgeLength, tolerance,
                out Point3dList pointTet, out _, out Point3dList outerSphereTet
                );
            if (!successTet) return false;

            // Test points on surface
            Line edge = new Line(pointTet[0], pointTet[1]);
            // The point one third along edge 0–1 is where the corner cut meets that edge, so its
            // distance from the center is the reference outer radius.
            Point3d surfacePoint = edge.PointAt(0.3333333333333333);

            double surfacePointDistance = center.DistanceTo(surfacePoint);
            // scaleFactor maps the reference to the requested outer radius; e.g. if that point
            // lies 4 from the center and outerRadius is 2, every offset below is halved.
            double scaleFactor = outerRadius / surfacePointDistance;

            Line vector = new Line(center, pointTet[0]);
            // Projecting the one-third point onto the center-to-vertex segment gives how far from
            // the center each corner-cutting plane sits at reference size.
            Point3d surfacePoint2 = vector.ClosestPoint(surfacePoint, true);
            double surfacePointDistance2 = center.DistanceTo(surfacePoint2);

            // Construct Archimedean
            List<Plane> planes = new List<Plane>();

            // Planes from outer sphere Vectors
            foreach (var vector0 in outerSphereTet)
            {
                // Each point of the third wire output gives one plane at its scaled position, its
                // normal pointing away from the center.
                Vector3d vector1 = new Vector3d(vector0 - center);
                vector1 *= scaleFactor;

                Plane newPlane = new Plane(center + vector1, vector1);
                planes.Add(newPlane);
            }

            // Planes from pyramid Vectors
            foreach (var vector0 in pointTet)
            {
                // Each tetrahedron vertex gives a corner-cutting plane: the unit direction to the
                // vertex is stretched to the projected distance times scaleFactor.
                Vector3d vector1 = new Vector3d(vector0 - center);
                vector1.Unitize();
                vector1 = vector1 * surfacePointDistance2 * scaleFactor;

                Plane newPlane = new Plane(center + vector1, vector1);
                planes.Add(newPlane);
            }

            // Trim brep
            var successTrim = AA_Breps.PolyhedronCell_Optimized(center, planes, tolerance, false, out Brep trimedBrep);
            // On trim failure the out Brep is null. On success it is a duplicate of the trimmed
            // cell.
            if (!successTrim)
            {
                archimedean = null;
                return false;
            }
            else
            {
                archimedean = trimedBrep.DuplicateBrep();
                return true;
            }
        }

        /// <summary>
        /// Gets the geometric values of a Truncated_Tetrahedron archimedean, from one known value
        /// </summary>
        private static bool Truncated_Tetrahedron_GetValues(
            ConstructorType constrType, double constrValue, double tolerance,
            out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // Initialize out parameter
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            // Test data
            AA_Numbers.TestNumberNaN(constrValue, out bool dataFaulty);
            AA_Numbers.TestNumberNaN(constrValue, out bool toleranceFaulty);
            // A NaN constrValue makes the method return false with all three outputs NaN.
            if (dataFaulty || toleranceFaulty) return false;

            // Fix values
            if (constrValue < 0) constrValue = Math.Abs(constrValue);
            // The value is made positive and raised to at least 10 tolerances before any ratio is
            // taken.
            if (constrValue < tolerance * 10) constrValue = tolerance * 10;

            // Get regluler tetrahedron
            double maxEdgeLength = 10;
            // The measurements use the same reference tetrahedron as the builder, placed at
            // WorldXY, so the ratios between them hold at any size.
            var center = Plane.WorldXY.Origin;

            var successTet = AA_Platonic.Tetrahedron_Wire
                (
                Plane.WorldXY, maxEdgeLength, tolerance,
                out Point3dList pointTet, out _, out Point3dList sphere
                );
            if (!successTet) return false;

            // Atribute values
            double maxInnerRadius = center.DistanceTo(sphere[0]);
            // The inner reference is the distance to the first point of the third wire output. The
            // outer reference is the distance to the one-third point on edge 0–1, as in the
            // builder.
            Line edge = new Line(pointTet[0], pointTet[1]);
            Point3d surfacePoint = edge.PointAt(0.3333333333333333);

            double maxOuterRadius = center.DistanceTo(surfacePoint);
            // Cutting each edge at both thirds leaves its middle third, so the reference edge
            // length is a third of the tetrahedron edge.
            double maxEdgeLength1 = edge.Length * 0.3333333333333333;

            // Calculate values
            if (constrType == ConstructorType.OuterRaius)
            {
                // The given measure divided by its reference gives scaleFactor, and the two other
                // references are multiplied by it.
                double scaleFactor = constrValue / maxOuterRadius;

                outerRadius = constrValue;
                innerRadius = maxInnerRadius * scaleFactor;
                edgeLength = maxEdgeLength1 * scaleFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                double scaleFactor = constrValue / maxInnerRadius;

                outerRadius = maxOuterRadius * scaleFactor;
                innerRadius = constrValue;
                edgeLength = maxEdgeLength1 * scaleFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                // E.g. if edge.Length is 10, maxEdgeLength1 is 3.333; an edge length of 2 gives
                // scaleFactor 0.6, and both radii become 0.6 times their references.
                double scaleFactor = constrValue / maxEdgeLength1;

                outerRadius = maxOuterRadius * scaleFactor;
                innerRadius = maxInnerRadius * scaleFactor;
                edgeLength = constrValue;
            }
            else
            {
                // Any other constrType is treated as an outer radius.
                double scaleFactor = constrValue / maxOuterRadius;

                outerRadius = constrValue;
                innerRadius = maxInnerRadius * scaleFactor;
                edgeLength = maxEdgeLength1 * scaleFactor;
            }
            return true;
        }

        /// <summary>
        /// Cuboctahedron brep
        /// </summary>
        public static bool Cuboctahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Initialize out parameter
            archimedean = null;

            // Test data
            bool dataFaulty;
            AA_Numbers.TestNumberNaN(outerRadius, out dataFaulty);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceFaulty);
            // The input checks and clamping match Truncated_Tetrahedron.
            if (plane == Plane.Unset || !plane.IsValid || dataFaulty || toleranceFaulty) return false;

            // Check values
            if (tolerance < 0) tolerance = Math.Abs(tolerance);
            if (outerRadius < 0) outerRadius = Math.Abs(outerRadius);
            if (outerRadius < tolerance * 10) outerRadius = tolerance * 10;

            // Points
            var center = plane.Origin;

            // Construct hexagon
            var success = AA_Curves.ConstructRegularPolygon(plane, 6, 0, outerRadius, true, out Polyline hex_1);
            // The hexagon built in the plane, with outerRadius as its size, supplies the six
            // middle-layer points.
            if (!success) return false;

            // Construct pyramid
            var height = outerRadius * 0.816496580927726;
            // The triangle plane is raised height along the plane normal. Its x axis points at the
            // midpoint of hexagon edge 0–1 and its y axis runs along that edge, which fixes how
            // the triangle corners line up with the hexagon.
            var x_vector = new Vector3d((hex_1[0] + hex_1[1]) / 2 - center);
            x_vector.Unitize();
            var y_vector = new Vector3d(hex_1[1] - hex_1[0]);
            y_vector.Unitize();
            var pyrramidPlane = new Plane(center + plane.ZAxis * height, x_vector, y_vector);

            // The triangle on that plane gives the upper points; together with the hexagon they
            // span the upper faces.
            var success2 = AA_Curves.ConstructRegularPolygon(pyrramidPlane, 3, 2, outerRadius, true, out Polyline tri_1);
            if (!success2) return false;

            // Construct trim planes
            List<Plane> planes = new List<Plane>();
            planes.Add(pyrramidPlane);

            // Even i makes a plane through hexagon edge i and triangle corner i/2, origin at their
            // centroid. Odd i makes a plane through edge i and corner (i-1)/2+1, origin at the
            // mean with corner (i-1)/2. E.g. i=3 uses hex 3, 4 and tri 2, 1. i=5 reads hex_1[6]
            // and tri_1[3], so both polylines must repeat their first point.
            for (int i = 0; i < 6; i++)
            {
                if (i % 2 == 0)
                {
                    Point3d surfacePoint = (hex_1[i] + hex_1[i + 1] + tri_1[i / 2]) / 3;

                    Plane newPlane = new Plane(hex_1[i], hex_1[i + 1], tri_1[i / 2]);
                    // Moving the origin to the centroid keeps the plane through the three points
                    // but places its origin on the face.
                    newPlane.Origin = surfacePoint;

                    planes.Add(newPlane);
                }
                else
                {
                    Point3d surfacePoint = (hex_1[i] + hex_1[i + 1] + tri_1[(i - 1) / 2 + 1] + tri_1[(i - 1) / 2]) / 4;

                    Plane newPlane = new Plane(hex_1[i], hex_1[i + 1], tri_1[(i - 1) / 2 + 1]);
                    newPlane.Origin = surfacePoint;

                    planes.Add(newPlane);
                }
            }

            // The first seven planes (top plus six sides) are mirrored through the center with
            // flipped normals, giving 14 planes in all.
            for (int i = 0; i < 7; i++)
            {
                var temp = new Vector3d(planes[i].Origin - center);
                var newPlane = new Plane(center - temp, planes[i].ZAxis * -1);
                planes.Add(newPlane);
            }

            // Trim brep
            var successTrim = AA_Breps.PolyhedronCell_Optimized(center, planes, tolerance, false, out Brep trimedBrep);
            // On trim failure the out Brep is null; on success it is a duplicate of the trimmed
            // cell.
            if (!successTrim)
            {
                archimedean = null;
                return false;
            }
            else
            {
                archimedean = trimedBrep.DuplicateBrep();
                return true;
            }
        }

        /// <summary>
        /// Gets the geometric values of a Cuboctahedron archimedean, from one known value
        /// </summary>
        private static bool Cuboctahedron_GetValues(
            ConstructorType constrType, double constrValue, double tolerance,
            out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // Initialize out parameter
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            // Test data
            AA_Numbers.TestNumberNaN(constrValue, out bool dataFaulty);
            AA_Numbers.TestNumberNaN(constrValue, out bool toleranceFaulty);
            if (dataFaulty || toleranceFaulty) return false;

            // Fix values
            if (constrValue < 0) constrValue = Math.Abs(constrValue);
            if (constrValue < tolerance * 10) constrValue = tolerance * 10;

            double maxEdgeLength = 10;

            // Construct hexagon
            var success = AA_Curves.ConstructRegularPolygon(Plane.WorldXY, 6, 0, maxEdgeLength, true, out Polyline hex_1);
            // The builder's hexagon and triangle are rebuilt at WorldXY with size 10 to serve as
            // the reference.
            if (!success) return false;

            // Construct pyramid
            var height = maxEdgeLength * 0.816496580927726;
            var x_vector = new Vector3d((hex_1[0] + hex_1[1]) / 2 - Plane.WorldXY.Origin);
            x_vector.Unitize();
            var y_vector = new Vector3d(hex_1[1] - hex_1[0]);
            y_vector.Unitize();
            var pyrramidPlane = new Plane(Plane.WorldXY.Origin + Plane.WorldXY.ZAxis * height, x_vector, y_vector);

            var success2 = AA_Curves.ConstructRegularPolygon(pyrramidPlane, 3, 2, maxEdgeLength, true, out Polyline tri_1);
            if (!success2) return false;

            // Atribute values
            double maxInnerRadius = Plane.WorldXY.Origin.DistanceTo(hex_1[0]);
            // The distance to a hexagon corner is the reference for both outer radius and edge
            // length, since the branches below scale it into both. maxEdgeLength1, the distance to
            // the mean of hexagon points 1, 2 and triangle points 1, 0, is the inner-radius
            // reference.
            double maxOuterRadius = maxInnerRadius;
            Point3d surfacePoint = (hex_1[1] + hex_1[2] + tri_1[1] + tri_1[0]) / 4;
            double maxEdgeLength1 = Plane.WorldXY.Origin.DistanceTo(surfacePoint);

            // Calculate values
            if (constrType == ConstructorType.OuterRaius)
            {
                // Given outer radius: the scale comes from the corner distance, so the edge length
                // comes out equal to the outer radius.
                double scaleFactor = constrValue / maxOuterRadius;

                outerRadius = constrValue;
                innerRadius = maxEdgeLength1 * scaleFactor;
                edgeLength = maxInnerRadius * scaleFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                // Given inner radius: the scale comes from the four-point mean distance.
                double scaleFactor = constrValue / maxEdgeLength1;

                outerRadius = maxOuterRadius * scaleFactor;
                innerRadius = constrValue;
                edgeLength = maxInnerRadius * scaleFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                // Given edge length: the scale comes from the corner distance; e.g. corner
                // distance 10 and edge length 4 give scale 0.4, outer radius 4, and inner radius
                // 0.4 times the mean distance.
                double scaleFactor = constrValue / maxInnerRadius;

                outerRadius = maxOuterRadius * scaleFactor;
                innerRadius = maxEdgeLength1 * scaleFactor;
                edgeLength = constrValue;
            }
            else
            {
                // Any other constrType is treated as an outer radius.
                double scaleFactor = constrValue / maxOuterRadius;

                outerRadius = constrValue;
                innerRadius = maxEdgeLength1 * scaleFactor;
                edgeLength = maxInnerRadius * scaleFactor;
            }
            return true;
        }

        /// <summary>
        /// Truncated Cube brep
        /// </summary>
        public static bool Truncated_Cube(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Initialize out parameter
            archimedean = null;

            // Test data
            bool dataFaulty;
            AA_Numbers.TestNumberNaN(outerRadius, out dataFaulty);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceFaulty);
            // The input checks and clamping match the other builders.
            if (plane == Plane.Unset || !plane.IsValid || dataFaulty || toleranceFaulty) return false;

            // Check values
            if (tolerance < 0) tolerance = Math.Abs(tolerance);
            if (outerRadius < 0) outerRadius = Math.Abs(outerRadius);
            if (outerRadius < tolerance * 10) outerRadius = tolerance * 10;

            // Points
            var center = plane.Origin;
            // A reference cube with size value 10 is built on the plane. It supplies corner
            // points, face polylines and a third point list.
            var successHex = AA_Platonic.Hexahedron_Wire
                (
                plane, 10, tolerance,
                out Point3dList pointHex,
                out List<Polyline> polyHex,
                out Point3dList outerSphereHex
                );
            if (!successHex) return false;

            // Test point-surface
            var edge = polyHex[0].Duplicate();
            // The side length is read from the first two points of the first face polyline.
            double sideLength = edge[0].DistanceTo(edge[1]);

            // Bisect square angle construct de right-angle triangle
            double angle1 = Math.PI / 4;
            // cos and sin of 45 degrees are equal, so base1 is half the side.
            double base1 = sideLength * Math.Cos(angle1) / (2 * Math.Sin(angle1));

            double angle2 = Math.PI / 8;
            // height2 equals side times tan(22.5°), about 0.4142 times the side, which is what
            // remains of each cube edge between two corner cuts.
            double height2 = base1 * 2 * Math.Sin(angle2) / Math.Cos(angle2);

            // Calculate ratio from hipoteneuse found in bisected square
            double ratio = (sideLength - height2) * 0.5 / sideLength;

            // Find point
            Line adge = new Line(edge[0], edge[1]);
            // ratio is (side − height2)/2/side, about 0.2929. E.g. side 10 gives base1 5, height2
            // 4.142 and ratio 0.2929, so the point sits 2.929 from edge[0], where a corner cut
            // meets the edge.
            Point3d surfacePoint = adge.PointAt(ratio);

            // Find ratio for outer radius
            double hipoteneuze = center.DistanceTo(surfacePoint);
            // scaleFACTOR maps that reference distance to the requested outer radius.
            double scaleFACTOR = outerRadius / hipoteneuze;

            Line verticalEdge = new Line(center, edge[0]);
            // Passing false projects onto the infinite center-to-corner line, giving the reference
            // distance of each corner-cutting plane.
            Point3d surfacePoint2 = verticalEdge.ClosestPoint(surfacePoint, false);
            double hipoteneuze2 = center.DistanceTo(surfacePoint2);

            // Construct Archimedean
            List<Plane> planes = new List<Plane>();

            // Planes from T vectors
            foreach (var vector0 in pointHex)
            {
                // Each cube corner gives a corner-cutting plane: the unit direction is stretched
                // to the projected distance times scaleFACTOR.
                Vector3d vector1 = new Vector3d(vector0 - center);
                vector1.Unitize();
                vector1 = vector1 * hipoteneuze2 * scaleFACTOR;

                var newPlane = new Plane(center + vector1, vector1);
                planes.Add(newPlane);
            }

            // Planes from OH vectors
            foreach (var vector0 in outerSphereHex)
            {
                // These vectors are not unitized, so each point's own reference distance is scaled
                // directly.
                Vector3d vector1 = new Vector3d(vector0 - center);
                vector1 *= scaleFACTOR;

                Plane newPlane = new Plane(center + vector1, vector1);
                planes.Add(newPlane);
            }

            // Trim brep
            var successTrim = AA_Breps.PolyhedronCell_Optimized(center, planes, tolerance, false, out Brep trimedBrep);
            // On trim failure the out Brep is null; on success it is a duplicate of the trimmed
            // cell.
            if (!successTrim)
            {
                archimedean = null;
                return false;
            }
            else
            {
                archimedean = trimedBrep.DuplicateBrep();
                return true;
            }
        }

        /// <summary>
        /// Gets the geometric values of a Truncated_Cube archimedean, from one known value
        /// </summary>
        private static bool Truncated_Cube_GetValues(
            ConstructorType constrType, double constrValue, double tolerance,
            out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // Initialize out parameter
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            // Test data
            AA_Numbers.TestNumberNaN(constrValue, out bool dataFaulty);
            AA_Numbers.TestNumberNaN(constrValue, out bool toleranceFaulty);
            if (dataFaulty || toleranceFaulty) return false;

            // Fix values
            if (constrValue < 0) constrValue = Math.Abs(constrValue);
            if (constrValue < tolerance * 10) constrValue = tolerance * 10;

            // Get Hexahedron
            double maxEdgeLength = 10;
            // The center sits 10 below WorldXY, so the octagon built in WorldXY lies 10 from it;
            // that distance is the inner-radius reference.
            var center = new Point3d(0, 0, -maxEdgeLength);

            var successHex = AA_Curves.ConstructRegularPolygon(Plane.WorldXY, 8, 1, maxEdgeLength, true, out Polyline edge);
            if (!successHex) return false;
            
            // Atribute values
            double maxOuterRadius = center.DistanceTo(edge[0]);
            // The outer reference is the distance from the center to an octagon corner, and the
            // edge reference is the first octagon side.
            double maxEdgeLength1 = edge[0].DistanceTo(edge[1]);
            double maxInnerRadius = maxEdgeLength;

            // Calculate values
            if (constrType == ConstructorType.OuterRaius)
            {
                double scaleFactor = constrValue / maxOuterRadius;

                outerRadius = constrValue;
                innerRadius = maxInnerRadius * scaleFactor;
                edgeLength = maxEdgeLength1 * scaleFactor;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                double scaleFactor = constrValue / maxInnerRadius;

                outerRadius = maxOuterRadius * scaleFactor;
                innerRadius = constrValue;
                edgeLength = maxEdgeLength1 * scaleFactor;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                // E.g. with an octagon side of 4, edge length 2 gives scale 0.5, inner radius 5
                // and half the corner distance as outer radius.
                double scaleFactor = constrValue / maxEdgeLength1;

                outerRadius = maxOuterRadius * scaleFactor;
                innerRadius = maxInnerRadius * scaleFactor;
                edgeLength = constrValue;
            }
            else
            {
                // Any other constrType is treated as an outer radius.
                double scaleFactor = constrValue / maxOuterRadius;

                outerRadius = constrValue;
                innerRadius = maxInnerRadius * scaleFactor;
                edgeLength = maxEdgeLength1 * scaleFactor;
            }
            return true;
        }

        /// <summary>
        /// Truncated Octahedron brep
        /// </summary>
        public static bool Truncated_Octahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // Initialize out parameter
            archimedean = null;

            // Test data
            bool dataFaulty;
            AA_Numbers.TestNumberNaN(outerRadius, out dataFaulty);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceFaulty);
            // The input checks and clamping match the other builders.
            if (plane == Plane.Unset || !plane.IsValid || dataFaulty || toleranceFaulty) return false;

            // Check values
            if (tolerance < 0) tolerance = Math.Abs(tolerance);
            if (outerRadius < 0) outerRadius = Math.Abs(outerRadius);
            if (outerRadius < tolerance * 10) outerRadius = tolerance * 10;

            // Points
            var center = plane.Origin;
            // This follows the Truncated_Tetrahedron scheme on a reference octahedron with size
            // value 10; the planes from the third output are added before the vertex planes.
            var successOct = AA_Platonic.Octahedron_Wire
                (
                plane, 10, tolerance,
                out Point3dList pointOct,
                out List<Polyline> polyOct,
                out Point3dList outerSphereHex
                );
            if (!successOct) return false;

            // Test point-surface
            Line edge = new Line(pointOct[0], pointOct[1]);
            // The one-third point on edge 0–1 gives the reference outer radius, and scaleFACTOR
            // maps it to the requested one.
            Point3d surfacePoint = edge.PointAt(0.3333333333333333);

            double hipoteneuze = center.DistanceTo(surfacePoint);
            double scaleFACTOR = outerRadius / hipoteneuze;

            Line verticalEdge = new Line(center, pointOct[0]);
            // Passing false projects onto the infinite center-to-vertex line, giving the reference
            // distance of each corner cut.
            Point3d surfacePoint2 = verticalEdge.ClosestPoint(surfacePoint, false);
            double hipoteneuze2 = center.DistanceTo(surfacePoint2);

            // Construct Archimedean
            List<Plane> planes = new List<Plane>();

            // Planes from OH vectors
            foreach (var vector0 in outerSphereHex)
            {
                // Each point of the third output gives a plane at its scaled position, its normal
                // pointing away from the center.
                Vector3d vector1 = new Vector3d(vector0 - center);
                vector1 *= scaleFACTOR;

                Plane newPlane = new Plane(center + vector1, vector1);
                planes.Add(newPlane);
            }

            // Planes from T vectors
            foreach (var vector0 in pointOct)
            {
                // Each octahedron vertex gives a corner-cutting plane at the projected distance
                // times scaleFACTOR.
                Vector3d vector1 = new Vector3d(vector0 - center);
                vector1.Unitize();
                vector1 = vector1 * hipoteneuze2 * scaleFACTOR;

                Plane newPlane = new Plane(center + vector1, vector1);
                planes.Add(newPlane);
            }

            // Trim brep
            var successTrim = AA_Breps.PolyhedronCell_Optimized(center, planes, tolerance, false, out Brep trimedBrep);
            // On trim failure the out Brep is null; on success it is a duplicate of the trimmed
            // cell.
            if (!successTrim)
            {
                archimedean = null;
                return false;
            }
            else
            {
                archimedean = trimedBrep.DuplicateBrep();
                return true;
            }
        }
    }
}
