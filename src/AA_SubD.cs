/*
 * Works on RhinoCommon SubD objects in three ways: offsetting a SubD through its control net,
 * reading and setting crease, corner and dart tags on edges and vertices, and gathering
 * per-element display data. OffsetSubD turns the control net into a mesh and offsets it with
 * AA_Meshes.OffsetMesh. It then rebuilds a SubD and carries tags over by nearest-point matching
 * against the input. SetSubDEdge and SetSubDVertex edit tags in place, use SubDEdge_IsNaked,
 * SubDVertex_IsNaked and SubDVertex_HasCreaseEdge to choose vertex tags, and refresh the SubD
 * after each change. Failure is reported as a false return with a message in errorMsg.
 */
using Rhino.Collections;
using Rhino.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    /// <summary>
    /// Stateless helpers: every member is static and works only on the arguments passed in.
    /// </summary>
    public class AA_SubD
    {
        /// <summary>
        /// Returns true with newSubD on success, or false with errorMsg and newSubD left null.
        /// Before iterations reaches OffsetMesh it is made non-negative and capped at 1000. A
        /// distance whose magnitude is under 1e-6 returns a duplicate of the input unchanged.
        /// </summary>
        public static bool OffsetSubD(SubD subd, double distance, int iterations, out SubD newSubD, out string errorMsg)
        {
            newSubD = null;
            errorMsg = "";
            if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
            {
                errorMsg = "Invalid input subd";
                return false;
            }
            // Rejects NaN and infinite distances before any geometry is built.
            if (double.IsNaN(distance) || double.IsInfinity(distance) ||
                double.IsNegativeInfinity(distance))
            {
                errorMsg = "Invalid value for distance";
                return false;
            }
            if (double.IsNaN(iterations) || double.IsInfinity(iterations) ||
                double.IsNegativeInfinity(iterations))
            {
                errorMsg = "Invalid value for iterations";
                return false;
            }
            // Negative counts are taken as their magnitude and large ones are clamped, e.g. -5
            // runs 5 iterations and 2500 runs 1000.
            if (iterations < 0)
                iterations = Math.Abs(iterations);
            if (iterations > 1000)
                iterations = 1000;
            // A near-zero offset skips the mesh round trip, so the result keeps the input's
            // topology and tags exactly.
            if (Math.Abs(distance) < 0.000001)
            {
                newSubD = subd.Duplicate() as SubD;
                return true;
            }
            else
            {
                // The offset is applied to the control net, not to the limit surface, so the limit
                // surface moves only through its new control points.
                Mesh controlNetMesh = Mesh.CreateFromSubDControlNet(subd);
                if (controlNetMesh == null || controlNetMesh.IsValid == false ||
                    controlNetMesh.Vertices.Count < 1 ||
                    controlNetMesh.Faces.Count < 1)
                {
                    errorMsg = "Unable to extract subd control mesh";
                    return false;
                }
                // Removes unused vertices and degenerate faces, then merges coincident vertices so
                // neighbouring faces share them. The mesh is compacted next, and normals are
                // computed last so they reflect the merged topology.
                controlNetMesh.Vertices.CullUnused();
                controlNetMesh.Faces.CullDegenerateFaces();
                controlNetMesh.Vertices.CombineIdentical(true, true);
                controlNetMesh.Compact();
                controlNetMesh.Normals.ComputeNormals();
                // Any failure or empty result from the mesh offset aborts with a message while
                // newSubD is still null.
                bool controlNetMeshOffset = AA_Meshes.OffsetMesh(controlNetMesh, distance, false, iterations, out Mesh offsetControlMesh);
                if (controlNetMeshOffset == false || offsetControlMesh == null || offsetControlMesh.IsValid == false ||
                    offsetControlMesh.Vertices.Count < 1 ||
                    offsetControlMesh.Faces.Count < 1)
                {
                    errorMsg = "Unable to offset control mesh";
                    return false;
                }
                // The rebuilt SubD takes its tags from the mesh conversion, not from the input;
                // the two matching passes below copy the input's tags across.
                newSubD = SubD.CreateFromMesh(offsetControlMesh);
                // Holds the input's vertex control points in id order; a list index is turned back
                // into an id by adding one.
                Point3dList controlPts = new Point3dList();
                for (int i = 0; i < subd.Vertices.Count; i++)
                {
                    // Vertices are looked up by id i + 1, except that i == 0 uses the first vertex
                    // of the list. Vertices with unset or invalid control points are skipped.
                    SubDVertex subdV = subd.Vertices.Find(i + 1);
                    if (i == 0)
                        subdV = subd.Vertices.First;
                    if (subdV == null || subdV.ControlNetPoint == Point3d.Unset ||
                       subdV.ControlNetPoint.IsValid == false)
                        continue;
                    controlPts.Add(subdV.ControlNetPoint);
                }
                // Each new vertex takes the tag of the input vertex whose control point lies
                // nearest its own, found with ClosestIndex. Example: if the nearest stored point
                // is at index 3, the input vertex with id 4 supplies the tag.
                for (int i = 0; i < newSubD.Vertices.Count; i++)
                {
                    SubDVertex subdV = newSubD.Vertices.Find(i + 1);
                    if (i == 0)
                        subdV = newSubD.Vertices.First;
                    if (subdV == null || subdV.ControlNetPoint == Point3d.Unset ||
                       subdV.ControlNetPoint.IsValid == false)
                        continue;
                    int currentIndex = controlPts.ClosestIndex(subdV.ControlNetPoint);
                    SubDVertex originalV = subd.Vertices.Find(currentIndex + 1);
                    if (currentIndex == 0)
                        originalV = subd.Vertices.First;
                    if (originalV == null || originalV.ControlNetPoint == Point3d.Unset ||
                       originalV.ControlNetPoint.IsValid == false)
                        continue;
                    subdV.Tag = originalV.Tag;
                }
                // The same list is reused for edges and now holds the midpoint of each input
                // edge's control-net line.
                controlPts.Clear();
                for (int i = 0; i < subd.Edges.Count; i++)
                {
                    SubDEdge subdV = subd.Edges.Find(i + 1);
                    if (i == 0)
                        subdV = subd.Edges.First();
                    if (subdV == null || subdV.ControlNetLine == Line.Unset ||
                       subdV.ControlNetLine.IsValid == false)
                        continue;
                    controlPts.Add(subdV.ControlNetLine.PointAt(0.5));
                }
                // Each new edge copies the tag of the input edge whose control-line midpoint is
                // nearest its own midpoint; the index is mapped back to id index + 1.
                for (int i = 0; i < newSubD.Edges.Count; i++)
                {
                    SubDEdge subdV = newSubD.Edges.Find(i + 1);
                    if (i == 0)
                        subdV = newSubD.Edges.First();
                    if (subdV == null || subdV.ControlNetLine == Line.Unset ||
                       subdV.ControlNetLine.IsValid == false)
                        continue;
                    int currentIndex = controlPts.ClosestIndex(subdV.ControlNetLine.PointAt(0.5));
                    SubDEdge originalV = subd.Edges.Find(currentIndex + 1);
                    
                    if (originalV == null || originalV.ControlNetLine == Line.Unset ||
                       originalV.ControlNetLine.IsValid == false)
                        continue;
                    subdV.Tag = originalV.Tag;
                }

                // Clears the cached evaluation and recomputes tags and sector coefficients so the
                // copied tags shape the limit surface.
                newSubD.ClearEvaluationCache();
                newSubD.UpdateAllTagsAndSectorCoefficients();
                return true;
            }
        }
        /// <summary>
        /// Looks the edge up by id and counts it as naked only when exactly one face uses it. Edges
        /// with zero, two or more faces return false.
        /// </summary>
        public static bool SubDEdge_IsNaked(SubD subd, int edgeIdentifier)
        {
            SubDEdge edge = subd.Edges.Find(edgeIdentifier);
            if (edge.FaceCount == 0)
            {
                return false;
            }
            else if (edge.FaceCount == 1)
            {
                return true;
            }
            else if (edge.FaceCount == 2)
            {
                return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// A vertex is naked when any of its edges is naked under SubDEdge_IsNaked. The loop stops
        /// at the first hit, and a vertex with no edges returns false.
        /// </summary>
        public static bool SubDVertex_IsNaked(SubD subd, int vertexIdentifier)
        {
            SubDVertex vertex = subd.Vertices.Find(vertexIdentifier);
            bool isNaked = false;
            List<SubDEdge> edges = vertex.Edges.ToList();
            foreach (SubDEdge edge in edges)
            {
                if (SubDEdge_IsNaked(subd, (int)edge.Id))
                {
                    isNaked = true;
                    break;
                }
            }
            return isNaked;
        }
        /// <summary>
        /// Counts the vertex's edges tagged Crease into creaseCound and returns whether that count
        /// is above zero. Example: a vertex with three edges, two of them creased, gives true and
        /// 2.
        /// </summary>
        public static bool SubDVertex_HasCreaseEdge(SubD subd, int vertexIdentifier, out int creaseCound)
        {
            creaseCound = 0;
            SubDVertex vertex = subd.Vertices.Find(vertexIdentifier);
            bool hasCreaseEdge = false;
            List<SubDEdge> edges = vertex.Edges.ToList();
            foreach (SubDEdge edge in edges)
            {
                if (edge.Tag == SubDEdgeTag.Crease)
                {
                    hasCreaseEdge = true;
                    creaseCound = creaseCound + 1;
                }
            }
            return hasCreaseEdge;
        }
        /// <summary>
        /// Pairs edgeIdentifiers with creaseEdges by position: true tags the edge Crease and retags
        /// its end vertices, false makes the edge and both ends Smooth. subd is edited in place.
        /// </summary>
        public static bool SetSubDEdge(ref SubD subd, List<int> edgeIdentifiers, List<bool> creaseEdges, out string errorMsg)
        {
            errorMsg = "";
            if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
            {
                errorMsg = "Invalid input subd";
                return false;
            }
            if (edgeIdentifiers == null || edgeIdentifiers.Count < 1)
            {
                errorMsg = "Invalid input for edge indices";
                return false;
            }
            // Drops ids outside 1..Edges.Count from the caller's list in place. i steps back after
            // each removal so the element that slides into that slot is still checked. Example:
            // [0, 3, 99] on a SubD with 10 edges leaves [3].
            for (int i = 0; i < edgeIdentifiers.Count; i++)
            {
                if (double.IsNaN(edgeIdentifiers[i]) || double.IsInfinity(edgeIdentifiers[i]) ||
                double.IsNegativeInfinity(edgeIdentifiers[i]))
                {
                    edgeIdentifiers.RemoveAt(i);
                    i--;
                    continue;
                }
                if (edgeIdentifiers[i] < 1)
                {
                    edgeIdentifiers.RemoveAt(i);
                    i--;
                    continue;
                }
                if (edgeIdentifiers[i] > subd.Edges.Count)
                {
                    edgeIdentifiers.RemoveAt(i);
                    i--;
                    continue;
                }
            }
            if (edgeIdentifiers == null || edgeIdentifiers.Count < 1)
            {
                errorMsg = "Not enough valid edge indices";
                return false;
            }
            if (creaseEdges == null || creaseEdges.Count < 1)
            {
                errorMsg = "The list of edge creases is invalid";
                return false;
            }
            // The length check runs after filtering, so the lists must match once out-of-range ids
            // have been removed.
            if (edgeIdentifiers.Count != creaseEdges.Count)
            {
                errorMsg = "The number of elements in two lists don't match - identifiers and edge creases";
                return false;
            }
            for (int i = 0; i < edgeIdentifiers.Count; i++)
            {
                // identify the edge
                SubDEdge edge = subd.Edges.Find(edgeIdentifiers[i]);
                // A missing edge writes errorMsg and the loop moves on, so the method can return
                // true with a non-empty message.
                if (edge == null || edge.ControlNetLine == Line.Unset ||
                    edge.ControlNetLine.IsValid == false)
                {
                    errorMsg = "Unable to find subd edge: " + edgeIdentifiers[i].ToString();
                    continue;
                }
                // extract current tag
                SubDEdgeTag currentTag = edge.Tag;
                // determine the vertices
                SubDVertex vertex1 = edge.VertexFrom;
                SubDVertex vertex2 = edge.VertexTo;
                // determine if naked and crease types of vertices
                bool isVertex1Naked = SubDVertex_IsNaked(subd, (int)vertex1.Id);
                bool isVertex2Naked = SubDVertex_IsNaked(subd, (int)vertex2.Id);
                // change the edge crease
                if (creaseEdges[i] == true)
                {
                    edge.Tag = SubDEdgeTag.Crease;
                    // The crease counts are taken after this edge is creased, so they include it.
                    bool isVertex1Crease = SubDVertex_HasCreaseEdge(subd, (int)vertex1.Id, out int ccc1);
                    bool isVertex2Crease = SubDVertex_HasCreaseEdge(subd, (int)vertex2.Id, out int ccc2);
                    // An interior vertex with one crease edge (this one) becomes a Dart. With two
                    // crease edges, Crease is OR-ed into its existing tag. Any other count, or a
                    // naked vertex, becomes a Corner.
                    if (isVertex1Naked == false && ccc1 == 1)
                        vertex1.Tag = SubDVertexTag.Dart;
                    else if (ccc1 == 2)
                        vertex1.Tag = vertex1.Tag | SubDVertexTag.Crease;
                    else
                        vertex1.Tag = SubDVertexTag.Corner;
                    if (isVertex2Naked == false && ccc2 == 1)
                        vertex2.Tag = SubDVertexTag.Dart;
                    else if (ccc2 == 2)
                        vertex2.Tag = vertex2.Tag | SubDVertexTag.Crease;
                    else
                        vertex2.Tag = SubDVertexTag.Corner;
                }
                else
                {
                    // Clearing a crease resets the edge and both end vertices to Smooth, whatever
                    // other creases meet at those vertices.
                    edge.Tag = SubDEdgeTag.Smooth;
                    vertex1.Tag = SubDVertexTag.Smooth;
                    vertex2.Tag = SubDVertexTag.Smooth;
                }
                if (subd == null || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
                {
                    errorMsg = "The function created invalid SubD";
                    return false;
                }
                // An invalid SubD at this point only records a message; the refresh below still
                // runs, and the check after it decides whether to fail.
                if (subd.IsValid == false)
                {
                    errorMsg = "Unable to change the SubD Edge: " + edgeIdentifiers[i].ToString();
                }
                // The refresh runs after every edge, so each later edge in the list sees the tags
                // and crease counts left by the earlier ones.
                subd.ClearEvaluationCache();
                subd.UpdateAllTagsAndSectorCoefficients();
                if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
                {
                    errorMsg = "The function created invalid SubD";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Pairs vertexIdentifiers with vertexCreases by position. true makes the vertex a Corner
        /// and creases every edge at it; false makes it Smooth and retags its edges. subd is edited
        /// in place.
        /// </summary>
        public static bool SetSubDVertex(ref SubD subd, List<int> vertexIdentifiers, List<bool> vertexCreases, out string errorMsg)
        {
            errorMsg = "";
            if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
            {
                errorMsg = "Invalid input subd";
                return false;
            }
            // Filters in place like SetSubDEdge, keeping only ids in 1..Vertices.Count.
            for (int i = 0; i < vertexIdentifiers.Count; i++)
            {
                if (double.IsNaN(vertexIdentifiers[i]) || double.IsInfinity(vertexIdentifiers[i]) ||
                double.IsNegativeInfinity(vertexIdentifiers[i]))
                {
                    vertexIdentifiers.RemoveAt(i);
                    i--;
                    continue;
                }
                if (vertexIdentifiers[i] < 1)
                {
                    vertexIdentifiers.RemoveAt(i);
                    i--;
                    continue;
                }
                if (vertexIdentifiers[i] > subd.Vertices.Count)
                {
                    vertexIdentifiers.RemoveAt(i);
                    i--;
                    continue;
                }
            }
            if (vertexIdentifiers == null || vertexIdentifiers.Count < 1)
            {
                errorMsg = "Not enough valid vertex indices";
                return false;
            }
            if (vertexCreases == null || vertexCreases.Count < 1)
            {
                errorMsg = "The list of vertex creases is invalid";
                return false;
            }
            if (vertexIdentifiers.Count != vertexCreases.Count)
            {
                errorMsg = "The number of elements in two lists don't match - identifiers and vertex creases";
                return false;
            }
            for (int i = 0; i < vertexIdentifiers.Count; i++)
            {
                // identify the vertex
                SubDVertex vertex = subd.Vertices.Find(vertexIdentifiers[i]);
                // Unlike SetSubDEdge, a missing vertex ends the call with false, and changes
                // already made to earlier vertices stay in subd.
                if (vertex == null || vertex.ControlNetPoint == Point3d.Unset ||
                    vertex.ControlNetPoint.IsValid == false)
                {
                    errorMsg = "Unable to find subd vertex: " + vertexIdentifiers[i].ToString();
                    return false;
                }
                // extract current tag
                SubDVertexTag currentTag = vertex.Tag;
                bool isVertexNaked = SubDVertex_IsNaked(subd, (int)vertex.Id);
                bool isVertexCrease = SubDVertex_HasCreaseEdge(subd, (int)vertex.Id, out int ccc);
                // change the vertex crease
                if (vertexCreases[i] == false)
                {
                    // The vertex is set Smooth before its edges are visited, so each edge test
                    // reads the vertex's new tag. An edge becomes SmoothX only when both its ends
                    // are non-Smooth, otherwise Smooth.
                    vertex.Tag = SubDVertexTag.Smooth;
                    List<SubDEdge> connectedEdges = vertex.Edges.ToList();
                    foreach (SubDEdge edge in connectedEdges)
                    {
                        if (edge.VertexFrom.Tag != SubDVertexTag.Smooth &&
                            edge.VertexTo.Tag != SubDVertexTag.Smooth)
                            edge.Tag = SubDEdgeTag.SmoothX;
                        else
                        edge.Tag = SubDEdgeTag.Smooth;
                    }
                }
                else
                {
                    // Makes the vertex a Corner with every incident edge creased, whatever those
                    // edges were before.
                    vertex.Tag = SubDVertexTag.Corner;
                    List<SubDEdge> connectedEdges = vertex.Edges.ToList();
                    foreach (SubDEdge edge in connectedEdges)
                    {
                        edge.Tag = SubDEdgeTag.Crease;
                    }
                }
                if (subd == null || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
                {
                    errorMsg = "The function created invalid SubD";
                    return false;
                }
                // As in SetSubDEdge, invalidity here only records a message, and the check after
                // the refresh decides whether to return false.
                if (subd.IsValid == false)
                {
                    errorMsg = "Unable to change the SubD Vertex: " + vertexIdentifiers[i].ToString();
                }
                subd.ClearEvaluationCache();
                subd.UpdateAllTagsAndSectorCoefficients();
                if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
                {
                    errorMsg = "The function created invalid SubD";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds parallel lists with one entry per edge id 1..Edges.Count: the edge, a curve, its
        /// midpoint, the id, the tag and a colour. With controlPolygon the curve is the straight
        /// control-net line; otherwise it is the limit-surface edge curve.
        /// </summary>
        public static bool DisplaySubDEdges(SubD subd, bool controlPolygon, out List<SubDEdge> edges, out List<Curve> curves, out List<Point3d> locations, out List<int> identifications, out List<SubDEdgeTag> tags, out List<System.Drawing.Color> colours, out string errorMsg)
        {
            edges = null;
            locations = null;
            identifications = null;
            tags = null;
            errorMsg = "";
            curves = null;
            colours = null;
            if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
            {
                errorMsg = "Invalid input subd";
                return false;
            }
            edges = new List<SubDEdge>();
            curves = new List<Curve>();
            locations = new List<Point3d>();
            identifications = new List<int>();
            tags = new List<SubDEdgeTag>();
            colours = new List<System.Drawing.Color>();
            for (int i = 0; i < subd.Edges.Count; i++)
            {
                int id = i + 1;
                SubDEdge edge = subd.Edges.Find(id);
                // The limit curve is built first and replaced when controlPolygon is set. The
                // midpoint below is taken at half the length of whichever curve is kept.
                Curve curve = edge.ToNurbsCurve(true);
                if (controlPolygon)
                    curve = edge.ControlNetLine.ToNurbsCurve();
                edges.Add(edge);
                curves.Add(curve);
                locations.Add(curve.PointAtNormalizedLength(0.5));
                identifications.Add((int)edge.Id);
                tags.Add(edge.Tag);
                // Each tag case adds one fixed colour. A tag outside these four cases adds none,
                // which leaves colours shorter than the other lists.
                if (edge.Tag == SubDEdgeTag.Crease)
                    colours.Add(System.Drawing.Color.FromArgb(191, 48, 48));
                else if (edge.Tag == SubDEdgeTag.SmoothX)
                    colours.Add(System.Drawing.Color.FromArgb(191, 108, 48));
                else if (edge.Tag == SubDEdgeTag.Smooth)
                    colours.Add(System.Drawing.Color.FromArgb(191, 167, 48));
                else if (edge.Tag == SubDEdgeTag.Unset)
                    colours.Add(System.Drawing.Color.FromArgb(76, 76, 76));
            }
            return true;
        }
        /// <summary>
        /// Same pattern as DisplaySubDEdges for vertex ids 1..Vertices.Count. The location is the
        /// control-net point when controlPolygon is set, otherwise the point on the limit surface.
        /// </summary>
        public static bool DisplaySubDVertices(SubD subd, bool controlPolygon, out List<SubDVertex> vertices, out List<Point3d> locations, out List<int> identifications, out List<SubDVertexTag> tags, out List<System.Drawing.Color> colours, out string errorMsg)
        {
            vertices = null;
            locations = null;
            identifications = null;
            tags = null;
            errorMsg = "";
            colours = null;
            if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
            {
                errorMsg = "Invalid input subd";
                return false;
            }
            vertices = new List<SubDVertex>();
            locations = new List<Point3d>();
            identifications = new List<int>();
            tags = new List<SubDVertexTag>();
            colours = new List<System.Drawing.Color>();
            for (int i = 0; i < subd.Vertices.Count; i++)
            {
                int id = i + 1;
                SubDVertex vert = subd.Vertices.Find(id);
                vertices.Add(vert);
                if (controlPolygon)
                    locations.Add(vert.ControlNetPoint);
                else
                    locations.Add(vert.SurfacePoint());
                identifications.Add((int)vert.Id);
                tags.Add(vert.Tag);
                // One colour per listed vertex tag; any other tag adds none, so colours can be
                // shorter than the other lists.
                if (vert.Tag == SubDVertexTag.Corner)
                    colours.Add(System.Drawing.Color.FromArgb(48, 120, 191));
                else if (vert.Tag == SubDVertexTag.Crease)
                    colours.Add(System.Drawing.Color.FromArgb(48, 167, 191));
                else if (vert.Tag == SubDVertexTag.Smooth)
                    colours.Add(System.Drawing.Color.FromArgb(48, 191, 167));
                else if (vert.Tag == SubDVertexTag.Dart)
                    colours.Add(System.Drawing.Color.FromArgb(48, 191, 120));
                else if (vert.Tag == SubDVertexTag.Unset)
                    colours.Add(System.Drawing.Color.FromArgb(26, 26, 26));
            }
            return true;
        }
        /// <summary>
        /// Skips faces whose control-net centre is unset or invalid, so the face lists can be
        /// shorter than Faces.Count. Every kept face gets the same colour. The display mesh covers
        /// the whole SubD regardless of skipped faces.
        /// </summary>
        public static bool DisplaySubDFaces(SubD subd, bool controlPolygon, out List<SubDFace> faces, out Mesh meshDisplay, out List<Point3d> locations, out List<int> identifications, out List<System.Drawing.Color> colours, out string errorMsg)
        {
            faces = null;
            locations = null;
            identifications = null;
            errorMsg = "";
            colours = null;
            meshDisplay = null;
            if (subd == null || subd.IsValid == false || subd.Vertices.Count < 1 ||
                subd.Faces.Count < 1)
            {
                errorMsg = "Invalid input subd";
                return false;
            }
            faces = new List<SubDFace>();
            locations = new List<Point3d>();
            identifications = new List<int>();
            colours = new List<System.Drawing.Color>();
            meshDisplay = new Mesh();
            for (int i = 0; i < subd.Faces.Count; i++)
            {
                int id = i + 1;
                SubDFace face = subd.Faces.Find(id);
                if (face == null || face.ControlNetCenterPoint == Point3d.Unset ||
                    face.ControlNetCenterPoint.IsValid == false)
                    continue;
                faces.Add(face);
                if (controlPolygon)
                {
                    locations.Add(face.ControlNetCenterPoint);
                }                    
                else
                {
                    locations.Add(face.SurfaceCenterFrame.Origin);
                }                    
                identifications.Add((int)face.Id);
                colours.Add(System.Drawing.Color.FromArgb(48, 120, 191));
            }
            // controlPolygon picks the control-net mesh; otherwise the limit surface is meshed
            // with a density argument of 4.
            if (controlPolygon)
            {
                meshDisplay = Mesh.CreateFromSubDControlNet(subd);
            }
            else
            {
                meshDisplay = Mesh.CreateFromSubD(subd, 4);
            }
            return true;
        }
    }
}
