/*
 * Wraps a Face with its index, a validity flag and two outlines: the face boundary as a polyline,
 * and a regular polygon with the same corner count. RescalePolylines builds both from the face's
 * Brep edges. It also reads Centroid and EdgeRadius, which the constructors leave at Point3d.Unset
 * and -1, so callers assign them before calling it.
 */
using Rhino.Collections;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    /// <summary>
    /// Class containing AGS' Face's information required for 3d representation.
    /// </summary>
    internal class Face3D
    {
        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Face Face { get; set; }
        public Polyline PolyOriginal { get; set; }
        public Polyline PolyRelaxed { get; set; }
        public double EdgeRadius { get; set; }
        public Point3d Centroid { get; set; }
        /// <summary>
        /// An invalid face gives the same sentinel values as the parameterless constructor.
        /// </summary>
        public Face3D(Face face)
        {
            if (face.IsValid)
            {
                Index = face.Index;
                IsValid = true;
                Face = face;
                PolyOriginal = null;
                PolyRelaxed = null;
                EdgeRadius = -1;
                Centroid = Point3d.Unset;
            }
            else
            {
                Index = -1;
                IsValid = false;
                Face = null;
                PolyOriginal = null;
                PolyRelaxed = null;
                EdgeRadius = -1;
                Centroid = Point3d.Unset;
            }
        }
        public Face3D()
        {
            Index = -1;
            IsValid = false;
            Face = null;
            PolyOriginal = null;
            PolyRelaxed = null;
            EdgeRadius = -1;
            Centroid = Point3d.Unset;
        }
        /// <summary>
        /// Scans every item, so the last one with a matching index is returned; null means no
        /// match.
        /// </summary>
        public static Face3D FindIndex(List<Face3D> faces3D, int index)
        {
            Face3D found = new Face3D();
            bool b = false;
            foreach (Face3D face in faces3D)
            {
                if (face.Index == index)
                {
                    b = true;
                    found = face;
                }
            }
            if (!b)
                found = null;
            return found;
        }
        public void RescalePolylines(double tolerance)
        {
            PolyOriginal = new Polyline();
            Polyline polyOriginal = new Polyline();

            List<Curve> curves = new List<Curve>();
            foreach (BrepEdge edge in Face.Brep.Edges)
            {
                curves.Add(edge.DuplicateCurve());
            }
            // Edges are joined with five times the tolerance to bridge small gaps between them.
            Curve[] joinedCurvesArray = Curve.JoinCurves(curves, tolerance * 5);
            // The polyline path runs only when the join yields one valid closed curve; anything
            // else falls back to the Brep vertices.
            if (joinedCurvesArray != null && joinedCurvesArray.Length == 1 && joinedCurvesArray[0].IsValid && joinedCurvesArray[0].IsClosed)
            {
                bool converted = joinedCurvesArray[0].TryGetPolyline(out Polyline polyline);
                if (converted && polyline != null && polyline.IsValid && polyline.Count > 2)
                {
                    polyOriginal.AddRange(polyline);
                }
                else
                {
                    // For curved or mixed boundaries, segment endpoints are collected in order. A
                    // point is skipped if it lies within ten times tolerance of one already kept,
                    // so with tolerance 0.001 points closer than 0.01 merge.
                    Curve[] segments = joinedCurvesArray[0].DuplicateSegments();
                    Point3dList finalPts = new Point3dList();
                    finalPts.Add(segments[0].PointAtStart);
                    foreach (Curve segment in segments)
                    {
                        Point3d start = segment.PointAtStart;
                        Point3d end = segment.PointAtEnd;
                        if (start.DistanceTo(finalPts[finalPts.ClosestIndex(start)]) > tolerance * 10)
                            finalPts.Add(start);
                        if (end.DistanceTo(finalPts[finalPts.ClosestIndex(end)]) > tolerance * 10)
                            finalPts.Add(end);
                    }
                    polyOriginal.AddRange(finalPts);
                }
            }
            else
            {
                // Vertices come in the Brep's vertex order, not traced along the boundary.
                foreach (BrepVertex vertex in Face.Brep.Vertices)
                    polyOriginal.Add(vertex.Location);
            }
            // Dropping the repeated closing point makes Count equal the corner count: a closed
            // square of 5 points becomes 4.
            if (polyOriginal.IsClosed)
                polyOriginal.RemoveAt(polyOriginal.Count - 1);
            PolyOriginal = polyOriginal;


            PolyRelaxed = new Polyline();
            // The X axis points from the average point toward the first corner, and the second
            // corner sets the plane's side; this needs at least two points.
            Plane localPlane = new Plane(AA_Points.AveragePoint(polyOriginal), polyOriginal[0], polyOriginal[1]);
            localPlane = new Plane(Centroid, localPlane.XAxis, localPlane.YAxis);
            Circle circle = new Circle(localPlane, EdgeRadius);
            // The relaxed outline is a regular polygon on a circle of EdgeRadius around Centroid,
            // with one corner per original corner.
            Polyline polyline2 = Polyline.CreateInscribedPolygon(circle, polyOriginal.Count);
            PolyRelaxed = polyline2;
        }
    }
}
