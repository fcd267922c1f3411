/*
 * Builds a cell complex of polyhedra and their shared faces, either from a list of closed Breps or
 * by subdividing one closed Brep around points taken from input lines and points. Both
 * constructors follow the same pipeline: wrap each solid in a Polyhedron, keep each distinct face
 * once by centroid, wrap those faces in Face objects, compute attributes, link faces and polyhedra
 * in both directions, classify both as Inner or Outer, and derive polyhedron neighbours. Each
 * stage runs only if the earlier ones succeeded, and IsValid records the outcome. Linking and the
 * final seed assignment may run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Collections;
using System.Threading.Tasks;

namespace GraphicStatics3D
{
    public class ForceD
    {
        #region Properties
        /// <summary>
        /// Cells in input order, with each Polyhedron.Index equal to its position;
        /// Connectivity_Polyhedra relies on this to keep a cell out of its own neighbour list.
        /// </summary>
        public List<Polyhedron> Polyhedra { get; set; }

        /// <summary>
        /// One Face per distinct face of the complex, so a face shared by two cells appears once
        /// and lists both cells.
        /// </summary>
        public List<Face> Faces { get; set; }

        public bool IsValid { get; set; }
        #endregion

        //**Constructors**//

        #region Recursive Subdivision
        public ForceD(List<Brep> breps, double tolerance, bool parallel, out string errorMessage)
        {
            // On failure, errorMessage keeps this prefix plus a marker of the failing stage. It is
            // cleared only when every stage passes.
            errorMessage = "ForceD - ";
            
            // A null or empty list, or a NaN tolerance, stops at step 0 with null lists.
            if (breps == null || breps.Count < 1 || Double.IsNaN(tolerance))
            {
                IsValid = false;
                Polyhedra = null;
                Faces = null;
                errorMessage += "step 0";
            }
            else
            {
                bool bValidStructure = true;
                // Every input must be a valid closed solid. The first failure ends the check
                // before any Polyhedron is built, leaving Polyhedra and Faces null.
                foreach (Brep br in breps)
                {
                    if (br == null || !br.IsValid || !br.IsSolid)
                    {
                        IsValid = false;
                        Polyhedra = null;
                        Faces = null;
                        bValidStructure = false;
                        break;
                    }
                }

                if (!bValidStructure)
                {
                    errorMessage += "step 0";
                }
                else
                {
                    IsValid = true;

                    Polyhedra = new List<Polyhedron>();
                    Faces = new List<Face>();

                    // All Breps are wrapped even after a failure, so IsValid reports whether any
                    // one of them failed.
                    for (int i = 0; i < breps.Count; i+=1)
                    {
                        bool successfulPolyhedron;
                        Polyhedra.Add(new Polyhedron(breps[i], i, out successfulPolyhedron));

                        if (!successfulPolyhedron)
                            IsValid = false;
                    }

                    if (!IsValid)
                    {
                        errorMessage += "step 01";
                    }
                    else
                    { 
                        //Step 1. Construct unique faces
                        List<Brep> app_facesADD;
                        // Adjacent cells contribute the same face twice; the extraction keeps one
                        // copy per centroid. Its list of all centroids is discarded here.
                        Extract_UniqueFaces(Polyhedra, tolerance, out app_facesADD, out Point3dList _);

                        for (int i = 0; i < app_facesADD.Count; i++)
                        {
                            bool successfulFace;
                            // Face indices follow the order of the extracted faces.
                            Faces.Add(new Face(app_facesADD[i], i, out successfulFace));
                            if (!successfulFace)
                                IsValid = false;
                        }

                        if (!IsValid)
                        {
                            errorMessage += "step 02";
                        }
                        else
                        {
                            //Step 2. Generate geometry attributes - incomplete test of successful results
                            bool test1 = Face.AllFaces_GenerateAttributes(Faces, tolerance);
                            // Both attribute passes run before either result is checked, so every
                            // object's IsValid is updated even if the other pass fails.
                            bool test2 = Polyhedron.AllPolyhedra_GenerateAttributes(Polyhedra);

                            if (!test1 || !test2)
                            {
                                IsValid = false;
                                errorMessage += ("test1: " + test1.ToString() + ", test2:" + test2.ToString());
                            }
                            else
                            {
                                //Step 3. Connect Faces to Polyhedra and Polyhedra to Faces
                                bool test3 = Connectivity_PolyhedraFaces(Polyhedra, Faces, tolerance, parallel);

                                if (!test3)
                                {
                                    IsValid = false;
                                    errorMessage += ("test3: " + test3.ToString());
                                }
                                else
                                {
                                    //Step 4. Compute Face and Polyhedron Types
                                    bool test4 = Face.AllFaces_ComputeTypes(Faces);
                                    bool test5 = Polyhedron.AllPolyhedra_ComputeTypes(Polyhedra);
                                    // Neighbours are read through the face links, so this also
                                    // depends on Step 3.
                                    bool test6 = Connectivity_Polyhedra(Polyhedra);

                                    if (!test4 || !test5 || !test6)
                                    {
                                        IsValid = false;
                                        errorMessage += ("test4: " + test4.ToString() + ", test5:" + test5.ToString() + ", test6:" + test6.ToString());
                                    }
                                    else
                                        errorMessage = "";
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Sequential Projection
        /// <summary>
        /// Builds the complex from one closed Brep. Line endpoints and loose points that lie inside
        /// it become nodes, and the Brep is subdivided using those nodes. Each resulting cell must
        /// contain exactly one node, which becomes its Centroid. Unlike the other constructor,
        /// failures are reported only through IsValid.
        /// </summary>
        public ForceD(List<Line> lines, Point3dList points, Brep polyhedron, double tolerance, bool parallel)
        {
            // Any missing input, a non-solid Brep or a NaN tolerance leaves an invalid object with
            // null lists.
            if ((lines == null || lines.Count < 1) || (points == null || points.Count < 1) || ((polyhedron == null || !polyhedron.IsValid) || !polyhedron.IsSolid) || Double.IsNaN(tolerance))
            {
                IsValid = false;
                Polyhedra = null;
                Faces = null;
                return;
            }
            else
            {
                //Step 0. Find nodes in lines/points
                IsValid = true;

                Polyhedra = new List<Polyhedron>();
                Faces = new List<Face>();

                Point3dList nodesInside = new Point3dList();

                //Add point from Lines & Points
                Point3dList allPoints = new Point3dList();
                // Loose points come first, then each line's start and end, so a node shared by
                // several lines is added several times before duplicate removal.
                foreach (Point3d p in points)
                    allPoints.Add(p);

                foreach (Line line in lines)
                {
                    allPoints.Add(line.From);
                    allPoints.Add(line.To);
                }

                //Remove duplicate points
                List<int> orig_duplicateIndxs;
                List<int> orig_successIndxs;
                // Only orig_unique_pts is used further; the two index lists are not read again.
                AA_Points.RemoveDuplicatePts(allPoints, tolerance, out Point3dList orig_unique_pts, out orig_duplicateIndxs, out orig_successIndxs);

                //Keep the unique points inside the polyhedron
                AA_Breps.PointInsideBrep(polyhedron, orig_unique_pts, out nodesInside, tolerance);

                //Step 1. Subdivide Polyhedron
                List<Brep> subdPolys = new List<Brep>();
                subdPolys = Subdivision.SubdividePolyhedronWithPoints(polyhedron, nodesInside, tolerance, parallel);
                if (subdPolys.Count < 1)
                    return;
                else
                {
                    for (int i = 0; i < subdPolys.Count; i += 1)
                    {
                        bool successfulPolyhedron;
                        // Cells are numbered by position, which keeps Index unique for the
                        // neighbour step.
                        Polyhedra.Add(new Polyhedron(subdPolys[i], i, out successfulPolyhedron));

                        if (!successfulPolyhedron)
                            IsValid = false;
                    }
                }

                if (!IsValid)
                    return;
                else
                {
                    //Step 2. Construct unique faces
                    Extract_UniqueFaces(Polyhedra, tolerance, out List<Brep> app_facesADD, out Point3dList _);
                    for (int i = 0; i < app_facesADD.Count; i++)
                    {
                        bool successfulFace;
                        Faces.Add(new Face(app_facesADD[i], i, out successfulFace));
                        if (!successfulFace)
                            IsValid = false;
                    }

                    if (!IsValid)
                        return;
                    else
                    {
                        //Step 3. Generate geometry attributes - incomplete test of successful results
                        bool test1 = Face.AllFaces_GenerateAttributes(Faces, tolerance);
                        bool test2 = Polyhedron.AllPolyhedra_GenerateAttributes(Polyhedra);

                        if (!test1 || !test2)
                            IsValid = false;
                        else
                        {
                            //Step 4. Connect Faces to Polyhedra and Polyhedra to Faces
                            bool test3 = Connectivity_PolyhedraFaces(Polyhedra, Faces, tolerance, parallel);

                            if (!test3)
                                IsValid = false;
                            else
                            {
                                //Step 5. Compute Face and Polyhedron Types
                                bool test4 = Face.AllFaces_ComputeTypes(Faces);
                                bool test5 = Polyhedron.AllPolyhedra_ComputeTypes(Polyhedra);
                                bool test6 = Connectivity_Polyhedra(Polyhedra);

                                if (!test4 || !test5 || !test6)
                                    IsValid = false;
                                else
                                {
                                    //Step 6. Include nodesInside in Polyhedron
                                    test6 = true;
                                    // Each cell must contain exactly one inside node, and that
                                    // node overwrites the average-point Centroid computed in Step
                                    // 3. A cell holding two nodes, or none, makes the complex
                                    // invalid.
                                    if (!parallel)
                                    {
                                        foreach (Polyhedron poly in Polyhedra)
                                        {
                                            AA_Breps.PointInsideBrep(poly.Brep, nodesInside, out Point3dList nodesInsideTest, tolerance);
                                            if (nodesInsideTest != null && nodesInsideTest.Count == 1)
                                            {
                                                poly.Centroid = nodesInsideTest[0];
                                            }
                                            else
                                                test6 = false;

                                        }
                                    }
                                    else
                                    {
                                        // Each iteration writes only its own cell's Centroid, and
                                        // threads only ever write false to test6, so any failing
                                        // cell leaves the flag false whatever the thread order.
                                        Parallel.ForEach(Polyhedra, poly =>
                                        {
                                            AA_Breps.PointInsideBrep(poly.Brep, nodesInside, out Point3dList nodesInsideTest, tolerance);
                                            if (nodesInsideTest != null && nodesInsideTest.Count == 1)
                                            {
                                                poly.Centroid = nodesInsideTest[0];
                                            }
                                            else
                                                test6 = false;
                                        });
                                    }

                                    if (!test6)
                                        IsValid = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        //**Methods**//
        #region Methods

        #region Faces and Polyhedra

        /// <summary>
        /// Extracts the faces of all polyhedra and removes the faces whose centroids coincide
        /// </summary>
        public static void Extract_UniqueFaces(List<Polyhedron> polyhedra, double testDistance, out List<Brep> singleFaces, out Point3dList allCentroids)
        {

            //1 - Get all faces
            allCentroids = new Point3dList();
            // Every face of every polyhedron is duplicated as its own Brep, so a face shared by
            // two cells appears twice in this list with matching centroids.
            List<Brep> duplicateFaceList = new List<Brep>();
            foreach (Polyhedron polyhedron in polyhedra)
            {
                for (int i = 0; i < polyhedron.Brep.Faces.Count; i++)
                {
                    duplicateFaceList.Add(polyhedron.Brep.Faces[i].DuplicateFace(false));
                }
            }

            for (int i = 0; i < duplicateFaceList.Count; i++)
            {
                // allCentroids[i] is the centroid of duplicateFaceList[i]. The two lists stay
                // index-aligned, and allCentroids keeps the repeated entries.
                AA_Points.AveragePoint(duplicateFaceList[i], out Point3d centroid);
                allCentroids.Add(centroid);
            }
            Point3dList temp0_pt3dlist = new Point3dList();
            // The duplicate search is given a copy, so allCentroids itself is not passed to it.
            temp0_pt3dlist.AddRange(allCentroids);

            //2 - Get single faces
            AA_Points.RemoveDuplicatePtsUsingRTree(temp0_pt3dlist, testDistance, out Point3dList _, out List<int> _, out List<int> duplicateIndxs);
            // singleFaces is the same list object as duplicateFaceList, so the removals below edit
            // it in place.
            singleFaces = duplicateFaceList;
            for (int i = 0; i < duplicateIndxs.Count; i++)
            {
                // Each earlier removal shifts later items down by one, so the i-th index is
                // reduced by i; this relies on duplicateIndxs being in ascending order. For
                // example, indices 3 and 7 remove item 3, then item 6, which was originally item
                // 7.
                singleFaces.RemoveAt(duplicateIndxs[i] - i);
            }
        }

        /// <summary>
        /// Connects the face and the polyhedron if one of the polyhedron's faces matches the face;
        /// returns whether they are connected
        /// </summary>
        public static bool Connectivity_PolyhedronFace(Polyhedron poly, Face face, double tolerance)
        {
            // Test if polyhedron and face are connected
            // Loop if potential match

            bool connect = false;

            Point3dList face_verts = new Point3dList();
            foreach (BrepVertex vert in face.Brep.Vertices)
                face_verts.Add(vert.Location);

            // Each face of the polyhedron is tried in turn. The first one passing all three tests
            // links the pair, and the rest are skipped.
            for (int i = 0; i < poly.Brep.Faces.Count; i++)
            {
                Brep brp_face_i = poly.Brep.Faces[i].DuplicateFace(false);

                //Test #1 - same number of vertices
                if (face.Brep.Vertices.Count != brp_face_i.Vertices.Count)
                    continue;

                //Test #2 - same number of edges
                if (face.Brep.Edges.Count != brp_face_i.Edges.Count)
                    continue;

                //Test #3 - same position of vertices
                //take minimum distances between two face vertices
                Point3dList vertices2 = new Point3dList();
                foreach (BrepVertex b in brp_face_i.Vertices)
                    vertices2.Add(b.Location);

                bool test3 = true;
                // Each vertex of the polyhedron's face must lie within tolerance of its nearest
                // vertex on the given face. For example, a quad with one corner 0.02 away fails at
                // tolerance 0.01.
                foreach (Point3d vert2 in vertices2)
                {
                    double dist = vert2.DistanceTo(face_verts[face_verts.ClosestIndex(vert2)]);
                    if (dist > tolerance)
                    {
                        test3 = false;
                        break;
                    }
                }

                //If -> tests are valid
                if (test3)
                {
                    connect = true;
                    break;
                }
            }

            // The link is written on both sides: the polyhedron goes into the face's list and the
            // face into the polyhedron's list.
            if (connect)
            {
                face.Connectivity_Polyhedra.Add(poly);
                poly.Connectivity_Faces.Add(face);
            }

            return connect;
        }

        /// <summary>
        /// Links poly with every face whose vertex count equals that of some face of poly and whose
        /// vertices each lie within tolerance of some vertex of poly. The vertices may belong to
        /// different faces of poly, so the test is by position rather than face by face. It always
        /// returns true; failures show up later as empty link lists.
        /// </summary>
        public static bool Connectivity_PolyhedronFaceV2(Polyhedron poly, List<Face> faces, double tolerance)
        {
            Point3dList poly_verts = new Point3dList();
            foreach (BrepVertex vert in poly.Brep.Vertices)
                poly_verts.Add(vert.Location);

            List<int> poly_facesVerts = new List<int>();
            // Vertex counts of poly's faces are computed once and reused for every candidate face.
            foreach (BrepFace brep_f in poly.Brep.Faces)
                poly_facesVerts.Add(brep_f.DuplicateFace(false).Vertices.Count);

            foreach (Face face in faces)
            {
                //Test First - same number of vertices
                bool test0 = false;
                foreach (int numbVert in poly_facesVerts)
                    if (numbVert == face.Brep.Vertices.Count)
                    {
                        test0 = true;
                        break;
                    }    

                if (!test0)
                    continue;

                //Test all vertices
                bool test1 = true;
                foreach (BrepVertex brep_v in face.Brep.Vertices)
                {
                    // For example, a face shared with a neighbouring cell has all its corners
                    // among poly's vertices and is linked. A face with a corner 0.02 from every
                    // poly vertex is rejected at tolerance 0.01.
                    double dist = brep_v.Location.DistanceTo(poly_verts[poly_verts.ClosestIndex(brep_v.Location)]);
                    if (dist > tolerance)
                    {
                        test1 = false;
                        break;
                    }
                }

                if (!test1)
                    continue;

                //If -> tests are valid
                lock (face.Connectivity_Polyhedra)
                    face.Connectivity_Polyhedra.Add(poly);
                poly.Connectivity_Faces.Add(face);
            }

            return true;
        }

        /// <summary>
        /// Clears the link lists on both sides and links every polyhedron against all faces. It
        /// then requires every polyhedron and every face to have at least one link. In parallel
        /// mode, the order of polyhedra in a face's list depends on thread timing.
        /// </summary>
        public static bool Connectivity_PolyhedraFaces(List<Polyhedron> polyhedra, List<Face> faces, double tolerance, bool parallel)
        {
            bool success = true;

            //Replace existing connectivity attribute
            foreach (Polyhedron poly in polyhedra)
                poly.Connectivity_Faces = new List<Face>();
            foreach (Face face in faces)
                face.Connectivity_Polyhedra = new List<Polyhedron>();

            //Connect Faces to Polyhedra
            if (!parallel)
            {
                foreach (Polyhedron poly in polyhedra)
                {
                    _ = Connectivity_PolyhedronFaceV2(poly, faces, tolerance);
                }
            }
            else
            {
                Parallel.ForEach(polyhedra, polyhedron =>
                {
                    _ = Connectivity_PolyhedronFaceV2(polyhedron, faces, tolerance);
                });
            }

            //Test all polyhedra found a matching face
            foreach (Polyhedron tempPoly in polyhedra)
                if (tempPoly.Connectivity_Faces.Count < 1)
                    success = false;

            //Test all faces found a matching polyhedron
            foreach (Face tempFace in faces)
                if (tempFace.Connectivity_Polyhedra.Count < 1)
                    success = false;

            return success;
        }

        /// <summary>
        /// For each polyhedron, adds every other polyhedron linked to one of its faces to its
        /// Connectivity_Polyhedra. A polyhedron with no face links makes the result false, but the
        /// rest are still processed. A null or empty list returns false.
        /// </summary>
        public static bool Connectivity_Polyhedra(List<Polyhedron> polyhedra)
        {
            if (polyhedra == null || polyhedra.Count < 1)
                return false;
            else
            {
                bool success = true;
                foreach (Polyhedron poly in polyhedra)
                {
                    if (poly.Connectivity_Faces.Count < 1)
                    {
                        success = false;
                    }
                    else
                    {
                        foreach (Face face in poly.Connectivity_Faces)
                        {
                            foreach (Polyhedron temp_poly in face.Connectivity_Polyhedra)
                                if (temp_poly.Index != poly.Index)
                                    poly.Connectivity_Polyhedra.Add(temp_poly);
                        }
                    }
                }

                return success;
            }
        }
        #endregion
        #endregion Methods
    }
}
