/*
 * Reshapes a polyhedron step by step so that each face moves towards a target area. PreAerisation
 * builds a unit polyhedron from the face vectors and wraps each face in an AreaBrepFace. Each face
 * records, per polyline vertex, an index into a shared global vertex list. PreAerisation also
 * assigns the target areas by matching normals and seeds each face's previous area. Each call to
 * OneStepPolyhedronAerisation then scales and moves every face polyline, re-planarises them by
 * averaging shared vertices, welds near vertices, drops collapsed faces, recomputes areas and
 * centroids, and scores each face; the face list and the global vertex list are changed in place
 * between calls. TestingVectorsOrientations is separate: it cuts a large sphere with one plane per
 * vector and returns extra directions wherever a curved patch of sphere is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Collections;
using Rhino.Display;
using Grasshopper.Kernel;
using Rhino.Geometry.Intersect;

namespace GraphicStatics3D
{
    /// <summary>
    /// One face of the polyhedron and its iteration state: boundary polyline, optional brep,
    /// centroid, area, normal, target and score, the links from its corners into the global vertex
    /// list, and the area it had before its last move.
    /// </summary>
    public class AreaBrepFace
    {
        /// <summary>
        /// Open vertex loop with no repeated closing point; vertex k pairs with
        /// GlobalPolyVertConnectivity[k], and most steps rebuild the face from this polyline rather
        /// than from BrepFace.
        /// </summary>
        public Polyline Polyline { get; set; }
        public Brep BrepFace { get; set; }
        public Point3d Centroid { get; set; }
        public double FaceArea { get; set; }
        public Vector3d Normal { get; set; }
        /// <summary>
        /// NaN until ApplyingTargetFaceAreas runs. After that, -1 means the face stays unchanged:
        /// it is neither scaled nor moved and always scores 100. A value of 0 means the face should
        /// shrink away, and a positive value is the area to reach.
        /// </summary>
        public double TargetFaceArea { get; set; }
        /// <summary>
        /// Score on a 0 to 100 scale, written by TestSuccessfulnessOfAreas.
        /// </summary>
        public double SuccessfulArea { get; set; }
        /// <summary>
        /// For each polyline vertex, the index of the matching point in the global vertex list, or
        /// -1 when no global point lay within ten times the tolerance.
        /// </summary>
        public List<int> GlobalPolyVertConnectivity { get; set; }
        public Vector3d MovementUnitVector { get; set; }
        /// <summary>
        /// Area before the previous move; MovingAreaBrepFaces compares it with FaceArea to choose
        /// the move direction and step size.
        /// </summary>
        public double LastFaceArea { get; set; }

        //constructors
        public AreaBrepFace (Brep brepFace, Vector3d normal, Point3dList initialGlobalPolyVertices, double tolerance)
        {
            //brep
            BrepFace = new Brep();
            // After this line BrepFace is never null, so the null checks below always pass; a null
            // or invalid input leaves an empty Brep, whose area and centroid then feed the fields.
            if(brepFace != null && brepFace.IsValid)
                BrepFace = brepFace;
            //centroid and area
            if (BrepFace != null)
            {
                //centroid
                Point3d centroid;
                AA_Points.AveragePoint(BrepFace, out centroid);
                Centroid = centroid;
                //face area
                FaceArea = BrepFace.GetArea();
            }
            //normal
            if(normal.IsValid)
                Normal = normal;
            //Target area
            TargetFaceArea = Double.NaN;
            SuccessfulArea = Double.NaN;
            //polyline
            if (BrepFace != null)
            {
                // The polyline is rebuilt from straight chords between edge end points, so a
                // curved edge becomes a single segment.
                Polyline = new Polyline();
                Brep brep = brepFace.DuplicateBrep();
                var mainEdges = brep.Edges;
                List<Curve> naked = new List<Curve>();
                // Collects every edge end point; the polyline points are later kept only if they
                // sit on one of these.
                Point3dList edPts = new Point3dList();
                foreach (BrepEdge nE in mainEdges)
                {
                    Curve cur = new LineCurve(new Line(nE.PointAtStart, nE.PointAtEnd));
                    // Giving every chord the same 0 to 1 domain before joining keeps the
                    // parameters uniform; the join does not depend on the domain.
                    cur.Domain = new Interval(0, 1);
                    naked.Add(cur);
                    edPts.Add(nE.PointAtStart);
                    edPts.Add(nE.PointAtEnd);
                }
                // The chords are accepted only when they join into exactly one valid polyline.
                // Otherwise Polyline stays empty, and the connectivity below stays empty too,
                // because the count check fails.
                var joined = Curve.JoinCurves(naked, tolerance);
                if (joined.Length == 1 && joined[0].IsValid && joined[0].IsPolyline())
                {
                    Curve curJoined = joined[0];
                    curJoined.Domain = new Interval(0, 1);
                    // Converts the joined curve into an explicit PolylineCurve; the tolerance and
                    // angle arguments control how finely it is sampled.
                    PolylineCurve pCur = curJoined.ToPolyline(tolerance, 0.1, 0.000001, 1e12);
                    Polyline pol = pCur.ToPolyline();
                    Polyline polCheck = new Polyline();
                    // Drops any point that is not within tolerance of an original edge end point,
                    // so only true corners survive the conversion.
                    for (int i = 0; i < pol.Count; i++)
                    {
                        Point3d tempPt = pol[i];
                        int closestVertex = edPts.ClosestIndex(tempPt);
                        Point3d matchingVertex = edPts[closestVertex];
                        double distance = tempPt.DistanceTo(matchingVertex);
                        if (distance < tolerance)
                        {
                            polCheck.Add(tempPt);
                        }
                    }
                    // For a closed boundary the last point repeats the first; removing it leaves
                    // each corner once, so a square's five points become four.
                    polCheck.RemoveAt(polCheck.Count -1);
                    if (polCheck.IsValid)
                        Polyline = polCheck;
                }
            }
            GlobalPolyVertConnectivity = new List<int>();
            // At least three corners are needed before the face is linked to the global vertex
            // list.
            if (Polyline != null && Polyline.IsValid && Polyline.Count > 2)
            {
                //Global polyline vertices connectivity
                for (int i = 0; i < Polyline.Count; i++)
                {
                    Point3d localPolyVert = Polyline[i];
                    // Links the local corner to the nearest global vertex by index; the same index
                    // is later used to average and snap vertices shared by several faces.
                    int closestGlobalPolyVertIndex = initialGlobalPolyVertices.ClosestIndex(localPolyVert);
                    Point3d closestGlobalPolyVert = initialGlobalPolyVertices[closestGlobalPolyVertIndex];
                    double distance = localPolyVert.DistanceTo(closestGlobalPolyVert);
                    //ensures that only extremely close vertices are matched together
                    if (distance < tolerance * 10)
                    {
                        GlobalPolyVertConnectivity.Add(closestGlobalPolyVertIndex);
                    }
                    else
                    {
                        GlobalPolyVertConnectivity.Add(-1);
                    }
                }
            }
            //Control of movements
            MovementUnitVector = new Vector3d(0,0,0);
            // LastFaceArea starts equal to FaceArea. MovingAreaBrepFaces skips faces whose two
            // areas are equal, which is why PreAerisation later overwrites this value through
            // InitialPseudoLastFaceArea.
            LastFaceArea = FaceArea;
        }
        /// <summary>
        /// Empty face with sentinel values: Centroid is Unset, so KeepingAroundOrigin leaves it
        /// alone, and FaceArea is -1.
        /// </summary>
        public AreaBrepFace()
        {
            BrepFace = new Brep();
            Centroid = Point3d.Unset;
            FaceArea = -1;
            Normal = new Vector3d(0, 0, 0);
            TargetFaceArea = Double.NaN;
            SuccessfulArea = Double.NaN;
            Polyline = new Polyline();
            GlobalPolyVertConnectivity = new List<int>();
            MovementUnitVector = new Vector3d(0, 0, 0);
            LastFaceArea = FaceArea;
        }


        //static methods
        public static void TestingVectorsOrientations
            (
            Point3d origin, //polyhedron origin
            double inscribedR, //fraction of the initialCell bounding box diagonal
            List<Vector3d> vectors, //list of vectors to test
            double tolerance, //geometry tolerance
            out List<Vector3d> allRequiredVectors //out updated list of vectors
            )
        {
            //initialization
            allRequiredVectors = new List<Vector3d>();

            //ensuring inscribed R is a positive value
            if (inscribedR < 0)
                inscribedR = Math.Abs(inscribedR);
            // Keeps the planes from sitting too close to the origin; with tolerance 0.001, any
            // radius below 0.1 becomes 0.1.
            if (inscribedR < tolerance * 100)
                inscribedR = tolerance * 100;

            //creating new stuff
            List<Plane> polPlanes = new List<Plane>();
            Brep maxSphere = new Brep();
            Interval planeSurfInterval;
            Interval cylTopInterval;

            //iterating vectors to create planes
            for (int i = 0; i < vectors.Count; ++i)
            {
                // The unitised vector is written back into the list, so the caller's vectors come
                // back with length 1.
                Vector3d unitVector = vectors[i];
                unitVector.Unitize();
                vectors[i] = unitVector;
                // Each plane lies inscribedR out from the origin along its vector, with the vector
                // as its normal.
                polPlanes.Add(new Plane(origin + vectors[i] * inscribedR, vectors[i]));
            }

            ////creating boolean objects
            double boundaryScale = 100;
            // With R as the radius, the sphere has radius 100R and each box is 200R wide and 100R
            // tall. For R = 1, the sphere's section at a plane 1 unit from the origin has radius
            // just under 100 and reaches at most 99 beyond the plane, so the box covers the whole
            // cap beyond each plane.
            planeSurfInterval = new Interval(-inscribedR * boundaryScale, inscribedR * boundaryScale);
            cylTopInterval = new Interval(0, inscribedR * boundaryScale);
            maxSphere = new Sphere(origin, inscribedR * boundaryScale).ToBrep();

            //iterating planes and performing boolean difference
            for (int i = 0; i < polPlanes.Count; ++i)
            {
                //if normal is pointing in the wrong direction, flip it
                if (origin.DistanceTo(polPlanes[i].Origin + polPlanes[i].ZAxis)
                    < origin.DistanceTo(polPlanes[i].Origin - polPlanes[i].ZAxis))
                {
                    polPlanes[i].Flip();
                }
                //box according to plane
                Brep cylinder = new Box(polPlanes[i], planeSurfInterval, planeSurfInterval, cylTopInterval).ToBrep();
                //boolean cut
                Brep[] booleanResults = Brep.CreateBooleanDifference(maxSphere, cylinder, tolerance);
                // A cut is kept only if it yields exactly one valid closed solid; otherwise the
                // sphere from the previous cut remains and that plane leaves no face.
                if (booleanResults != null && booleanResults.Length == 1 && booleanResults[0].IsValid && booleanResults[0].IsSolid)
                {
                    maxSphere = booleanResults[0];
                }
            }

            //extracting result faces
            List<Brep> brepFaces = new List<Brep>();
            foreach (BrepFace brFace in maxSphere.Faces)
            {
                // Each face is duplicated as its own brep so that its vertices and bounding box
                // can be sampled separately.
                Brep extracted = brFace.DuplicateFace(true);
                brepFaces.Add(extracted);
            }

            //iterating brep faces to see if extracted plane is the same as in the original list or not
            List<Vector3d> addedVectors = new List<Vector3d>();
            // The output always begins with copies of all the unitised input vectors, in order;
            // any new directions follow them.
            for (int i = 0; i < vectors.Count; i++)
            {
                allRequiredVectors.Add(new Vector3d(vectors[i]));
            }
            foreach (Brep br in brepFaces)
            {
                //extracting points
                Point3dList pts = new Point3dList();
                // Samples the face at its vertices, at their average, and at the closest points on
                // the face to its bounding box corners; these points lie in a single plane only
                // for a flat face.
                foreach (BrepVertex brVert in br.Vertices)
                {
                    pts.Add(new Point3d(brVert.Location));
                }
                Point3d ptAv;
                AA_Points.AveragePoint(pts, out ptAv);
                pts.Add(new Point3d(ptAv));
                Brep brBBX = br.GetBoundingBox(false).ToBrep();
                if (brBBX != null && brBBX.IsValid)
                {
                    foreach (BrepVertex brVert in brBBX.Vertices)
                    {
                        Point3d testPt = new Point3d(brVert.Location);
                        Point3d closestPtOnSurface = br.ClosestPoint(testPt);
                        pts.Add(closestPtOnSurface);
                    }
                }
                //testing is that face is planar or not
                Plane pln;
                double dev;
                Plane.FitPlaneToPoints(pts, out pln, out dev);
                // A deviation above tolerance marks a leftover curved patch of the sphere; the
                // direction from the origin to the patch's average point is appended as an extra
                // vector.
                if (dev > tolerance)
                {
                    Point3d brAv;
                    AA_Points.AveragePoint(br, out brAv);
                    Vector3d v = new Vector3d(brAv - origin);
                    v.Unitize();
                    addedVectors.Add(new Vector3d(v));
                    allRequiredVectors.Add(new Vector3d(v));
                }
            }
        }
        public static void PreAerisation
            (
            Point3d origin,
            List<Vector3d> vectorsFaces,
            List<int> vecIndices,
            List<double> vecTargetAreas,
            double tolerance,
            out Brep unitPolyhedron,
            out Point3dList brepVertices,
            out List<AreaBrepFace> areaBFaces
            )
        {
            //polyhedron topology: starting vertices
            Point3dList vertices = new Point3dList();
            // Unitises the face vectors in place, so each starting vertex lies on the unit sphere
            // around the origin.
            for (int i = 0; i < vectorsFaces.Count; i++)
            {
                Vector3d unitVector = vectorsFaces[i];
                unitVector.Unitize();
                vectorsFaces[i] = unitVector;
                Point3d vertex = new Point3d(origin.X, origin.Y, origin.Z) + vectorsFaces[i];
                vertices.Add(vertex);
            }
            
            //polyhedron topology: vertices for scaling perpendicularities (mids between vertices)
            List<ArcCurve> mids = new List<ArcCurve>();
            // For each pair of vertices, builds the arc through both of them and the point on the
            // unit sphere above their midpoint. All three points lie in the plane through the
            // origin and the two vertices, so this is the great-circle arc between them; 6 vectors
            // give 15 arcs.
            for (int i = 0; i < vertices.Count - 1; i++)
            {
                for (int j = i + 1; j < vertices.Count; j++)
                {
                    Point3d mid = (vertices[i] + vertices[j]) / 2;
                    Vector3d midVec = new Vector3d(mid - origin);
                    midVec.Unitize();
                    Point3d centralPt = new Point3d(origin.X, origin.Y, origin.Z) + midVec;
                    ArcCurve curve = new ArcCurve(new Arc(vertices[i], centralPt, vertices[j]));
                    curve.Domain = new Interval(0, 1);
                    mids.Add(curve);
                }
            }

            //polyhedron topology: vertices for scaling main vertices
            Point3dList intersMids = new Point3dList();
            for (int i = 0; i < mids.Count - 1; i++)
            {
                for (int j = i + 1; j < mids.Count; j++)
                {
                    // Every pair of arcs is intersected. A parameter of exactly 0 or 1 means the
                    // arcs only touch at a shared end, which is an input vertex, so only interior
                    // crossings are kept as extra vertices.
                    var intersections = Intersection.CurveCurve(mids[i], mids[j], tolerance, tolerance);
                    if (intersections.Count > 0)
                    {
                        for (int k = 0; k < intersections.Count; k++)
                        {
                            double para = intersections[k].ParameterA;
                            if (para != 0 && para != 1)
                            {
                                intersMids.Add(mids[i].PointAt(para));
                            }
                        }
                    }
                }
            }
            //polyhedron topology: collection of all polyhedron vertices in "local position"
            List<Vector3d> vecMain = new List<Vector3d>();
            for (int i = 0; i < intersMids.Count; i++)
            {
                // Crossing points become directions from the origin, each of length about 1 since
                // they lie on the arcs.
                vecMain.Add(new Vector3d(intersMids[i] - origin));
            }
            // The vertex directions are the input unit vectors followed by the arc crossings; this
            // order is what the normal fallback at allVertices[i] reads.
            List<Vector3d> allVertices = new List<Vector3d>();
            for (int i = 0; i < vectorsFaces.Count; i++)
            {
                allVertices.Add(vectorsFaces[i]);
            }
            for (int i = 0; i < vecMain.Count; i++)
            {
                allVertices.Add(vecMain[i]);
            }

            //polyhedron topology: construction of a base polyhedron with correct face ordering
            unitPolyhedron = new Brep();
            Brep polyhedron = new Brep();
            List<Curve> edges = new List<Curve>();
            AA_Breps.GeneratePolyhedronCell(origin, 1, allVertices, tolerance, out unitPolyhedron, out edges);
            // Faces and vertices are read from a copy, so the unitPolyhedron handed back stays as
            // generated.
            polyhedron = unitPolyhedron.DuplicateBrep();

            //Polyhedron topology: extracting useful topology information
            brepVertices = new Point3dList();
            areaBFaces = new List<AreaBrepFace>();

            //collections for temporary processing
            List<Brep> faces = new List<Brep>();
            for (int i = 0; i < polyhedron.Faces.Count; i++)
            {
                var f = polyhedron.Faces.ExtractFace(i);
                faces.Add(f);
            }
            // These polyhedron vertices become the global vertex list that every face's
            // connectivity indexes.
            for (int i = 0; i < polyhedron.Vertices.Count; i++)
            {
                brepVertices.Add(polyhedron.Vertices[i].Location);
            }

            //iterating faces and creating areaBrepFace objects
            for (int i = 0; i < faces.Count; i++)
            {
                //normalisation
                Vector3d normal;
                bool testA;
                testA = AA_Breps.BrepFaceNormal(faces[i], out normal);
                // If no normal can be found for a face, the direction with the same index in
                // allVertices is used instead.
                if (!testA)
                    normal = allVertices[i];
                else
                {
                    // Orients the normal away from the origin. With origin (0,0,0), face average
                    // (0,0,1) and normal (0,0,-1), stepping along the normal gives distance 0,
                    // which is less than 1, so the normal flips to (0,0,1).
                    Point3d ptAv;
                    AA_Points.AveragePoint(faces[i], out ptAv);
                    double dOrigin = origin.DistanceTo(ptAv);
                    double dNormal = origin.DistanceTo(ptAv + normal);
                    if (dNormal < dOrigin)
                        normal *= -1;
                }
                //created AreaBrepFace using global polyline vertices collection
                AreaBrepFace areaBFace = new AreaBrepFace(faces[i], normal, brepVertices, tolerance);
                areaBFaces.Add(areaBFace);
            }

            //Update Target Areas
            AreaBrepFace.ApplyingTargetFaceAreas(areaBFaces, vectorsFaces, vecIndices, vecTargetAreas, 0.001);

            //Update Pseudo Last Face Areas
            AreaBrepFace.InitialPseudoLastFaceArea(areaBFaces, unitPolyhedron, tolerance);
        }
        public static Boolean OneStepPolyhedronAerisation
            (
            List<AreaBrepFace> areaBFaces,
            Point3dList brepVertices,
            double weldingValue,
            double tolerance, 
            bool changeNormalsToBestFit, 
            double searchAreaTolerance, 
            out bool allTargetAreasReached, 
            out List<double> successesPerFaces, 
            out List<Polyline> regularPolylines, 
            out List<Polyline> scaledPolylines, 
            out List<Polyline> deformedPolylines, 
            out List<Polyline> movedPolylines, 
            out Point3dList updatedBrepVertices,
            out Point3dList weldedBrepVertices
            )
        {
            //Default initiation
            double minScalingValue = 0.001;
            // Limits one step's scale factor to the range 0.001 to 1.5 and one move to 0.25. For
            // example, a face of area 4 with target 1 scales by sqrt(1/4) = 0.5, while target 16
            // would give 2 and is capped at 1.5.
            double maxScalingValue = 1.5;
            double maxMovingValue = 0.25;
            allTargetAreasReached = false;
            successesPerFaces = new List<double>();
            regularPolylines = new List<Polyline>();
            scaledPolylines = new List<Polyline>();
            deformedPolylines = new List<Polyline>();
            movedPolylines = new List<Polyline>();
            updatedBrepVertices = new Point3dList();
            weldedBrepVertices = new Point3dList();
            // Planarisation starts from this copy of the valid vertices, taken before any face is
            // scaled or moved.
            Point3dList originalBrepVertices = new Point3dList();
            foreach (Point3d pt in brepVertices)
                if (pt.IsValid)
                    originalBrepVertices.Add(pt.X, pt.Y, pt.Z);

            //perform the operations
            AreaBrepFace.ScalingAreaBrepFaces(areaBFaces, minScalingValue, maxScalingValue, out regularPolylines, out scaledPolylines);
            AreaBrepFace.MovingAreaBrepFaces(areaBFaces, maxMovingValue, weldingValue, out movedPolylines); 

            // Planarity is tested at a tenth of the geometry tolerance.
            bool testB = AreaBrepFace.PolylinePlanarisation(areaBFaces,
                                                            originalBrepVertices,
                                                            tolerance * 0.1,
                                                            changeNormalsToBestFit,
                                                            out updatedBrepVertices,
                                                            out int counterB,
                                                            out double deviationB);

            // A false result means planarisation either got empty input or ran 1000 passes without
            // becoming planar; by then the face polylines have already been changed.
            if (!testB)
            {
                // break error
                return false;
            }
            else
            {
                //Last check of deformation to be able to apply welding later on on the polylines (this is then only for gradually integrating the actual polylines into feasible polylines)
                for (int i = 0; i < areaBFaces.Count; i++)
                    deformedPolylines.Add(areaBFaces[i].Polyline.Duplicate());

                // Merges global vertices closer than weldingValue, rebuilds each face polyline and
                // its connectivity from the merged list, and removes faces left with fewer than
                // three distinct points.
                AreaBrepFace.WeldVerticesAndRemoveFaces(areaBFaces,
                                                        updatedBrepVertices,
                                                        tolerance,
                                                        weldingValue,
                                                        out weldedBrepVertices,
                                                        out bool successfulWelding,
                                                        out double maxDeviation);
                // When welding leaves a face non-planar, planarisation runs again from the welded
                // vertices, and its result replaces weldedBrepVertices.
                if (!successfulWelding) //"Infeasible welding"
                {
                    //perform planarisation again
                    testB = AreaBrepFace.PolylinePlanarisation(areaBFaces,
                                                            weldedBrepVertices, //main changeover in the iteration, other parameters more or less same
                                                            tolerance * 0.1,
                                                            changeNormalsToBestFit,
                                                            out Point3dList updatedBrepVertices2,
                                                            out int counterB2,
                                                            out double deviationB2);
                    weldedBrepVertices.Clear();
                    foreach (Point3d pt in updatedBrepVertices2) weldedBrepVertices.Add(new Point3d(pt));

                    if (!testB)
                    {
                        // break error
                        return false;
                    }
                    //in case fine, continue here (as below)
                }
                //continue here in any case, if (!successfulWelding) perform the planarisation the second time
                //update brepVertices locations by weldedBrepVertices
                brepVertices.Clear();
                foreach (Point3d pt in weldedBrepVertices)
                    if (pt.IsValid)
                        brepVertices.Add(new Point3d(pt));

                bool testC;
                List<int> errorIndices;

                // Areas and centroids are recomputed from the polylines; this step may also remove
                // faces whose polyline is invalid and too small.
                AreaBrepFace.UpdatingAreasAndCentroidsByPolylines(areaBFaces,
                                                        tolerance * 1,
                                                        out testC,
                                                        out errorIndices);

                if (!testC) //("Infeasible update")
                {
                    // break error
                    return false;
                }
                //in case fine, continue here

                AreaBrepFace.TestSuccessfulnessOfAreas(areaBFaces, searchAreaTolerance,
                                                        out allTargetAreasReached,
                                                        out successesPerFaces);

                return true; // is a feasible result - can be used in the GH component and outputted by C#
            }
        }
        public static void KeepingAroundOrigin
            (
            List<AreaBrepFace> areaBFaces,
            Point3dList brepVertices,
            Point3d origin
            )
        {
            //copying data from the original lists
            Point3dList originalVertices = new Point3dList();
            Point3dList updatedVertices = new Point3dList();
            // Only valid points are copied, so the rewritten vertex list can end up shorter than
            // the input.
            foreach (Point3d pt in brepVertices)
                if (pt.IsValid)
                {
                    originalVertices.Add(new Point3d(pt));
                    updatedVertices.Add(new Point3d(pt));
                }
            //find the vertices' average
            Point3d averagedPt;
            // Translates everything so that the average vertex lands on the origin; an average of
            // (1,2,0) with the origin at (0,0,0) gives a move of (-1,-2,0).
            AA_Points.AveragePoint(originalVertices, out averagedPt);
            //find the vector to move the face
            Vector3d v = new Vector3d(origin - averagedPt);
            //find the transformation
            Transform tr = new Transform();
            tr = Transform.Translation(v);
            //iterate through faceAreas
            foreach (AreaBrepFace aF in areaBFaces)
            {
                //if there's a valid brep, apply transformation
                if (aF.BrepFace != null)
                {
                    // The brep is copied, moved and reassigned, so any earlier reference to the
                    // old BrepFace stays where it was.
                    Brep aFc = aF.BrepFace.Duplicate() as Brep;
                    aFc.Transform(tr);
                    aF.BrepFace = aFc.Duplicate() as Brep;
                }
                //if there's a centroid, apply transformation
                if (aF.Centroid != Point3d.Unset)
                {
                    Point3d cenPt = new Point3d(aF.Centroid);
                    cenPt.Transform(tr);
                    aF.Centroid = new Point3d(cenPt);
                }
                //if there's a polyline, apply transformation
                if (aF.Polyline != null)
                {
                    Polyline polC = aF.Polyline.Duplicate();
                    polC.Transform(tr);
                    aF.Polyline = polC.Duplicate();
                }
            }
            //like a finale, transform brepVertices (while using the cached version for checking the averaged point)
            brepVertices.Clear();
            for (int i = 0; i < updatedVertices.Count; i++)
            {
                Point3d oVert = new Point3d(updatedVertices[i]);
                oVert.Transform(tr);
                brepVertices.Add(new Point3d(oVert));
            }
        }
        public static void ConstructingBrepFacesFromPolylines
            (
            List<AreaBrepFace> areaBFaces,
            double tolerance
            )
        {
            foreach(AreaBrepFace element in areaBFaces)
            {
                // The stored polyline is open, so a line from its last vertex back to its first is
                // joined to it to close the outline before a planar brep is made.
                Polyline pol = element.Polyline.Duplicate();
                Line li = new Line(pol.First, pol.Last);
                List<Curve> crvs = new List<Curve>();
                crvs.Add(new PolylineCurve(pol));
                crvs.Add(new LineCurve(li));
                Curve[] crvsJoined = Curve.JoinCurves(crvs, tolerance);
                if(crvsJoined != null && crvsJoined.Length > 0 && crvsJoined[0].IsValid)
                {
                    // Only the first planar brep is used. If it is invalid, BrepFace stays an
                    // empty Brep and FaceArea is taken from that empty Brep.
                    Brep[] fixBrep = Brep.CreatePlanarBreps(crvsJoined, tolerance);
                    if(fixBrep != null && fixBrep.Length > 0)
                    {
                        element.BrepFace = new Brep();
                        if (fixBrep[0].IsValid)
                            element.BrepFace = fixBrep[0].Duplicate() as Brep;
                        element.FaceArea = element.BrepFace.GetArea();
                        Point3d ptAv;
                        // The centroid here is the average of the polyline vertices, not the area
                        // centroid of the brep.
                        AA_Points.AveragePoint(element.Polyline, out ptAv);
                        element.Centroid = new Point3d(ptAv);
                    }
                }
            }
        }


        //private static methods
        private static void ScalingAreaBrepFaces
            (
            List<AreaBrepFace> areaBFaces,
            double minScalingValue,
            double maxScalingValue,
            out List<Polyline> regularPolylines,
            out List<Polyline> scaledPolylines
            )
        {
            regularPolylines = new List<Polyline>();
            scaledPolylines = new List<Polyline>();
            foreach (AreaBrepFace aF in areaBFaces)
            {
                // Area grows with the square of a linear scale, so the factor is the square root
                // of the area ratio: area 2 with target 8 gives sqrt(4) = 2, which the clamp below
                // reduces to 1.5. Taking the absolute value keeps a target of -1 from producing
                // NaN.
                double scalingValue = Math.Sqrt(Math.Abs(aF.TargetFaceArea) / aF.FaceArea);
                if (scalingValue < minScalingValue)
                    scalingValue = minScalingValue;
                if (scalingValue > maxScalingValue)
                    scalingValue = maxScalingValue;
                // Applied after the clamp, so faces with a -1 target are never scaled. A target of
                // 0 gives a ratio of 0, which is clamped to 0.001 and shrinks the face to a
                // thousandth of its size.
                if (aF.TargetFaceArea == -1)
                    scalingValue = 1;
                Polyline polyline = aF.Polyline.Duplicate();
                // regularPolylines holds each face before scaling and scaledPolylines after, both
                // in face order.
                regularPolylines.Add(aF.Polyline.Duplicate());
                Transform trScale = new Transform();
                // Scales about the stored centroid, which was set from the previous area update.
                trScale = Transform.Scale(aF.Centroid, scalingValue);
                polyline.Transform(trScale);
                aF.Polyline = polyline.Duplicate();
                scaledPolylines.Add(aF.Polyline.Duplicate());
            }
        }
        private static void MovingAreaBrepFaces
            (
            List<AreaBrepFace> areaBFaces,
            double maxMovingValue,
            double weldingValue,
            out List<Polyline> movedPolylines
            )
        {
            movedPolylines = new List<Polyline>();
            foreach (AreaBrepFace aF in areaBFaces)
            {
                // A face moves only if its area changed since its last move (an exact comparison)
                // and its target is not -1.
                if(aF.FaceArea != aF.LastFaceArea
                    && aF.TargetFaceArea != -1)
                {
                    Transform trMove = new Transform();
                    Vector3d moveDirection = new Vector3d(aF.Normal);
                    double moveMagnitude = 0.001;
                    // Picks a direction along the normal. A face that grew but is still below its
                    // target, or that shrank but is still above it, or that shrank and is below
                    // it, keeps the normal direction; multiplying by 1 leaves it unchanged. A face
                    // that grew past its target reverses. For example, area 3, last area 2 and
                    // target 5 take the first branch. Any other case, such as an area exactly
                    // equal to its target, gets no direction.
                    if (aF.FaceArea > aF.LastFaceArea && aF.TargetFaceArea > aF.FaceArea)
                        moveDirection *= 1;
                    else if (aF.FaceArea < aF.LastFaceArea && aF.TargetFaceArea < aF.FaceArea)
                        moveDirection *= 1;
                    else if (aF.FaceArea > aF.LastFaceArea && aF.TargetFaceArea < aF.FaceArea)
                        moveDirection *= -1;
                    else if (aF.FaceArea < aF.LastFaceArea && aF.TargetFaceArea > aF.FaceArea)
                        moveDirection *= 1;
                    else moveDirection = new Vector3d(0, 0, 0);
                    double tempTarget = aF.TargetFaceArea;
                    // A floor on the target for faces with target 0. For example, weldingValue
                    // 0.01 gives a target of at least 0.001.
                    if (tempTarget < weldingValue * 0.1)
                        tempTarget = weldingValue * 0.1;
                    double diffFace = Math.Abs(tempTarget - aF.FaceArea);
                    double diffFaceLast = Math.Abs(tempTarget - aF.LastFaceArea);
                    // The step is the ratio of the current to the previous error, divided by 10.
                    // The target would cancel from relative errors, so it is left out, and a
                    // target of 0 (weldingValue 0) still gives a number. For example, errors of
                    // 0.2 now and 0.4 before give 0.05, so the step shrinks as the error shrinks.
                    // Steps below a tenth of weldingValue are zeroed, and steps above
                    // maxMovingValue are capped.
                    moveMagnitude = diffFace / (diffFaceLast * 10);
                    if(moveMagnitude < weldingValue * 0.1)
                        moveMagnitude = 0;
                    if (moveMagnitude > maxMovingValue)
                        moveMagnitude = maxMovingValue;
                    // A zero direction or a zeroed magnitude gives no movement, but LastFaceArea
                    // is still updated below. If the last area equalled the floored target,
                    // diffFaceLast is 0 and the ratio is infinite, so the cap sets the step to
                    // maxMovingValue. With normal (0,0,1) and magnitude 0.05, the polyline moves
                    // 0.05 along z.
                    trMove = Transform.Translation(moveDirection * moveMagnitude);
                    Polyline poly = aF.Polyline.Duplicate();
                    poly.Transform(trMove);
                    // Only the faces that moved are listed, so this list can be shorter than the
                    // face list and its indices need not match it.
                    movedPolylines.Add(poly);
                    aF.Polyline = poly.Duplicate();
                    aF.LastFaceArea = aF.FaceArea;
                }
            }
        }

        private static void InitialPseudoLastFaceArea
            (
            List<AreaBrepFace> areaBFaces,
            Brep unitPolyhedron,
            double tolerance
            )
        {
            foreach(AreaBrepFace aF in areaBFaces)
            {
                // Slices the unit polyhedron with a plane parallel to the face, 0.05 units back
                // along the normal from the centroid; a centroid at (0,0,1) with normal (0,0,1)
                // gives a plane at z = 0.95. The slice's area serves as the face's previous area.
                Plane plane = new Plane(aF.Centroid - aF.Normal * 0.05, aF.Normal);
                Intersection.BrepPlane(unitPolyhedron, plane, tolerance, out Curve[] curves, out Point3d[] points);
                if (curves != null && curves.Length > 0)
                {
                    // Joins the section curves with ten times the tolerance; only the first joined
                    // curve's area is used.
                    Curve[] joinedCurves = Curve.JoinCurves(curves, tolerance*10);
                    if (joinedCurves != null && joinedCurves.Length > 0 && joinedCurves[0].IsValid)
                    {
                        AreaMassProperties amP = AreaMassProperties.Compute(joinedCurves[0], tolerance*10);
                        aF.LastFaceArea = amP.Area;
                    }
                    else
                    {
                        // Without a usable section the previous area stays equal to the current
                        // one, so MovingAreaBrepFaces skips this face until its area changes by
                        // some other step.
                        aF.LastFaceArea = aF.FaceArea;
                    }
                }
                else
                {
                    aF.LastFaceArea = aF.FaceArea;
                }
            }
        }
        //Applying target areas to faces
        private static void ApplyingTargetFaceAreas
            (
            List<AreaBrepFace> areaBFaces, //continuously updating list of faceAreas
            List<Vector3d> vectorsFaces, //normalised form polyhedronVectors that indicate polyhedron's faces total compilation
            List<int> vecIndices,
            List<double> vecTargetAreas,
            double angleTolerance
            )
        {
            List<Vector3d> mainVectors = new List<Vector3d>();
            List<Vector3d> subVectors = new List<Vector3d>();
            int vIndex = 0;
            //iterating vectorsFaces (naturally in the increasing memory order, otherwise indices won't make sense)
            for (int i = 0; i < vectorsFaces.Count; i++)
            {
                Vector3d tempVector = new Vector3d(vectorsFaces[i]);
                // vecIndices must be ascending positions in vectorsFaces. The listed positions
                // become main vectors, and the k-th main vector pairs with vecTargetAreas[k];
                // every other position is a sub vector. Once vIndex reaches the last entry it
                // stays there, and later positions cannot match it. For 5 vectors with vecIndices
                // {0,3}, the main vectors are v0 and v3 and the sub vectors are v1, v2 and v4.
                if (i == vecIndices[vIndex])
                {
                    //store in mainVectors collection
                    mainVectors.Add(tempVector);
                    vIndex++;
                    if (vIndex > vecIndices.Count - 1)
                        vIndex = vecIndices.Count - 1;
                }
                else
                {
                    //store in subVectors collection
                    subVectors.Add(tempVector);
                }
            }

            //iterate through faceAreas collection and find matching normalised vector and update TargetFaceArea with that index from vecTargetAreas
            foreach (AreaBrepFace face in areaBFaces)
            {
                //face normal (!!!needs to be normalised when creating the object!!!)
                Vector3d faceNormal = new Vector3d(face.Normal);
                //iterate for main vectors
                for (int i = 0; i < mainVectors.Count; i++)
                {
                    Vector3d tempMainVec = new Vector3d(mainVectors[i]);
                    // A normal counts as matching when its angle to the vector is below
                    // angleTolerance. Later matches overwrite earlier ones, and a sub-vector
                    // match, checked after the main vectors, sets -1 over any main target.
                    double testAngle = AA_Vectors.AngleTwoVectors(faceNormal, tempMainVec, true);
                    if (testAngle < angleTolerance)
                    {
                        face.TargetFaceArea = vecTargetAreas[i];
                    }
                }
                //iterate for sub vectors
                for (int i = 0; i < subVectors.Count; i++)
                {
                    Vector3d tempSubVec = new Vector3d(subVectors[i]);
                    double testAngle = AA_Vectors.AngleTwoVectors(faceNormal, tempSubVec, true);
                    if (testAngle < angleTolerance)
                    {
                        //keep original target area (set to a negative value)
                        face.TargetFaceArea = -1;
                    }
                }
                //faces without any matching vector get a zero target area
                if (!(face.TargetFaceArea > 0) && !(face.TargetFaceArea < 0))
                {
                    face.TargetFaceArea = 0;
                }
            }
        }

        private static bool PolylinePlanarisation
            (
            List<AreaBrepFace> areaBFaces,
            Point3dList brepVertices,
            double tolerance,
            bool changeNormalsToBestFit,
            out Point3dList lastIterationBrepVertices,
            out int counter,
            out double deviation
            )
        {
            // The large starting deviation is what the caller sees when the safeguards return
            // before any pass runs.
            counter = 0;
            deviation = 1000000;
            lastIterationBrepVertices = new Point3dList();
            //safeguards
            if (areaBFaces == null || areaBFaces.Count < 1)
                return false;
            else if (brepVertices == null || brepVertices.Count < 1)
            {
                return false;
            }
            else
            {
                //copy in the start data
                for (int i = 0; i < brepVertices.Count; i++)
                    lastIterationBrepVertices.Add(new Point3d(brepVertices[i]));
                //start the loop
                bool planarityResult = false;
                // The loop repeats until every polyline is planar or the largest deviation falls
                // below the tolerance, for at most 1000 passes. Each pass averages shared vertices
                // across faces.
                while (!planarityResult && counter < 1000)
                {
                    // Each pass first flattens every face on its own, which moves shared corners
                    // by different amounts in different faces; the averaging step then pulls each
                    // shared corner back to a single position.
                    if (changeNormalsToBestFit)
                    {
                        //iterate through faces and change normals to best-fit normals
                        foreach (AreaBrepFace aF in areaBFaces)
                            aF.ProjectToBestFitPlane();
                    }
                    else
                    {
                        //iterate through faces and change normals to face normals
                        foreach (AreaBrepFace aF in areaBFaces)
                            aF.ProjectToFacePlane();
                    }
                    //use the polyline vertices projected to the best-fit plane
                    Point3dList averagedGlobalPolyVertices;
                    // The averaged list has the same count and order as lastIterationBrepVertices,
                    // one entry per global index.
                    AreaBrepFace.ComputeAveragedVertices(areaBFaces, lastIterationBrepVertices, out averagedGlobalPolyVertices);
                    //snap polylines to averaged-out vertices
                    foreach (AreaBrepFace aF in areaBFaces)
                    {
                        aF.SnapPolylinesToNewAveragedVertices(averagedGlobalPolyVertices);
                    }
                    //test is polylines are planar or not
                    int counterSub;
                    double deviationSub;
                    planarityResult = AreaBrepFace.TestPolylinePlanarity(areaBFaces, tolerance, out counterSub, out deviationSub);
                    deviation = deviationSub;
                    // A pass ends the loop either when every polyline passes its own planarity
                    // test or when the largest deviation falls below the tolerance.
                    if (deviation < tolerance)
                        planarityResult = true;
                    //update lastIterationBrepVertices with the new vertices
                    lastIterationBrepVertices.Clear();
                    // The averaged vertices become the starting vertices of the next pass and,
                    // once the loop ends, the output.
                    for (int i = 0; i < averagedGlobalPolyVertices.Count; i++)
                    {
                        Point3d tempPt = new Point3d(averagedGlobalPolyVertices[i]);
                        if (tempPt.IsValid)
                        {
                            lastIterationBrepVertices.Add(tempPt);
                        }
                    }
                    counter += 1;
                }
                // Returns false when 1000 passes run without reaching planarity; the polylines
                // keep their state from the last pass.
                return planarityResult;
            }
        }
        /// <summary>
        /// Fits a plane through the polyline vertices and projects every vertex onto it, which
        /// flattens the face in its own best orientation. The Normal property itself is not
        /// changed.
        /// </summary>
        private void ProjectToBestFitPlane() //perform for all items in the areaBFaces loopvariant
        {
            List<Point3d> pts = new List<Point3d>();
            for (int i = 0; i < Polyline.Count; i++)
                pts.Add(new Point3d(Polyline[i]));
            Plane bestFitPl;
            Plane.FitPlaneToPoints(pts, out bestFitPl);
            Polyline mod = new Polyline();
            //move all polyline's vertices to be planar with bestFitPl
            for (int i = 0; i < Polyline.Count; i++)
            {
                Point3d moved = new Point3d(Polyline[i]);
                Transform trMove = new Transform();
                trMove = Transform.PlanarProjection(bestFitPl);
                moved.Transform(trMove);
                mod.Add(new Point3d(moved));
            }
            Polyline = mod.Duplicate();
        }
        /// <summary>
        /// Projects the vertices onto the plane through their average that is perpendicular to the
        /// stored Normal. Four vertices at z = 0, 0, 0.2 and 0.2 with a z normal all end up at z =
        /// 0.1.
        /// </summary>
        private void ProjectToFacePlane() //perform for all items in the areaBFaces loopvariant
        {
            Point3dList pols = new Point3dList();
            for (int i = 0; i < Polyline.Count; i++)
                pols.Add(new Point3d(Polyline[i]));
            Point3d pointAverage;
            AA_Points.AveragePoint(pols, out pointAverage);
            Plane planeAverage = new Plane(pointAverage, Normal);
            Polyline mod = new Polyline();
            //move all polyline's vertices to be planar with planeAverage
            for (int i = 0; i < Polyline.Count; i++)
            {
                Point3d moved = new Point3d(Polyline[i]);
                Transform trMove = new Transform();
                trMove = Transform.PlanarProjection(planeAverage);
                moved.Transform(trMove);
                mod.Add(new Point3d(moved));
            }
            Polyline = mod.Duplicate();
        }
        /// <summary>
        /// For each global index, averages the corresponding polyline vertex of every face whose
        /// connectivity lists that index. A corner shared by three faces at slightly different
        /// positions becomes their mean, and the output keeps the input's order and count.
        /// </summary>
        private static void ComputeAveragedVertices //global vertics of all faces updated by the average of the corresponding initial vertices
            (
            List<AreaBrepFace> areaBFaces, //continuously updating list of faceAreas
            Point3dList currentBrepVertices,
            out Point3dList updatedBrepVertices
            )
        {
            updatedBrepVertices = new Point3dList();
            for (int i = 0; i < currentBrepVertices.Count; i++)
            {
                int checkID = i;
                Point3dList correspondingPoints = new Point3dList();
                foreach (AreaBrepFace aF in areaBFaces)
                {
                    //iterate through the connectivity and find vertices
                    for (int k = 0; k < aF.GlobalPolyVertConnectivity.Count; k++)
                    {
                        int idK = aF.GlobalPolyVertConnectivity[k];
                        // Vertex k of a face pairs with connectivity entry k, so the polyline and
                        // its connectivity must have the same length and order.
                        if (checkID == idK)
                            correspondingPoints.Add(aF.Polyline[k]);
                    }
                }
                //average out the current vertex
                Point3d averagePt;
                AA_Points.AveragePoint(correspondingPoints, out averagePt);
                updatedBrepVertices.Add(averagePt);
            }
        }
        /// <summary>
        /// Rebuilds the polyline from the averaged global vertices through the connectivity
        /// indices, so faces that share a corner receive exactly the same point.
        /// </summary>
        private void SnapPolylinesToNewAveragedVertices
            (
            Point3dList averagedGlobalPolyVertices
            )
        {
            Polyline polForMatching = new Polyline();
            for (int i = 0; i < GlobalPolyVertConnectivity.Count; i++)
            {
                Point3d matchingPt = averagedGlobalPolyVertices[GlobalPolyVertConnectivity[i]];
                polForMatching.Add(matchingPt);
            }
            Polyline.Clear();
            Polyline = new Polyline();
            for(int i = 0; i < polForMatching.Count; i++)
                Polyline.Add(polForMatching[i]);
        }
        /// <summary>
        /// Collects the largest deviation over all faces and the number of faces that fail the
        /// planarity test; the result is true only when none fail.
        /// </summary>
        private static bool TestPolylinePlanarity
            (
            List<AreaBrepFace> areaBFaces, //continuously updating list of faceAreas
            double tolerance,
            out int nonPlanarCount,
            out double maxDeviation
            )
        {
            maxDeviation = 0;
            List<int> nonPlaner = new List<int>();
            nonPlanarCount = 0;
            //iterate through the polylines and test for planarity
            for (int i = 0; i < areaBFaces.Count; i++)
            {
                //initiation
                Polyline pol = new Polyline();
                //populate
                    pol = areaBFaces[i].Polyline.Duplicate();
                //test planarity
                bool testres;
                double deviationPol;
                testres = AA_Curves.IsPlanarPolyline(pol, tolerance, out deviationPol);
                if (deviationPol > maxDeviation)
                    maxDeviation = deviationPol;
                //check nonplanarity
                if (!testres)
                    nonPlaner.Add(i);
            }
            nonPlanarCount = nonPlaner.Count;

            if (nonPlanarCount > 0)
                return false;
            else
                return true;
        }
        private static void WeldVerticesAndRemoveFaces
            (
            List<AreaBrepFace> areaBFaces, //potentially radically shortened list of faceAreas
            Point3dList updatedBrepVertices,
            double geometryTolerance, //every removal has to be for a reason!
            double weldingTolerance, //every removal has to be for a reason!
            out Point3dList weldedBrepVertices,
            out bool allPlanarAgain,
            out double maxDeviation
            )
            //remove/weld some vertices and therefore polylines of AreaBrepFace elements
        {
            allPlanarAgain = false;

            maxDeviation = 1000000;
            //initiation
            weldedBrepVertices = new Point3dList();
            List<int> weldingIndices = new List<int>();

            //Checking where welding is possible
            //clean the input brepVertices from invalid points
            Point3dList globalBrepPts = new Point3dList();
            // Only valid points take part in welding.
            foreach (Point3d pt in updatedBrepVertices)
                if (pt.IsValid)
                    globalBrepPts.Add(new Point3d(pt));
            //weld the points using an RTree search
            List<int> tempIDs;
            List<int> tempIDs2;
            // The helper's first output, weldedBrepVertices, becomes the reduced global list that
            // the faces are re-indexed against.
            AA_Points.RemoveDuplicatePtsUsingRTree(globalBrepPts, weldingTolerance, out weldedBrepVertices, out tempIDs, out tempIDs2);

            //find and run IDs for all the pts on weldingIndices list
            for (int i = 0; i < updatedBrepVertices.Count; i++)
            {
                Point3d tempPt = updatedBrepVertices[i];
                int idPt = weldedBrepVertices.ClosestIndex(tempPt);
                weldingIndices.Add(idPt);
            }

            //Performing removal of vertices and accordingly parts of polylines
            //***in the true meaning, the duplicate points are "welded together" and other polylines vertices refer to the same instance*** //
            //that's why we need to remove the unnecessarily polyline vertices 

            //initiation
            List<int> toRemove = new List<int>();

            for (int i = 0; i < areaBFaces.Count; i++)
            {
                //initiation
                Point3dList vertexPoints = new Point3dList();
                Polyline newPoly = new Polyline();
                List<int> storedVertexIDs = new List<int>();
                //1) store the vertex indices of the face
                for (int j = 0; j < areaBFaces[i].GlobalPolyVertConnectivity.Count; j++)
                    storedVertexIDs.Add(areaBFaces[i].GlobalPolyVertConnectivity[j]);

                //2) store the "welding values" that correspond to the "vertex" indices
                List<int> correspondingWeldingIDs = new List<int>();
                // Translates the face's old global indices into welded indices, one per polyline
                // vertex.
                foreach (int id in storedVertexIDs)
                {
                    int tempID = id;
                    int tempCorrID = weldingIndices[tempID];
                    correspondingWeldingIDs.Add(tempCorrID);
                }

                //3) remove consecutive repetitions of welding indices and collect the welded vertices
                List<int> affectedWeldingIDs = new List<int>();
                // Consecutive equal welded indices are collapsed, so an edge that welding shrank
                // to a point adds only one vertex to the face.
                AA_Numbers.RemoveConsecutiveIntegers(correspondingWeldingIDs, out affectedWeldingIDs, out List<int> removedWeldingIDs, out List<int> keptWeldingIDs);
                for (int j = 0; j < affectedWeldingIDs.Count; j++)
                {
                    int correspondingWeldingID = affectedWeldingIDs[j];
                    Point3d weldedPt = new Point3d(weldedBrepVertices[correspondingWeldingID]);
                    vertexPoints.Add(weldedPt);
                }

                //4) RTree search for removal of vertices
                //create a new set of points to be checked with the welding moved vertices
                Point3dList vertexPointsRemoved = new Point3dList();
                foreach (Point3d tempPt2 in vertexPoints)
                    if (tempPt2.IsValid)
                        vertexPointsRemoved.Add(new Point3d(tempPt2));
                // Merges points of the face that are within the geometry tolerance. The code below
                // treats each tempIDsA entry as a position in affectedWeldingIDs to recover that
                // point's welded index.
                AA_Points.RemoveDuplicatePtsUsingRTree(vertexPointsRemoved, geometryTolerance, out Point3dList ptsDataA, out List<int> tempIDsA, out List<int> tempIDs2A);
                for (int l = 0; l < ptsDataA.Count; l++)
                    newPoly.Add(new Point3d(ptsDataA[l]));

                //5) update the vertex indices in the areaBFaces collection by the welded final vertices
                List<int> updatedIndices = new List<int>();
                for (int j = 0; j < tempIDsA.Count; j++)
                {
                    int invID = tempIDsA[j];
                    int matchID = affectedWeldingIDs[invID];
                    updatedIndices.Add(matchID);
                }
                //update Polyline
                areaBFaces[i].Polyline = newPoly.Duplicate();
                //update the vertex connectivity of polylines to the global brep vertices
                areaBFaces[i].GlobalPolyVertConnectivity.Clear();
                for (int j = 0; j < updatedIndices.Count; j++)
                    areaBFaces[i].GlobalPolyVertConnectivity.Add(updatedIndices[j]);

                //6) !!possible removal!! of polylines
                AA_Points.RemoveDuplicatePts(vertexPoints, weldingTolerance, out Point3dList ptsDataAB, out List<int> tempIDsAB, out List<int> tempIDs2AB);
                if (ptsDataAB.Count < 3)
                {
                    toRemove.Add(i);
                }
            }
            //remove polylines indicated in the toRemove list with decreasing count
            int decreasingCount = 0;
            for (int i = 0; i < toRemove.Count; i++)
            {
                areaBFaces.RemoveAt(toRemove[i] - decreasingCount);
                decreasingCount += 1;
            }
            List<double> deviationOverall = new List<double>();
            for (int i = 0; i < areaBFaces.Count; i++)
            {
                AA_Curves.IsPlanarPolyline(areaBFaces[i].Polyline.Duplicate(), geometryTolerance, out double dev);
                deviationOverall.Add(dev);
            }
            // Welding counts as planar again only when the largest remaining polyline deviation is
            // within the geometry tolerance.
            maxDeviation = deviationOverall.Max();
            if (maxDeviation > geometryTolerance)
                allPlanarAgain = false;
            else
                allPlanarAgain = true;
        }

        private static void UpdatingBrepsAndCentroids
            (
            List<AreaBrepFace> areaBFaces,
            double tolerance,
            out bool successfullyUpdated,
            out List<int> errorIndices
            )
        {
            errorIndices = new List<int>();
            successfullyUpdated = false;
            for (int i = 0; i < areaBFaces.Count; i++)
            {
                Polyline tempPolyline = areaBFaces[i].Polyline.Duplicate();
                Line closedCurveLine = new Line(tempPolyline.First, tempPolyline.Last);
                List<Curve> curvesToJoin = new List<Curve>();
                curvesToJoin.Add(new PolylineCurve(tempPolyline));
                curvesToJoin.Add(new LineCurve(closedCurveLine));
                Curve[] closedCurve = Curve.JoinCurves(curvesToJoin, tolerance);
                if (closedCurve != null && closedCurve.Length > 0 && closedCurve[0].IsValid)
                {
                    Brep[] planarBrep = Brep.CreatePlanarBreps(closedCurve, tolerance);
                    if (planarBrep != null && planarBrep.Length > 0)
                    {
                        areaBFaces[i].BrepFace = planarBrep[0].Duplicate() as Brep;
                        areaBFaces[i].FaceArea = areaBFaces[i].BrepFace.GetArea();
                        Point3d averagedPt;
                        AA_Points.AveragePoint(areaBFaces[i].BrepFace, out averagedPt);
                        areaBFaces[i].Centroid = new Point3d(averagedPt);
                    }
                    else
                    {
                        errorIndices.Add(i);
                    }
                }
                else
                {
                    errorIndices.Add(i);
                }


            }
            if (errorIndices.Count > 0)
                successfullyUpdated = false;
            else
                successfullyUpdated = true;
        }
        private static void UpdatingAreasAndCentroidsByPolylines
            (
            List<AreaBrepFace> areaBFaces,
            double tolerance,
            out bool successfullyUpdated,
            out List<int> errorIndices
            )
        {
            errorIndices = new List<int>();
            successfullyUpdated = false;
            //iterate through all areaBFaces
            for (int i = 0; i < areaBFaces.Count; i++)
            {
                Polyline tempPolyline = areaBFaces[i].Polyline.Duplicate();
                //create a sub-polyline to make the polyline closed
                Point3d firstPt = tempPolyline[0];
                tempPolyline.Add(new Point3d(firstPt));
                Curve tempCurve = tempPolyline.Duplicate().ToPolylineCurve();
                tempCurve.MakeClosed(tolerance * 10);
                // For an invalid polyline, counts its distinct points. With fewer than three the
                // face is removed and i is set to -1, so the loop restarts at face 0; any error
                // indices already recorded stay in the list.
                if (tempPolyline == null || tempPolyline.IsValid == false)
                {
                    //brute force elimination of "errorneous" polylines
                    Point3dList ptsWork = new Point3dList();
                    foreach (Point3d pt in tempPolyline)
                        if (pt.IsValid)
                            ptsWork.Add(new Point3d(pt));
                    AA_Points.RemoveDuplicatePtsUsingRTree(ptsWork, tolerance, out Point3dList ptsOut, out List<int> ptsID1, out List<int> ptsID2);
                    if (ptsOut.Count < 3)
                    {
                        areaBFaces.RemoveAt(i);
                        i = -1;
                    }
                    else
                    {
                        errorIndices.Add(i);
                    }
                }
                else
                {
                    //check if the curve is explicitly closed
                    if (tempCurve.IsClosed)
                    {
                        AreaMassProperties amPs = AreaMassProperties.Compute(tempCurve, tolerance * 10);
                        areaBFaces[i].FaceArea = amPs.Area;
                    }
                    else
                    {
                        Brep[] planarBrep = Brep.CreatePlanarBreps(tempCurve, tolerance);
                        if (planarBrep != null && planarBrep.Length > 0)
                        {
                            double tempArea = 0;
                            foreach (Brep pBrep in planarBrep)
                            {
                                if (pBrep != null && pBrep.IsValid)
                                    tempArea += pBrep.GetArea();
                            }
                            areaBFaces[i].FaceArea = tempArea;
                        }
                        else
                        {
                            errorIndices.Add(i);
                            // Skips the centroid update for a face whose area could not be
                            // computed.
                            continue;
                        }
                    }
                    // The brep is cleared because the area now comes from the polyline. The
                    // centroid is the average of the open polyline's vertices, so the repeated
                    // closing point is not counted twice.
                    areaBFaces[i].BrepFace = null;
                    Point3d averagedPt;
                    AA_Points.AveragePoint(areaBFaces[i].Polyline, out averagedPt);
                    areaBFaces[i].Centroid = new Point3d(averagedPt);
                }
            }
            if (errorIndices.Count > 0)
                successfullyUpdated = false;
            else
                successfullyUpdated = true;
        }
        private static void TestSuccessfulnessOfAreas
            (
                List<AreaBrepFace> areaBFaces,
                double searchAreaTolerance,
                out bool allTargetAreasReached,
                out List<double> successesPerFaces
                )
        {
            allTargetAreasReached = false;
            successesPerFaces = new List<double>();
            //iterate through all areaBFaces
            for (int i = 0;i < areaBFaces.Count; i++)
            {
                // Faces with a -1 target always score 100.
                if (areaBFaces[i].TargetFaceArea == -1)
                {
                    //unchanged faces
                    successesPerFaces.Add(100);
                    areaBFaces[i].SuccessfulArea = 100;
                }
                else if(areaBFaces[i].TargetFaceArea == 0)
                {
                    //faces to be deleted
                    double toShow = 1e-3 / areaBFaces[i].FaceArea;
                    if (toShow > 100)
                        toShow = 100;
                    successesPerFaces.Add(toShow);
                    areaBFaces[i].SuccessfulArea = toShow;
                }
                else
                {
                    //initiation
                    double tempArea = areaBFaces[i].FaceArea;
                    double tempTargetArea = areaBFaces[i].TargetFaceArea;
                    //difference percentage and bounding between 0 and 100
                    double diff = Math.Abs(tempArea - tempTargetArea) / tempTargetArea;
                    if (diff < 0)
                        diff = 0;
                    if (diff > 1)
                        diff = 1;
                    double showRes = AA_Numbers.RemapNumber(diff, new Interval(1, 0), new Interval(0, 100));
                    AA_Numbers.RoundToDecimals(showRes, 2, out double showResB, out double testRes2, out double testRes3);
                    successesPerFaces.Add(showResB);
                    areaBFaces[i].SuccessfulArea = showResB;
                }
            }
            //test if TargetFaceArea has been reached for all areas
            int counter = 0;
            // searchAreaTolerance is on the same 0 to 100 scale; a value of 95 requires every face
            // to score at least 95, and an empty face list counts as all reached.
            for (int i = 0; i < successesPerFaces.Count; i++)
            {
                if (successesPerFaces[i] < searchAreaTolerance)
                    counter++;
            }
            if (counter < 1)
                allTargetAreasReached = true;
            else
                allTargetAreasReached = false;
        }
    }
}
