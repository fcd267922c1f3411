using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Class containing form diagram information.
    /// </summary>
    class Form3D_SubD
    {
        #region properties
        /// <summary>
        /// Is this form valid?
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// List of validated 3D nodes.
        /// </summary>
        public List<Node3D> Nodes3D { get; set; }

        /// <summary>
        /// List of validated 3D edges.
        /// </summary>
        public List<Edge3D> Edges3D { get; set; }
        
        /// <summary>
        /// List of validated 3D faces.
        /// </summary>
        public List<Face3D> Faces3D { get; set; }
        
        /// <summary>
        /// List of validated 3D polyhedra.
        /// </summary>
        public List<Polyhedron3D> Polyhedra3D { get; set; }

        /// <summary>
        /// Interval of force intensities attached to nodes.
        /// </summary>
        public Interval NodeForces { get; set; }

        /// <summary>
        /// Interval of force intensities attached to edges.
        /// </summary>
        public Interval EdgeForces { get; set; }

        /// <summary>
        /// Interval of new node sizes.
        /// </summary>
        public Interval NodeSizes { get; set; }

        /// <summary>
        /// Interval of new edge sizes.
        /// </summary>
        public Interval EdgeSizes { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Construct Form 3D component.
        /// </summary>
        /// <param name="gs3d">Graphic Static 3D object.</param>
        /// <param name="targetNodes">Target interval for nodes.</param>
        /// <param name="targetEdges">Target interval for edges.</param>
        /// <param name="decimals">Number of decimal numbers to round node and edge force information to.</param>
        /// <param name="tolerance">Geometric tolerance of the script.</param>
        public Form3D_SubD(GS3D gs3d, Interval targetNodes, Interval targetEdges, int decimals, double tolerance)
        {
            //validate gs3d object
            if (!gs3d.IsValid)
            {
                IsValid = false;
                return;
            }
            else
            {
                //initialize components
                Nodes3D = new List<Node3D>();
                Edges3D = new List<Edge3D>();
                Polyhedra3D = new List<Polyhedron3D>();
                Faces3D = new List<Face3D>();

                //populate all geometry
                foreach (var n in gs3d.FormDiagram.Nodes)
                {
                    if (n.Type == Enumerations.NodeType.Inner)
                        Nodes3D.Add(new Node3D(n));
                }

                foreach (var e in gs3d.FormDiagram.Edges)
                {
                    Edges3D.Add(new Edge3D(e));
                }

                foreach (var p in gs3d.ForceDiagram.Polyhedra)
                {
                    if (p.Type == Enumerations.PolyhedronType.Inner)
                        Polyhedra3D.Add(new Polyhedron3D(p));
                }
                foreach (var f in gs3d.ForceDiagram.Faces)
                {
                    Faces3D.Add(new Face3D(f));
                }

                //validate components
                foreach (var n in Nodes3D)
                {
                    // The first invalid part makes the whole form invalid and stops construction,
                    // so the force and size intervals stay unset.
                    if (!n.IsValid)
                    {
                        IsValid = false;
                        return;
                    }
                }

                foreach (var e in Edges3D)
                {
                    if (!e.IsValid)
                    {
                        IsValid = false;
                        return;
                    }
                }

                foreach (var p in Polyhedra3D)
                {
                    if (!p.IsValid)
                    {
                        IsValid = false;
                        return;
                    }
                }

                foreach (var f in Faces3D)
                {
                    if (!f.IsValid)
                    {
                        IsValid = false;
                        return;
                    }
                }

                //find max and min forces in form diagram
                //only real values on inner nodes
                double minNode = 1e+09;
                double maxNode = 1e-09;

                // Every form node is scanned here, not only inner ones, so the intensities of the
                // outer nodes also set the range that inner node sizes are remapped from.
                foreach (var n in gs3d.FormDiagram.Nodes)
                {
                    if (n.ForceIntensities.T1 < minNode)
                    {
                        minNode = n.ForceIntensities.T1;
                    }

                    if (n.ForceIntensities.T1 > maxNode)
                    {
                        maxNode = n.ForceIntensities.T1;
                    }
                }

                //force information in edges
                double minEdge = 1e+09;
                double maxEdge = 1e-09;

                foreach (var e in gs3d.FormDiagram.Edges)
                {
                    if (e.ForceIntensity < minEdge)
                    {
                        minEdge = e.ForceIntensity;
                    }

                    if (e.ForceIntensity > maxEdge)
                    {
                        maxEdge = e.ForceIntensity;
                    }
                }

                NodeForces = new Interval(minNode, maxNode);
                EdgeForces = new Interval(minEdge, maxEdge);

                //remap node and edge forces information in range of result
                //min and max of result
                double minResultNode = 1e+09;
                double maxResultNode = 1e-09;

                foreach (var n in Nodes3D)
                {
                    //compute new value for node radius
                    double remapedNumber = AA_Numbers.RemapNumber(n.Node.ForceIntensities.T1, NodeForces, targetNodes);
                    double number = Math.Round(remapedNumber, decimals);
                    n.NodeSize = number;

                    //find min and max for result
                    if (number < minResultNode)
                    {
                        minResultNode = number;
                    }

                    if (number > maxResultNode)
                    {
                        maxResultNode = number;
                    }
                }

                double minResultEdge = 1e+09;
                double maxResultEdge = 1e-09;

                foreach (var e in Edges3D)
                {
                    //compute new value for edge radius
                    double remapedNumber = AA_Numbers.RemapNumber(e.Edge.ForceIntensity, EdgeForces, targetEdges);
                    double number = Math.Round(remapedNumber, decimals);
                    e.EdgeRadius = number;

                    //find min and max for result
                    if (number < minResultEdge)
                    {
                        minResultEdge = number;
                    }

                    if (number > maxResultEdge)
                    {
                        maxResultEdge = number;
                    }
                }

                //initialize result ranges
                NodeSizes = new Interval(minResultNode, maxResultNode);
                EdgeSizes = new Interval(minResultEdge, maxResultEdge);

                //set face radiuses to follow edge size information
                //set face centroids at the middle points of edges
                foreach (var f in Faces3D)
                {
                    // Each force face takes its radius and its centroid from the form edge that
                    // shares its index. FindIndex is called twice, and its result is not checked
                    // for null.
                    f.EdgeRadius = Edge3D.FindIndex(Edges3D, f.Index).EdgeRadius;
                    f.Centroid = Edge3D.FindIndex(Edges3D, f.Index).Edge.Line.PointAt(0.5);
                }

                //transform faces for the size of the edge init on the site of the face
                //transform all faces
                foreach (var f in Faces3D)
                {
                    // Rescaling must come after the radius and centroid above are set for each
                    // face.
                    f.RescalePolylines(tolerance);
                }

                IsValid = true;
                return;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Generate result a 3D form diagram at nodes.
        /// </summary>
        /// <param name="tolerance">Geometric tolerance of the script.</param>
        /// <param name="pushNode">Push node mesh on node face centroids.</param>
        /// <param name="edgeSafetyCoef">How close to the nodes you want to limit the force diagram faces?</param>
        /// <param name="form3d">Result: form 3d at nodes with node positions information.</param>
        /// <param name="nodePts">Result: node position as points.</param>
        /// <returns>True if operation was sucesseful.</returns>
        public bool GenerateFormAtNodes(double tolerance, double pushNode, double edgeSafetyCoef, out DataTree<Mesh> form3d, out DataTree<Point3d> nodePts)
        {
            form3d = new DataTree<Mesh>();
            nodePts = new DataTree<Point3d>();

            //validate this object
            if (!IsValid)
                return false;

            int buildCount = 0;
            int failCount = 0;

            #region edgeSafetyCoef
            // The coefficient is made positive and held within 0.15 to 0.45, so a node inset never
            // reaches the middle of an edge. For example, -0.6 becomes 0.6 and then 0.45, while
            // 0.1 becomes 0.15.
            if (edgeSafetyCoef < 0)
                edgeSafetyCoef = Math.Abs(edgeSafetyCoef);

            if (edgeSafetyCoef < 0.15)
                edgeSafetyCoef = 0.15;

            if (edgeSafetyCoef > 0.45)
                edgeSafetyCoef = 0.45;
            #endregion

            //build mesh form
            #region mesh form at nodes
            int count = 0;
            foreach (var n in Nodes3D)
            {
                #region setup tree path
                GH_Path path = new GH_Path(count);
                count++;
                #endregion

                #region get node position 
                // Each inner node gets its own tree branch, numbered in the order of Nodes3D, for
                // both its point and its mesh, so the two outputs stay aligned branch by branch.
                Point3d nodePosition = n.Node.LocationUpdated;
                nodePts.Add(nodePosition, path);
                #endregion
                
                #region get polyhedron brep
                Brep connectedPolyhedron = n.Node.Connectivity_Polyhedron.Brep;
                #endregion

                #region build a mesh
                Mesh formMesh = new Mesh();
                #endregion

                //create lists of centerline curves and node points for joining them and make the surface from that
                List<Curve> nodeLinesCurve = new List<Curve>();
                Point3dList middlePointsOfConnectedFaces = new Point3dList();
                Point3dList handlePoints = new Point3dList();

                #region parse edges of connected polyhedron
                foreach (BrepEdge brEdge in connectedPolyhedron.Edges)
                {
                    // buildCount is raised once per polyhedron edge and failCount once per edge
                    // that reaches the end of the loop, so any skipped edge makes the two counts
                    // differ and the result false.
                    buildCount++;

                    #region identify faces connected with the polyhedron
                    //faces of the polyhedron
                    List<Face> facesOfPoly = new List<Face>();

                    //find middle point of the polyhedron edge
                    Point3d edgeMiddle = brEdge.DuplicateCurve().PointAtNormalizedLength(0.5);

                    //find the faces connected to that edge
                    foreach (Face f in n.Node.Connectivity_Polyhedron.Connectivity_Faces)
                    {
                        //if the point lies on the boundaries of the polyhedron than add an edge to the list
                        if (edgeMiddle.DistanceTo(f.Brep.ClosestPoint(edgeMiddle)) < tolerance)
                            facesOfPoly.Add(f);
                    }

                    // Only polyhedron edges shared by exactly two connected faces are bridged; the
                    // rest are skipped without raising failCount, so buildCount stays ahead and
                    // the method returns false.
                    if (facesOfPoly.Count != 2)
                        continue;
                    #endregion

                    #region find face points belonging to a polyhedron edge
                    //create data storages for centerlines and for polyhedron points
                    //additions
                    List<LineCurve> centerlines = new List<LineCurve>();
                    List<LineCurve> polyPoints = new List<LineCurve>();

                    //find all points of a face belonging to a polyhedron edge
                    foreach (Face f in facesOfPoly)
                    {
                        Edge edge = f.Connectivity_Edge;
                        if (edge == null)
                            continue;

                        Edge3D edge3d = Edge3D.FindIndex(Edges3D, edge.Index);
                        if (edge3d == null)
                            continue;
                         
                        //creat center lines
                        LineCurve cLine = new LineCurve(nodePosition, (Point3d)edge.Line.PointAt(0.5));
                        centerlines.Add(cLine);

                        //create polyhedron points
                        Face3D face3d = Face3D.FindIndex(Faces3D, f.Index);
                        if (face3d == null)
                            continue;

                        Polyline polyOriginalRelaxed = face3d.PolyOriginal;
                        Polyline polyRelaxed = face3d.PolyRelaxed;

                        #region node and edge displacement distance
                        double nodeSize = n.NodeSize;
                        // The inset is limited to edgeSafetyCoef times twice the centerline
                        // length; the centerline runs from the node to the edge midpoint, so twice
                        // it is the full edge length. For example, a centerline of 5 with
                        // coefficient 0.3 caps the node size at 3.
                        if (nodeSize > cLine.GetLength() * 2 * edgeSafetyCoef)
                            nodeSize = cLine.GetLength() * 2 * edgeSafetyCoef;

                        //vector for node and edge
                        Vector3d vectorNode = cLine.Line.Direction;
                        vectorNode.Unitize();

                        if (Math.Abs(vectorNode.Length - 1) > tolerance)
                            vectorNode /= vectorNode.Length;
                        #endregion
                        
                        //move polys towards the nodes and set precise position based on node size
                        Point3d nodePositionForDif = nodePosition + vectorNode * nodeSize;

                        Point3d polyMoveFrom = AA_Points.AveragePoint(polyRelaxed);
                        Plane basePlane = new Plane(polyMoveFrom, polyRelaxed[0], polyRelaxed[1]);
                        Plane translateTo = new Plane(nodePositionForDif, basePlane.XAxis, basePlane.YAxis);

                        Polyline polyLineTransformed = new Polyline(polyRelaxed);

                        Transform planeTransform = Transform.PlaneToPlane(basePlane, translateTo);
                        polyLineTransformed.Transform(planeTransform);

                        //make sure the polylines are closed
                        if (polyOriginalRelaxed.IsClosed == false)
                            polyOriginalRelaxed.Add(polyOriginalRelaxed[0]);

                        if (polyLineTransformed.IsClosed == false)
                            polyLineTransformed.Add(polyLineTransformed[0]);

                        //add second part of a edge face to the katalogue of lines based on centerline
                        for (int p = 0; p < polyOriginalRelaxed.Count - 1; p++)
                        {
                            Line pLine = new Line(polyOriginalRelaxed[p], polyOriginalRelaxed[p + 1]);

                            //if the center line of polyhedron edge shares the point with the lines of a polyhedron polyline add it to the list
                            if (pLine.ClosestPoint(edgeMiddle, true).DistanceTo(edgeMiddle) < tolerance)
                            {
                                polyPoints.Add(new LineCurve(new Line(polyLineTransformed[p], polyLineTransformed[p + 1])));
                            }
                        }
                    }
                    #endregion

                    //check if there are enough lines to proceed with one edge
                    if (centerlines.Count != 2 || polyPoints.Count != 2)
                        continue;

                    #region create the edge
                    //1. check vectors to correctly connect the points that belong one to another by check the distance of the edges to find them in correct order
                    //check the angle between curves PointAt(0) to determine if the curve shet have to be flipped

                    //flip the second curve to create correct order of curves so the correct mesh can be created
                    //Sometimes the angle is greater than 90 degrees that's why we flip that
                    if (RhinoMath.ToDegrees(Vector3d.VectorAngle(polyPoints[0].Line.Direction, polyPoints[1].Line.Direction)) > 90)
                        polyPoints[1] = new LineCurve(new Line(polyPoints[1].PointAtEnd, polyPoints[1].PointAtStart));

                    //2. find handle points
                    //find combined distance between curve  start points
                    Point3d handlePointA = (polyPoints[0].PointAtStart + polyPoints[1].PointAtStart) * 0.5;
                    Point3d handlePointB = (polyPoints[0].PointAtEnd + polyPoints[1].PointAtEnd) * 0.5;

                    Vector3d vecA = new Vector3d(handlePointA - nodePosition);
                    Vector3d vecB = new Vector3d(handlePointB - nodePosition);

                    // Each handle point is scaled from the node outward: pushNode 1 keeps the
                    // midpoint of the two face lines, 0 collapses it onto the node, 2 doubles its
                    // distance. For example, a midpoint 4 units from the node with pushNode 0.5
                    // ends 2 units from the node.
                    vecA *= pushNode; //for how much do we push them? Can be from 0 to infinity
                    vecB *= pushNode; //for how much do we push them? Can be from 0 to infinity

                    handlePointA = nodePosition + vecA;
                    handlePointB = nodePosition + vecB;

                    //maintain correct mesh faces direction (no 100% sure?!) but it is important
                    //may be I should not mess with this at all

                    int meshCount = formMesh.Vertices.Count();
                    MeshVertexList formMeshVertices = formMesh.Vertices;

                    // Vertex order: 0 start of the first line, 1 handle A, 2 start of the second
                    // line, 3 end of the second line, 4 handle B, 5 end of the first line. The
                    // faces 0-1-4-5 and 1-2-3-4 rely on this order, and changing it flips or
                    // crosses the quads.
                    Point3dList edgeVertices = new Point3dList(6);
                    edgeVertices.Add(polyPoints[0].PointAtStart);
                    edgeVertices.Add(handlePointA);
                    edgeVertices.Add(polyPoints[1].PointAtStart);
                    edgeVertices.Add(polyPoints[1].PointAtEnd);
                    edgeVertices.Add(handlePointB);
                    edgeVertices.Add(polyPoints[0].PointAtEnd);


                    formMeshVertices.AddVertices(edgeVertices);

                    formMesh.Faces.AddFace(meshCount + 0, meshCount + 1, meshCount + 4, meshCount + 5);
                    formMesh.Faces.AddFace(meshCount + 1, meshCount + 2, meshCount + 3, meshCount + 4);

                    //get the current surface points perfectly and asign to curves
                    Polyline poly1 = new Polyline(3);
                    poly1.Add(polyPoints[0].PointAtStart);
                    poly1.Add(handlePointA);
                    poly1.Add(polyPoints[1].PointAtStart);

                    Polyline poly2 = new Polyline(3);
                    poly2.Add(polyPoints[1].PointAtEnd);
                    poly2.Add(handlePointB);
                    poly2.Add(polyPoints[0].PointAtEnd);

                    //create node line curves
                    nodeLinesCurve.Add(poly1.ToNurbsCurve());
                    nodeLinesCurve.Add(poly2.ToNurbsCurve());

                    //add additional points of handles
                    middlePointsOfConnectedFaces.Add(polyPoints[0].PointAtStart);
                    middlePointsOfConnectedFaces.Add(polyPoints[0].PointAtEnd);
                    middlePointsOfConnectedFaces.Add(polyPoints[1].PointAtStart);
                    middlePointsOfConnectedFaces.Add(polyPoints[1].PointAtEnd);

                    handlePoints.Add(handlePointA);
                    handlePoints.Add(handlePointB);
                    #endregion

                    //maintain data count for failure indication
                    failCount++;
                }
                #endregion

                //here create subdivision surface
                Curve[] joinedLines = Curve.JoinCurves(nodeLinesCurve, tolerance);
                foreach (Curve c in joinedLines)
                {
                    buildCount++;

                    //get only points of lines that belong to current srface based on mid point
                    Point3dList currentMiddlePoints = new Point3dList();
                    Point3dList currentHandlePoints = new Point3dList();

                    foreach (Point3d pt in middlePointsOfConnectedFaces)
                    {
                        //parameter of line
                        double lineParameter;
                        c.ClosestPoint(pt, out lineParameter);

                        //check if point is withing the tolerance
                        if (pt.DistanceTo(c.PointAt(lineParameter)) < tolerance)
                            currentMiddlePoints.Add(pt);
                    }

                    foreach (Point3d pt in handlePoints)
                    {
                        //parameter of line
                        double lineParameter;
                        c.ClosestPoint(pt, out lineParameter);

                        //check if point is withing the tolerance
                        if (pt.DistanceTo(c.PointAt(lineParameter)) < tolerance)
                            currentHandlePoints.Add(pt);
                    }

                    //remove duplicate points
                    AA_Points.RemoveDuplicatePoints(currentMiddlePoints, tolerance * 10, out currentMiddlePoints);
                    AA_Points.RemoveDuplicatePoints(currentHandlePoints, tolerance * 10, out currentHandlePoints);

                    if (currentMiddlePoints != null && currentMiddlePoints.Count >= 1 && currentHandlePoints != null && currentHandlePoints.Count >= 1)
                    {
                        //here averaged point of the handles should be pushed towards the node in the distance propotionate to average polyhedron edge size
                        Point3d averageHandle = AA_Points.AveragePoint(currentHandlePoints);

                        Vector3d pushHandle = new Vector3d(averageHandle - nodePosition);
                        pushHandle *= pushNode; //for how much do we push them? Can be from 0 to infinity

                        averageHandle = nodePosition + pushHandle;

                        //get node connections from polyhedrons below and create quads
                        bool convertSuccessful = (c.TryGetPolyline(out Polyline faceBordersPolyline));

                        if (convertSuccessful && faceBordersPolyline != null && faceBordersPolyline.IsValid && faceBordersPolyline.IsClosed)
                        {
                            List<Polyline> facePolys = new List<Polyline>();
                            List<LineCurve> faceLines = new List<LineCurve>();

                            //store face polylines
                            for (int p = 0; p < faceBordersPolyline.Count - 1; p++)
                            {
                                // Each segment of the loop is fanned to the pushed average handle,
                                // which forms triangles that share that apex.
                                facePolys.Add(new Polyline(3) { faceBordersPolyline[p], averageHandle, faceBordersPolyline[p + 1] });
                            }

                            //add lines for centerlines
                            for (int f = 0; f < currentMiddlePoints.Count; f++)
                            {
                                faceLines.Add(new LineCurve(new Line(currentMiddlePoints[f], averageHandle)));
                            }

                            //once we added all the info to storages check if polyline curve belongs to any of the lines that we have (by the mid point of the curve)
                            foreach (LineCurve lc in faceLines)
                            {
                                buildCount++;

                                //set parameter of the curve to that one
                                Point3d lineMid = lc.Line.PointAt(0.5);

                                List<Polyline> linePolylinePoints = new List<Polyline>();

                                //find curves whichs point is withing the tolerance with mid points of lines
                                foreach (Polyline polyline in facePolys)
                                {
                                    if (lineMid.DistanceTo(polyline.ClosestPoint(lineMid)) < tolerance)
                                        linePolylinePoints.Add(polyline);
                                }

                                // A centerline must lie on exactly two fan triangles, the ones on
                                // either side of it, or no quad is built for it.
                                if (linePolylinePoints.Count != 2)
                                    continue;


                                //create a mesh based on data
                                //1. split points into handle 
                                Point3dList pointsToConnectA = new Point3dList();
                                Point3dList pointsToConnectB = new Point3dList();

                                //check which polys are closest to the cenetrline curves that we have
                                foreach (Point3d poPt in linePolylinePoints[0])
                                    if (poPt.DistanceTo(lc.Line.ClosestPoint(poPt, true)) < tolerance)
                                        pointsToConnectA.Add(poPt);

                                foreach (Point3d poPt in linePolylinePoints[0])
                                    if (poPt.DistanceTo(lc.Line.ClosestPoint(poPt, true)) > tolerance * 20)
                                        pointsToConnectB.Add(poPt);

                                foreach (Point3d poPt in linePolylinePoints[1])
                                    if (poPt.DistanceTo(lc.Line.ClosestPoint(poPt, true)) > tolerance * 20)
                                        pointsToConnectB.Add(poPt);

                                //are the collections correct?
                                if (pointsToConnectA.Count != 2 || pointsToConnectB.Count != 2)
                                    continue;

                                int meshCount = formMesh.Vertices.Count;
                                MeshVertexList formMeshVertices = formMesh.Vertices;

                                Point3dList edgeVertices = new Point3dList(4);
                                // A and B alternate so that the quad goes around its outline as
                                // A0, B0, A1, B1 instead of crossing over itself.
                                edgeVertices.Add(pointsToConnectA[0]);
                                edgeVertices.Add(pointsToConnectB[0]);
                                edgeVertices.Add(pointsToConnectA[1]);
                                edgeVertices.Add(pointsToConnectB[1]);

                                formMeshVertices.AddVertices(edgeVertices);

                                formMesh.Faces.AddFace(meshCount, meshCount + 1, meshCount + 2, meshCount + 3);

                                //maintain data count for failure indication
                                failCount++;
                            }

                            // Each closed loop that was meshed adds one to failCount, matching the
                            // buildCount added for that loop, whether or not all its centerline
                            // quads were built.
                            failCount++;
                        }
                    }
                }

                //clean up current mesh
                formMesh.Normals.ComputeNormals();
                formMesh.Vertices.CombineIdentical(true, true);
                formMesh.Compact();
                formMesh.Normals.ComputeNormals();
                formMesh.UnifyNormals();

                form3d.Add(formMesh, path);
            }
            #endregion

            #region 3D result validation

            // failCount counts completed parts despite its name, so true means every edge strip,
            // joined loop and loop quad that was started was also finished.
            if (buildCount == failCount)
                return true;
            else
                return false;

            #endregion
        }

        /// <summary>
        /// Generate result a 3D form diagram at edges.
        /// </summary>
        /// <param name="tolerance">Geometric tolerance of the script.</param>
        /// <param name="pushEdge">Push edge mesh towards node face centroids.</param>
        /// <param name="twist">Twist value that represents how much edges will be twisted.</param>
        /// <param name="edgeSafetyCoef">How close to the nodes you want to limit the force diagram faces?</param>
        /// <param name="form3d">Result: form 3d at edges.</param>
        /// <returns>True if operation was sucesseful.</returns>
        public bool GenerateFormAtEdges(double tolerance, double pushEdge, double twist, double resolution, double edgeSafetyCoef, out DataTree<Mesh> form3d)
        {
            form3d = new DataTree<Mesh>();

            //validate this object
            if (!IsValid)
            {
                // Unlike GenerateFormAtNodes, which returns empty trees, this method gives a null
                // tree when the form is invalid.
                form3d = null;
                return false;
            }

            int buildCount = 0;
            int failCount = 0;

            #region edgeSafetyCoef
            // Same clamp as in GenerateFormAtNodes: the absolute value, held within 0.15 to 0.45.
            if (edgeSafetyCoef < 0)
                edgeSafetyCoef = Math.Abs(edgeSafetyCoef);

            if (edgeSafetyCoef < 0.15)
                edgeSafetyCoef = 0.15;

            if (edgeSafetyCoef > 0.45)
                edgeSafetyCoef = 0.45;
            #endregion

            //build mesh form
            #region mesh form at edges
            int count = 0;
            foreach (var e in Edges3D)
            {
                #region setup tree path
                GH_Path path = new GH_Path(count);
                count++;
                #endregion

                // One part is counted per edge and completed only after its mesh is added, so any
                // edge skipped by a continue makes the result false.
                buildCount++;

                #region build a mesh
                Mesh formMesh = new Mesh();
                #endregion

                #region get nodes position 
                List<Node3D> nodePositionsFromNodes = new List<Node3D>();

                Node3D n0 = Node3D.FindIndex(Nodes3D, e.Edge.StartNode.Index);
                Node3D n1 = Node3D.FindIndex(Nodes3D, e.Edge.EndNode.Index);

                if (n0 != null) 
                    nodePositionsFromNodes.Add(n0);
                if (n1 != null)
                    nodePositionsFromNodes.Add(n1);

                // Edges with no inner node at either end are skipped.
                if (nodePositionsFromNodes == null || nodePositionsFromNodes.Count < 1)
                    continue;

                #endregion

                #region get face shape
                // The lookup result is not checked for null before PolyRelaxed is read.
                Polyline facePolyRelaxed = Face3D.FindIndex(Faces3D, e.Edge.Connectivity_Face.Index).PolyRelaxed.Duplicate();

                //close polylines so all faces will be generated
                facePolyRelaxed.Add(facePolyRelaxed[0]);

                //simplify polylines so it will behave nicely
                AA_Curves.ReducePolyline(facePolyRelaxed, tolerance, out Polyline polyReduced);

                facePolyRelaxed = polyReduced;

                if (facePolyRelaxed.IsClosed)
                    facePolyRelaxed.RemoveAt(facePolyRelaxed.Count - 1);
                #endregion
                
                #region face validation

                if (facePolyRelaxed == null || facePolyRelaxed.IsValid == false || facePolyRelaxed.Count < 3)
                    continue;
                #endregion

                #region edge shape

                LineCurve edgeLine = new LineCurve(new Line(e.Edge.Line.From, e.Edge.Line.To));

                Point3dList twoPointsOnEdge = new Point3dList();

                #region find points on edges

                //if connected to one node
                if (nodePositionsFromNodes.Count == 1)
                {
                    //distance between the node and the edge

                    double nodeSize = nodePositionsFromNodes[0].NodeSize;
                    // Here the cap is the whole edge length times the coefficient, so with two
                    // inner nodes each inset is at most 0.45 of the edge and the two points cannot
                    // cross. For example, an edge of 10 with coefficient 0.3 limits each inset to
                    // 3.
                    if (nodeSize > edgeLine.GetLength() * edgeSafetyCoef) //this mess everything up
                        nodeSize = edgeLine.GetLength() * edgeSafetyCoef;

                    //vector for node and edge
                    Point3d nodePosition = nodePositionsFromNodes[0].Node.LocationUpdated;
                    Vector3d vectorNode = new Vector3d(edgeLine.PointAtNormalizedLength(0.5) - nodePosition);
                    vectorNode.Unitize();

                    if (Math.Abs(vectorNode.Length - 1) > tolerance)
                        vectorNode /= vectorNode.Length;

                    twoPointsOnEdge.Add(nodePosition + vectorNode * nodeSize);

                    //second point
                    if (nodePosition.DistanceTo(e.Edge.Line.From) < nodePosition.DistanceTo(e.Edge.Line.To))
                        twoPointsOnEdge.Add(e.Edge.Line.To);
                    else
                        twoPointsOnEdge.Add(e.Edge.Line.From);
                }

                else if (nodePositionsFromNodes.Count == 2)
                {
                    foreach (Node3D n in nodePositionsFromNodes)
                    {
                        //distance between the node and the edge
                        double nodeSize = n.NodeSize;
                        if (nodeSize > edgeLine.GetLength() * edgeSafetyCoef) //this mess everything up
                            nodeSize = edgeLine.GetLength() * edgeSafetyCoef;

                        //vector for node and edge
                        Point3d nodePosition = n.Node.LocationUpdated;
                        Vector3d vectorNode = new Vector3d(edgeLine.PointAtNormalizedLength(0.5) - nodePosition);
                        vectorNode.Unitize();

                        if (Math.Abs(vectorNode.Length - 1) > tolerance)
                            vectorNode /= vectorNode.Length;
                        
                        twoPointsOnEdge.Add(nodePosition + vectorNode * nodeSize);
                       
                    }
                }

                else
                    continue;
                #endregion

                if (twoPointsOnEdge == null || twoPointsOnEdge.Count != 2)
                    continue;

                //here we need to define orientation of the relaxed polyline in a right way
                //find all polylines to be created

                List<Polyline> polyLines = new List<Polyline>();

                // The plane comes from the face centroid and its first two points, and each copy
                // is moved to a point on the edge with these same axes, so the two sections stay
                // parallel and aligned.
                Plane basePlans = new Plane(AA_Points.AveragePoint(facePolyRelaxed), facePolyRelaxed[0], facePolyRelaxed[1]);

                foreach (Point3d tP in twoPointsOnEdge)
                {
                    Plane translateTo = new Plane(tP, basePlans.XAxis, basePlans.YAxis);

                    Polyline polyLineTransformed;
                    polyLineTransformed = facePolyRelaxed.Duplicate();

                    Transform planeTransform = Transform.PlaneToPlane(basePlans, translateTo);
                    polyLineTransformed.Transform(planeTransform);

                    //keep only valid polylines
                    if (polyLineTransformed != null && polyLineTransformed.IsValid && polyLineTransformed.Count > 0)
                        polyLines.Add(polyLineTransformed);
                }
                #endregion

                if (polyLines == null || polyLines.Count != 2)
                    continue;

                //make sure the polylines are closed
                for (int i = 0; i < polyLines.Count; i++)
                {
                    // Both sections are closed and reduced with ten times the tolerance. If the
                    // reduction drops different points from each, the segment counts differ and
                    // the edge is skipped below.
                    polyLines[i].Add(polyLines[i][0]);

                    AA_Curves.ReducePolyline(polyLines[i], tolerance * 10, out Polyline polyTemp);

                    polyLines[i] = polyTemp;
                }

                List<LineCurve> polyLinesA = new List<LineCurve>();
                List<LineCurve> polyLinesB = new List<LineCurve>();

                for (int i = 0; i < polyLines.Count; i++)
                {
                    List<LineCurve> currentLines = new List<LineCurve>();

                    Polyline polyline = polyLines[i];
                    for (int j = 0; j < polyline.Count - 1; j++)
                        currentLines.Add(new LineCurve(new Line(polyline[j], polyline[j + 1])));

                    //add them to the storage
                    if (i == 0)
                        polyLinesA.AddRange(currentLines);
                    else if (i == 1)
                        polyLinesB.AddRange(currentLines);
                }

                //check if the those groups match
                if (polyLinesA == null || polyLinesB == null || polyLinesA.Count != polyLinesB.Count)
                {
                    continue;
                }

                //create mesh for each face
                for (int i = 0; i < polyLinesA.Count; i++)
                {
                    // Quad i joins segment i of both sections as A start, B start, B end, A end,
                    // which follows the shared side around its outline.
                    int meshCount = formMesh.Vertices.Count;
                    MeshVertexList formMeshVertices = formMesh.Vertices;

                    Point3dList edgeVertices = new Point3dList(4);
                    edgeVertices.Add(polyLinesA[i].PointAtStart);
                    edgeVertices.Add(polyLinesB[i].PointAtStart);
                    edgeVertices.Add(polyLinesB[i].PointAtEnd);
                    edgeVertices.Add(polyLinesA[i].PointAtEnd);

                    formMeshVertices.AddVertices(edgeVertices);

                    formMesh.Faces.AddFace(meshCount, meshCount + 1, meshCount + 2, meshCount + 3);
                }

                formMesh.Normals.ComputeNormals();
                formMesh.Vertices.CombineIdentical(true, true);
                formMesh.Compact();
                formMesh.Normals.ComputeNormals();
                formMesh.UnifyNormals();


                form3d.Add(formMesh, path);

                //maintain data count for failure indication
                failCount++;
            }
            #endregion

            if (buildCount == failCount)
                return true;
            else
                return false;
        }
        #endregion
    }
}
