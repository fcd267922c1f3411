using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Geometry;
using Grasshopper.Kernel.Geometry.SpatialTrees;
using Grasshopper.Kernel.Structs;
using Rhino.Collections;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    /// <summary>
    /// Creates Archimedean solids using a given length
    /// </summary>
    public partial class AA_Archimedean
    {
        #region Truncated octahedron

        /// <summary>
        /// Gets three different values from the underlying mesh for later placement.
        /// </summary>
        /// <param name="type">The constructor type, using the <see cref="ConstructorType"/></param>
        /// <param name="constrValue">The value according to the constructor type</param>
        /// <param name="tolerance">The tolerance to evaluate</param>
        /// <param name="outerRadius">The outer circumsribing radius</param>
        /// <param name="innerRadius">The inner inscribing radius</param>
        /// <param name="edgeLength">The edge length parameter</param>
        /// <returns>True if there are no errors (ConstructorType accepted and the input value is not double.NaN), otherwise false</returns>
        private static bool Truncated_Octahedron_GetValues(ConstructorType type, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // set defaults
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            // check values to not cause infinity built
            AA_Numbers.TestNumberNaN(constrValue, out bool numberIsNaN);
            AA_Numbers.TestNumberNaN(constrValue, out bool constrValueIsNaN);
            if (numberIsNaN || constrValueIsNaN) return false;

            // check tolerance and constructor value to not cause divisions by zero
            if (constrValue < 0.0) constrValue = Math.Abs(constrValue);
            // Values below ten times the tolerance are raised to that floor, so a zero or tiny
            // input still gives a non-zero scale factor in the divisions below.
            if (constrValue < tolerance * 10.0) constrValue = tolerance * 10.0;

            /// build a default truncated octahedron outer radius = 10.0
            /// get the points of the polyhedron

            Point3d cp0 = new Point3d(0, 0, 0); //center
            // Reference solid with outer radius 10: three axis points at distance 10 from the
            // origin.
            Point3d v0 = new Point3d(0, 0, 10); //face centers
            Point3d v1 = new Point3d(10, 0, 0);
            Point3d v2 = new Point3d(0, 10, 0);
            // The centroid of the three axis points is (10/3, 10/3, 10/3), at 10/√3 ≈ 5.774 from
            // the origin; this is used as the inner distance.
            Point3d v3 = (v0 + v1 + v2) / 3.0; // vertex center
       
            Line line = new Line(v0, v1); // 1/3 points
            // One third along v0→v1 gives (10/3, 0, 20/3), at √500/3 ≈ 7.454 from the origin; this
            // is used as the outer distance.
            Point3d c1 = line.PointAt(1.0 / 3.0);

            #region distances

            double centerDist = cp0.DistanceTo(c1);

            // Edge is a third of the 10√2 ≈ 14.142 segment, so ≈ 4.714.
            double edgeLength0 = line.Length / 3.0;
            
            double innerDist = cp0.DistanceTo(v3);

            #endregion

            #region constructors

            // construct from outer radius
            if(type == ConstructorType.OuterRaius)
            {
                // All three outputs share one scale factor, so their ratios stay those of the
                // reference solid. Example: an outer radius of 7.454 gives a factor of 1, an inner
                // radius of ≈ 5.774 and an edge of ≈ 4.714.
                double factor = constrValue / centerDist;

                outerRadius = constrValue;             
                innerRadius = innerDist * factor;
                edgeLength = edgeLength0 * factor;
            }
            else if (type == ConstructorType.InnerRadius)
            {
                double factor = constrValue / innerDist;

                outerRadius = centerDist * factor;
                innerRadius = constrValue;
                edgeLength = edgeLength0 * factor;
            }
            else if (type == ConstructorType.EdgeLength)
            {
                double factor = constrValue / edgeLength0;

                outerRadius = centerDist * factor;
                innerRadius = innerDist * factor;
                edgeLength = constrValue;
            }
            else
            {
                // set as default, use outer radius as constructor
                double factor = constrValue / centerDist;

                outerRadius = constrValue;
                innerRadius = innerDist * factor;
                edgeLength = edgeLength0 * factor;
            }

            #endregion
            return true;
        }
        #endregion

        #region Archimedean solids
        /// <summary>
        /// Construct an Rhombicuboctahedron at a given tolerance with a specific circumscribed radius
        /// </summary>
        /// <param name="archimedean">The output Brep</param>
        /// <param name="plane">The reference plane to build it on</param>
        /// <param name="outerRadius">The circumsribing radius that goes to the polyhedron centroid</param>
        /// <param name="tolerance">The tolerance to use as basis</param>
        /// <returns>True if no errors occur, False if the curves do not fit the pipeline</returns>
        public static bool Rhombicuboctahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // set defaults
            archimedean = null;

            // check values to not cause infinity built
            AA_Numbers.TestNumberNaN(outerRadius, out bool outerRadiusIsNaN);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceIsNaN);
            if (plane == Plane.Unset || !plane.IsValid || outerRadiusIsNaN || toleranceIsNaN) return false;

            // check tolerance and constructor value to not cause divisions by zero
            if (tolerance < 0.0) tolerance = Math.Abs(tolerance);
            if (outerRadius < 0.0) outerRadius = Math.Abs(outerRadius);
            // Same floor as in the value helpers: the radius is never below ten times the
            // tolerance.
            if (outerRadius < tolerance * 10.0) outerRadius = tolerance * 10.0;

            /// build a default rhombicuboctahedron as a constructor
            /// build a default hexahedron outer radius = 10.0
            /// get the points of the polyhedron

            bool success = AA_Platonic.Hexahedron_Wire(Plane.WorldXY, 10.0, tolerance, out Point3dList vertices, out List<Polyline> faces, out Point3dList faceCenters);
            if (!success) return false;

            Point3dList edgeCenters = new Point3dList();
            foreach(var face in faces)
            {
                // Stops one short of Count, so the pair i, i+1 never runs past the end. If the
                // polyline repeats its start point, each edge is visited once.
                for(int i = 0; i < face.Count - 1; i++)
                {
                    edgeCenters.Add(new Point3d((face[i] + face[i+1]) * 0.5));
                }
            }
            
            // remove duplicates, account for 2 * tolerance, so far THIS IS IMPORTANT, otherwise nasty degeneracies will occur
            Point3dList pts = new Point3dList();
            // Each cube edge belongs to two faces, so every edge midpoint is collected twice.
            // Near-equal points must collapse to one, or two almost identical cutting planes would
            // be produced.
            bool success2 = AA_Points.RemoveDuplicatePtsUsingRTree(edgeCenters, tolerance * 5.0, out pts, out List<int> cullIndicesLong, out List<int> cullIndicesShort);
            if (!success2) return false;


            // build from circumscabring radius
            // distances from circumsphere across polyhedron

            #region constructors
            // from faces
            Point3d centroid = Plane.WorldXY.Origin;
            // A polygon circumscribed about a radius-10 circle has an inradius of 10. For 8 sides
            // the side is 20·tan(22.5°) ≈ 8.284 and the corner distance is ≈ 10.824.
            Polyline cFace = Polyline.CreateCircumscribedPolygon(new Circle(Plane.WorldXY, 10.0), 8);
            // Lifting a corner by half a side gives a 3D vertex at √(10.824² + 4.142²) ≈ 11.59
            // from the centroid. This is the reference outer radius.
            Point3d f0 = cFace[0] + Plane.WorldXY.ZAxis * cFace[0].DistanceTo(cFace[1]) * 0.5;
            Point3d f0p1 = (cFace[0] + cFace[1]) * 0.5;
            double fist1 = centroid.DistanceTo(f0);
            double le1 = cFace[0].DistanceTo(cFace[1]);
            // Distance to the octagon edge midpoint, 10, which is the inradius. It is used as the
            // plane offset for face and edge directions.
            double fist1p1 = centroid.DistanceTo(f0p1);

            // constructor value over set to gain current value in the middle -> faces are defined as the default

            double factor = outerRadius / fist1;

            // from suare face
            Polyline cFace2 = Polyline.CreateCircumscribedPolygon(new Circle(Plane.WorldXY, 10.0), 4);
            Point3d f1 = cFace2[0] + Plane.WorldXY.ZAxis * cFace2[0].DistanceTo(cFace2[1]) * 0.5;
            Line axis = new Line(centroid, f1);
            // Projects the reference vertex onto the corner diagonal of the square. This gives the
            // offset for the planes that cut along the cube-corner directions.
            Point3d pClosest = axis.ClosestPoint(f0, true);
            double fist2 = centroid.DistanceTo(pClosest);

            // point from face center
            List<Plane> fromFaceCenterPtsList = new List<Plane>();

            foreach(Point3d face in pts)
            {
                Vector3d vFace = new Vector3d(face - centroid);
                vFace.Unitize();
                vFace = vFace * fist1p1 * factor;
                // Each plane sits at the scaled offset along its direction, and its normal points
                // away from the centroid.
                fromFaceCenterPtsList.Add(new Plane( centroid + vFace, vFace)); 
            }

            // point from corners
            foreach (Point3d corner in faceCenters)
            {
                Vector3d vFace = new Vector3d(corner - centroid);
                vFace.Unitize();
                vFace = vFace * fist1p1 * factor;
                fromFaceCenterPtsList.Add(new Plane(centroid + vFace, vFace));
            }

            // point from square
            foreach (Point3d n in vertices)
            {
                Vector3d vFace = new Vector3d(n - centroid);
                vFace.Unitize();
                vFace = vFace * fist2 * factor;
                fromFaceCenterPtsList.Add(new Plane(centroid + vFace, vFace));
            }

            // The cell is built from the centroid and the collected planes. If it fails,
            // archimedean stays null and the method returns false.
            bool success4 = AA_Breps.PolyhedronCell_Optimized(centroid, fromFaceCenterPtsList, tolerance, false, out Brep fCell);
            if (!success4) 
            { archimedean = null; return false; }
            #endregion

            // Orientation happens after the cell is built, so the target plane never affects the
            // reference distances.
            Transform orient = Transform.PlaneToPlane(Plane.WorldXY, plane);
            bool success5 = fCell.Transform(orient);
            if (!success5) { archimedean = null; return false; }
            // A duplicate is returned rather than fCell itself.
            archimedean = fCell.DuplicateBrep();
            return true;
        }


        /// <summary>
        /// Gets three different values from the Archimedean mesh for later placement.
        /// </summary>
        /// <param name="type">The constructor type, using the <see cref="ConstructorType"/></param>
        /// <param name="constrValue">The value according to the constructor type</param>
        /// <param name="tolerance">The tolerance to evaluate</param>
        /// <param name="outerRadius">The outer circumsribing radius</param>
        /// <param name="innerRadius">The inner inscribing radius</param>
        /// <param name="edgeLength">The edge length parameter</param>
        /// <returns>True if there are no errors (ConstructorType accepted and the input value is not double.NaN), otherwise false</returns>
        private static bool Rhombicuboctahedron_GetValues(ConstructorType type, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // set defaults
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            // check values to not cause infinity built
            AA_Numbers.TestNumberNaN(constrValue, out bool numberIsNaN);
            AA_Numbers.TestNumberNaN(constrValue, out bool constrValueIsNaN);
            if (numberIsNaN || constrValueIsNaN) return false;

            // check tolerance and constructor value to not cause divisions by zero
            if (constrValue < 0.0) constrValue = Math.Abs(constrValue);
            // The same floor of ten times the tolerance keeps every factor denominator input
            // non-zero.
            if (constrValue < tolerance * 10.0) constrValue = tolerance * 10.0;

            /// build a default octagon with radius = 10.0
            /// get the distance from the center to the edge (inner radius)
            /// get the distance from the center to the corner (outer radius)

            Point3d center = new Point3d(0, 0, 0);
            // The reference octagon has a size parameter of 10 on WorldXY. Construction failure
            // ends the call with the NaN defaults still set.
            bool success = AA_Curves.ConstructRegularPolygon(Plane.WorldXY, 8, 0, 10.0, true, out Polyline rimCurve);
            if (!success) return false;

            // distances from circumsphere across polyhedron
            Point3d f0 = rimCurve[0] + Plane.WorldXY.ZAxis * rimCurve[0].DistanceTo(rimCurve[1]) * 0.5;
            Point3d f0p1 = (rimCurve[0] + rimCurve[1]) * 0.5;
            double fist1 = center.DistanceTo(f0);
            double le1 = rimCurve[0].DistanceTo(rimCurve[1]);
            double fist1p1 = center.DistanceTo(f0p1);

            #region constructors

            // construct from outer radius
            if (type == ConstructorType.OuterRaius)
            {
                // The other two outputs are scaled by the requested value divided by its own
                // reference distance.
                double factor = constrValue / fist1;

                outerRadius = constrValue;
                innerRadius = fist1p1 * factor;
                edgeLength = le1 * factor;
            }
            else if (type == ConstructorType.InnerRadius)
            {
                double factor = constrValue / fist1p1;

                outerRadius = fist1 * factor;
                innerRadius = constrValue;
                edgeLength = le1 * factor;
            }
            else if (type == ConstructorType.EdgeLength)
            {
                double factor = constrValue / le1;

                outerRadius = fist1 * factor;
                innerRadius = fist1p1 * factor;
                edgeLength = constrValue;
            }
            else
            {
                // set as default, use outer radius as constructor
                double factor = constrValue / fist1;

                outerRadius = constrValue;
                innerRadius = fist1p1 * factor;
                edgeLength = le1 * factor;
            }

            #endregion
            return true;
        }
        #endregion

        #region truncated cuboctahedron

        /// <summary>
        /// Construct a truncated Cuboctahedron at a given tolerance with a specific circumscribed radius
        /// </summary>
        /// <param name="archimedean">The output Brep</param>
        /// <param name="plane">The reference plane to build it on</param>
        /// <param name="outerRadius">The circumsribing radius that goes to the polyhedron centroid</param>
        /// <param name="tolerance">The tolerance to use as basis</param>
        /// <returns>True if no errors occur, False if the curves do not fit the pipeline</returns>
        public static bool Truncated_Cuboctahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
        {
            // set defaults
            archimedean = null;

            // check values to not cause infinity built
            AA_Numbers.TestNumberNaN(outerRadius, out bool outerRadiusIsNaN);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceIsNaN);
            if (plane == Plane.Unset || !plane.IsValid || outerRadiusIsNaN || toleranceIsNaN) return false;

            // check tolerance and constructor value to not cause divisions by zero
            if (tolerance < 0.0) tolerance = Math.Abs(tolerance);
            if (outerRadius < 0.0) outerRadius = Math.Abs(outerRadius);
            // Same floor as above: the radius is never below ten times the tolerance.
            if (outerRadius < tolerance * 10.0) outerRadius = tolerance * 10.0;

            /// build a default truncated cuboctahedron as a constructor
            /// build a default hexahedron outer radius = 10.0
            /// get the points of the polyhedron

            bool success = AA_Platonic.Hexahedron_Wire(Plane.WorldXY, 10.0, tolerance, out Point3dList vertices, out List<Polyline> faces, out Point3dList faceCenters);
            if (!success) return false;

            Point3dList edgeCenters = new Point3dList();
            foreach (var face in faces)
            {
                for (int i = 0; i < face.Count - 1; i++)
                {
                    edgeCenters.Add(new Point3d((face[i] + face[i + 1]) * 0.5));
                }
            }

            // remove duplicates, account for 2 * tolerance, so far THIS IS IMPORTANT, otherwise nasty degeneracies will occur
            Point3dList pts = new Point3dList();
            bool success2 = AA_Points.RemoveDuplicatePtsUsingRTree(edgeCenters, tolerance * 5.0, out pts, out List<int> cullIndicesLong, out List<int> cullIndicesShort);
            if (!success2) return false;

            // build from circumscabring radius
            // distances from circumsphere across polyhedron

            #region constructors
            // from faces
            Point3d centroid = Plane.WorldXY.Origin;
            double distVertex = 19.19971744848148;
            double distFace = 15.857864376269054;
            double distEdge = 17.320508075688775;
            double distInnerEdge = 18.284271274619055;
            double distFaceCenter = distFace;

            // Scales the fixed reference distances so that the vertex distance equals the
            // requested outer radius. The distances for faces, edges and corners are all
            // multiplied by this same factor.
            double factor = outerRadius / distVertex;

            List<Plane> fromFaceCenterPtsList = new List<Plane>();

            // point from face centers
            foreach (Point3d face in faceCenters)
            {
                Vector3d vFace = new Vector3d(face - centroid);
                vFace.Unitize();
                // Planes from the cube face directions sit at the face distance.
                vFace = vFace * distFaceCenter * factor;
                fromFaceCenterPtsList.Add(new Plane(centroid + vFace, vFace));
            }

            // point from edges
            foreach (Point3d edge in pts)
            {
                Vector3d vFace = new Vector3d(edge - centroid);
                vFace.Unitize();
                // Planes from the cube edge directions sit at the inner-edge distance.
                vFace = vFace * distInnerEdge * factor;
                fromFaceCenterPtsList.Add(new Plane(centroid + vFace, vFace));
            }

            // point from corners
            foreach (Point3d vertex in vertices)
            {
                Vector3d vFace = new Vector3d(vertex - centroid);
                vFace.Unitize();
                // Planes from the cube corner directions sit at the edge distance.
                vFace = vFace * distEdge * factor;
                fromFaceCenterPtsList.Add(new Plane(centroid + vFace, vFace));
            }

            bool success4 = AA_Breps.PolyhedronCell_Optimized(centroid, fromFaceCenterPtsList, tolerance, false, out Brep fCell);
            if (!success4)
            { archimedean = null; return false; }
            #endregion

            // The cell is built around the world origin and then mapped onto the target plane.
            Transform orient = Transform.PlaneToPlane(Plane.WorldXY, plane);
            bool success5 = fCell.Transform(orient);
            if (!success5) { archimedean = null; return false; }
            archimedean = fCell.DuplicateBrep();
            return true;
        }
        /// <summary>
        /// Gets three different values from the underlying mesh for later placement.
        /// </summary>
        /// <param name="type">The constructor type, using the <see cref="ConstructorType"/></param>
        /// <param name="constrValue">The value according to the constructor type</param>
        /// <param name="tolerance">The tolerance to evaluate</param>
        /// <param name="outerRadius">The outer circumsribing radius</param>
        /// <param name="innerRadius">The inner inscribing radius</param>
        /// <param name="edgeLength">The edge length parameter</param>
        /// <returns>True if there are no errors (ConstructorType accepted and the input value is not double.NaN), otherwise false</returns>
        private static bool Truncated_Cuboctahedron_GetValues(ConstructorType type, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // set defaults
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            // check values to not cause infinity built
            AA_Numbers.TestNumberNaN(constrValue, out bool numberIsNaN);
            AA_Numbers.TestNumberNaN(constrValue, out bool constrValueIsNaN);
            if (numberIsNaN || constrValueIsNaN) return false;

            // check tolerance and constructor value to not cause divisions by zero
            if (constrValue < 0.0) constrValue = Math.Abs(constrValue);
            if (constrValue < tolerance * 10.0) constrValue = tolerance * 10.0;

            /// default truncated cuboctahedron distances

            double distVertex = 19.19971744848148;
            double distFace = 15.857864376269054;
            double distEdge = 8.284271247461882;

            #region constructors

            // construct from outer radius
            if (type == ConstructorType.OuterRaius)
            {
                // These ratios use the same vertex and face distances as Truncated_Cuboctahedron.
                // The edge uses a separate reference value.
                double factor = constrValue / distVertex;

                outerRadius = constrValue;
                innerRadius = distFace * factor;
                edgeLength = distEdge * factor;
            }
            else if (type == ConstructorType.InnerRadius)
            {
                double factor = constrValue / distFace;

                outerRadius = distVertex * factor;
                innerRadius = constrValue;
                edgeLength = distEdge * factor;
            }
            else if (type == ConstructorType.EdgeLength)
            {
                double factor = constrValue / distEdge;

                outerRadius = distVertex * factor;
                innerRadius = distFace * factor;
                edgeLength = constrValue;
            }
            else
            {
                // set as default, use outer radius as constructor
                double factor = constrValue / distVertex;

                outerRadius = constrValue;
                innerRadius = distFace * factor;
                edgeLength = distEdge * factor;
            }

            #endregion
            return true;
        }

        #endregion
    }
}
