/*
 * Static helpers that work on Rhino points: averaging point lists, polyline vertices or brep
 * vertices, sorting points by distance, finding the nearest pair, projecting points onto the
 * nearest of several breps, meshes, SubDs, curves or mixed geometry, thinning or selecting crowded
 * points, picking neighbours by count, radius or closeness to a curve, and wrapping points as
 * GH_Point. Most methods first set their out values to null, NaN or Unset, validate the input and
 * return false at the first problem, so callers must check the returned bool before using any
 * output. Overloads come in pairs that differ only in their extra outputs, and several delegate:
 * the Brep closest-pair versions call the point-list versions, and the point-returning neighbour
 * searches call their index-only twins. No state is shared between calls; number sorting and
 * integer de-duplication come from AA_Numbers.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino;
using Grasshopper;
using Grasshopper.Plugin;
using Grasshopper.Kernel;
using Rhino.Collections;
using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    /// <summary>
    /// Has no fields and every member is static, so calls are independent of one another and no
    /// instance is ever needed.
    /// </summary>
    public class AA_Points
    {
        /// <summary>
        /// Finds the centroid point of a given list of points.
        /// </summary>
        public static bool AveragePoint(Point3dList pts, out Point3d centroid)
        {
            // Sets the out value before any check so every early return leaves the caller with
            // Unset rather than an unassigned point.
            centroid = Point3d.Unset;

            //preparation - clean non valid points
            pts.RemoveNulls();
            
            // test
            if (pts == null || pts.Count < 1) return false;

            // A lone point is its own mean, so the sum and division below are skipped; the point
            // is copied only when it is valid.
            if (pts.Count == 1)
            {
                if (pts[0].IsValid) centroid = pts[0];
                return true;
            }
            
            //start 
            centroid = pts[0];
            // Adds each later point to the running total as a vector, starting from the first
            // point; for (0,0,0), (2,0,0) and (1,3,0) the total is (3,3,0).
            for (int i = 1; i < pts.Count; i++)
            {
                centroid = centroid + pts[i];
            }

            // Divides the summed coordinates by the point count to get the arithmetic mean:
            // (3,3,0) / 3 gives (1,1,0). This is the vertex average, not an area or volume
            // centroid.
            centroid = centroid / pts.Count;
            
            // test centroid
            if (centroid.IsValid) return true;
            else return false;
        }


        /// <summary>
        /// Finds the centroid point of a given list of points. If error occurs returns Unset.
        /// </summary>
        public static Point3d AveragePoint(Point3dList pts)
        {
            // Same averaging as the bool overload, but failure is signalled by returning
            // Point3d.Unset, so callers should test the result with IsValid.
            Point3d centroid = Point3d.Unset;

            //preparation - clean non valid points
            pts.RemoveNulls();

            // test
            if (pts == null || pts.Count < 1) return Point3d.Unset;

            // One point: returned as is when valid, otherwise the Unset start value comes back.
            if (pts.Count == 1)
            {
                if (pts[0].IsValid) centroid = pts[0];
                return centroid;
            }

            //start 
            centroid = pts[0];
            // Accumulates every point onto the first, as in the bool overload.
            for (int i = 1; i < pts.Count; i++)
            {
                centroid += pts[i];
            }

            // Mean of the summed coordinates; an invalid result is turned into Unset below.
            centroid /= pts.Count;

            // test centroid
            if (centroid.IsValid) return centroid;
            else return Point3d.Unset;
        }


        /// <summary>
        /// Finds the centroid point of a given polyline.
        /// </summary>
        public static bool AveragePoint(Polyline polyline, out Point3d centroid)
        {
            // Returns false only for a null or empty polyline; any polyline with at least one
            // point yields true.
            centroid = Point3d.Unset;

            // test
            if (polyline == null || polyline.Count < 1) return false;

            // A single-vertex polyline averages to that vertex.
            if (polyline.Count == 1)
            {
                centroid = polyline[0];
                return true;
            }

            //start
            centroid = polyline[0];
            // A closed polyline repeats its first vertex as its last, so the loop stops one short
            // to count that corner once. For the closed square (0,0,0), (2,0,0), (2,2,0), (0,2,0),
            // (0,0,0) it sums the first four vertices to (4,4,0).
            if (polyline.IsClosed && polyline.Count > 2)
            {
                for (int i = 1; i < polyline.Count - 1; i++) centroid += polyline[i];    //deduct the one point
            }
            else
            {
                for (int i = 1; i < polyline.Count; i++) centroid += polyline[i];
            }

            // The divisor matches the number of vertices summed: the square above gives (4,4,0) /
            // 4 = (1,1,0), whereas dividing by all 5 would pull the result toward the repeated
            // corner, to (0.8,0.8,0).
            if (polyline.IsClosed)
            {
                centroid = centroid / (polyline.Count - 1);  //deduct the one point
            }
            else
            {
                centroid = centroid / polyline.Count;
            }

            return true;
        }


        /// <summary>
        /// Finds the centroid point of a given polyline. If error occurs returns Point3d.Unset.
        /// </summary>
        public static Point3d AveragePoint(Polyline polyline)
        {
            // Point-returning twin of the polyline overload; Unset comes back only for a null or
            // empty polyline.
            Point3d centroid = Point3d.Unset;

            // test
            if (polyline == null || polyline.Count < 1) return Point3d.Unset;

            if (polyline.Count == 1)
            {
                centroid = polyline[0];
                return centroid;
            }

            //start
            centroid = polyline[0];
            // Skips the repeated closing vertex of a closed polyline, as in the bool overload.
            if (polyline.IsClosed && polyline.Count > 2)
            {
                for (int i = 1; i < polyline.Count - 1; i++) centroid += polyline[i];    //deduct the one point
            }
            else
            {
                for (int i = 1; i < polyline.Count; i++) centroid += polyline[i];
            }


            // Divides by the number of vertices actually summed, Count - 1 when closed.
            if (polyline.IsClosed)
            {
                centroid /= polyline.Count - 1;  //deduct the one point
            }
            else
            {
                centroid /= polyline.Count;
            }

            return centroid;
        }


        /// <summary>
        /// Finds the centroid point of a give brep.
        /// </summary>
        public static bool AveragePoint(Brep brep, out Point3d centroid)
        {
            // Averages the brep's vertex locations, giving the mean of its corner points rather
            // than an area or volume centroid.
            centroid = Point3d.Unset;

            // test
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1) return false;

            // Copies each vertex location into a point list; the Vertices.Count check above
            // guarantees that pts[0] exists below.
            Point3dList pts = new Point3dList();
            for (int i = 0; i < brep.Vertices.Count; i++) pts.Add(new Point3d(brep.Vertices[i].Location));

            pts.RemoveNulls();

            //start
            centroid = pts[0];
            // Sums the vertex positions, starting from the first.
            for (int i = 1; i < pts.Count; i++)
            {
                centroid = centroid + pts[i];
            }

            // Mean of the vertex positions; for a unit box with corners from (0,0,0) to (1,1,1)
            // each coordinate sums to 4 over eight corners, giving (0.5,0.5,0.5).
            centroid = centroid / pts.Count;

            return true;
        }


        /// <summary>
        /// Finds the centroid point of a give brep. If error occurs returns Point3d.Unset.
        /// </summary>
        public static Point3d AveragePoint(Brep brep)
        {
            // Point-returning twin of the brep overload; Unset comes back when the brep is null,
            // invalid or has no vertices.
            Point3d centroid = Point3d.Unset;

            // test
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1) return Point3d.Unset;

            // Collects vertex locations as in the bool overload.
            Point3dList pts = new Point3dList();
            for (int i = 0; i < brep.Vertices.Count; i++) pts.Add(new Point3d(brep.Vertices[i].Location));

            pts.RemoveNulls();

            //start
            centroid = pts[0];
            for (int i = 1; i < pts.Count; i++)
            {
                centroid += pts[i];
            }

            // Divides the vertex sum by the vertex count.
            centroid /= pts.Count;

            return centroid;
        }


        /// <summary>
        /// Sort a list of points by distance from testPt based on tolerance
        /// </summary>
        public static bool SortPointsByDistance(Point3dList inputPoints, Point3d testPt, double tolerance, out Point3dList outputPoints, out List<int> indices)
        {
            // Outputs are null when the input check fails; a later failure returns whatever lists
            // were built by then.
            outputPoints = null;
            indices = null;

            //test
            if (inputPoints == null || inputPoints.Count < 1 || testPt == Point3d.Unset || !testPt.IsValid) return false;

            outputPoints = new Point3dList();
            indices = new List<int>();

            // distances[k] is the distance of inputPoints[k] from testPt, so positions in this
            // list line up with positions in the input.
            List<double> distances = new List<double>();
            foreach (Point3d pt in inputPoints) distances.Add(pt.DistanceTo(testPt));

            //list sorted based on distance
            List<double> sortedOutput;
            // Sorting is delegated to AA_Numbers.SortNumbers with the given tolerance, and a false
            // result from it is passed straight back; its indices are used below as positions in
            // inputPoints.
            bool answer = AA_Numbers.SortNumbers(distances, tolerance, out sortedOutput, out indices );
            if(!answer) return false;

            // Copies the input points in the order given by indices: if indices came back as 1, 2,
            // 0, the output is inputPoints[1], [2], [0]. The closing count test returns false
            // whenever SortNumbers yields a different number of indices than there are input
            // points.
            for(int i=0; i < indices.Count; i++)
            {
                outputPoints.Add(new Point3d(inputPoints[indices[i]]));
            }

            // test
            if (inputPoints.Count == outputPoints.Count && outputPoints.Count == indices.Count) return true;
            else return false;
        }


        /// <summary>
        /// Finds the closest pair of points from a given points list.
        /// </summary>
        public static bool ClosestPairOfPoints(Point3dList points, out double distance)
        {
            // distance starts as NaN so a false return for null or fewer than two points leaves no
            // usable number.
            distance = Double.NaN;

            // test
            if (points == null || points.Count < 2) return false;

            if (points.Count == 2)
            {
                distance = points[0].DistanceTo(points[1]);
            }

            // Seeds the search with the first two points; the full scan below replaces this only
            // with strictly smaller distances.
            distance = points[0].DistanceTo(points[1]);
            Point3d closestPt1 = new Point3d(points[0]);
            Point3d closestPt2 = new Point3d(points[1]);

            int index1 = 0;
            int index2 = 1;

            // Checks every unordered pair once, n(n-1)/2 distances: for (0,0,0), (3,0,0), (0,1,0)
            // it starts at 3, takes 1 for pair 0-2, and keeps 1 because pair 1-2 is about 3.16.
            for (int i = 0; i < points.Count - 1; i++)
            {
                for (int j = i + 1; j < points.Count; j++)
                {
                    double testDistance = points[i].DistanceTo(points[j]);

                    // Strict comparison keeps the earliest pair found among equal distances.
                    if (testDistance < distance)
                    {
                        distance = testDistance;
                        closestPt1 = points[i];
                        closestPt2 = points[j];
                        index1 = i;
                        index2 = j;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Finds the closest pair of points from a given points list.
        /// </summary>
        public static bool ClosestPairOfPoints(Point3dList points, out double distance, out Point3dList closestPair, out List<int> closestIndices)
        {
            // All three outputs start null or NaN for the early false return.
            distance = Double.NaN;
            closestPair = null;
            closestIndices = null;

            // test
            if (points == null || points.Count < 2) return false;

            if (points.Count == 2)
            {
                distance = points[0].DistanceTo(points[1]);
                closestPair = points.Duplicate();
                closestIndices = new List<int>(){ 0, 1 };
            }

            //start
            distance = points[0].DistanceTo(points[1]);
            // Fresh lists are created here, so when the method returns true the result always
            // holds exactly two points and two indices.
            closestPair = new Point3dList();
            closestIndices = new List<int>();

            Point3d closestPt1 = new Point3d(points[0]);
            Point3d closestPt2 = new Point3d(points[1]);

            int index1 = 0;
            int index2 = 1;

            // Same exhaustive pair scan as the shorter overload, also recording which indices won.
            for (int i = 0; i < points.Count - 1; i++)
            {
                for (int j = i + 1; j < points.Count; j++)
                {
                    double testDistance = points[i].DistanceTo(points[j]);

                    if (testDistance < distance)
                    {
                        distance = testDistance;
                        closestPt1 = points[i];
                        closestPt2 = points[j];
                        index1 = i;
                        index2 = j;
                    }
                }
            }

            // closestPair and closestIndices are parallel: closestPair[k] is
            // points[closestIndices[k]], with the lower index first because j always runs above i.
            closestPair.Add(closestPt1);
            closestPair.Add(closestPt2);
            closestIndices.Add(index1);
            closestIndices.Add(index2);

            return true;
        }


        /// <summary>
        /// Finds the closest pair of points from a given brep.
        /// </summary>
        public static bool ClosestPairOfPoints(Brep brep, out double distance)
        {
            // Breps with fewer than two vertices are rejected, since a pair needs two points.
            distance = Double.NaN;

            // test
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 2 ) return false;

            // Only vertex locations take part; edges and faces are ignored.
            Point3dList points = new Point3dList();
            foreach (BrepVertex vertex in brep.Vertices) points.Add(new Point3d(vertex.Location));

            // The result and distance come straight from the point-list overload.
            bool answe = ClosestPairOfPoints(points, out distance);
            return answe;
        }


        /// <summary>
        /// Finds the closest pair of points from a given brep.
        /// </summary>
        public static bool ClosestPairOfPoints(Brep brep, out double distance, out Point3dList closestPair, out List<int> closestIndices)
        {
            // Outputs start null or NaN for the early false return.
            distance = Double.NaN;
            closestPair = null;
            closestIndices = null;

            // test
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 2) return false;

            Point3dList points = new Point3dList();
            foreach (BrepVertex vertex in brep.Vertices) points.Add(new Point3d(vertex.Location));

            // Indices in closestIndices refer to positions in brep.Vertices, because the point
            // list is filled in vertex order.
            bool answe = ClosestPairOfPoints(points, out distance, out closestPair, out closestIndices);
            return answe;
        }


        /// <summary>
        /// Move points from a list to touch their closest Breps
        /// </summary>
        public static bool PullPointsToBreps(List<Point3d> pts, List<Brep> breps, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices )
        {
            // errorMsg stays empty on success and names the first failing input otherwise; the
            // list outputs stay null on any failure.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            // Every point must be valid; the first bad one stops the whole call rather than being
            // skipped.
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (breps == null || breps.Count < 1)
            {
                errorMsg = "Invalid input - list of breps";
                return false;
            }

            // Each brep must be non-null, valid and have at least one face and one vertex before
            // any projection runs.
            foreach (Brep brep in breps)
            {
                if (brep == null || !brep.IsValid || brep.Faces.Count < 1 || brep.Vertices.Count < 1)
                {
                    errorMsg = "Invalid input - an item in the list of breps";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();

            // Each input point is projected onto every brep and the nearest projection wins, so
            // the outputs stay parallel to pts: ptsX[k], distances[k] and indices[k] all describe
            // pts[k].
            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;       // closet point on the brep surface
                // The large start value acts as infinity: the first brep's distance replaces it
                // unless that distance is even larger.
                double shortestDist = 100000000000000000000d;    // distance from input pt to its projection on the initially shortest brep
                // -1 marks that no brep has been chosen yet; it reaches the output only if no
                // distance beat the start value.
                int  index = -1;                        // brep index

                for(int b = 0; b < breps.Count; b++)
                {
                    // Brep.ClosestPoint returns the nearest point on the brep to pt.
                    Point3d xPt = breps[b].ClosestPoint(pt);
                    double dist = pt.DistanceTo(xPt);

                    // Strict less-than sends ties to the brep with the lower index; with breps at
                    // distances 2, 1, 1 the point is assigned to index 1.
                    if(dist < shortestDist)
                    {
                        closetPt = xPt;
                        shortestDist = dist;
                        index = b;
                    }
                }

                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
            }

            return true;
        }

        
        /// <summary>
        /// Move points from a list to touch their closest Breps
        /// </summary>
        public static bool PullPointsToBreps(List<Point3d> pts, List<Brep> breps, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices, out List<Vector3d> normals)
        {
            // Same as the previous overload, plus a normals list parallel to the other outputs.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;
            normals = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (breps == null || breps.Count < 1)
            {
                errorMsg = "Invalid input - list of breps";
                return false;
            }

            foreach (Brep brep in breps)
            {
                if (brep == null || !brep.IsValid || brep.Faces.Count < 1 || brep.Vertices.Count < 1)
                {
                    errorMsg = "Invalid input - an item in the list of breps";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();
            normals = new List<Vector3d>();

            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;       // closet point on the brep surface
                double shortestDist = 100000000000000000000d;    // distance from input pt to its projection on the initially shortest brep
                int index = -1;                        // brep index
                // Stays Unset unless a brep wins, matching closetPt.
                Vector3d normal = Vector3d.Unset;

                for (int b = 0; b < breps.Count; b++)
                {
                    Point3d xPt;
                    ComponentIndex compIndex;
                    double param1;
                    double param2;
                    Vector3d normalX;

                    // Passing 0 as the maximum distance places no limit on the search; the surface
                    // normal at the found point comes back in normalX.
                    breps[b].ClosestPoint(pt, out xPt, out compIndex, out param1, out param2, 0, out normalX);
                    double dist = pt.DistanceTo(xPt);

                    if (dist < shortestDist)
                    {
                        closetPt = xPt;
                        shortestDist = dist;
                        index = b;
                        // The normal is taken from the same brep whose point won, so ptsX[k] and
                        // normals[k] belong together.
                        normal = normalX;
                    }
                }

                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
                normals.Add(normal);
            }

            return true;

        }


        /// <summary>
        /// Move a number of points onto a congruent number of curves, where each point is assigned to a each curve, to compile its pair for the PointSpring.
        /// </summary>
        public static bool PullPointsToCurves(List<Point3d> pts, List<Curve> curves, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices)
        {
            // Each point is assigned to its nearest curve; several points may share one curve, and
            // the numbers of points and curves need not match.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if(curves == null || curves.Count < 1)
            {
                errorMsg = "Invalid input - list of curves";
                return false;
            }

            foreach(Curve crv in curves    )
            {
                // Curves shorter than 1e-9 are rejected along with null and invalid ones, so a
                // single degenerate curve fails the whole call.
                if(crv == null || !crv.IsValid || crv.GetLength() < Math.Pow(10,-9))
                {
                    errorMsg = "Invalid input - an item in the list of curves";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();

            // Outputs are parallel to pts, one entry per input point.
            foreach(Point3d pt in pts)
            {
                Point3d closestPt = Point3d.Unset;
                double shortestDist = 100000000000000000000d;
                int assignedCrvIndex = -1;

                //Find the smallest distance
                for(int c=0; c< curves.Count;c++)
                {
                    
                    double crvParam;
                    // ClosestPoint yields only a parameter, so PointAt turns it into the point on
                    // the curve used for both the distance and the output.
                    curves[c].ClosestPoint(pt, out crvParam);
                    Point3d crvPt = curves[c].PointAt(crvParam);

                    double distance = pt.DistanceTo(crvPt);
                    // Strict comparison keeps the lower-indexed curve on ties.
                    if(distance < shortestDist)
                    {
                        closestPt = crvPt;
                        shortestDist = distance;
                        assignedCrvIndex = c;
                    }
                }

                ptsX.Add(closestPt);
                distances.Add(shortestDist);
                indices.Add(assignedCrvIndex);
            }

            return true;
        }


        /// <summary>
        /// Move a number of points onto a congruent number of curves, where each point is assigned to a each curve, to compile its pair for the PointSpring.
        /// </summary>
        public static bool PullPointsToCurves(List<Point3d> pts, List<Curve> curves, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices, out List<Vector3d> tangents)
        {
            // Same as the previous overload, plus a tangents list parallel to the other outputs.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;
            tangents = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (curves == null || curves.Count < 1)
            {
                errorMsg = "Invalid input - list of curves";
                return false;
            }

            foreach (Curve crv in curves)
            {
                if (crv == null || !crv.IsValid || crv.GetLength() < Math.Pow(10, -9))
                {
                    errorMsg = "Invalid input - an item in the list of curves";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();
            tangents = new List<Vector3d>();

            foreach (Point3d pt in pts)
            {
                Point3d closestPt = Point3d.Unset;
                double shortestDist = 100000000000000000000d;
                int assignedCrvIndex = -1;
                Vector3d tangent = Vector3d.Unset;

                //Find the smallest distance
                for (int c = 0; c < curves.Count; c++)
                {

                    double crvParam;
                    curves[c].ClosestPoint(pt, out crvParam);
                    Point3d crvPt = curves[c].PointAt(crvParam);

                    double distance = pt.DistanceTo(crvPt);
                    if (distance < shortestDist)
                    {
                        closestPt = crvPt;
                        shortestDist = distance;
                        assignedCrvIndex = c;
                        // The tangent is evaluated at the winning parameter each time a curve
                        // becomes the new best, so it always matches ptsX and indices for that
                        // point.
                        tangent = curves[c].TangentAt(crvParam);
                    }
                }

                ptsX.Add(closestPt);
                distances.Add(shortestDist);
                indices.Add(assignedCrvIndex);
                tangents.Add(tangent);
            }

            return true;
        }


        /// <summary>
        /// Move points from a list to touch their closest Meshes
        /// </summary>
        public static bool PullPointsToMeshes(List<Point3d> pts, List<Mesh> meshes, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices)
        {
            // Mesh counterpart of PullPointsToBreps with the same validation, start value and tie
            // rules.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (meshes == null || meshes.Count < 1)
            {
                errorMsg = "Invalid input - list of meshes";
                return false;
            }

            foreach (Mesh mesh in meshes)
            {
                // Meshes need at least one face and one vertex, like the breps above.
                if (mesh == null || !mesh.IsValid || mesh.Faces.Count < 1 || mesh.Vertices.Count < 1)
                {
                    errorMsg = "Invalid input - an item in the list of meshes";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();

            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;       // closet point on the mesh surface
                double shortestDist = 100000000000000000000d;    // distance from input pt to its projection on the initially shortest mesh
                int index = -1;                        // mesh index

                for (int b = 0; b < meshes.Count; b++)
                {
                    // Mesh.ClosestPoint returns the nearest point on the mesh faces.
                    Point3d xPt = meshes[b].ClosestPoint(pt);
                    double dist = pt.DistanceTo(xPt);

                    if (dist < shortestDist)
                    {
                        closetPt = xPt;
                        shortestDist = dist;
                        index = b;
                    }
                }

                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
            }

            return true;
        }


        /// <summary>
        /// Move points from a list to touch their closest Meshes
        /// </summary>
        public static bool PullPointsToMeshes(List<Point3d> pts, List<Mesh> meshes, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices, out List<Vector3d> normals)
        {
            // Mesh overload that also returns the normal at each winning point.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;
            normals = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (meshes == null || meshes.Count < 1)
            {
                errorMsg = "Invalid input - list of meshes";
                return false;
            }

            foreach (Mesh mesh in meshes)
            {
                if (mesh == null || !mesh.IsValid || mesh.Faces.Count < 1 || mesh.Vertices.Count < 1)
                {
                    errorMsg = "Invalid input - an item in the list of meshes";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();
            normals = new List<Vector3d>();

            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;                   // closet point on the mesh surface
                double shortestDist = 100000000000000000000d;       // distance from input pt to its projection on the initially shortest mesh
                int index = -1;                                     // mesh index
                Vector3d normal = Vector3d.Unset;

                for (int b = 0; b < meshes.Count; b++)
                {
                    Point3d xPt;
                    Vector3d normalX;

                    // 0 as the maximum distance removes the search limit; the normal at the found
                    // mesh point is written to normalX.
                    meshes[b].ClosestPoint(pt, out xPt, out normalX, 0);
                    double dist = pt.DistanceTo(xPt);

                    if (dist < shortestDist)
                    {
                        closetPt = xPt;
                        shortestDist = dist;
                        index = b;
                        // Normal and point come from the same mesh.
                        normal = normalX;
                    }
                }

                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
                normals.Add(normal);
            }

            return true;
        }


        /// <summary>
        /// Move points from a list to touch their closest Subds
        /// </summary>
        public static bool PullPointsToSubDs(List<Point3d> pts, List<SubD> subds, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices)
        {
            // SubD counterpart of PullPointsToBreps, projecting onto a brep form of each SubD.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (subds == null || subds.Count < 1)
            {
                errorMsg = "Invalid input - list of SubDs";
                return false;
            }

            foreach (SubD sd in subds)
            {
                // Each SubD must be valid with at least one face and one vertex.
                if (sd == null || !sd.IsValid || sd.Faces.Count < 1 || sd.Vertices.Count < 1)
                {
                    errorMsg = "Invalid input - an item in the list of SubDs";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();

            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;       // closet point on the SubD surface
                double shortestDist = 100000000000000000000d;    // distance from input pt to its projection on the initially shortest SubD
                int index = -1;                        // SubD index

                for (int b = 0; b < subds.Count; b++)
                {
                    // The SubD is converted to a brep for every point and SubD pair, so the
                    // conversion runs points × SubDs times; the closest point is found on that
                    // brep.
                    Point3d xPt = subds[b].ToBrep().ClosestPoint(pt);
                    double dist = pt.DistanceTo(xPt);

                    if (dist < shortestDist)
                    {
                        closetPt = xPt;
                        shortestDist = dist;
                        index = b;
                    }
                }

                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
            }

            return true;
        }
      

        /// <summary>
        /// Move points from a list to touch their closest SubDs
        /// </summary>
        public static bool PullPointsToSubDs(List<Point3d> pts, List<SubD> subds, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices, out List<Vector3d> normals)
        {
            // SubD overload that also returns normals, taken from the converted brep.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;
            normals = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (subds == null || subds.Count < 1)
            {
                errorMsg = "Invalid input - list of SubDs";
                return false;
            }

            foreach (SubD sd in subds)
            {
                if (sd == null || !sd.IsValid || sd.Faces.Count < 1 || sd.Vertices.Count < 1)
                {
                    errorMsg = "Invalid input - an item in the list of SubDs";
                    return false;
                }
            }

            //start
            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();
            normals = new List<Vector3d>();

            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;       // closet point on the SubD surface
                double shortestDist = 100000000000000000000d;    // distance from input pt to its projection on the initially shortest SubD
                int index = -1;                        // SubD index
                Vector3d normal = Vector3d.Unset;

                for (int b = 0; b < subds.Count; b++)
                {
                    Point3d xPt;
                    ComponentIndex compIndex;
                    double param1;
                    double param2;
                    Vector3d normalX;

                    // Same unlimited brep query as the brep overload, run on the converted SubD.
                    subds[b].ToBrep().ClosestPoint(pt, out xPt, out compIndex, out param1, out param2, 0, out normalX);
                    double dist = pt.DistanceTo(xPt);

                    if (dist < shortestDist)
                    {
                        closetPt = xPt;
                        shortestDist = dist;
                        index = b;
                        normal = normalX;
                    }
                }

                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
                normals.Add(normal);
            }

            return true;
        }


        /// <summary>
        /// Move points from a list to touch their closest geometry
        /// </summary>
        public static bool PullPointsToGeometry(List<Point3d> pts, List<GeometryBase> geometry, out string errorMsg, out List<Point3d> ptsX, out List<double> distances, out List<int> indices)
        {
            // Mixed-geometry version: each point goes to the nearest item among the supported
            // types, and other geometry in the list is passed over.
            errorMsg = "";
            ptsX = null;
            distances = null;
            indices = null;

            // input test
            if (pts == null || pts.Count < 1)
            {
                errorMsg = "Invalid input - list of points";
                return false;
            }
            foreach (Point3d pt in pts)
            {
                if (pt == Point3d.Unset || !pt.IsValid)
                {
                    errorMsg = "Invalid input - an item in the list of points";
                    return false;
                }
            }

            if (geometry == null || geometry.Count < 1)
            {
                errorMsg = "Invalid input - list of geometries";
                return false;
            }

            foreach (GeometryBase gb in geometry)
            {
                // Every item must be non-null and valid, whatever its type.
                if (gb == null || !gb.IsValid )
                {
                    errorMsg = "Invalid input - an item in the list of geometries";
                    return false;
                }
            }

            // At least one item must be of a supported type, or no point could be projected;
            // unsupported items that pass this check stay in the list.
            bool testGeo = false;
            foreach(GeometryBase gb in geometry)
            {
                if(gb is Curve | gb is SubD | gb is Mesh | gb is Brep | gb is Extrusion | gb is Surface | gb is BrepFace )
                {
                    testGeo = true;
                    break;
                }
            }

            if(!testGeo)
            {
                errorMsg = "Invalid input - geometries: you need to have at least one Curve, Surface, Exrtusion, Brep, Mesh, or SubD";
                return false;
            }


            //-------------------- START ---------------------------

            ptsX = new List<Point3d>();
            distances = new List<double>();
            indices = new List<int>();

            foreach (Point3d pt in pts)
            {
                Point3d closetPt = Point3d.Unset;                           // closet point on the geometry
                double shortestDist = 100000000000000000000d;               // distance from input pt to its projection on the initially shortest geometry
                int index = -1;                                             // geometry index

                // Each item is dispatched by type, and the first matching branch handles it.
                for (int i = 0; i < geometry.Count; i++)
                {
                    // Curves go through ClosestPoint plus PointAt, as in PullPointsToCurves.
                    if (geometry[i] is Curve)
                    {
                        Curve curve = geometry[i] as Curve;
                        // The null and validity guards repeat the earlier checks after the cast.
                        if (curve == null || !curve.IsValid) continue;

                        double param;
                        curve.ClosestPoint(pt, out param);
                        Point3d xPt = curve.PointAt(param);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                    else if (geometry[i] is SubD)
                    {
                        // SubDs are projected onto their brep form.
                        SubD subd = geometry[i] as SubD;
                        if (subd == null || !subd.IsValid) continue;

                        Point3d xPt = subd.ToBrep().ClosestPoint(pt);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                    else if (geometry[i] is Mesh)
                    {
                        // Meshes use their own closest-point query.
                        Mesh mesh = geometry[i] as Mesh;
                        if (mesh == null || !mesh.IsValid) continue;

                        Point3d xPt = mesh.ClosestPoint(pt);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                    else if (geometry[i] is Brep)
                    {
                        // Breps are queried directly.
                        Brep brep = geometry[i] as Brep;
                        if (brep == null || !brep.IsValid) continue;

                        Point3d xPt = brep.ClosestPoint(pt);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                    else if (geometry[i] is Extrusion)
                    {
                        // Extrusion derives from Surface in RhinoCommon, so extrusions are caught
                        // here before the Surface branch is reached.
                        Extrusion ext = geometry[i] as Extrusion;
                        if (ext is null || !ext.IsValid) continue;

                        Point3d xPt = ext.ToBrep().ClosestPoint(pt);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                    else if (geometry[i] is Surface)
                    {
                        // Other surfaces are turned into a brep and queried.
                        Surface srf = geometry[i] as Surface;
                        if (srf is null || !srf.IsValid) continue;

                        Point3d xPt = srf.ToBrep().ClosestPoint(pt);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                    else if (geometry[i] is BrepFace)
                    {
                        BrepFace fi = geometry[i] as BrepFace;
                        if (fi is null || !fi.IsValid) continue;

                        Point3d xPt = ((Surface)fi).ToBrep().ClosestPoint(pt);
                        double dist = pt.DistanceTo(xPt);

                        if (dist < shortestDist)
                        {
                            closetPt = xPt;
                            shortestDist = dist;
                            index = i;
                        }
                    }
                }

                // index stays -1 only when no item produced a distance under the start value; the
                // distance is then reported as NaN and the point stays Unset.
                if (index < 0) shortestDist = Double.NaN;

                // Outputs stay parallel to pts; indices point into geometry.
                ptsX.Add(closetPt);
                distances.Add(shortestDist);
                indices.Add(index);
            }

            return true;
        }


        /// <summary>
        /// Removes points that lie closer than minDistance to another point, keeping the first point.
        /// </summary>
        public static bool RemoveDuplicatePts(Point3dList ptCloud, double minDistance, out Point3dList ptsNew, out List<int> untouchedList, out List<int> removedList)
        {
            // Outputs start null; untouchedList and removedList hold indices into the original
            // ptCloud.
            ptsNew = null;
            untouchedList = null;
            removedList = null;

            // test
            if (ptCloud == null || ptCloud.Count < 1) return false;

            // start
            ptsNew = new Point3dList();
            untouchedList = new List<int>();
            removedList = new List<int>();

            // Works on its own list so ptCloud is left as it was while points are removed.
            Point3dList testPtCloud = new Point3dList();
            foreach (Point3d pt in ptCloud)
            {
                testPtCloud.Add(new Point3d(pt.X, pt.Y, pt.Z));  // duplicate
            }

            // counter counts removals so far; i + counter converts a position in the shrinking
            // list back to the original index, because every removal happens at the current
            // position.
            int counter = 0;            // number of removed pts

            // first point does not get removed
            untouchedList.Add(0);

            // Index 0 is never tested, so the first point always survives; each later point is
            // removed if any point still in the list, earlier or later, lies closer than
            // minDistance.
            for (int i = 1; i < testPtCloud.Count; i++)
            {
                // Rebuilt every pass from the current list minus point i, so comparisons only see
                // points not yet removed.
                Point3dList checkPtCloud = new Point3dList();
                foreach (Point3d pt in testPtCloud)
                {
                    checkPtCloud.Add(new Point3d(pt.X, pt.Y, pt.Z));  // duplicate
                }
                checkPtCloud.RemoveAt(i);   // remove current pt

                int cnt = 0;
                for (int j = 0; j < checkPtCloud.Count; j++)
                {
                    double distUnitized = testPtCloud[i].DistanceTo(checkPtCloud[j]);
                    if (distUnitized < minDistance) cnt++;
                }

                // No neighbour under minDistance: the point is kept.
                if (cnt < 1)
                {
                    untouchedList.Add(i + counter);
                }
                else
                {
                    // With A(0,0,0), B(0.1,0,0), C(5,0,0), D(5.1,0,0) and minDistance 0.5: B is
                    // near A and is removed as index 1; C then sits at position 1, is near D and
                    // is recorded as 1 + 1 = 2; D at position 1 is kept as 1 + 2 = 3. Result: kept
                    // 0 and 3, removed 1 and 2, points A and D.
                    removedList.Add(i + counter);
                    testPtCloud.RemoveAt(i);
                    counter++;
                    // Steps back so the loop increment lands on the same position, which now holds
                    // the next point.
                    i--;
                }
            }

            // ptsNew is a copy of the surviving points in their original order.
            ptsNew = testPtCloud.Duplicate();

            return true;
        }

     
        /// <summary>
        /// Removes points that lie closer than minDistance to another point.
        /// </summary>
        public static bool RemoveDuplicatePoints(Point3dList ptCloud, double minDistance, out Point3dList ptsNew)
        {
            // ptsNew is null for null or empty input.
            ptsNew = null;

            // test
            if (ptCloud == null || ptCloud.Count < 1) return false;


            ptsNew = new Point3dList();
            // Works on a duplicate so ptCloud stays unchanged.
            Point3dList testPtCloud = ptCloud.Duplicate();

            // The first point is tested too, so a point is removed whenever another remaining
            // point lies within minDistance; of a close pair A(0,0,0), B(0.1,0,0) with minDistance
            // 0.5, A is removed first and B remains in the result.
            for (int i = 0; i < testPtCloud.Count; i++)
            {
                // Comparison copy without point i, rebuilt each pass from the current list.
                Point3dList checkPtCloud = testPtCloud.Duplicate();
                checkPtCloud.RemoveAt(i);   // remove current pt

                int cnt = 0;

                // The scan stops at the first close neighbour, since one is enough to remove the
                // point.
                for (int j = 0; j < checkPtCloud.Count; j++)
                {
                    double distUnitized = testPtCloud[i].DistanceTo(checkPtCloud[j]);
                    if (distUnitized < minDistance) cnt++;
                    if(cnt > 0)
                    {
                        break;
                    }
                }

                if(cnt > 0)
                {
                    // For i above 0, stepping back lets the loop test the point that shifted into
                    // position i.
                    testPtCloud.RemoveAt(i);
                    i--;
                    if(i < 0) i = 0;
                }
            }

            ptsNew = testPtCloud.Duplicate();
            return true;
        }


        /// <summary>
        /// Removes points that lie closer than minDistance to another point.
        /// </summary>
        public static void RemoveDuplicatePts(out List<Point3d> removedpts, List<Point3d> originalpts, double minDistance)
        {
            // removedpts starts as an empty list, which is what comes back when originalpts is
            // empty.
            removedpts = new List<Point3d>();
            List<Point3d> checkPts = new List<Point3d>();

            // Copies the input so originalpts itself is not shortened.
            for (int i = 0; i < originalpts.Count; i++) checkPts.Add(originalpts[i]);

            for (int i = 0; i < checkPts.Count; i++)
            {
                Point3dList cPts = new Point3dList();
                for (int j = 0; j < checkPts.Count; j++)
                {
                    cPts.Add(checkPts[j]);
                }
                // cPts is the current list without point i.
                cPts.RemoveAt(i);

                double flag = 0.0;
                for (int k = 0; k < cPts.Count; k++)
                {
                    double TestDistance = checkPts[i].DistanceTo(cPts[k]);
                    // flag counts neighbours closer than minDistance; any count above zero removes
                    // the point.
                    if (TestDistance < minDistance) flag++;
                }

                // After a removal i is set to 0, and the loop increment then continues the scan
                // from index 1 of the shortened list.
                if (flag > 0.0)
                {
                    checkPts.RemoveAt(i);
                    i = 0;
                }
                // removedpts refers to checkPts itself, so on return it holds the points that
                // remained, not the ones taken out.
                removedpts = checkPts;
            }
        }


        /// <summary>
        /// Removes points that lie closer than minDistance to a kept point, using an RTree search.
        /// </summary>
        public static bool RemoveDuplicatePtsUsingRTree(Point3dList ptCloud, double minDistance, out Point3dList ptsNew, out List<int> untouchedList, out List<int> removedList)
        {
            // Outputs are null for null or empty input.
            ptsNew = null;
            untouchedList = null;
            removedList = null;

            // test
            if (ptCloud == null || ptCloud.Count < 1) return false;

            // start
            ptsNew = new Point3dList();

            untouchedList = new List<int>();    // List of indices of those we keep
            removedList = new List<int>();      // List of indices of those which are removed from original cloud points


            // CREATE R TREE
            RTree ptCloudTree = new RTree();
            // testPtCloud is the list points are finally removed from; the tree is built from the
            // same positions.
            Point3dList testPtCloud = new Point3dList();
            for (int t = 0; t < ptCloud.Count; t++)
            {
                testPtCloud.Add(new Point3d(ptCloud[t]));    // duplicate     
                // Each point is stored in the RTree with its original index as id, so search
                // results are original indices.
                ptCloudTree.Insert(ptCloud[t], t);
            }

            // test each pt
            for (int i = 0; i < testPtCloud.Count; i++)
            {
                // Test if index is already in the removed list - if it is existed in the list we can skip needlessly analyzing its neighbor - improve performance
                int n = 0;
                // A point already marked for removal is neither kept nor used as a search centre.
                for (int j = 0; j < removedList.Count; j++)
                {
                    if (i == removedList[j]) n++;
                }

                if (n < 1)
                {
                    // Points not yet removed are kept in the order they are reached, so an earlier
                    // point wins over its later neighbours.
                    untouchedList.Add(i);
                    // search each pt
                    List<int> foundIndices = new List<int>();

                    // The handler captures i and foundIndices; it runs once for each point the
                    // tree reports inside the search sphere.
                    EventHandler<RTreeEventArgs> rTreeEvent2 = delegate (object sender, RTreeEventArgs args)
                    {
                        // The centre point lies inside its own sphere and is skipped.
                        if (args.Id == i) return;
                        foundIndices.Add(args.Id);
                    };

                    // Searches a sphere of radius minDistance around the kept point. For A(0,0,0),
                    // B(0.5,0,0), C(9,0,0) and minDistance 1: A is kept and finds B, B is then
                    // skipped, C is kept; the result is A and C.
                    ptCloudTree.Search(new Sphere(testPtCloud[i], minDistance), rTreeEvent2);

                    // With nothing removed yet, every found index is taken without a repeat check.
                    if (removedList.Count < 1)
                    {
                        for (int j = 0; j < foundIndices.Count; j++) removedList.Add(foundIndices[j]);
                    }
                    else
                    {
                        // Drops found indices already in removedList so each index is added once.
                        for (int j = 0; j < foundIndices.Count; j++)
                        {
                            // make sure the index is not repeated in the removed list
                            int f = 0;
                            for (int k = 0; k < removedList.Count; k++)
                            {
                                if (foundIndices[j] == removedList[k]) f++;
                            }

                            if (f > 0)
                            {
                                foundIndices.RemoveAt(j);
                                j--;
                                if (j < 0) j = 0;
                            }

                        }

                        for (int j = 0; j < foundIndices.Count; j++) removedList.Add(foundIndices[j]);
                    }
                }

                // The removal loop below needs removedList in ascending order with no repeats;
                // AA_Numbers.SortAndRemoveDuplicateIntegers is called on it after each point.
                AA_Numbers.SortAndRemoveDuplicateIntegers(removedList);
            }

            // Remove points from the list
            int counter = 0;
            // Each earlier removal shifts later points one place left, so removedList[i] - counter
            // is the current position: for removed indices 1 and 3 among four points, position 1
            // goes first, then 3 - 1 = 2.
            for (int i = 0; i < removedList.Count; i++)
            {
                testPtCloud.RemoveAt(removedList[i] - counter);
                counter++;
            }

            ptsNew = testPtCloud.Duplicate();

            return true;
        }


        /// <summary>
        /// Selects the points that lie closer than minDistance to another point.
        /// </summary>
        public static bool SelectDuplicatePoints(Point3dList ptCloud, double minDistance, out Point3dList ptsNew)
        {
            // ptsNew is null for null or empty input.
            ptsNew = null;

            // test
            if (ptCloud == null || ptCloud.Count < 1) return false;

            ptsNew = new Point3dList();
            // Returns every point that has at least one other point within minDistance, both
            // members of a close pair included: for A(0,0,0), B(0.1,0,0), C(5,0,0) and minDistance
            // 0.5 it gives A and B. ptCloud itself is not changed.
            for (int i = 0; i < ptCloud.Count; i++)
            {
                // A full copy minus point i, so a point is never compared with itself, while a
                // coincident duplicate at distance 0 is still found for any positive minDistance.
                Point3dList checkPts = ptCloud.Duplicate();

                checkPts.RemoveAt(i);   // remove current pt

                int cnt = 0;

                for (int j = 0; j < checkPts.Count; j++)
                {
                    double distUnitized = ptCloud[i].DistanceTo(checkPts[j]);
                    if (distUnitized < minDistance) cnt++;
                    if (cnt > 0)
                    {
                        break;
                    }
                }

                if (cnt > 0)
                {
                    ptsNew.Add(ptCloud[i]);
                }
            }

            return true;
        }


        /// <summary>
        /// Test if points are valid by returning false if NULL.
        /// </summary>
        public static bool TestPoint_Valid(Point3d pt)
        {
            // Point3d.Unset is tested separately from IsValid; failing either makes the point
            // invalid.
            if(!pt.IsValid) return false;
            if(pt == Point3d.Unset) return false;

            return true;
        }


        /// <summary>
        /// Finds closest index and point by number from a cloud of points
        /// </summary>
        public static bool ClosestPointsByNumber(Point3d testPt, Point3dList originalPts, int numberOfPts, out List<int> closestIndices, out Point3dList closestPts)
        {
            // Outputs stay null on any failure.
            closestIndices = null;
            closestPts = null;

            // initial input test
            if (numberOfPts < 0) numberOfPts = Math.Abs(numberOfPts);
            // A negative count is used as its absolute value; zero fails.
            if (numberOfPts == 0) return false;
            if (!testPt.IsValid || originalPts == null || originalPts.Count < 1) return false;

            //start
            bool test = ClosestPointsByNumber(testPt, originalPts, numberOfPts, out closestIndices);
            // The index search is delegated; points are then looked up by those indices, so
            // closestPts[k] is originalPts[closestIndices[k]].
            if (!test) return false;

            closestPts = new Point3dList();

            for (int i = 0; i < closestIndices.Count; i++)
            {
                closestPts.Add(originalPts[closestIndices[i]]);
            }

            return true;
        }


        /// <summary>
        /// Finds closest index and point by number from a cloud of points
        /// </summary>
        public static bool ClosestPointsByNumber(Point3d testPt, Point3dList originalPts, int numberOfPts, out List<int> closestIndices)
        {
            // closestIndices stays null on any failure.
            closestIndices = null;

            // initial input test
            if (numberOfPts < 0) numberOfPts = Math.Abs(numberOfPts);
            if (numberOfPts == 0) return false;
            if (!testPt.IsValid || originalPts == null || originalPts.Count < 1) return false;

            //start
            closestIndices = new List<int>();
            // Works on a copy that shrinks as points are picked, so each pick is the next-nearest
            // remaining point.
            Point3dList tempPts = originalPts.Duplicate();

            // Stops after numberOfPts picks or when the copy runs out, so asking for 10 of 3
            // points returns 3 indices.
            for(int i=0; i<numberOfPts && tempPts.Count > 0; i++)
            {
                // Nearest remaining point to testPt.
                int tempIndex = tempPts.ClosestIndex(testPt);
                // The picked point's position in the copy drifts as items are removed, so its
                // index in originalPts is recovered by a closest-index lookup of the same
                // coordinates. For testPt (0,0,0), points (5,0,0), (1,0,0), (3,0,0) and a count of
                // 2, the result is 1 then 2.
                int origIndex = originalPts.ClosestIndex(tempPts[tempIndex]);
                tempPts.RemoveAt(tempIndex);

                closestIndices.Add(origIndex);
            }

            return true;
        }



        /// <summary>
        /// Finds closest index and point by radius from a cloud of points
        /// </summary>
        public static bool ClosestPointsByRadius(Point3d testPt, Point3dList originalPts, double radius, out List<int> closestIndices, out Point3dList closestPts)
        {
            // Outputs stay null on any failure.
            closestIndices = null;
            closestPts = null;

            // Zero and NaN radii are rejected before the sign is fixed, so -2 later becomes a
            // radius of 2.
            if (radius == 0.0 || double.IsNaN(radius)) return false;

            // initial input test
            if (radius < 0.0) radius = Math.Abs(radius);
            if (!testPt.IsValid || originalPts == null || originalPts.Count < 1) return false;


            //start
            bool test = ClosestPointsByRadius(testPt, originalPts, radius, out closestIndices);
            // Delegates to the index-only overload; closestPts[k] is
            // originalPts[closestIndices[k]].
            if (!test) return false;

            closestPts = new Point3dList();

            for (int i = 0; i < closestIndices.Count; i++)
            {
                closestPts.Add(originalPts[closestIndices[i]]);
            }

            return true;
        }


        /// <summary>
        /// Finds closest index by radius from a cloud of points
        /// </summary>
        public static bool ClosestPointsByRadius(Point3d testPt, Point3dList originalPts, double radius, out List<int> closestIndices )
        {
            // closestIndices stays null on any failure.
            closestIndices = null;

            if (radius == 0.0 || double.IsNaN(radius)) return false;

            // initial input test
            if (radius < 0.0) radius = Math.Abs(radius);
            if (!testPt.IsValid || originalPts == null || originalPts.Count < 1) return false;
            
            //start
            closestIndices = new List<int>();
            Point3dList tempPts = originalPts.Duplicate();
            // Tree ids are list positions, which match originalPts because tempPts is a duplicate
            // of it.
            RTree tempTree = new RTree();
            for (int i = 0; i < tempPts.Count; i++) tempTree.Insert(tempPts[i], i);

            List<int> foundIndices = new List<int>();
            // Collects every id the tree reports inside the sphere, including a point that
            // coincides with testPt.
            EventHandler<RTreeEventArgs> rTreeEvent = delegate (object sender, RTreeEventArgs args)
            {
                foundIndices.Add(args.Id);
            };

            // The code does no sorting, so indices come in the order the tree reports them, not by
            // distance.
            tempTree.Search(new Sphere(testPt, radius), rTreeEvent);

            // An empty search still returns true with an empty list; only input errors give false.
            if(foundIndices.Count > 0)
            {
                for (int i = 0; i < foundIndices.Count; i++) closestIndices.Add(foundIndices[i]);
            }

            return true;
        }


        /// <summary>
        /// Finds closest index and point by Radius from a cloud of points onto a given curve
        /// </summary>
        public static bool ClosestPointsByCurveRadius(Curve curve, Point3dList originalPts, double radius, double tolerance, bool includeEndPoints, out List<int> closestIndices, out Point3dList closestPoints, out Point3dList pointsOnCurve, out List<double> curveParameters)
        {
            // Outputs stay null on failure; tolerance is used only to reject curves shorter than
            // it.
            closestIndices = null;
            closestPoints = null;
            pointsOnCurve = null;
            curveParameters = null;

            // initial input test
            if (curve == null || curve.GetLength() < tolerance || originalPts == null || originalPts.Count < 1) return false;


            //start
            closestIndices = new List<int>();
            closestPoints = new Point3dList();
            pointsOnCurve = new Point3dList();
            curveParameters = new List<double>();

            // Indices are positions in originalPts; invalid points are skipped rather than
            // compacted, so indices can have gaps.
            for (int i = 0; i < originalPts.Count; i++)
            {
                if (!originalPts[i].IsValid) continue;

                double crvParam; 
                // ClosestPoint with a maximum distance returns false for points farther than
                // radius from the curve; a radius of 0 turns the limit off, so every valid point
                // passes.
                bool passCurve = curve.ClosestPoint(originalPts[i], out crvParam, radius);

                if (passCurve)
                {
                    if(!includeEndPoints)
                    {
                        // Exact parameter equality: a point whose closest curve point lies at an
                        // end of the domain is dropped.
                        if (crvParam == curve.Domain.Min || crvParam == curve.Domain.Max) continue;
                    }

                    // Four parallel outputs per accepted point: its index, the point itself, its
                    // foot on the curve and that foot's parameter.
                    closestIndices.Add(i);
                    closestPoints.Add(originalPts[i]);
                    pointsOnCurve.Add(curve.PointAt(crvParam));
                    curveParameters.Add(crvParam);
                }
            }

            return true;
        }


        /// <summary>
        /// Finds closest index and point by Radius from a cloud of points onto a given curve
        /// </summary>
        public static bool ClosestPointsByCurveRadius(Curve curve, Point3dList originalPts, double radius, double tolerance, bool includeEndPoints, out List<int> closestIndices, out Point3dList closestPoints)
        {
            // Same filter as above, returning only the indices and the original points.
            closestIndices = null;
            closestPoints = null;

            // initial input test
            if (curve == null || curve.GetLength() < tolerance || originalPts == null || originalPts.Count < 1) return false;


            //start
            closestIndices = new List<int>();
            closestPoints= new Point3dList();

            for (int i = 0; i < originalPts.Count; i++)
            {
                if (!originalPts[i].IsValid) continue;

                double crvParam;
                // Same radius-limited projection; the foot point is not kept here.
                bool passCurve = curve.ClosestPoint(originalPts[i], out crvParam, radius);

                if (passCurve)
                {
                    if (!includeEndPoints)
                    {
                        if (crvParam == curve.Domain.Min || crvParam == curve.Domain.Max) continue;
                    }

                    closestIndices.Add(i);
                    closestPoints.Add(originalPts[i]);
                }
            }

            return true;
        }


        /// <summary>
        /// Finds closest index and point by Radius from a cloud of points onto a given curve
        /// </summary>
        public static bool ClosestPointsByCurveRadius(Curve curve, Point3dList originalPts, double radius, double tolerance, bool includeEndPoints, out Point3dList pointsOnCurve, out List<double> curveParameters)
        {
            // Same filter, returning only the curve points and parameters, not which input they
            // came from.
            pointsOnCurve = null;
            curveParameters = null;

            // initial input test
            if (curve == null || curve.GetLength() < tolerance || originalPts == null || originalPts.Count < 1) return false;


            //start
            pointsOnCurve = new Point3dList();
            curveParameters = new List<double>();

            for (int i = 0; i < originalPts.Count; i++)
            {
                if (!originalPts[i].IsValid) continue;

                double crvParam;
                // Same radius-limited projection and endpoint rule as the other overloads.
                bool passCurve = curve.ClosestPoint(originalPts[i], out crvParam, radius);

                if (passCurve)
                {
                    if (!includeEndPoints)
                    {
                        if (crvParam == curve.Domain.Min || crvParam == curve.Domain.Max) continue;
                    }

                    pointsOnCurve.Add(curve.PointAt(crvParam));
                    curveParameters.Add(crvParam);
                }
            }

            return true;
        }


        /// <summary>
        /// Converts list of Point3d to a list of GH_Point.
        /// </summary>
        public static bool ConvertToGHPoints(List<Point3d> points, out List<GH_Point> ghPoints)
        {
            // ghPoints is null for null or empty input.
            ghPoints = null;

            // test
            if (points == null || points.Count < 1) return false;

            // start
            ghPoints = new List<GH_Point>();
            // Each Point3d is wrapped in its own GH_Point, keeping input order.
            foreach (Point3d pt in points) ghPoints.Add(new GH_Point(pt));

            //test
            if (points.Count == ghPoints.Count) return true;
            else return false;
        }


        /// <summary>
        /// Converts list of Point3dList to a list of GH_Point.
        /// </summary>
        public static bool ConvertToGHPoints(Point3dList points, out List<GH_Point> ghPoints)
        {
            // Point3dList twin of the overload above, with the same checks and order.
            ghPoints = null;

            // test
            if (points == null || points.Count < 1) return false;

            // start
            ghPoints = new List<GH_Point>();
            foreach (Point3d pt in points) ghPoints.Add(new GH_Point(pt));

            //test
            if (points.Count == ghPoints.Count) return true;
            else return false;
        }
    }
}
