/*
 * Turns Brep polyhedra into Rhino meshes and provides mesh offsetting, smoothing, repair, display
 * data and Grasshopper wrapping. PolyhedronToMesh picks one of two private builders.
 * PolyhedronToMeshNgons first runs PolyhedronToMeshClean and then groups the clean mesh's
 * triangles and quads into ngons, one per polyhedron face. OffsetMesh calls OffsetMesh_FaceNormal
 * to get each face's centre, corner indices and oriented normal. The public methods share no
 * state. Each reports success as a bool and returns its data through out or ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Collections;
using Rhino.Geometry;


namespace GraphicStatics3D
{
    /// <summary>
    /// Stateless collection of static mesh routines; nothing here keeps data between calls.
    /// </summary>
    public class AA_Meshes
    {
        /// <summary>
        /// On bad input the result stays null. Once the input passes, result is an empty mesh and
        /// is replaced only if the chosen builder succeeds. A failed build therefore returns false
        /// with an empty, non-null mesh. ngonSearchToelrance is passed on only when useMeshNgons is
        /// true.
        /// </summary>
        public static bool PolyhedronToMesh (Brep polyhedron, bool useMeshNgons, double modelTolerance, double ngonSearchToelrance, out Mesh result)
        {
            result = null;
            // The polyhedron must be valid and have at least one face and three vertices.
            if (polyhedron == null || !polyhedron.IsValid || polyhedron.Faces.Count < 1 || polyhedron.Vertices.Count < 3) return false;
            result = new Mesh();

            if (useMeshNgons)
            {
                if (PolyhedronToMeshNgons(polyhedron, modelTolerance, ngonSearchToelrance, out Mesh nM)) result = nM.DuplicateMesh();
            }
            else
            {
                if (PolyhedronToMeshClean(polyhedron, modelTolerance, out Mesh cM)) result = cM.DuplicateMesh();
            }
            // A failed builder leaves the empty mesh from above in place, which has no faces, so
            // the method returns false.
            if (result != null && result.IsValid && result.Faces.Count > 0 && result.Vertices.Count > 0) return true;
            else return false;
        }

        /// <summary>
        /// Builds one mesh whose vertex list is the Brep's vertex list. Each Brep face is meshed on
        /// its own, and every corner of that face mesh is snapped to the nearest Brep vertex.
        /// Because of this, neighbouring faces share vertex indices instead of carrying duplicate
        /// points.
        /// </summary>
        private static bool PolyhedronToMeshClean (Brep polyhedron, double tolerance, out Mesh result)
        {
            result = new Mesh();
            
            // Create reference vertex list 
            Point3dList vList = new Point3dList();
            foreach (BrepVertex bV in polyhedron.Vertices)
            {
                if (bV == null || !bV.IsValid) continue;
                // result.Vertices and vList are filled in the same order and skip the same invalid
                // vertices. An index returned by vList.ClosestIndex therefore addresses the same
                // point in result.Vertices.
                result.Vertices.Add(new Point3d(bV.Location));
                vList.Add(new Point3d(bV.Location));
            }
            if (vList.Count < 3) return false;

            // Retrive result faces
            foreach(BrepFace bF in polyhedron.Faces)
            {
                // Copies the single face into its own Brep so it can be turned into a polyline or
                // meshed alone.
                Brep bFace = bF.DuplicateFace(false);
                Mesh bFMesh = new Mesh();

                // Retrieve face polyline
                if (!AA_Breps.PolylineFromSingleBrepFace(bFace, true, tolerance, out Polyline pLine))
                {
                    // Fallback for faces that give no polyline. The face is meshed by Rhino with
                    // density 0.0, only the first mesh returned is used, and faces that give no
                    // mesh are skipped.
                    MeshingParameters mP = new MeshingParameters(0.0);
                    Mesh[] bFMeshR = Mesh.CreateFromBrep(bFace, mP);
                    if (bFMeshR == null || bFMeshR.Length < 1) continue;
                    bFMesh = bFMeshR[0].DuplicateMesh();
                }
                else
                {
                    // Convert face polyline to mesh
                    if (pLine.Count > 5)
                    {
                        // The polyline is closed, so its last point repeats the first. A count
                        // above 5 means more than four corners, and these are triangulated by
                        // CreateFromClosedPolyline.
                        Mesh check = Mesh.CreateFromClosedPolyline(pLine);
                        if (check == null || check.Vertices.Count < 1) continue;
                        bFMesh = check.DuplicateMesh();
                    }
                    else if (pLine.Count == 5)
                    {
                        // Count 5 means four distinct corners; the loop stops before index 4, the
                        // repeated closing point, and builds one quad.
                        for (int v = 0; v < 4; v++) bFMesh.Vertices.Add(pLine[v]);
                        bFMesh.Faces.AddFace(0, 1, 2, 3);
                    }
                    else if (pLine.Count == 4)
                    {
                        // Count 4 means three distinct corners and builds one triangle. Fewer than
                        // four points cannot close a face, so the face is skipped.
                        for (int v = 0; v < 3; v++) bFMesh.Vertices.Add(pLine[v]);
                        bFMesh.Faces.AddFace(0, 1, 2);
                    }
                    else continue;

                }
                // Convert vertex references
                foreach (MeshFace bFM in bFMesh.Faces)
                {
                    // Triangle face
                    if (bFM.IsTriangle)
                    {
                        // Each corner is replaced by the index of the nearest Brep vertex,
                        // whatever its distance. Example: a face-mesh corner at (1,0,0) with
                        // vList[5] = (1,0,0) becomes index 5 in the result face.
                        Point3d pt1 = (Point3d)bFMesh.Vertices[bFM.A];
                        Point3d pt2 = (Point3d)bFMesh.Vertices[bFM.B];
                        Point3d pt3 = (Point3d)bFMesh.Vertices[bFM.C];

                        int ind1 = vList.ClosestIndex(pt1);
                        int ind2 = vList.ClosestIndex(pt2);
                        int ind3 = vList.ClosestIndex(pt3);

                        result.Faces.AddFace(ind1, ind2, ind3);
                    }
                    // Quad face
                    else if (bFM.IsQuad)
                    {
                        // Same index mapping as the triangle case, applied to all four corners of
                        // a quad.
                        Point3d pt1 = (Point3d)bFMesh.Vertices[bFM.A];
                        Point3d pt2 = (Point3d)bFMesh.Vertices[bFM.B];
                        Point3d pt3 = (Point3d)bFMesh.Vertices[bFM.C];
                        Point3d pt4 = (Point3d)bFMesh.Vertices[bFM.D];

                        int ind1 = vList.ClosestIndex(pt1);
                        int ind2 = vList.ClosestIndex(pt2);
                        int ind3 = vList.ClosestIndex(pt3);
                        int ind4 = vList.ClosestIndex(pt4);

                        result.Faces.AddFace(ind1, ind2, ind3, ind4);
                    }
                }
            }

            // ensure mesh validity 
            result.Compact();
            // Normals are recomputed and then unified so that adjacent faces, meshed separately,
            // end up with consistent orientation.
            result.Normals.ComputeNormals();
            result.UnifyNormals();
            if (!(result != null && result.IsValid)) return false;
            // Compact removes vertices that no face uses. A Brep vertex that no face snapped to
            // therefore changes the count, and the conversion is rejected.
            if (result.Vertices.Count != vList.Count) return false;
            // A solid polyhedron must give a closed mesh, so faces that were skipped above cause
            // failure here.
            if (polyhedron.IsSolid && !result.IsClosed) return false;
            return true;
        }

        /// <summary>
        /// Starts from the clean mesh and, for each polyhedron face with four or more vertices,
        /// collects the mesh vertices and mesh faces lying on it within ngonSearchToelrance. It
        /// then registers them as one MeshNgon. Triangular faces are skipped because they already
        /// are single mesh faces.
        /// </summary>
        private static bool PolyhedronToMeshNgons(Brep polyhedron, double tolerance, double ngonSearchToelrance, out Mesh result)
        {
            result = new Mesh();

            // Create clean mesh
            if (!PolyhedronToMeshClean(polyhedron, tolerance, out Mesh cleanM)) return false;
            result = cleanM.DuplicateMesh();
            result.Compact();
            result.Normals.ComputeNormals();
            result.UnifyNormals();

            // Search for ngons
            for (int f = 0; f < polyhedron.Faces.Count; f++)
            {
                // Get face coplanarity and face center
                Brep face = polyhedron.Faces[f].DuplicateFace(false);
                if (face.Vertices.Count < 4) continue;
                Point3dList pts = new Point3dList();
                foreach (BrepVertex bV in face.Vertices) pts.Add(bV.Location);
                // A face counts as planar only when the plane fit succeeds and every corner lies
                // within the model tolerance of the fitted plane.
                PlaneFitResult flag = Plane.FitPlaneToPoints(pts, out Plane fitP, out double maxDev);
                bool planar = flag == PlaneFitResult.Success && maxDev < tolerance;

                // Search for vertices in face
                List<int> iV = new List<int>();
                for (int v = 0; v < result.Vertices.Count; v++)
                {
                    Point3d thisPt = new Point3d(result.Vertices[v]);

                    // Find distance of vertex from face
                    double flaggedDist;
                    // For planar faces the test uses the fitted infinite plane, so vertices of
                    // other faces lying in that plane also qualify. For non-planar faces the test
                    // uses the distance to the nearest corner of this face.
                    if (planar) flaggedDist = fitP.DistanceTo(thisPt);
                    else flaggedDist = thisPt.DistanceTo(pts[pts.ClosestIndex(thisPt)]);
                    // Plane.DistanceTo is signed, so the absolute value is taken before comparing
                    // with the tolerance.
                    flaggedDist = Math.Abs(flaggedDist);

                    // Add to indices list if point belongs to face
                    if (flaggedDist < ngonSearchToelrance) { iV.Add(v); continue; }
                }
                if (iV.Count < 1) continue;

                // Search for mesh faces in polyhedron face
                List<int> iF = new List<int>();
                for (int m = 0; m < result.Faces.Count; m++)
                {
                    MeshFace thisF = result.Faces[m];
                    Point3d ptA = (Point3d)result.Vertices[thisF.A];
                    Point3d ptB = (Point3d)result.Vertices[thisF.B];
                    Point3d ptC = (Point3d)result.Vertices[thisF.C];
                    // The centre is taken from corners A, B and C only, also for quads; for a
                    // planar quad this point still lies on its plane.
                    Point3d center = (ptA + ptB + ptC) / 3;

                    // Get distance of mesh face center to polyhedron face
                    double flaggedDist;
                    if (planar) flaggedDist = fitP.DistanceTo(center);
                    else flaggedDist = face.ClosestPoint(center).DistanceTo(center);
                    flaggedDist = Math.Abs(flaggedDist);

                    if (flaggedDist < ngonSearchToelrance) { iF.Add(m); continue; }
                }
                if (iF.Count < 1) continue;

                // Add ngon to result
                MeshNgon ngon = MeshNgon.Create(iV, iF);
                // Faces whose ngon cannot be created are skipped, and the other faces are still
                // processed.
                if (ngon == null) continue;
                result.Ngons.AddNgon(ngon);
            }

            // ensure mesh validity 
            if (!(result != null && result.IsValid)) return false;
            // Compared with the polyhedron's full vertex count, so a Brep vertex dropped as
            // invalid while building the clean mesh makes this check fail.
            if (result.Vertices.Count != polyhedron.Vertices.Count) return false;
            if (polyhedron.IsSolid && !result.IsClosed) return false;
            return true;
        }

        /// <summary>
        /// Offsets the mesh with Rhino's Mesh.Offset. When iterations is at least 1, it then moves
        /// each offset face to lie parallel to its original at the requested distance. If solid is
        /// set and the input is open, it also closes the gap with boundary walls and a flipped copy
        /// of the input. On a failed offset, newMesh can still hold the invalid result.
        /// </summary>
        public static bool OffsetMesh (Mesh mesh, double distance, bool solid, int iterations, out Mesh newMesh)
        {
            newMesh = null;
            if (mesh == null || !mesh.IsValid || mesh.Faces.Count < 1 || mesh.Vertices.Count < 1) return false;

            // Offset mesh
            if (mesh.IsSolid) solid = false; //ignore if mesh is a solid
            // The offset is applied with a negated distance, so a positive distance moves the
            // surface along the mesh normals.
            newMesh = mesh.Offset(-1 * distance, false);
            if (newMesh == null || !newMesh.IsValid || newMesh.Faces.Count < 1 || newMesh.Vertices.Count < 1) return false;

            // Adjust for straight faces
            if (iterations < 1) return true;
            // Per-vertex accumulators: the sum of displacements requested by each face that uses
            // the vertex, and how many faces asked.
            Vector3d[] dispVec = new Vector3d[newMesh.Vertices.Count];
            int[] dispount = new int[newMesh.Vertices.Count];
            for (int m = 0; m <  newMesh.Vertices.Count; m++)
            {
                dispVec[m] = new Vector3d (0, 0, 0);
                dispount[m] = 0;
            }
            for (int i = 0; i < iterations; i++)
            {
                for (int f = 0; f < newMesh.Faces.Count; f++)
                {
                    // Get faces and normals
                    MeshFace original = mesh.Faces[f];
                    MeshFace offset = newMesh.Faces[f];
                    // Both meshes are indexed with the same f, so face f of the offset is paired
                    // with face f of the input, with corners at the same vertex indices.
                    OffsetMesh_FaceNormal(f, mesh, out Point3d originalCenter, out Vector3d originalNormal, out List<int> originalIndices);
                    OffsetMesh_FaceNormal(f, newMesh, out Point3d offsetCenter, out Vector3d offsetNormal, out List<int> offsetIndices);

                    // Make shift points for vector disopunt
                    Point3d shiftCenter = new Plane(originalCenter, originalNormal).ClosestPoint(offsetCenter);
                    // The offset centre's distance from the original face plane, measured along
                    // the normal, is the current face separation.
                    Vector3d backShiftVector = offsetCenter - shiftCenter;
                    // Example: distance 2 and current separation 1.5 give shiftDist 0.5. The
                    // centre is pushed 0.5 further along the same direction, bringing the
                    // separation to 2.
                    double shiftDist = Math.Abs(distance) - backShiftVector.Length;
                    backShiftVector.Unitize();
                    backShiftVector *= shiftDist;
                    offsetCenter += backShiftVector;

                    // Add shifted vectors for each point 
                    Plane planeSolver = new Plane(offsetCenter, originalNormal);
                    // Each offset corner is projected onto a plane parallel to the original face
                    // through the corrected centre. Corner indices from the input face are used
                    // directly on the offset vertices.
                    foreach (int i1 in originalIndices) 
                    {
                        Point3d point = (Point3d)newMesh.Vertices[i1];
                        Point3d shiftpoint = planeSolver.ClosestPoint(point);
                        Vector3d shiftVector = shiftpoint - point;
                        dispVec[i1] += shiftVector;
                        dispount[i1] ++;
                    }

                    // Clear all values
                    originalCenter = Point3d.Unset;
                    offsetCenter = Point3d.Unset;
                    originalNormal = Vector3d.Unset;
                    offsetNormal = Vector3d.Unset;
                    originalIndices = null;
                    offsetIndices = null;

                }
                for (int m = 0; m < newMesh.Vertices.Count; m++)
                {
                    // A vertex moves by the mean of the requests from its faces. Example: requests
                    // (0,0,1) and (0,0,3) give (0,0,2).
                    Vector3f displacement = (Vector3f)dispVec[m] / dispount[m];
                    newMesh.Vertices[m] += displacement;
                }
                // Accumulators are cleared so each iteration averages only its own requests.
                for (int m = 0; m < newMesh.Vertices.Count; m++)
                {
                    dispVec[m] = new Vector3d(0, 0, 0);
                    dispount[m] = 0;
                }
            }

            // Create solid 
            if (!solid) return true;
            
            // Stich boundary 
            for (int i = 0; i< mesh.TopologyEdges.Count; i++)
            {
                // An edge with exactly one face is a boundary of the open input, and it gets one
                // quad wall.
                int[] faceI = mesh.TopologyEdges.GetConnectedFaces(i);
                if (faceI.Length != 1) continue;
                IndexPair vI = mesh.TopologyEdges.GetTopologyVertices(i);
                // The first mesh vertex of each topology vertex gives the index used on both the
                // input and the offset mesh.
                int vA = mesh.TopologyVertices.MeshVertexIndices(vI.I)[0];
                int vB = mesh.TopologyVertices.MeshVertexIndices(vI.J)[0];
                // vC is the index of the first of the four wall vertices appended next; indices vA
                // and vB still point at the offset's original vertices.
                int vC = newMesh.Vertices.Count;
                newMesh.Vertices.Add(mesh.Vertices[vA]);
                newMesh.Vertices.Add(mesh.Vertices[vB]);
                newMesh.Vertices.Add(newMesh.Vertices[vB]);
                newMesh.Vertices.Add(newMesh.Vertices[vA]);
                newMesh.Faces.AddFace(vC, vC + 1, vC + 2, vC + 3);
            }
            Mesh ogFlip = mesh.DuplicateMesh();
            // The input copy is flipped so its faces point opposite the offset shell before both
            // are joined.
            ogFlip.Flip(true, true, true);
            newMesh.Append(ogFlip);
            newMesh.Faces.CullDegenerateFaces();
            newMesh.Vertices.CullUnused();
            // Welding identical vertices joins the wall quads to both shells.
            newMesh.Vertices.CombineIdentical(true, true);
            newMesh.Compact();
            newMesh.Normals.ComputeNormals();
            newMesh.UnifyNormals();
            return true;
        }

        /// <summary>
        /// Gives the face centre as the mean of its corners, its corner indices and a unit normal
        /// from a plane fitted through the corners. Any face that is not a triangle is read as a
        /// quad.
        /// </summary>
        private static void OffsetMesh_FaceNormal (int index, Mesh mesh, out Point3d center, out Vector3d normal, out List<int> indices)
        {
            center = new Point3d(0, 0, 0);
            normal = new Vector3d(0, 0, 0);
            indices = new List<int>();

            // Construct center and normal
            MeshFace face = mesh.Faces[index];
            List<Point3d> pts = new List<Point3d>();
            if (face.IsTriangle)
            {
                indices.Add(face.A);
                indices.Add(face.B);
                indices.Add(face.C);
                center += (Point3d)mesh.Vertices[face.A];
                center += (Point3d)mesh.Vertices[face.B];
                center += (Point3d)mesh.Vertices[face.C];
                center /= 3;
                pts.Add((Point3d)mesh.Vertices[face.A]);
                pts.Add((Point3d)mesh.Vertices[face.B]);
                pts.Add((Point3d)mesh.Vertices[face.C]);
            }
            else
            {
                indices.Add(face.A);
                indices.Add(face.B);
                indices.Add(face.C);
                indices.Add(face.D);
                center += (Point3d)mesh.Vertices[face.A];
                center += (Point3d)mesh.Vertices[face.B];
                center += (Point3d)mesh.Vertices[face.C];
                center += (Point3d)mesh.Vertices[face.D];
                center /= 4;
                pts.Add((Point3d)mesh.Vertices[face.A]);
                pts.Add((Point3d)mesh.Vertices[face.B]);
                pts.Add((Point3d)mesh.Vertices[face.C]);
                pts.Add((Point3d)mesh.Vertices[face.D]);

            }
            mesh.ClosestPoint(center, out Point3d meshP, out Vector3d meshN, 0.0);
            PlaneFitResult flag = Plane.FitPlaneToPoints(pts, out Plane fitP);
            // The fitted plane's axis can point either way. It is kept if it is within 90 degrees
            // of the mesh normal nearest the centre and negated otherwise; an angle of 170
            // degrees, for example, flips it.
            if (RhinoMath.ToDegrees(Math.Abs(Vector3d.VectorAngle(meshN, fitP.ZAxis))) < 90) { normal = fitP.ZAxis; }
            else normal = -fitP.ZAxis;

            // Clear memeory
            fitP = Plane.Unset;
            face = MeshFace.Unset;
            pts = null;
        }

        /// <summary>
        /// Laplacian smoothing. On each iteration, every vertex's move toward the average of its
        /// neighbours is computed first and applied afterwards, so all moves use the positions from
        /// the previous iteration. Naked vertices can be pinned, and moved points can be pulled
        /// back onto the input mesh.
        /// </summary>
        public static bool MeshSmooth (Mesh mesh, int itertions, double strength, bool onMesh, bool keepNakedVertices, out Mesh newMesh)
        {
            newMesh = null;
            if (mesh == null || !mesh.IsValid || mesh.Faces.Count < 1 || mesh.Vertices.Count < 1) return false;
            if (double.IsNaN(itertions) || double.IsNaN(strength)) return false;

            // Valid iterations and strength
            if (itertions < 0) itertions = 0;
            if (itertions > 1000) itertions = 1000;
            if (strength < 0.01) strength = 0.01;
            if (strength > 1) strength = 1;

            // Define new mesh 
            newMesh = mesh.DuplicateMesh();
            // Vertices are welded first so that each topology vertex maps to one mesh vertex. The
            // loop below converts between the two index sets.
            newMesh.Vertices.CombineIdentical(true, true);
            Vector3d[] dispVec = new Vector3d[newMesh.Vertices.Count];
            int[] dispount = new int[newMesh.Vertices.Count];
            for (int m = 0; m < newMesh.Vertices.Count; m++) 
            { 
                dispVec[m] = new Vector3d (0,0,0);
                dispount[m] = 0;
            }

            // For each iteration
            for (int i = 0;  i < itertions; i++)
            {
                for (int v = 0; v < newMesh.Vertices.Count; v++)
                {
                    // Get naked/non-naked info for vertex
                    int tv = newMesh.TopologyVertices.TopologyVertexIndex(v);
                    int[] eIndices = newMesh.TopologyVertices.ConnectedEdges(tv);
                    int[] vIndices = newMesh.TopologyVertices.ConnectedTopologyVertices(tv);
                    bool dontMove = false;
                    foreach (int e in eIndices)
                    {
                        if (newMesh.TopologyEdges.GetConnectedFaces(e).Length < 2)
                        {
                            dontMove = true;
                            break;
                        }
                    }

                    // See if naked vertex should not be moved
                    if (dontMove && keepNakedVertices)
                    {
                        dispVec[v] = new Vector3d(0, 0, 0);
                        dispount[v] = 1; //to avoid division by zero
                    }
                    else
                    {
                        //Sum up vector disopunts
                        foreach (int vIndex in vIndices)
                        {
                            // The sum of neighbour offsets, divided by the count later, points to
                            // the neighbours' centroid. Example: a vertex at (0,0,0) with
                            // neighbours (2,0,0) and (0,2,0) averages to (1,1,0), and strength 0.5
                            // moves it to (0.5,0.5,0).
                            dispVec[v] += new Vector3d(newMesh.Vertices[newMesh.TopologyVertices.MeshVertexIndices(vIndex)[0]] - newMesh.Vertices[v]);
                            dispount[v] ++;
                        }
                    }
                }

                // Move vertices based on disopunt
                for (int v = 0; v < newMesh.Vertices.Count; v++)
                {  
                    // Get average vertex displacement vectors
                    dispVec[v] /= dispount[v];

                    // Scale based on strength
                    dispVec[v] *= strength;

                    // Move points
                    Point3d vertex = new Point3d(newMesh.Vertices[v]) + dispVec[v];
                    if (onMesh)
                    {
                        // Projection uses the unsmoothed input mesh, so the result stays on the
                        // original surface and not on the previous iteration's.
                        vertex = mesh.ClosestPoint(vertex);
                    }
                    // Vertex positions are stored in single precision.
                    newMesh.Vertices[v] = new Point3f((float)vertex.X, (float)vertex.Y, (float)vertex.Z);
                }

                // Clear values for next iteration
                for (int m = 0; m < newMesh.Vertices.Count; m++)
                {
                    dispVec[m] = new Vector3d(0, 0, 0);
                    dispount[m] = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills parallel lists, one entry per topology edge: a line curve, its midpoint, the edge
        /// index, a tag and a colour. Item i of every list describes the same edge.
        /// </summary>
        public static bool DisplayMeshEdges (Mesh mesh, out List<Curve> curves, out List<Point3d> locations, out List<int> indices, out List<string> tags, out List<System.Drawing.Color> colours, out string errorMsg)
        {
            locations = null;
            indices = null;
            tags = null;
            errorMsg = "";
            curves = null;
            colours = null;
            if (mesh == null || !mesh.IsValid || mesh.Vertices.Count < 1 || mesh.Faces.Count < 1)
            {
                errorMsg = "Invalid input mesh";
                return false;
            }

            // Add data for each edge
            curves = new List<Curve>();
            locations = new List<Point3d>();
            indices = new List<int>();
            tags = new List<string>();
            colours = new List<System.Drawing.Color>();
            for (int e = 0; e < mesh.TopologyEdges.Count; e++)
            {
                // Get info 
                Curve c = mesh.TopologyEdges.EdgeLine(e).ToNurbsCurve();
                curves.Add(c);
                locations.Add(c.PointAtNormalizedLength(0.5));
                indices.Add(e);
                // Tags follow the count of faces on the edge: 0 Invalid, 1 Naked, 2 Interior.
                // Higher counts are tagged "Manifold-" plus the count, so three faces give
                // "Manifold-3".
                int faceI = mesh.TopologyEdges.GetConnectedFaces(e).Length;

                // Flag tag
                if (faceI == 0) tags.Add("Invalid Edge");
                else if (faceI == 1) tags.Add("Naked Edge");
                else if (faceI == 2) tags.Add("Interior Edge");
                else tags.Add("Manifold-" + faceI);

                // Flag colour
                if (faceI == 0) colours.Add(System.Drawing.Color.FromArgb(0, 0, 0));
                else if (faceI == 1) colours.Add(System.Drawing.Color.FromArgb(191, 48, 48));
                else if (faceI == 2) colours.Add(System.Drawing.Color.FromArgb(204, 163, 82));
                else colours.Add(System.Drawing.Color.FromArgb(76, 76, 76));
            }
            return true;
        }

        /// <summary>
        /// Fills parallel lists per topology vertex, and the stored indices are topology vertex
        /// indices. Skipped vertices add to no list, so the lists stay aligned.
        /// </summary>
        public static bool DisplayMeshVertices (Mesh mesh, out List<Point3d> locations, out List<int> indices, out List<string> tags, out List<System.Drawing.Color> colours, out string errorMsg)
        {
            locations = null;
            indices = null;
            tags = null;
            errorMsg = "";
            colours = null;
            if (mesh == null || !mesh.IsValid || mesh.Vertices.Count < 1 || mesh.Faces.Count < 1)
            {
                errorMsg = "Invalid input mesh";
                return false;
            }

            // Add data for each vertex
            locations = new List<Point3d>();
            indices = new List<int>();
            tags = new List<string>();
            colours = new List<System.Drawing.Color>();
            for (int v = 0; v < mesh.TopologyVertices.Count; v++)
            {
                // Check for invalid vertex
                Point3d vInfo = (Point3d)mesh.TopologyVertices[v];
                if (vInfo == Point3d.Unset || !vInfo.IsValid || v >= mesh.Vertices.Count) continue;

                // Get info
                locations.Add(vInfo);
                indices.Add(v);
                int [] eIndices = mesh.TopologyVertices.ConnectedEdges(v);
                bool interior = true;
                foreach (int e in eIndices) 
                {
                    // Only an edge with exactly one face marks a vertex naked; edges with no faces
                    // leave it interior.
                    if (mesh.TopologyEdges.GetConnectedFaces(e).Length == 1) { interior = false; break; }
                }

                // Flag tag and colour
                if (!interior) tags.Add("Naked Vertex"); else tags.Add("Interior Vertex");
                if (!interior) colours.Add(System.Drawing.Color.FromArgb(48, 120, 191)); else colours.Add(System.Drawing.Color.FromArgb(48, 191, 167));

            }
            return true;
        }

        /// <summary>
        /// Lists the centre of each valid face, its face index and a fixed colour. Invalid faces
        /// are skipped, so the indices can have gaps.
        /// </summary>
        public static bool DisplayMeshFaces (Mesh mesh, out List<Point3d> locations, out List<int> indices, out List<System.Drawing.Color> colours, out string errorMsg)
        {
            locations = null;
            indices = null;
            errorMsg = "";
            colours = null;
            if (mesh == null || !mesh.IsValid || mesh.Vertices.Count < 1 || mesh.Faces.Count < 1)
            {
                errorMsg = "Invalid input mesh";
                return false;
            }

            // Add data for each face
            locations = new List<Point3d>();
            indices = new List<int>();
            colours = new List<System.Drawing.Color>();
            for (int f = 0; f < mesh.Faces.Count; f ++)
            {
                // Get info
                MeshFace fInfo = mesh.Faces[f];
                if (fInfo == MeshFace.Unset || !fInfo.IsValid()) continue;
                Point3d center = (Point3d)mesh.Vertices[fInfo.A];
                center += (Point3d)mesh.Vertices[fInfo.B];
                center += (Point3d)mesh.Vertices[fInfo.C];
                // Triangles average three corners and quads four.
                if (fInfo.IsTriangle) { center /= 3; }
                else
                {
                    center += (Point3d)mesh.Vertices[fInfo.D];
                    center /= 4;
                }

                // Add to display
                locations.Add(center);
                indices.Add(f);
                colours.Add(System.Drawing.Color.FromArgb(48, 120, 191));

            }
            return true;
        }

        /// <summary>
        /// An already valid mesh is returned untouched, and a null or empty mesh fails. Otherwise
        /// the mesh is repaired in place in a fixed order, culling degenerate faces, then unused
        /// vertices, then the optional steps. The return value is the final validity, and the mesh
        /// stays changed even when it returns false.
        /// </summary>
        public static bool FixInvalidMesh(ref Mesh mesh, bool combineVertices, bool compact, bool recomputeNormals, bool unifyNormals)
        {
            if (mesh != null && mesh.IsValid) return true;
            if (mesh == null || mesh.Vertices.Count < 1 || mesh.Faces.Count < 1) return false;

            mesh.Faces.CullDegenerateFaces();
            mesh.Vertices.CullUnused();
            if (combineVertices) mesh.Vertices.CombineIdentical(true, true);
            if (compact) mesh.Compact();
            if (recomputeNormals) mesh.Normals.ComputeNormals();
            if (unifyNormals) mesh.UnifyNormals();
            if (mesh.IsValid) return true;
            else return false;
        }

        /// <summary>
        /// Wraps each mesh in a Grasshopper GH_Mesh in list order. A null or empty input list
        /// returns false with a null output.
        /// </summary>
        public static bool ConvertToGHMeshes (List<Mesh> meshes, out List<Grasshopper.Kernel.Types.GH_Mesh> ghmeshes)
        {
            ghmeshes = null;
            if (meshes == null || meshes.Count < 1) return false;
            ghmeshes = new List<Grasshopper.Kernel.Types.GH_Mesh>();
            foreach (Mesh m in meshes) ghmeshes.Add(new Grasshopper.Kernel.Types.GH_Mesh(m));
            if (meshes.Count == ghmeshes.Count) return true;
            return false;
        }
    }
}
