/*
 * Turns a valid GS3D result into solid geometry for a bent form: the constructor wraps the inner
 * form nodes, every form edge, the inner force polyhedra and every force face, then turns force
 * intensities into node sizes and edge radii. The two generators then use those sizes.
 * GenerateFormAtNodes lofts one bent strip per polyhedron edge around each inner node.
 * GenerateFormAtEdges lofts ruled strips between two copies of each edge's face polygon. Both
 * generators need a constructed, valid instance and report full success only when every node edge
 * or form edge they visit yields its geometry.
 */
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    /// <summary>
    /// Holds the wrapped diagram elements plus the force and size ranges found during construction;
    /// every generator call reads this state and does not rebuild it.
    /// </summary>
    class Form3D_Bended
    {
        #region PROPERTIES
        /// <summary>
        /// Set to true only as the last step of the constructor, so any early return leaves it
        /// false and both generators refuse to run.
        /// </summary>
        public bool IsValid { get; set; } = false;

        /// <summary>
        /// Holds wrappers for inner form nodes only, so nodes of any other type have no size and
        /// are not found by Node3D.FindIndex.
        /// </summary>
        public List<Node3D> Nodes3D { get; set; }

        public List<Edge3D> Edges3D { get; set; }

        public List<Face3D> Faces3D { get; set; }

        public List<Polyhedron3D> Polyhedra3D { get; set; }

        /// <summary>
        /// Range of the T1 force intensity over all form diagram nodes, including non-inner ones,
        /// used as the source range when remapping node sizes.
        /// </summary>
        public Interval NodeForces { get; set; }

        public Interval EdgeForces { get; set; }

        /// <summary>
        /// Smallest and largest rounded node size actually assigned; with no inner nodes it stays
        /// at the reversed sentinel pair (1e9, -1e9).
        /// </summary>
        public Interval NodeSizes { get; set; }

        public Interval EdgeSizes { get; set; }
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Each wrapper list is filled before any validity test runs. A single invalid wrapper
        /// makes the constructor return early, leaving the size fields unset and IsValid false.
        /// </summary>
        public Form3D_Bended(GS3D gs3d, Interval targetNodes, Interval targetEdges, int decimals, double tolerance)
        {
            #region INPUT

            if (!gs3d.IsValid)
            {
                IsValid = false;
                return;
            }

            #endregion

            #region SIZES

            Nodes3D = new List<Node3D>();
            Edges3D = new List<Edge3D>();
            Polyhedra3D = new List<Polyhedron3D>();
            Faces3D = new List<Face3D>();

            // Only inner nodes and inner polyhedra are kept, while all edges and faces are kept.
            foreach (var n in gs3d.FormDiagram.Nodes)
                if (n.Type == Enumerations.NodeType.Inner)
                    Nodes3D.Add(new Node3D(n));

            foreach (var e in gs3d.FormDiagram.Edges)
                Edges3D.Add(new Edge3D(e));

            foreach (var p in gs3d.ForceDiagram.Polyhedra)
                if (p.Type == Enumerations.PolyhedronType.Inner)
                    Polyhedra3D.Add(new Polyhedron3D(p));

            foreach (var f in gs3d.ForceDiagram.Faces)
                Faces3D.Add(new Face3D(f));

            foreach (var n in Nodes3D)
                if (!n.IsValid)
                {
                    IsValid = false;
                    return;
                }

            foreach (var e in Edges3D)
                if (!e.IsValid)
                {
                    IsValid = false;
                    return;
                }

            foreach (var p in Polyhedra3D)
                if (!p.IsValid)
                {
                    IsValid = false;
                    return;
                }

            foreach (var f in Faces3D)
                if (!f.IsValid)
                {
                    IsValid = false;
                    return;
                }

            // The ±1e9 sentinels only work for intensities inside that range; an empty node or
            // edge collection would leave a reversed interval.
            var minimumNode = (double)1000000000;
            var maximumNode = (double)-1000000000;

            var minimumEdge = (double)1000000000;
            var maximumEdge = (double)-1000000000;

            // The force ranges are scanned over the raw diagrams rather than the wrappers, so
            // non-inner nodes widen NodeForces even though they never receive a size.
            foreach (var n in gs3d.FormDiagram.Nodes)
            {
                if (n.ForceIntensities.T1 < minimumNode)
                    minimumNode = n.ForceIntensities.T1;

                if (n.ForceIntensities.T1 > maximumNode)
                    maximumNode = n.ForceIntensities.T1;
            }
            foreach (var e in gs3d.FormDiagram.Edges)
            {
                if (e.ForceIntensity < minimumEdge)
                    minimumEdge = e.ForceIntensity;

                if (e.ForceIntensity > maximumEdge)
                    maximumEdge = e.ForceIntensity;
            }
            NodeForces = new Interval(minimumNode, maximumNode);
            EdgeForces = new Interval(minimumEdge, maximumEdge);

            var minimumNodeS = (double)1000000000;
            var maximumNodeS = (double)-1000000000;

            var minimumEdgeS = (double)1000000000;
            var maximumEdgeS = (double)-1000000000;

            foreach (var n in Nodes3D)
            {
                // Each inner node's T1 intensity is remapped from NodeForces onto targetNodes and
                // then rounded to the requested decimals. For example, with decimals 2 a remapped
                // 0.4567 becomes 0.46, and that rounded value is both stored and used for the size
                // range.
                var remapN = AA_Numbers.RemapNumber(n.Node.ForceIntensities.T1, NodeForces, targetNodes);
                var roundedN = Math.Round(remapN, decimals);
                n.NodeSize = roundedN;

                if (roundedN < minimumNodeS)
                    minimumNodeS = roundedN;

                if (roundedN > maximumNodeS)
                    maximumNodeS = roundedN;
            }
            // Edge radii follow the same remap-and-round path as node sizes, using EdgeForces as
            // the source range and targetEdges as the target.
            foreach (var e in Edges3D)
            {
                var remapE = AA_Numbers.RemapNumber(e.Edge.ForceIntensity, EdgeForces, targetEdges);
                var roundedE = Math.Round(remapE, decimals);
                e.EdgeRadius = roundedE;

                if (roundedE < minimumEdgeS)
                    minimumEdgeS = roundedE;

                if (roundedE > maximumEdgeS)
                    maximumEdgeS = roundedE;
            }

            NodeSizes = new Interval(minimumNodeS, maximumNodeS);
            EdgeSizes = new Interval(minimumEdgeS, maximumEdgeS);

            // Each face looks up the edge wrapper with the same index as the face itself, so this
            // step requires face and edge indices to correspond one to one. The face copies that
            // edge's radius, and the midpoint of the edge's line becomes its centroid.
            foreach (var f in Faces3D)
            {
                f.EdgeRadius = Edge3D.FindIndex(Edges3D, f.Index).EdgeRadius;
                f.Centroid = Edge3D.FindIndex(Edges3D, f.Index).Edge.Line.PointAt(0.5);
            }

            // Rescaling runs in a separate pass, only after every face has its radius and
            // centroid.
            foreach (var f in Faces3D)
                f.RescalePolylines(tolerance);
            #endregion

            // Reached only when every wrapper is valid and all sizes are assigned.
            IsValid = true;
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Returns null with success false on an invalid instance, leaving nodePts as an empty
        /// tree. Otherwise branch i of both trees belongs to Nodes3D[i], and every node gets its
        /// point even when none of its strips succeed.
        /// </summary>
        public DataTree<Brep> GenerateFormAtNodes(double tolerance, double offset, double edgeSafetyCoef, out bool success, out DataTree<Point3d> nodePts)
        {
            #region SETUP
            var form3d = new DataTree<Brep>();

            nodePts = new DataTree<Point3d>();

            success = false;

            if (!IsValid)
                return null;

            var count = 0;
            var geometries = 0;


            // Negative offsets and coefficients are made positive, and the coefficient is then
            // clamped to [0.15, 0.45]; for example, -0.6 becomes 0.6 and then 0.45.
            if (offset < 0)
                offset = Math.Abs(offset);

            if (edgeSafetyCoef < 0)
                edgeSafetyCoef = Math.Abs(edgeSafetyCoef);

            if (edgeSafetyCoef < 0.15)
                edgeSafetyCoef = 0.15;

            if (edgeSafetyCoef > 0.45)
                edgeSafetyCoef = 0.45;

            var iPath = 0;
            #endregion

            #region CALCULATE
            foreach (var n in Nodes3D)
            {
                var path = new Grasshopper.Kernel.Data.GH_Path(iPath);
                iPath++;

                var nPt = n.Node.LocationUpdated;
                nodePts.Add(nPt, path);

                // Each edge of the node's polyhedron counts toward the success total, even if it
                // is skipped later, so any skip makes success false.
                foreach (var edge in n.Node.Connectivity_Polyhedron.Brep.Edges)
                {
                    count++;

                    var ePt = edge.DuplicateCurve().PointAtNormalizedLength(0.5);

                    var faces = new List<Face>();

                    // A polyhedron face is taken as adjacent to the edge when its surface passes
                    // within tolerance of the edge midpoint; only edges shared by exactly two
                    // faces are kept.
                    foreach (var face in n.Node.Connectivity_Polyhedron.Connectivity_Faces)
                        if (ePt.DistanceTo(face.Brep.ClosestPoint(ePt)) < tolerance)
                            faces.Add(face);


                    if (faces.Count != 2)
                        continue;

                    var connections = new List<LineCurve>();
                    var polylines = new List<LineCurve>();
                    #region REDEFINE GEOMETRY
                    foreach (var face in faces)
                    {

                        Edge e = face.Connectivity_Edge;

                        if (e == null)
                            continue;

                        // Faces with no connected form edge, or whose form edge has no wrapper,
                        // add nothing here and are then rejected by the count check after the
                        // loop.
                        Edge3D e3d = Edge3D.FindIndex(Edges3D, e.Index);

                        if (e3d == null)
                            continue;

                        //CURVES


                        var connection = new LineCurve(nPt, e.Line.PointAt(0.5d));
                        connections.Add(connection);


                        var f3d = Face3D.FindIndex(Faces3D, (face as Face).Index);
                        if (f3d == null)
                            continue;

                        var polygon = f3d.PolyOriginal;
                        var polygonNew = f3d.PolyRelaxed;

                        // The node size is capped at 2·coef of the connection length. For example,
                        // a 10-unit connection with coef 0.3 caps d at 6, and the relaxed polygon
                        // is later moved to 6 units from the node along the connection.
                        var d = n.NodeSize;
                        if (d > connection.GetLength() * 2 * edgeSafetyCoef)
                            d = connection.GetLength() * 2 * edgeSafetyCoef;

                        var vector = connection.Line.Direction;
                        vector.Unitize();
                        if (Math.Abs(vector.Length - 1) > tolerance)
                            vector /= vector.Length;

                        var pt = nPt + vector * d;
                        // The plane sits at the relaxed polygon's average point with axes from its
                        // first two vertices. The target plane reuses the same axes, so the
                        // plane-to-plane transform is a pure translation of the polygon onto pt.
                        var plnIni = new Plane(AA_Points.AveragePoint(polygonNew), polygonNew[0], polygonNew[1]);
                        var plnNew = new Plane(pt, plnIni.XAxis, plnIni.YAxis);

                        var polygonNew2 = new Polyline(polygonNew);
                        var transFormPlane = Transform.PlaneToPlane(plnIni, plnNew);

                        polygonNew2.Transform(transFormPlane);

                        // Both polygons are closed so the segment loop below also covers the
                        // last-to-first side.
                        if (!polygon.IsClosed)
                            polygon.Add(polygon[0]);

                        if (!polygonNew2.IsClosed)
                            polygonNew2.Add(polygonNew2[0]);

                        //POLYLINES

                        for (var i = 0; i < polygon.Count - 1; i++)
                        {
                            var li = new Line(polygon[i], polygon[i + 1]);
                            var p = li.ClosestPoint(ePt, true);
                            var d2 = p.DistanceTo(ePt);

                            if (d2 < tolerance)
                                polylines.Add(new LineCurve(new Line(polygonNew2[i], polygonNew2[i + 1])));
                        }
                    }

                    #endregion

                    // A loft needs exactly two connections and two matching segments, one from
                    // each adjacent face.
                    if (connections.Count != 2 || polylines.Count != 2)
                        continue;

                    // If the two segments point more than 90° apart, the second one is reversed so
                    // both run the same way and the loft through them does not twist.
                    if (RhinoMath.ToDegrees(Vector3d.VectorAngle(polylines[0].Line.Direction, polylines[1].Line.Direction)) > 90)
                        polylines[1] = new LineCurve(new Line(polylines[1].PointAtEnd, polylines[1].PointAtStart));



                    var ptc = Point3d.Unset;
                    // aux1 moves each connection line from its own position onto the midpoint of
                    // its segment, and aux then pushes both the connection and the segment a
                    // further offset away from the connection line. This keeps the paired curves
                    // in step.
                    for (var i = 0; i < connections.Count; i++)
                    {
                        var ci = connections[i];
                        var pi = polylines[i];

                        var ept = pi.Line.PointAt(0.5d);
                        var auxPtSrf = ci.Line.ClosestPoint(ept, true);

                        var aux1 = new Vector3d(ept - auxPtSrf);
                        var aux = new Vector3d(aux1);
                        aux.Unitize();
                        aux = aux * offset;

                        connections[i] = new LineCurve(new Line(ci.PointAtStart + aux1 + aux, ci.PointAtEnd + aux1 + aux));
                        polylines[i] = new LineCurve(new Line(pi.PointAtStart + aux, pi.PointAtEnd + aux));
                    }

                    // The apex ptc is the midpoint of the closest points between the two shifted
                    // connection lines; the edge is skipped if no such pair is found.
                    var intersect = connections[0].ClosestPoints(connections[1], out var pt1, out var pt2);

                    if (intersect && pt1 != Point3d.Unset && pt2 != Point3d.Unset)
                        ptc = new Point3d(0.5 * (pt1 + pt2));



                    if (ptc == Point3d.Unset)
                        continue;

                    //AUX
                    var v2 = 0.5 * (polylines[0].Line.Direction + polylines[1].Line.Direction);
                    // v2 is a quarter of the sum of the two segment directions, so the middle
                    // curve has length 0.5·|d0+d1|. For two parallel 4-unit segments, the sum is 8
                    // and auxLine is 4 units long, centred on ptc.
                    v2 = v2 * 0.5;

                    var auxLine = new LineCurve(new Line(ptc - v2, ptc + v2));

                    if (auxLine == null || !auxLine.IsValid || auxLine.Line.Length < tolerance)
                        continue;

                    var curves = new List<LineCurve>
                    {
                        polylines[0],
                        auxLine,
                        polylines[1]
                    };

                    // A tight, open loft through segment, apex line and segment gives the bent
                    // strip; only a single valid Brep counts as a produced geometry.
                    var loft = Brep.CreateFromLoft(curves, Point3d.Unset, Point3d.Unset, LoftType.Tight, false);

                    if (loft != null && loft.Length == 1 && loft[0].IsValid)
                    {
                        form3d.Add(loft[0], path);
                        geometries++;
                    }
                }
            }

            #endregion

            #region RESULTS
            // Success means every polyhedron edge of every inner node produced exactly one loft.
            if (count == geometries)
                success = true;
            #endregion

            return form3d;
        }

        /// <summary>
        /// Returns false with both trees null on an invalid instance. Otherwise branch i belongs to
        /// Edges3D[i], and the result is true only when every edge lofts all of its strips.
        /// </summary>
        public bool GenerateFormAtEdges(double offset, double edgeSafetyCoef, double tolerance, out DataTree<Brep> form3d, out DataTree<Curve> connections)
        {
            #region SETUP
            form3d = new DataTree<Brep>();
            connections = new DataTree<Curve>();

            if (!IsValid)
            {
                form3d = null;
                connections = null;
                return false;
            }

            var count = 0;
            var geometries = 0;


            if (offset < 0)
                offset = Math.Abs(offset);

            if (edgeSafetyCoef < 0)
                edgeSafetyCoef = Math.Abs(edgeSafetyCoef);

            if (edgeSafetyCoef < 0.15)
                edgeSafetyCoef = 0.15;

            if (edgeSafetyCoef > 0.45)
                edgeSafetyCoef = 0.45;

            var iPath = 0;
            #endregion

            #region CALCULATE
            foreach (var e3d in Edges3D)
            {
                #region PATH
                var path = new Grasshopper.Kernel.Data.GH_Path(iPath);
                iPath++;

                count++;
                #endregion

                #region SETS
                var nodes3D = new List<Node3D>();

                // Only inner nodes have wrappers, so an edge to a non-inner node finds one node,
                // and an edge with neither end inner is skipped.
                Node3D nStart = Node3D.FindIndex(Nodes3D, e3d.Edge.StartNode.Index);
                Node3D nEnd = Node3D.FindIndex(Nodes3D, e3d.Edge.EndNode.Index);

                if (nStart != null)
                    nodes3D.Add(nStart);

                if (nEnd != null)
                    nodes3D.Add(nEnd);


                if (nodes3D == null || nodes3D.Count < 1)
                    continue;


                // The face polygon is closed before reduction by tolerance and then reopened,
                // because the translated copies are closed again later. Fewer than three remaining
                // vertices cannot bound a section, so the edge is skipped.
                var polygon = Face3D.FindIndex(Faces3D, e3d.Edge.Connectivity_Face.Index).PolyRelaxed.Duplicate();
                polygon.Add(polygon[0]);
                var polygon2 = new Rhino.Geometry.Polyline();
                AA_Curves.ReducePolyline(polygon, tolerance, out polygon2);
                polygon = polygon2;
                if (polygon.IsClosed)
                    polygon.RemoveAt(polygon.Count - 1);

                if (polygon == null || !polygon.IsValid || polygon.Count < 3)
                    continue;


                var edge = new LineCurve(new Line(e3d.Edge.Line.From, e3d.Edge.Line.To));
                var pts = new Point3dList();
                #endregion

                #region REDEFINE GEOMETRY
                if (nodes3D.Count == 1)
                {
                    // The inset is capped at coef times the edge length, at most 0.45 of it. For
                    // example, with a 10-unit edge and coef 0.3 the inset is at most 3, so when
                    // node locations sit at the edge ends, two insets cannot pass each other.
                    var dist = nodes3D[0].NodeSize;
                    if (dist > edge.GetLength() * edgeSafetyCoef)
                        dist = edge.GetLength() * edgeSafetyCoef;

                    var ptA = nodes3D[0].Node.LocationUpdated;

                    var vectorAux = new Vector3d(edge.PointAtNormalizedLength(0.5) - ptA);
                    vectorAux.Unitize();
                    if (Math.Abs(vectorAux.Length - 1) > tolerance)
                        vectorAux /= vectorAux.Length;

                    pts.Add(ptA + vectorAux * dist);


                    // With one inner node, the second section sits on whichever edge endpoint is
                    // farther from that node, so the tube runs to the end of the edge.
                    if (ptA.DistanceTo(e3d.Edge.Line.From) < ptA.DistanceTo(e3d.Edge.Line.To))
                        pts.Add(e3d.Edge.Line.To);
                    else
                        pts.Add(e3d.Edge.Line.From);
                }
                else if (nodes3D.Count == 2)
                {
                    foreach (var node in nodes3D)
                    {
                        var dist = node.NodeSize;
                        if (dist > edge.GetLength() * edgeSafetyCoef)
                            dist = edge.GetLength() * edgeSafetyCoef;

                        var pt = node.Node.LocationUpdated;
                        var vector = new Vector3d(edge.PointAtNormalizedLength(0.5) - pt);
                        vector.Unitize();
                        if (Math.Abs(vector.Length - 1) > tolerance)
                            vector /= vector.Length;

                        pts.Add(pt + vector * dist);
                    }
                }
                else
                    continue;

                if (pts == null || pts.Count != 2)
                    continue;
                #endregion

                #region LINES
                var polylines = new List<Polyline>();
                // The plane is built once from the reduced polygon, and each copy of the polygon
                // is translated so that its average point lands on one of the two section points.
                var plnIni = new Plane(AA_Points.AveragePoint(polygon), polygon[0], polygon[1]);

                foreach (var pt in pts)
                {
                    var plnNew = new Plane(pt, plnIni.XAxis, plnIni.YAxis);
                    var polygonNew = polygon.Duplicate();

                    var transFormPlane = Transform.PlaneToPlane(plnIni, plnNew);
                    polygonNew.Transform(transFormPlane);

                    if (polygonNew != null && polygonNew.IsValid && polygonNew.Count > 0)
                        polylines.Add(polygonNew);
                }

                if (polylines == null || polylines.Count != 2)
                    continue;

                // Each copy is closed and reduced again at ten times the tolerance; the two copies
                // can end with different vertex counts, and that case is rejected before lofting.
                for (var i = 0; i < polylines.Count; i++)
                {
                    polylines[i].Add(polylines[i][0]);
                    AA_Curves.ReducePolyline(polylines[i], tolerance * 10, out var polylineSimplified);
                    polylines[i] = polylineSimplified;
                }

                var polylines1 = new List<LineCurve>();
                var polylines2 = new List<LineCurve>();
                // An offset below tolerance is treated as zero, so the closed sections themselves
                // become the connection curves and are split into segments unchanged.
                if (offset < tolerance)
                {
                    foreach (var pl in polylines)
                        connections.Add(pl.ToNurbsCurve(), path);

                    for (var j = 0; j < polylines.Count; j++)
                    {
                        var polylines_ = new List<LineCurve>();

                        for (var i = 0; i < polylines[j].Count - 1; i++)
                            polylines_.Add(new LineCurve(new Line(polylines[j][i], polylines[j][i + 1])));

                        if (j == 0)
                            polylines1.AddRange(polylines_);
                        else if (j == 1)
                            polylines2.AddRange(polylines_);
                    }
                }
                else
                {
                    for (var i = 0; i < polylines.Count; i++)
                    {
                        var pl = polylines[i];
                        var plNew = new Polyline();
                        var polylinesAux = new List<LineCurve>();

                        for (var j = 0; j < pl.Count - 1; j++)
                        {
                            var line_j = new LineCurve(new Line(pl[j], pl[j + 1]));

                            var eptAux = line_j.Line.PointAt(0.5d);
                            // Each segment is pushed offset units away from the form edge's
                            // infinite line, along the direction from the line to the segment
                            // midpoint, so the section grows outward from the edge axis.
                            var auxPtSrf = e3d.Edge.Line.ClosestPoint(eptAux, true);

                            var aux1 = new Vector3d(eptAux - auxPtSrf);
                            var aux = new Vector3d(aux1);
                            aux.Unitize();
                            if (Math.Abs(aux.Length - 1) > tolerance)
                                aux /= aux.Length;

                            aux = aux * offset;

                            var line_new = new LineCurve(new Line(pl[j] + aux, pl[j + 1] + aux));
                            polylinesAux.Add(line_new);
                            // Both ends of every shifted segment are appended, then the loop is
                            // closed and reduced at ten times the tolerance before it becomes the
                            // connection curve.
                            plNew.Add(line_new.PointAtStart);
                            plNew.Add(line_new.PointAtEnd);
                        }

                        if (i == 0)
                            polylines1.AddRange(polylinesAux);
                        else if (i == 1)
                            polylines2.AddRange(polylinesAux);

                        plNew.Add(plNew[0]);

                        AA_Curves.ReducePolyline(plNew, tolerance * 10, out var pln);
                        connections.Add(pln.ToNurbsCurve(), path);
                    }
                }

                // Segments are paired by position, so both sections must have the same number of
                // segments.
                if (polylines1 == null || polylines2 == null || polylines1.Count != polylines2.Count)
                    continue;

                var loftCount = 0;
                for (var i = 0; i < polylines1.Count; i++)
                {
                    // Each pair of matching segments is lofted into one ruled side face of the
                    // tube around the edge.
                    var ptsLoft = new List<Curve>(2) { polylines1[i], polylines2[i] };

                    var loft = Brep.CreateFromLoft(ptsLoft, Point3d.Unset, Point3d.Unset, LoftType.Tight, false);

                    if (loft != null && loft.Length == 1 && loft[0].IsValid)
                    {
                        form3d.Add(loft[0], path);
                        loftCount++;
                    }
                }

                // An edge counts as finished only when every side face lofted as a single valid
                // Brep; partial results still stay in form3d.
                if (loftCount == polylines1.Count)
                    geometries++;
                #endregion
            }

            #endregion

            #region RESULTS
            // Every edge wrapper, skipped ones included, adds to count, so any skipped or partly
            // lofted edge makes the result false.
            if (count == geometries)
                return true;

            return false;
            #endregion
        }
        #endregion
    }
}
