/*
 * Splits a polyhedron brep into smaller solid cells. SubdividePolyhedron repeatedly turns each
 * cell into pyramids from its faces to its averaged point. SubdividePolyhedronWithThickness places
 * seed points along lines from face centres to the cell centre and hands them to
 * SubdividePolyhedronWithPoints, which builds one cell per seed from bisector planes and clips it
 * to the polyhedron. SubdivideFaces matches selected SubDiv faces to each polyhedron's faces by
 * position and splits those polyhedra through the private extrusion helpers. Generated cells are
 * kept only when valid and solid; fallback cases return input breps unchanged, and parallel
 * branches lock the shared list, so their output order can vary.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

// Rhino
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Collections;
using Rhino.Display;
using Rhino.Commands;
using Rhino.UI;
using Rhino;

// Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    public class Subdivision
    {
        /// <summary>
        /// Each level replaces every cell by one pyramid per face, with all apexes at that cell's
        /// averaged point. Example: a cube gives 6 pyramids at level 1, and each five-faced pyramid
        /// gives 5 more at level 2, so 30 cells.
        /// </summary>
        public static List<Brep> SubdividePolyhedron(Brep polyhedron, int sdlevel, double tolerance)
        {
            List<Brep> subdivisions = new List<Brep>();

            List<Brep> cells = new List<Brep>();
            cells.Add(polyhedron);

            // With sdlevel zero or negative the loop never runs and the input comes back alone,
            // provided it is a valid solid.
            for (int j = 0; j < sdlevel; j++)
            {
                List<Brep> cells_temp = new List<Brep>();

                foreach (Brep cell in cells)
                {
                    List<Brep> planarDomainFaces = new List<Brep>();
                    foreach (BrepFace face in cell.Faces)
                        planarDomainFaces.Add(face.DuplicateFace(false));

                    Point3d avgCentroid;
                    AA_Points.AveragePoint(cell, out avgCentroid);

                    List<Brep> tempBreps = new List<Brep>();
                    tempBreps = ExtrudePlanarFacesToPoint(planarDomainFaces, avgCentroid, tolerance);
        
                    foreach (var brep in tempBreps)
                    {
                        // Pyramids that failed to close into a valid solid are dropped here, so a
                        // level can yield fewer cells than the cell had faces.
                        if (brep != null && brep.IsValid && brep.IsSolid)
                            cells_temp.Add(brep);
                    }
                }

                // recreate new cells from the temp cells
                cells = new List<Brep>();
                foreach (Brep cell in cells_temp)
                    if (cell != null && cell.IsValid && cell.IsSolid)
                        cells.Add(cell);
            }

            foreach (Brep cell in cells)
                if (cell != null && cell.IsValid && cell.IsSolid)
                    subdivisions.Add(cell);

            return subdivisions;
        }


        /// <summary>
        /// Builds one cell per seed point inside the polyhedron from bisector planes to all other
        /// seeds, then keeps it whole or intersects it with the polyhedron.
        /// </summary>
        public static List<Brep> SubdividePolyhedronWithPoints(Brep polyhedron, Point3dList pts, double tolerance, bool parallel)
        {
            List<Brep> subdivisions = new List<Brep>();

            // Remove duplicate points
            Point3dList cleanedPts;
            List<int> uniqueIndices;
            List<int> indicesToOriginalPoints;
            // Seeds closer than tolerance*50 are merged first, matching the spacing check used
            // when planes are built below.
            AA_Points.RemoveDuplicatePtsUsingRTree(pts, tolerance * 50, out cleanedPts, out uniqueIndices, out indicesToOriginalPoints);

            // Test points inside Polyhedron
            Point3dList ptsInside;
            AA_Breps.PointInsideBrep(polyhedron, cleanedPts, out ptsInside, tolerance);

            // One seed or none cannot be split by bisector planes, so the polyhedron is returned
            // unsplit.
            if (ptsInside.Count < 2)
            {
                subdivisions.Add(polyhedron);
                return subdivisions;
            }
           
            // Get bounding box of the Polyhedron
            Box brepBox = new Box(polyhedron.GetBoundingBox(false));
            // We need the radius To create large cells that we can intersect with the brep
            // Use a set value or the diagonal of the bounding box - use diagonal here
            double radius = Math.Sqrt(brepBox.X.Length * brepBox.X.Length + brepBox.Y.Length * brepBox.Y.Length + brepBox.Z.Length * brepBox.Z.Length);

            if (!parallel)
            {   // Sequential
                foreach (Point3d point in ptsInside)
                {
                    List<Plane> planes = new List<Plane>();

                    for (int j = 0; j < ptsInside.Count; j++)
                    {
                        // Make sure the Points are not too close to each other to prevent degenerate vectors
                        // This may rarely occur, otherwise the next functions would fail
                        if (point.DistanceTo(ptsInside[j]) > tolerance * 50)
                        {
                            Line currLine = new Line(point, ptsInside[j]);
                            planes.Add(new Plane(currLine.PointAt(0.5), currLine.Direction));
                        }
                    }

                    Brep polyhedronCell = new Brep();
                    AA_Breps.GeneratePolyhedronCell(point, radius, planes, tolerance, out polyhedronCell);

                    // A cell reported inside the polyhedron is kept as built; any other is clipped
                    // against it.
                    if (AA_Breps.TestPolyhedronInBrep(polyhedronCell, polyhedron, tolerance))
                    {
                        subdivisions.Add(polyhedronCell);
                    }
                    else
                    {
                        Brep[] intersectPolyhedron = new Brep[1] { new Brep() };
                        intersectPolyhedron = Brep.CreateBooleanIntersection(polyhedronCell, polyhedron, tolerance);
                        // The intersection result is kept only when it is a single valid solid; a
                        // null result, several pieces or an open brep drop that seed's cell.
                        if (intersectPolyhedron != null && intersectPolyhedron.Length == 1 && intersectPolyhedron[0].IsValid && intersectPolyhedron[0].IsSolid)
                            subdivisions.Add(intersectPolyhedron[0]);
                    }
                }
            }
            else
            {   // Parallel
                // Same per-seed work as the sequential branch, but its spacing threshold is
                // tolerance*10, and List is not thread-safe, so every Add takes a lock on the
                // result list.
                Parallel.ForEach(ptsInside, ptInside =>
                {
                List<Plane> planes = new List<Plane>();

                for (int j = 0; j < ptsInside.Count; j++)
                {
                    // Make sure the Points are not too close to each other to prevent degenerate vectors
                    // This may rarely occur, otherwise the next functions would fail
                    if (ptInside.DistanceTo(ptsInside[j]) > tolerance * 10)
                    {
                        Vector3d testVector = new Vector3d(ptsInside[j] - ptInside);
                            planes.Add(new Plane(ptInside + testVector / 2, testVector));
                        }
                }

                Brep polyhedronCell = new Brep();
                AA_Breps.GeneratePolyhedronCell(ptInside, radius, planes, tolerance, out polyhedronCell);

                if (AA_Breps.TestPolyhedronInBrep(polyhedronCell, polyhedron, tolerance))
                {
                    lock (subdivisions)
                        subdivisions.Add(polyhedronCell);
                }
                else
                {
                    Brep[] intersectPolyhedron = new Brep[1] { new Brep() };
                    intersectPolyhedron = Brep.CreateBooleanIntersection(polyhedronCell, polyhedron, tolerance);
                    if (intersectPolyhedron != null && intersectPolyhedron.Length == 1 && intersectPolyhedron[0].IsValid && intersectPolyhedron[0].IsSolid)
                        lock (subdivisions)
                            subdivisions.Add(intersectPolyhedron[0]);
                }
            });
            }

            return subdivisions;
        }


        /// <summary>
        /// Generates seeds from the polyhedron's own faces and passes them to
        /// SubdividePolyhedronWithPoints; subdivLevel sets how many seeds lie between each face and
        /// the centre.
        /// </summary>
        public static List<Brep> SubdividePolyhedronWithThickness(Brep polyhedron, int subdivLevel, int maxSubdivLevel, bool center, double tolerance, bool parallel)
        {
            List<Brep> subdivisions = new List<Brep>();

            Point3dList allPts = new Point3dList();

            if (subdivLevel < 0) subdivLevel = Math.Abs(subdivLevel);
            if (subdivLevel > maxSubdivLevel) subdivLevel = maxSubdivLevel;
            // After mirroring and capping, level 0 means no seeds, so the polyhedron is returned
            // as is.
            if (subdivLevel == 0)
            {
                subdivisions.Add(polyhedron);
                return subdivisions;
            }

            // Center / CoM (Centroid)
            Point3d polyhedronCentroid;
            AA_Points.AveragePoint(polyhedron, out polyhedronCentroid);

            for (int i = 0; i < polyhedron.Faces.Count; i++)
            {
                Point3d faceCentroid;
                AA_Points.AveragePoint(polyhedron.Faces[i].DuplicateFace(false), out faceCentroid);

                Curve line = new Line(faceCentroid, polyhedronCentroid).ToNurbsCurve();

                Point3d[] subdivPts;
                // DivideByCount with ends included returns subdivLevel+1 points, so vector is one
                // segment. Example: level 2 on a line of length 4 gives points at 0, 2 and 4, and
                // seeds at 1 and 3, the midpoints of each segment.
                line.DivideByCount(subdivLevel, true, out subdivPts);

                Vector3d vector = new Vector3d(subdivPts[1] - subdivPts[0]);

                for (int j = 0; j < subdivLevel; j++)
                {
                    Point3d pt = subdivPts[j] + vector / 2;
                    allPts.Add(pt);
                }
            }

            // The optional centroid adds one seed at the cell centre.
            if (center) allPts.Add(polyhedronCentroid);

            // Remove duplicate points
            Point3dList cleanedPts;
            List<int> uniqueIndices;
            List<int> indicesToOriginalPoints;
            // Seeds from different faces can coincide, so duplicates within tolerance*50 are
            // merged before the cells are built.
            AA_Points.RemoveDuplicatePtsUsingRTree(allPts, tolerance * 50, out cleanedPts, out uniqueIndices, out indicesToOriginalPoints);

            subdivisions = SubdividePolyhedronWithPoints(polyhedron, cleanedPts, tolerance, parallel);

            return subdivisions;
        }

        /// <summary>
        /// Splits the polyhedra of a SubDiv that contain selected faces, each selected face
        /// carrying its own subdivision level.
        /// </summary>
        public static List<Brep> SubdivideFaces(SubDiv subdiv, List<int> inputFaceIndices, List<int> inputSdlevels, int maxSdLevel, double tolerance, bool parallel)
        {
            List<Brep> subdivisions = new List<Brep>();

            // set up data
            List<int> faceIndices = new List<int>();
            for (int i = 0; i < inputFaceIndices.Count; i++)
            {
                int tempInt = inputFaceIndices[i];
                if (tempInt < 0) tempInt = Math.Abs(tempInt);
                // Indices are mirrored and wrapped, e.g. -7 with 5 faces becomes 7 and then 2;
                // subdiv must hold at least one face when indices are given, as the modulo would
                // divide by zero.
                tempInt = tempInt % subdiv.Faces.Count;
                faceIndices.Add(tempInt);
            }

            List<int> sdLevels = new List<int>();
            for (int i = 0; i < inputSdlevels.Count; i++)
            {
                int tempInt = inputSdlevels[i];
                if (tempInt < 0) tempInt = Math.Abs(tempInt);
                if (tempInt > maxSdLevel) tempInt = maxSdLevel;
                sdLevels.Add(tempInt);
            }

            // Levels are padded with the last given level or trimmed to one per face, e.g. indices
            // [0, 3, 5] with levels [2] give [2, 2, 2]. At least one level is needed when indices
            // are given.
            if (sdLevels.Count < faceIndices.Count)
            {
                for (int i = sdLevels.Count; i < faceIndices.Count; i++)
                    sdLevels.Add(sdLevels[sdLevels.Count - 1]);
            }

            if (sdLevels.Count > faceIndices.Count)
            {
                while (sdLevels.Count > faceIndices.Count)
                {
                    sdLevels.RemoveAt(faceIndices.Count);
                }
            }

            List<Face> faces = subdiv.Faces;
            List<Polyhedron> polyhedra = subdiv.Polyhedra;

            // Test points
            Point3dList testFacePts = new Point3dList();
            // Faces are matched by centroid position, since the global indices do not address the
            // faces of each polyhedron's own brep.
            for (int i = 0; i < faceIndices.Count; i++)
                testFacePts.Add(faces[faceIndices[i]].Centroid);

            if (!parallel)
            {
                // Sequential
                foreach (Polyhedron poly in polyhedra)
                {
                    List<int> extractIndices = new List<int>();
                    List<int> localSdLevels = new List<int>();
                    int localSdLevelSum = 0;

                    for (int j = 0; j < poly.Brep.Faces.Count; j++)
                    {
                        // cycle trough posssible faces that may be subdivided
                        Point3d testPt;
                        AA_Points.AveragePoint(poly.Brep.Faces[j].DuplicateFace(false), out testPt);

                        int closestIndex = testFacePts.ClosestIndex(testPt);
                        // A local face is taken when its averaged point lies within tolerance*10
                        // of a selected centroid with level above zero; j only grows, so
                        // extractIndices stays ascending, which ExtrudeMultipleSDFacesToCentroid
                        // needs.
                        if (testPt.DistanceTo(testFacePts[closestIndex]) < tolerance * 10 && sdLevels[closestIndex] > 0)
                        {
                            extractIndices.Add(j);
                            localSdLevels.Add(sdLevels[closestIndex]);
                            localSdLevelSum += sdLevels[closestIndex];
                        }
                    }

                    if (extractIndices.Count < 1)
                    {   // just add the polyhedron as a fallback
                        subdivisions.Add(poly.Brep);
                        continue;
                    }

                    // Only a single face at level 1 takes the apex-on-face route; a single face at
                    // level 2 or more has a sum above 1 and goes to the multi-face branch.
                    if (extractIndices.Count == 1 && localSdLevelSum == 1)
                    {
                        // Add to the Subdivisions the resulting new polyhedrons (this time with one more face by extracting one of them to it centroid)
                        List<Brep> extrudedPolyhedron = new List<Brep>();
                        extrudedPolyhedron = ExtrudePolyFacesToFaceCentroid(poly.Brep, extractIndices[0], tolerance);
                        if (extrudedPolyhedron != null && extrudedPolyhedron.Count > 0)
                        {
                            foreach (var brep in extrudedPolyhedron)
                                if (brep.IsValid && brep.IsSolid)
                                    subdivisions.Add(brep);
                        }

                        continue;
                    }
                    else
                    {   // at least two faces extracted
                        // Add to the Subdivisions the resulting new polyhedrons (this time with one more face by extracting one of them to it centroid)
                        List<Brep> extrudedPolyhedron = new List<Brep>();
                        extrudedPolyhedron = ExtrudeMultipleSDFacesToCentroid(poly.Brep, extractIndices, localSdLevels, tolerance);
                        if (extrudedPolyhedron != null && extrudedPolyhedron.Count > 0)
                        {
                            foreach (var brep in extrudedPolyhedron)
                                if (brep.IsValid && brep.IsSolid)
                                    subdivisions.Add(brep);
                        }
                    }
                }
            }
            else
            {
                // Parallel
                
                Parallel.ForEach(polyhedra, poly =>
                {
                    // Same matching as the sequential branch; each return below ends only this
                    // polyhedron's iteration, like continue does there.
                    List<int> extractIndices = new List<int>();
                    List<int> localSdLevels = new List<int>();
                    int localSdLevelSum = 0;

                    for (int j = 0; j < poly.Brep.Faces.Count; j++)
                    {
                        // cycle trough posssible faces that may be subdivided
                        Point3d testPt;
                        AA_Points.AveragePoint(poly.Brep.Faces[j].DuplicateFace(false), out testPt);

                        int closestIndex = testFacePts.ClosestIndex(testPt);
                        if (testPt.DistanceTo(testFacePts[closestIndex]) < tolerance * 10 && sdLevels[closestIndex] > 0)
                        {
                            extractIndices.Add(j);
                            localSdLevels.Add(sdLevels[closestIndex]);
                            localSdLevelSum += sdLevels[closestIndex];
                        }
                    }

                    if (extractIndices.Count < 1)
                    {   // just add the polyhedron as a fallback
                        lock (subdivisions)
                            subdivisions.Add(poly.Brep);
                        return;
                    }

                    if (extractIndices.Count == 1 && localSdLevelSum == 1)
                    {
                        // Add to the Subdivisions the resulting new polyhedrons (this time with one more face by extracting one of them to it centroid)
                        List<Brep> extrudedPolyhedron = new List<Brep>();
                        extrudedPolyhedron = ExtrudePolyFacesToFaceCentroid(poly.Brep, extractIndices[0], tolerance);
                        if (extrudedPolyhedron != null && extrudedPolyhedron.Count > 0)
                        {
                            foreach (var brep in extrudedPolyhedron)
                                if (brep.IsValid && brep.IsSolid)
                                    lock (subdivisions)
                                        subdivisions.Add(brep);
                        }

                        return;
                    }
                    else
                    {   // at least two faces extracted
                        // Add to the Subdivisions the resulting new polyhedrons (this time with one more face by extracting one of them to it centroid)
                        List<Brep> extrudedPolyhedron = new List<Brep>();
                        extrudedPolyhedron = ExtrudeMultipleSDFacesToCentroid(poly.Brep, extractIndices, localSdLevels, tolerance);
                        if (extrudedPolyhedron != null && extrudedPolyhedron.Count > 0)
                        {
                            foreach (var brep in extrudedPolyhedron)
                                if (brep.IsValid && brep.IsSolid)
                                    lock (subdivisions)
                                        subdivisions.Add(brep);
                        }
                    }
                });
                
            }

            return subdivisions;
        }


        /// <summary>
        /// Turns each planar face into a pyramid by joining one triangle per edge, spanning the
        /// edge ends and targetPt, with the face itself. A face is dropped silently unless the join
        /// gives exactly one valid brep; solidity is left to callers.
        /// </summary>
        private static List<Brep> ExtrudePlanarFacesToPoint(List<Brep> planarFaces, Point3d targetPt, double tolerance)
        {
            List<Brep> toReturn = new List<Brep>();

            foreach (var face in planarFaces)
            {
                List<Brep> curoids = new List<Brep>();
                foreach (var edge in face.Edges)
                {
                    Brep cone = AA_Breps.PlanarBrepFromThreePts(edge.PointAtStart, targetPt, edge.PointAtEnd, tolerance);
                    if (cone != null && cone.IsValid)
                        curoids.Add(cone);
                }
                curoids.Add(face);

                var joinedBreps = Brep.JoinBreps(curoids, tolerance);

                if (joinedBreps != null && joinedBreps.Length == 1 && joinedBreps[0].IsValid)
                    toReturn.Add(joinedBreps[0]);
                else
                    continue;
            }

            return toReturn;
        }

        /// <summary>
        /// Fans a face into triangles around its averaged point, repeating on every triangle for
        /// each level. Example: a quad gives 4 triangles at level 1 and 12 at level 2.
        /// </summary>
        private static List<Brep> ExtrudeFaceEdgesToFaceCentroid(Brep face, int sdLevel, double tolerance)
        {
            List<Brep> toReturn = new List<Brep>();
            if (sdLevel == 0)
            {
                toReturn.Add(face);
                return toReturn;
            }

            if (sdLevel < 0) sdLevel = Math.Abs(sdLevel);
            // Level is mirrored and capped at 10, which bounds growth to n·3^(L-1) pieces; a quad
            // at 10 already gives 78732.
            if (sdLevel > 10) sdLevel = 10;

            List<Brep> sdFaces = new List<Brep>();
            List<Brep> temp = new List<Brep>();
            sdFaces.Add(face);

            for (int i = 0; i < sdLevel; i++)
            {
                foreach (Brep brep in sdFaces)
                {
                    Point3d avgPt;
                    AA_Points.AveragePoint(brep, out avgPt);
                    for (int j = 0; j < brep.Edges.Count; j++)
                    {
                        Brep tempBrep = new Brep();
                        Curve tempCurve = brep.Edges[j].DuplicateCurve();
                        tempBrep = AA_Breps.PlanarBrepFromThreePts(avgPt, tempCurve.PointAtStart, tempCurve.PointAtEnd, tolerance);
                        if (tempBrep != null && tempBrep.IsValid) temp.Add(tempBrep);
                    }
                }
                // update the cells
                sdFaces.Clear();
                foreach (Brep brep in temp)
                    if (brep != null && brep.IsValid) sdFaces.Add(brep);
                // temp is emptied after each level so the next pass only refines the newest
                // pieces.
                temp.Clear();
            }

            foreach (Brep brep in sdFaces)
                if (brep != null && brep.IsValid) 
                    toReturn.Add(brep);
            return toReturn;
        }

        /// <summary>
        /// Removes one face and extrudes all the others to that face's averaged point, so the
        /// removed face is replaced by the base-plane contact of the resulting pyramids. Example: a
        /// cube with one face selected yields 5 pyramids meeting at that face's centre.
        /// </summary>
        private static List<Brep> ExtrudePolyFacesToFaceCentroid(Brep poly, int faceIndex, double tolerance)
        {
            List<Brep> subdiv = new List<Brep>();
            List<Brep> cellFaces = new List<Brep>();

            Point3d centroid;
            AA_Points.AveragePoint(poly, out centroid);

            for (int j = 0; j < poly.Faces.Count; j++)
            {
                // The apex starts at the cell's averaged point and is moved onto the selected face
                // here; if faceIndex matches no face, every face is extruded to the cell's own
                // point.
                if (j == faceIndex)
                {
                    // do not add the current face as it will be subdivided 
                    AA_Points.AveragePoint(poly.Faces[j].DuplicateFace(false), out centroid);
                    continue;
                }
                cellFaces.Add(poly.Faces[j].DuplicateFace(false));
            }

            List<Brep> tempBrepsTwo = new List<Brep>();
            tempBrepsTwo = ExtrudePlanarFacesToPoint(cellFaces, centroid, tolerance);
            if (tempBrepsTwo != null && tempBrepsTwo.Count > 0)
            {
                foreach (var brep in tempBrepsTwo)
                    if (brep.IsValid && brep.IsSolid)
                        subdiv.Add(brep);
            }
            return subdiv;
        }

        /// <summary>
        /// Fans the selected faces into triangles, keeps the others whole, then extrudes every
        /// resulting piece to the cell's averaged point. Example: a cube with one face at level 1
        /// gives 4 + 5 = 9 pyramids.
        /// </summary>
        private static List<Brep> ExtrudeMultipleSDFacesToCentroid(Brep poly, List<int> indicesToSubdivide, List<int> sdLevels, double tolerance)
        {
            List<Brep> subdiv = new List<Brep>();
            List<Brep> newFaces = new List<Brep>();


            int counter = 0;
            for (int i = 0; i < poly.Faces.Count; i++)
            {
                // The counter walks indicesToSubdivide in step with i, so the indices must be
                // ascending and sdLevels must line up with them, as SubdivideFaces supplies.
                if (i == indicesToSubdivide[counter])
                {
                    List<Brep> tempFaces = new List<Brep>();
                    Brep face = poly.Faces[i].DuplicateFace(false);
                    int sdLvl = sdLevels[counter];
                    tempFaces = ExtrudeFaceEdgesToFaceCentroid(face, sdLvl, tolerance);
                    if (tempFaces != null && tempFaces.Count > 0)
                    {
                        foreach (var brep in tempFaces)
                            if (brep != null && brep.IsValid) newFaces.Add(brep);
                    }


                    counter++;
                    // After the last selected face the counter stays on the last entry; its index
                    // is already passed, so the remaining faces are copied unchanged.
                    if (counter > sdLevels.Count - 1) counter = sdLevels.Count - 1;
                    continue;
                }
                newFaces.Add(poly.Faces[i].DuplicateFace(false));
            }

            List<Brep> tempBrepsTwo = new List<Brep>();
            Point3d centroid;
            AA_Points.AveragePoint(poly, out centroid);
            tempBrepsTwo = ExtrudePlanarFacesToPoint(newFaces, centroid, tolerance);
            if (tempBrepsTwo != null && tempBrepsTwo.Count > 0)
            {
                foreach (var brep in tempBrepsTwo)
                    if (brep.IsValid && brep.IsSolid)
                        subdiv.Add(brep);
            }
            return subdiv;
        }
    }
}
