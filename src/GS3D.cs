/*
 * Builds two linked diagrams for 3D graphic statics and then edits the form diagram's geometry in
 * place. The force diagram is made from solid breps, and the form diagram is derived from that
 * force diagram. The breps are either passed in directly or produced by DividePolyhedron, which
 * cuts one solid at given points and line endpoints. Construction runs in stages, and a failure in
 * any stage clears both diagrams, sets IsValid to false and sets both domains to NaN. Every
 * editing method checks validity first and then rewrites each affected edge's Line together with
 * its nodes' LocationUpdated, so the two stay consistent.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino;
using Rhino.Collections;

namespace GraphicStatics3D
{
    public class GS3D
    {
        /// <summary>
        /// Every operation reads IsValid before touching FormDiagram or ForceDiagram, which is what
        /// keeps the nulled diagrams of a failed instance from being dereferenced.
        /// </summary>
        public bool IsValid;
        public ForceD ForceDiagram { get; set; }
        public FormD FormDiagram { get; set; }
        /// <summary>
        /// Both domains start at (0,0) in the working constructors and become NaN intervals
        /// whenever construction fails, so a NaN domain marks an unusable instance.
        /// </summary>
        public Interval AngleDomain { get; set; }
        public Interval ForcesDomain { get; set; }
        /// <summary>
        /// Produces an empty, invalid instance that every operation rejects.
        /// </summary>
        public GS3D()
        {
            IsValid = false;
            ForceDiagram = null;
            FormDiagram = null;
            AngleDomain = new Interval(double.NaN, double.NaN);
            ForcesDomain = new Interval(double.NaN, double.NaN);
        }

        /// <summary>
        /// Each stage reports through its own error string, so errorForm stays empty when the force
        /// stage already fails.
        /// </summary>
        public GS3D(List<Brep> breps, double tolerance, double testMinEdgeLength, bool parallel, out string errorForce, out string errorForm)
        {
            errorForce = "";
            errorForm = "";
            ForceDiagram = null;
            FormDiagram = null;
            AngleDomain = new Interval(0, 0);
            ForcesDomain = new Interval(0, 0);
            IsValid = true;

            // FormD is built from the finished ForceD, so this stage must succeed first; on
            // failure the constructor returns before any form diagram is attempted.
            this.ForceDiagram = new ForceD(breps, tolerance, parallel, out errorForce);
            if (ForceDiagram.IsValid == false)
            {
                IsValid = false;
                ForceDiagram = null;
                FormDiagram = null;
                AngleDomain = new Interval(double.NaN, double.NaN);
                ForcesDomain = new Interval(double.NaN, double.NaN);
                return;
            }

            this.FormDiagram = new FormD(ForceDiagram, tolerance, testMinEdgeLength, parallel, out errorForm);
            if (FormDiagram.IsValid == false)
            {
                IsValid = false;
                ForceDiagram = null;
                FormDiagram = null;
                AngleDomain = new Interval(double.NaN, double.NaN);
                ForcesDomain = new Interval(double.NaN, double.NaN);
                return;
            }
        }

        /// <summary>
        /// Runs the same pipeline as the brep constructor, but first cuts the polyhedron into the
        /// breps. The single errorMessage is overwritten by each later stage, so it holds the text
        /// of whichever stage wrote it last. A failed division returns before any diagram is built.
        /// </summary>
        public GS3D(List<Line> lines, Point3dList points, Brep polyhedron, double tolerance, double testMinEdgeLength, bool parallel, out string errorMessage)
        {
            ForceDiagram = null;
            FormDiagram = null;
            AngleDomain = new Interval(0, 0);
            ForcesDomain = new Interval(0, 0);
            IsValid = true;

            // divide polyhedron
            bool success = DividePolyhedron(polyhedron, lines, points, tolerance, out List<Brep> segments);
            if (!success)
            {
                IsValid = false;
                ForceDiagram = null;
                FormDiagram = null;
                AngleDomain = new Interval(double.NaN, double.NaN);
                ForcesDomain = new Interval(double.NaN, double.NaN);
                errorMessage = "Division of the solid failed.";
                return;
            }
            // create force diagram
            this.ForceDiagram = new ForceD(segments, tolerance, parallel, out errorMessage);
            if (ForceDiagram.IsValid == false)
            {
                IsValid = false;
                ForceDiagram = null;
                FormDiagram = null;
                AngleDomain = new Interval(double.NaN, double.NaN);
                ForcesDomain = new Interval(double.NaN, double.NaN);
            }

            //create form diagram
            this.FormDiagram = new FormD(ForceDiagram, tolerance, testMinEdgeLength, parallel, out errorMessage);
            if (FormDiagram.IsValid == false)
            {
                IsValid = false;
                ForceDiagram = null;
                FormDiagram = null;
                AngleDomain = new Interval(double.NaN, double.NaN);
                ForcesDomain = new Interval(double.NaN, double.NaN);
            }
        }

        /// <summary>
        /// Collects the loose points and both endpoints of every line into one list. Points closer
        /// than tolerance are merged, only the merged points inside the solid are kept, and the
        /// solid is cut with them. Returns false in these cases: the brep is null, invalid or not
        /// closed; either input list is null; there are no points and no lines; tolerance is NaN;
        /// the cut yields no segments; or any segment is null, invalid or not solid.
        /// </summary>
        public static bool DividePolyhedron(Brep poly, List<Line> lines, Point3dList points, double tolerance, out List<Brep> segments)
        {
            segments = new List<Brep>();

            if (poly == null || poly.IsValid == false || poly.IsSolid == false || lines == null ||
                points == null || (lines.Count + points.Count) < 1 || double.IsNaN(tolerance))
                return false;

            // cull points
            Point3dList ptsInside = new Point3dList();
            foreach (Point3d p in points)
                ptsInside.Add(p);
            foreach (Line l in lines)
            {
                ptsInside.Add(l.From);
                ptsInside.Add(l.To);
            }
            // Duplicates are merged here, so two lines that meet at a shared endpoint contribute
            // three points, not four.
            AA_Points.RemoveDuplicatePts(ptsInside, tolerance, out Point3dList ptsCluster, out List<int> list_IndexCullMap, out List<int> list_IndexWeightPts);
            // Points outside the solid are dropped before subdivision, so they never cut it.
            AA_Breps.PointInsideBrep(poly, ptsCluster, out Point3dList ptsInsidePoly, tolerance);

            // divide polyhedron
            segments = Subdivision.SubdividePolyhedronWithPoints(poly, ptsInsidePoly, tolerance, false);
            if (segments.Count < 1)
                return false;

            // A single bad segment rejects the whole division, although segments still holds the
            // list produced by the cut.
            foreach (Brep br in segments)
                if (br == null || br.IsValid == false || br.IsSolid == false)
                    return false;

            return true;
        }

        // GS3D Operations
        public bool Test()
        {
            // The order of this check matters: IsValid is tested before the diagrams, because
            // failed construction sets them to null. A usable instance also needs at least one
            // form edge and at least one form node.
            if (!IsValid || FormDiagram.IsValid == false || ForceDiagram.IsValid == false)
                return false;
            if (FormDiagram.Edges == null || FormDiagram.Edges.Count < 1 || FormDiagram.Nodes == null || FormDiagram.Nodes.Count < 1)
                return false;

            return true;
        }

        /// <summary>
        /// Returns null rather than an empty list when the instance is unusable. Otherwise it
        /// returns each edge's current Line, so earlier extend, move, rotate and scale edits are
        /// reflected.
        /// </summary>
        public List<Line> ExtractPreviewLines()
        {
            List<Line> lines = new List<Line>();
            if (!IsValid || FormDiagram.IsValid == false || ForceDiagram.IsValid == false || FormDiagram.Edges == null || FormDiagram.Edges.Count < 1)
                return null;
            foreach (Edge e in FormDiagram.Edges)
                lines.Add(e.Line);
            return lines;
        }

        /// <summary>
        /// Fits a box aligned to the given plane around the endpoints of the form edges. It uses
        /// every edge, or only inner edges when useExternalEdges is false, and returns Box.Unset on
        /// any failure.
        /// </summary>
        public Box BoundingBox(Plane plane, bool useExternalEdges)
        {
            bool test = Test();
            if (!test)
                return Box.Unset;
            if (plane == Plane.Unset || !plane.IsValid)
                return Box.Unset;

            Point3dList pts = new Point3dList();
            if (useExternalEdges)
            {
                foreach (Edge ed in FormDiagram.Edges)
                {
                    pts.Add(ed.Line.From);
                    pts.Add(ed.Line.To);
                }
            }
            else
            {
                foreach (Edge ed in FormDiagram.Edges)
                {
                    // Leaving out outer edges keeps their extended far ends from stretching the
                    // box.
                    if (ed.Type == Enumerations.EdgeType.Inner)
                    {
                        pts.Add(ed.Line.From);
                        pts.Add(ed.Line.To);
                    }
                }
            }

            Box bbox = new Box(plane, pts);
            // Area is the box's surface area, so a box that is flat in one direction still passes,
            // while one collapsed to a line or a point is rejected.
            if (bbox.IsValid && bbox.Area > 0)
                return bbox;

            return Box.Unset;
        }

        //extend external edges
        public bool ExtendExEdges_Length(double length, out List<int> updatedNodes, out List<int> updatedEdges)
        {
            // Sets each outer edge that joins an inner node to an outer node to a fixed length.
            // The inner node and the edge direction are kept, and only the outer node moves. Edges
            // whose two nodes share a type are skipped. The indices of moved nodes and rewritten
            // edges are returned.
            updatedNodes = new List<int>();
            updatedEdges = new List<int>();

            bool test = Test();
            if (!test)
                return false;
            // NaN and magnitudes below 1e-6 are rejected, negatives are taken as their magnitude,
            // and small values are raised to 1e-3. For example, -0.0005 becomes 0.0005 and then
            // 0.001.
            if (double.IsNaN(length) || Math.Abs(length) < 1e-6)
                return false;
            length = Math.Abs(length);
            if (length < 1e-3)
                length = 1e-3;

            foreach (Edge e in FormDiagram.Edges)
            {
                if (e.Type != Enumerations.EdgeType.Outer)
                    continue;

                if (e.StartNode.Type == Enumerations.NodeType.Inner && e.EndNode.Type == Enumerations.NodeType.Outer)
                {
                    // Example: with the inner node at (0,0,0), the outer node at (3,4,0) and
                    // length 2, the unit vector (0.6,0.8,0) scales to (1.2,1.6,0), and the outer
                    // node moves there.
                    Vector3d vec = new Vector3d(e.EndNode.LocationUpdated - e.StartNode.LocationUpdated);
                    vec.Unitize();
                    vec *= length;
                    e.Line = new Line(e.StartNode.LocationUpdated, e.StartNode.LocationUpdated + vec);
                    e.EndNode.LocationUpdated = e.StartNode.LocationUpdated + vec;
                    updatedNodes.Add(e.EndNode.Index);
                    updatedEdges.Add(e.Index);
                }
                else if (e.StartNode.Type == Enumerations.NodeType.Outer && e.EndNode.Type == Enumerations.NodeType.Inner)
                {
                    Vector3d vec = new Vector3d(e.StartNode.LocationUpdated - e.EndNode.LocationUpdated);
                    vec.Unitize();
                    vec *= length;
                    e.Line = new Line(e.EndNode.LocationUpdated, e.EndNode.LocationUpdated + vec);
                    e.StartNode.LocationUpdated = e.EndNode.LocationUpdated + vec;
                    updatedNodes.Add(e.StartNode.Index);
                    updatedEdges.Add(e.Index);
                }
            }
            return true;
        }

        /// <summary>
        /// Moves the outer end of each outer edge along the edge's direction until it meets a face
        /// of a box. That box is fitted around the form diagram in the given plane and widened per
        /// axis by the given amounts. The box is returned as region.
        /// </summary>
        public bool ExtendExEdges_Box(Plane plane, bool useExternalEdges, double extendX, double extendY, double extendZ, out List<int> updatedNodes, out List<int> updatedEdges, out Box region)
        {
            updatedNodes = new List<int>();
            updatedEdges = new List<int>();
            region = new Box();

            bool test = Test();
            if (!test)
                return false;
            if (double.IsNaN(extendX) || double.IsNaN(extendY) || double.IsNaN(extendZ))
                return false;
            extendX = Math.Abs(extendX);
            extendY = Math.Abs(extendY);
            extendZ = Math.Abs(extendZ);

            Box bbox = BoundingBox(plane, useExternalEdges);
            if (!bbox.IsValid || bbox.Area < 1e-6)
                return false;
            // Example: a box X interval of [0,10] with extendX = 2 becomes [-0.001,10.001] after
            // inflation, then [-2.001,12.001] after widening.
            bbox.Inflate(1e-3);

            Interval tX = bbox.X;
            Interval tY = bbox.Y;
            Interval tZ = bbox.Z;
            tX = new Interval(tX.T0 - extendX, tX.T1 + extendX);
            tY = new Interval(tY.T0 - extendY, tY.T1 + extendY);
            tZ = new Interval(tZ.T0 - extendZ, tZ.T1 + extendZ);
            bbox = new Box(bbox.Plane, tX, tY, tZ);
            if (!bbox.IsValid || bbox.Area < 1e-6)
                return false;
            region = new Box(bbox);
            // A mesh with one quad per face serves only as the target for the ray tests below.
            Mesh b = Mesh.CreateFromBox(bbox, 1, 1, 1);

            foreach (Edge e in FormDiagram.Edges)
            {
                if (e.Type != Enumerations.EdgeType.Outer)
                    continue;
                Node n1 = e.StartNode;
                Node n2 = e.EndNode;
                // The ray starts at the inner node and points toward the outer one. When both
                // nodes share a type, the default start-to-end order is used, so the end node is
                // the one that moves.
                if (e.StartNode.Type == Enumerations.NodeType.Inner && e.EndNode.Type == Enumerations.NodeType.Outer)
                {
                    n1 = e.StartNode;
                    n2 = e.EndNode;
                }
                else if (e.StartNode.Type == Enumerations.NodeType.Outer && e.EndNode.Type == Enumerations.NodeType.Inner)
                {
                    n1 = e.EndNode;
                    n2 = e.StartNode;
                }

                Vector3d vec = new Vector3d(n2.LocationUpdated - n1.LocationUpdated);
                vec.Unitize();
                Ray3d ray = new Ray3d(n1.LocationUpdated, vec);

                // Because vec is unit length, t is the distance from n1 to the box face. Only a
                // positive hit moves the node, so an edge whose ray finds no face ahead is left
                // unchanged and is not listed.
                double t = Rhino.Geometry.Intersect.Intersection.MeshRay(b, ray);
                if (!double.IsNaN(t) && t > 0)
                {
                    Point3d p = n1.LocationUpdated + (vec * t);

                    n2.LocationUpdated = p;

                    e.Line = new Line(n1.LocationUpdated, n2.LocationUpdated);
                    updatedNodes.Add(n2.Index);
                    updatedEdges.Add(e.Index);
                }
            }

            return true;
        }

        /// <summary>
        /// Translates only the form diagram by shifting every edge line and every node location;
        /// the force diagram is not touched. Returns false for an unset or zero vector, or one
        /// shorter than the test distance tolerance.
        /// </summary>
        public bool MoveGS3D(Vector3d move)
        {
            if (!IsValid || FormDiagram.IsValid == false || ForceDiagram.IsValid == false)
                return false;
            if (FormDiagram.Edges == null || FormDiagram.Edges.Count < 1 || FormDiagram.Nodes == null || FormDiagram.Nodes.Count < 1)
                return false;
            if (move == Vector3d.Unset || move == Vector3d.Zero || move.Length < GlobalParameters.GetTestDistanceTolerance())
                return false;

            bool transformed = true;
            foreach (Edge edge in FormDiagram.Edges)
                edge.Line = new Line(edge.Line.From + move, edge.Line.To + move);

            foreach (Node node in FormDiagram.Nodes)
                node.LocationUpdated = node.LocationUpdated + move;
            return transformed;
        }

        /// <summary>
        /// Rotates the form diagram by angleDeg degrees about the axis through plane.Origin along
        /// plane.ZAxis. A first pass works only on copies, so nothing changes unless every line
        /// transform succeeds and every node would move by at least the test distance tolerance. A
        /// node lying on the axis fails that check, and the whole call then returns false.
        /// </summary>
        public bool RotateGS3D(Plane plane, double angleDeg)
        {
            if (!IsValid || FormDiagram.IsValid == false || ForceDiagram.IsValid == false)
                return false;
            if (FormDiagram.Edges == null || FormDiagram.Edges.Count < 1 || FormDiagram.Nodes == null || FormDiagram.Nodes.Count < 1)
                return false;
            if (plane == Plane.Unset || !plane.IsValid || double.IsNaN(angleDeg) || Math.Abs(angleDeg) < 1e-6)
                return false;

            // The angle is converted to radians, and positive angles follow the right-hand rule
            // about ZAxis.
            Transform toXY = Transform.Rotation(RhinoMath.ToRadians(angleDeg), plane.ZAxis, plane.Origin);
            bool transformed = true;

            foreach (Edge edge in FormDiagram.Edges)
            {
                Line l = new Line(edge.Line.From, edge.Line.To);
                bool t = l.Transform(toXY);
                if (!t)
                    transformed = false;
            }
            foreach (Node node in FormDiagram.Nodes)
            {
                Point3d p = new Point3d(node.LocationUpdated);
                p.Transform(toXY);
                if (p.DistanceTo(node.LocationUpdated) < GlobalParameters.GetTestDistanceTolerance())
                    transformed = false;
            }

            if (transformed == false)
                return false;

            // The checks have passed, so this second pass writes the same transform into the real
            // edges and nodes.
            foreach (Edge edge in FormDiagram.Edges)
            {
                Line l = new Line(edge.Line.From, edge.Line.To);
                bool t = l.Transform(toXY);
                edge.Line = l;
            }
            foreach (Node node in FormDiagram.Nodes)
            {
                Point3d p = new Point3d(node.LocationUpdated);
                p.Transform(toXY);
                node.LocationUpdated = p;
            }


            return true;
        }

        /// <summary>
        /// Scales the form diagram about center by coef, using the same check-then-apply two passes
        /// as RotateGS3D. Only |coef| below 1e-6 is rejected, so a negative coef mirrors the
        /// geometry through center. Example: with center at the origin and coef 2, a node at
        /// (1,0,0) moves to (2,0,0). A node exactly at center would not move, so its presence makes
        /// the call return false.
        /// </summary>
        public bool ScaleGS3D(Point3d center, double coef)
        {
            if (!IsValid || FormDiagram.IsValid == false || ForceDiagram.IsValid == false)
                return false;
            if (FormDiagram.Edges == null || FormDiagram.Edges.Count < 1 || FormDiagram.Nodes == null || FormDiagram.Nodes.Count < 1)
                return false;
            if (center == Point3d.Unset || !center.IsValid || double.IsNaN(coef) || Math.Abs(coef) < 1e-6)
                return false;

            Transform toXY = Transform.Scale(center, coef);
            bool transformed = true;

            foreach (Edge edge in FormDiagram.Edges)
            {
                Line l = new Line(edge.Line.From, edge.Line.To);
                bool t = l.Transform(toXY);
                if (!t)
                    transformed = false;
            }
            foreach (Node node in FormDiagram.Nodes)
            {
                Point3d p = new Point3d(node.LocationUpdated);
                p.Transform(toXY);
                if (p.DistanceTo(node.LocationUpdated) < GlobalParameters.GetTestDistanceTolerance())
                    transformed = false;
            }

            if (transformed == false)
                return false;

            foreach (Edge edge in FormDiagram.Edges)
            {
                Line l = new Line(edge.Line.From, edge.Line.To);
                bool t = l.Transform(toXY);
                edge.Line = l;
            }
            foreach (Node node in FormDiagram.Nodes)
            {
                Point3d p = new Point3d(node.LocationUpdated);
                p.Transform(toXY);
                node.LocationUpdated = p;
            }

            return true;
        }

    }
}
