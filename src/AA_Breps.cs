using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Geometry.Intersect;
using Rhino.Input;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.Collections;

namespace GraphicStatics3D
{
    public class AA_Breps
    {
        #region methods_break_long_rhino_command

        public static Box ExtendBox(Box box, double xStart, double xEnd, double yStart, double yEnd, double zStart, double zEnd)
        {
            // On failure this overload returns Box.Unset, never an exception.
            bool bb = ExtendBox(box, xStart, xEnd, yStart, yEnd, zStart, zEnd, out Box newBox);
            if (bb) return newBox;
            else return Box.Unset;
        }

        /// <summary>
        /// Extends a box along its axes. <br />
        /// returns false if operation fails and set the newBox to Box.Unset.
        /// </summary>
        /// <param name="box">* Box to modify</param>
        /// <param name="xStart">Start extension radius (-X direction) set to Nan to ignore</param>
        /// <param name="xEnd">End extension radius (+X direction) set to Nan to ignore</param>
        /// <param name="yStart">Start extension radius (-Y direction) set to Nan to ignore</param>
        /// <param name="yEnd">End extension radius (+Y direction) set to Nan to ignore</param>
        /// <param name="zStart">Start extension radius (-Z direction) set to Nan to ignore</param>
        /// <param name="zEnd">End extension radius (+Z direction) set to Nan to ignore</param>
        /// <param name="newBox">modified box</param>
        /// <returns></returns>
        public static bool ExtendBox(Box box, double xStart, double xEnd, double yStart, double yEnd, double zStart, double zEnd, out Box newBox)
        {
            newBox = Box.Unset;
            // The box, its plane and all three intervals must be set and valid, or newBox stays
            // Unset.
            if (!box.IsValid || box.Plane == Plane.Unset || !box.Plane.IsValid
                || box.X == Interval.Unset || !box.X.IsValid || box.Y == Interval.Unset || !box.Y.IsValid || box.Z == Interval.Unset || !box.Z.IsValid)
                return false;
            Interval lengthX = box.X;
            Interval lengthY = box.Y;
            Interval lengthZ = box.Z;

            // Start values grow the interval on the negative side and end values on the positive
            // side, and NaN leaves that side as it is. For example, X = [0,10] with xStart 2 and
            // xEnd 3 becomes [-2,13].
            if (!double.IsNaN(xStart)) { lengthX = new Interval(lengthX.T0 - xStart, lengthX.T1); }
            if (!double.IsNaN(xEnd)) { lengthX = new Interval(lengthX.T0, lengthX.T1 + xEnd); }

            if (!double.IsNaN(yStart)) { lengthY = new Interval(lengthY.T0 - yStart, lengthY.T1); }
            if (!double.IsNaN(yEnd)) { lengthY = new Interval(lengthY.T0, lengthY.T1 + yEnd); }

            if (!double.IsNaN(zStart)) { lengthZ = new Interval(lengthZ.T0 - zStart, lengthZ.T1); }
            if (!double.IsNaN(zEnd)) { lengthZ = new Interval(lengthZ.T0, lengthZ.T1 + zEnd); }

            // The box is rebuilt on the original plane, so only the extents change and the
            // orientation does not.
            newBox = new Box(box.Plane, lengthX, lengthY, lengthZ);
            return true;
        }

        /// <summary>
        /// Extend a surface. <br />
        /// returns NULL if the operation fails.
        /// </summary>
        /// <param name="srf">* Surface to extend</param>
        /// <param name="uStart">Start extension radius (west-edge U direction)</param>
        /// <param name="uEnd">End extension radius (east-edge U direction)</param>
        /// <param name="vStart">Start extension radius (south-edge V direction)</param>
        /// <param name="vEnd">End extension radius (north-edge V direction)</param>
        /// <param name="smooth">Use smooth extension</param>
        /// <returns></returns>
        public static Surface ExtendSurface(Surface srf, double uStart, double uEnd, double vStart, double vEnd, bool smooth)
        {
            // A failure appears as null to the caller.
            bool bb = ExtendSurface(srf, uStart, uEnd, vStart, vEnd, smooth, out Surface newSrf);
            if (bb) return newSrf;
            else return null;
        }

        /// <summary>
        /// Extend a surface <br />
        /// returns false if the operation fails.
        /// </summary>
        /// <param name="srf">* Surface to extend</param>
        /// <param name="uStart">Start extension radius (west-edge U direction)</param>
        /// <param name="uEnd">End extension radius (east-edge U direction)</param>
        /// <param name="vStart">Start extension radius (south-edge V direction)</param>
        /// <param name="vEnd">End extension radius (north-edge V direction)</param>
        /// <param name="smooth">Use smooth extension</param>
        /// <param name="newSrf">Surface extended</param>
        /// <returns></returns>
        public static bool ExtendSurface(Surface srf, double uStart, double uEnd, double vStart, double vEnd, bool smooth, out Surface newSrf)
        {
            newSrf = null;

            // check inputs 
            if (srf == null || !srf.IsValid || srf.GetBoundingBox(false).Area < 1E-15)
                return false;

            // ATTENTION : this is a hack but it forces to extend surfaces that result from planar surface (e.g. shapes loaded/unloaded).
            // The surface itself is extended but the side surface has not correct UV begin-end.
            // One must use a brep not a surface to extend
            newSrf = srf.ToBrep().Faces[0].DuplicateSurface();        

            // Extend the new surface on all required directions
            if (!double.IsNaN(uStart) && uStart > 1E-15)
                newSrf = newSrf.Extend(IsoStatus.West, uStart,smooth);
            if (newSrf == null) return false;
            if (!double.IsNaN(uEnd) && uEnd > 1E-15)
                newSrf = newSrf.Extend(IsoStatus.East, uEnd, smooth);
            if (newSrf == null) return false;
            if (!double.IsNaN(vStart) && vStart > 1E-15)
                newSrf = newSrf.Extend(IsoStatus.South, vStart, smooth);
            if (newSrf == null) return false;
            if (!double.IsNaN(vEnd) && vEnd > 1E-15)
                newSrf = newSrf.Extend(IsoStatus.North, vEnd, smooth);
            if (newSrf == null) return false;

            // The result is true when the input passes the checks and every requested extension
            // succeeds.
            return true;
        }

        /// <summary>
        /// Get the domain of a surface's U,V parameters <br />
        /// returns false if fails.
        /// </summary>
        /// <param name="srf">* one surface</param>
        /// <param name="uvDomain">Domain of U and V</param>
        /// <returns></returns>
        public static bool GetSurfaceDomain(Surface srf, out UVInterval uvDomain)
        {
            // On failure the domain is a pair of zero-length intervals and not Unset. This differs
            // from the two-interval overload.
            uvDomain = new UVInterval(new Interval(0.0, 0.0), new Interval(0.0, 0.0));
            if (srf == null || !srf.IsValid)
                return false;

            Interval uDomain = srf.Domain(0);
            Interval vDomain = srf.Domain(1);
            if (uDomain == Interval.Unset || !uDomain.IsValid || vDomain == Interval.Unset || !vDomain.IsValid)
                return false;

            uvDomain = new UVInterval(uDomain, vDomain);
            return true;
        }

        /// <summary>
        /// Get the domain of a surface's U,V parameters <br />
        /// returns false if fails.
        /// </summary>
        /// <param name="srf">* one surface</param>
        /// <param name="uDomain">Domain of U</param>
        /// <param name="vDomain">Domain of V</param>
        /// <returns></returns>
        public static bool GetSurfaceDomain(Surface srf, out Interval uDomain, out Interval vDomain)
        {
            uDomain = Interval.Unset;
            vDomain = Interval.Unset;
            if (srf == null || !srf.IsValid)
                return false;

            uDomain = srf.Domain(0);
            vDomain = srf.Domain(1);
            if (uDomain == Interval.Unset || !uDomain.IsValid || vDomain == Interval.Unset || !vDomain.IsValid)
            {
                // Both outputs are reset to Unset if either domain is unusable, so a failure never
                // leaves half a result.
                uDomain = Interval.Unset;
                vDomain = Interval.Unset;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set the domain of a surface's U,V parameters <br />
        /// return false if the surface is invalid.
        /// </summary>
        /// <param name="srf">* Surface to modify</param>
        /// <param name="uvDomain">Domain of U and V</param>
        /// <returns></returns>
        public static bool SetSurfaceDomain(ref Surface srf, UVInterval uvDomain)
        {
            if (srf == null || !srf.IsValid)
                return false;

            Interval uDomain = srf.Domain(0);
            Interval vDomain = srf.Domain(1);
            if (uDomain == Interval.Unset || !uDomain.IsValid || vDomain == Interval.Unset || !vDomain.IsValid)
                return false;

            if (uvDomain.U == Interval.Unset || !uvDomain.U.IsValid || uvDomain.V == Interval.Unset || !uvDomain.V.IsValid)
                return false;

            // modify it
            bool resU = srf.SetDomain(0, uvDomain.U);
            bool resV = srf.SetDomain(1, uvDomain.V);
            if (!resU || !resV)
                return false;

            return true;
        }

        /// <summary>
        /// Set the domain of a surface's U,V parameters <br />
        /// return false if the surface is invalid.
        /// </summary>
        /// <param name="srf">* Surface to modify</param>
        /// <param name="uDomain">Domain of U</param>
        /// <param name="vDomain">Domain of V</param>
        /// <returns></returns>
        public static bool SetSurfaceDomain(ref Surface srf, Interval uDomain, Interval vDomain)
        {
            if (srf == null || !srf.IsValid)
                return false;

            Interval uDomainOriginal = srf.Domain(0);
            Interval vDomainOriginal = srf.Domain(1);
            if (uDomainOriginal == Interval.Unset || !uDomainOriginal.IsValid || vDomainOriginal == Interval.Unset || !vDomainOriginal.IsValid)
                return false;

            if (uDomain == Interval.Unset || !uDomain.IsValid || vDomain == Interval.Unset || !vDomain.IsValid)
                return false;

            // modify it
            bool resU = srf.SetDomain(0, uDomain);
            bool resV = srf.SetDomain(1, vDomain);
            if (!resU || !resV)
                return false;

            return true;
        }

        /// <summary>
        /// From  three 3D points generate a brep planar surface<br />
        /// returns NULL is operation fails
        /// </summary>
        /// <param name="pt0">* point 1</param>
        /// <param name="pt1">* point 2</param>
        /// <param name="pt2">* point 3</param>
        /// <param name="tolerance">tolerance to use</param>
        /// <returns></returns>
        public static Brep PlanarBrepFromThreePts(Point3d pt0, Point3d pt1, Point3d pt2, double tolerance)
        {
            List<Curve> segments = new List<Curve>();
            segments.Add(new Line(pt0, pt1).ToNurbsCurve());
            segments.Add(new Line(pt1, pt2).ToNurbsCurve());
            segments.Add(new Line(pt2, pt0).ToNurbsCurve());

            // The three edges must close into exactly one planar brep. Collinear or coincident
            // points give no valid result and return null.
            Brep[] b = Brep.CreatePlanarBreps(segments, tolerance);
            if (b == null || b.Length != 1) return null;
            else if (b[0].IsValid) return b[0];
            else return null;
        }

        /// <summary>
        /// From  four 3D points generate a brep planar surface<br />
        /// returns NULL is operation fails
        /// </summary>
        /// <param name="pt0">* point 1</param>
        /// <param name="pt1">* point 2</param>
        /// <param name="pt2">* point 3</param>
        /// <param name="pt3">* point 4</param>
        /// <param name="tolerance">tolerance to use</param>
        /// <returns></returns>
        public static Brep PlanarBrepFromFourPts(Point3d pt0, Point3d pt1, Point3d pt2, Point3d pt3, double tolerance)
        {
            List<Curve> segments = new List<Curve>();
            segments.Add(new Line(pt0, pt1).ToNurbsCurve());
            segments.Add(new Line(pt1, pt2).ToNurbsCurve());
            segments.Add(new Line(pt2, pt3).ToNurbsCurve());
            segments.Add(new Line(pt3, pt0).ToNurbsCurve());

            // The four points must be coplanar within the tolerance for a single planar brep to
            // form.
            Brep[] b = Brep.CreatePlanarBreps(segments, tolerance);
            if (b == null || b.Length != 1) return null;
            else if (b[0].IsValid) return b[0];
            else return null;
        }

        /// <summary>
        /// Get a polyline from a brep with 1 face <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brep">* brep with a single brep face</param>
        /// <param name="closed">True will make the polyline closed</param>
        /// <param name="tolerance">tolerance to use</param>
        /// <param name="polyline">polyline from edge of brep surface</param>
        /// <returns></returns>
        public static bool PolylineFromSingleBrepFace(Brep brep, bool closed, double tolerance, out Polyline polyline)
        {
            polyline = null;
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1 || brep.Faces.Count != 1)
                return false;

            // get the face polyline
            bool b = DuplicateNakedEdgesFromSingleBrepFace(brep, out Curve joinedBorder, out Curve[] edges);
            if (!b) return false;

            // explode
            Curve[] segments = joinedBorder.DuplicateSegments();
            if (segments == null || segments.Length < 1) return false;

            // get segment pts 
            Point3dList ptsLst = new Point3dList();
            foreach (Curve each in segments)
            {
                // Segments shorter than the tolerance are skipped so that tiny slivers do not add
                // corners.
                if (each == null || !each.IsValid || each.GetLength() < tolerance)
                    continue;
                ptsLst.Add(new Point3d(each.PointAtStart));
                ptsLst.Add(new Point3d(each.PointAtEnd));
            }

            // remove duplicates 
            Point3dList output2;
            // Neighbouring segments share end points, so each corner is collected twice and merged
            // here.
            AA_Points.RemoveDuplicatePoints(ptsLst, tolerance, out output2);
            if (output2 == null || output2.Count < 1) return false;

            // output polyline 
            polyline = new Polyline();
            foreach (Point3d each in output2) if (each.IsValid) polyline.Add(each);
            // To close the polyline, the first corner is repeated at the end.
            if (closed) polyline.Add(polyline[0]);

            return true;
        }

        /// <summary>
        /// Get a polyline from a brep with 1 face <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brep">* brep with a single brep face</param>
        /// <param name="joinedBorder">border as a naked polyline</param>
        /// <param name="edges">border segments alone</param>
        /// <returns></returns>
        public static bool DuplicateNakedEdgesFromSingleBrepFace(Brep brep, out Curve joinedBorder, out Curve[] edges)
        {
            joinedBorder = null;
            edges = null;
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1 || brep.Faces.Count != 1)
                return false;

            // selects only naked edges on single brep surface (pattern curve)
            Curve[] curves = brep.DuplicateNakedEdgeCurves(true, false);
            if (curves == null || curves.Length < 1) return false;

            // join naked curves (patter curve) as one
            Curve[] joined = Curve.JoinCurves(curves);
            if (joined == null || joined.Length != 1) return false;

            // if the brep is a planar surface it means it is a loop curve
            if (joined[0] != null && joined[0].IsValid && joined[0].GetLength() > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * 10)
            {
                joinedBorder = joined[0].DuplicateCurve();
                edges = new Curve[curves.Length];
                for (int i = 0; i < curves.Length; i++)
                {
                    edges[i] = curves[i].DuplicateCurve();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get the normal to a planar brep <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brepFace">* input brep surface as a single brep face</param>
        /// <param name="normal">vector of the normal</param>
        /// <returns></returns>
        public static bool BrepFaceNormal(Brep brepFace, out Vector3d normal)
        {
            normal = new Vector3d();
            if (brepFace == null || brepFace.Faces.Count < 1 )
                return false;

            if (brepFace.Faces.Count > 1)
                return false;

            if (brepFace.Faces[0] == null || !brepFace.Faces[0].IsValid)
                return false;

            // find the normal of one of the brep
            Point3d pt;
            // The normal is taken at the face point closest to the average point. For a planar
            // face this equals the plane normal, whatever the trimming.
            AA_Points.AveragePoint(brepFace, out pt );
            brepFace.Faces[0].ClosestPoint(pt, out double u, out double v);
            normal = brepFace.Faces[0].NormalAt(u, v);

            // Unitize normal 
            normal.Unitize();
            if (normal.IsValid && !normal.IsZero) return true;
            else return false;
        }

        /// <summary>
        /// Get the normals to planar breps <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brepFaces">* input brep surface as a single brep face</param>
        /// <param name="normals">list of normals corresponding to surfaces (ind) <br /> set to  Vector3d.Unset if operation fail on indicated input surface </param>
        /// <param name="badIndices">list of indices of input surfaces that failed to get the normal</param>
        /// <returns></returns>
        public static bool BrepFaceNormal(List<Brep> brepFaces, out List<Vector3d> normals, out List<int> badIndices)
        {
            normals = new List<Vector3d>();
            badIndices = new List<int>();
            if (brepFaces == null || brepFaces.Count < 1) return false;

            for (int c = 0; c < brepFaces.Count; c++)
            {
                // A brep without exactly one valid face gets an Unset normal, and its index is
                // added to badIndices.
                if (brepFaces[c].Faces != null && brepFaces[c].Faces.Count == 1 && brepFaces[c].Faces[0] != null && brepFaces[c].Faces[0].IsValid)
                {
                    // find the normal of one of the brep face
                    Point3d pt;
                    AA_Points.AveragePoint(brepFaces[c], out pt);
                    brepFaces[c].Faces[0].ClosestPoint(pt, out double u, out double v);
                    Vector3d normal = brepFaces[c].Faces[0].NormalAt(u, v);

                    // Unitize normal 
                    normal.Unitize();
                    if (normal.IsValid && !normal.IsZero) normals.Add(normal);
                    else
                    {
                        normals.Add(Vector3d.Unset);
                        badIndices.Add(c);
                    }
                }
                else
                {
                    normals.Add(Vector3d.Unset);
                    badIndices.Add(c);
                }
            }

            // Normals stay aligned by index with the input. The method returns false if any entry
            // failed, even though the good normals are still filled in.
            if (badIndices.Count > 0 || brepFaces.Count != normals.Count) return false;
            else return true;
        }

        /// <summary>
        /// Reconstructs a brep using all naked edges into planar surfaces <br />
        /// returns the input brep if the operation fails.
        /// </summary>
        /// <param name="brep">* input brep </param>
        /// <param name="tolerance">tolerance to use</param>
        /// <returns></returns>
        public static Brep ReconstructBrepWithAllPlanarSurfaces(Brep brep, double tolerance)
        {
            Brep validBrep = new Brep();
            // Rebuilding needs a valid brep whose faces are all planar. Otherwise the input is
            // returned unchanged.
            bool a = TestBrep_Universal(brep, tolerance, true, false, true, false);
            if (!a) return brep;

            // explode input brep
            Brep copy = brep.DuplicateBrep();

            // make new planar brep faces 
            List<Brep> newFaces = new List<Brep>();
            foreach (BrepFace eachFace in copy.Faces)
            {
                Brep newBrepFace = eachFace.DuplicateFace(false);
                if (newBrepFace == null || !newBrepFace.IsValid) continue;

                // join curves to make new surface
                bool d = DuplicateNakedEdgesFromSingleBrepFace(newBrepFace, out Curve joinedBorder, out Curve[] edges);
                if (!d || edges == null) continue;

                // create new planar brep surface from edges 
                Brep[] brps = Brep.CreatePlanarBreps(edges, tolerance);
                if (brps == null || brps.Length != 1) { continue; }

                if (brps[0].IsValid) { newFaces.Add(brps[0]); }
            }

            // return original input brep brep number of surfaces do not match.
            if (brep.Faces.Count != newFaces.Count) return brep;

            // join all faces as a new brep
            Brep[] newBreps = Brep.JoinBreps(newFaces, tolerance);
            if (newBreps == null || newBreps.Length != 1 || !newBreps[0].IsValid) return brep;

            // keep the solid state of the input brep
            if (brep.IsSolid && !newBreps[0].IsSolid) return brep;
            else if (!brep.IsSolid && newBreps[0].IsSolid) return brep;

            // shrink face edges 
            foreach (var each in newBreps[0].Faces)
            {
                // Each face is shrunk to its trim so the rebuilt faces do not carry oversized
                // underlying surfaces.
                each.ShrinkFace(BrepFace.ShrinkDisableSide.ShrinkAllSides);
            }

            // return newly created brep
            validBrep = newBreps[0].DuplicateBrep();
            return validBrep;
        }

        /// <summary>
        /// Create an offset of a brep<br />
        /// returns false is operation fails. <br />
        /// use solid for polyhedron cells and set loose/sharp to false
        /// </summary>
        /// <param name="brep">* input brep </param>
        /// <param name="distance">distance between new and original brep</param>
        /// <param name="solid">the source/original brep is a solid (for polyhedron cells)</param>
        /// <param name="extend">Make loose to extend adjacant faces </param>
        /// <param name="tolerance">tolerance to use</param>
        /// <param name="newBrep">new output brep</param>
        /// <returns></returns>
        public static bool OffsetBrep(Brep brep, double distance, bool solid, bool extend, double tolerance, out Brep[] newBrep)
        {
            newBrep = null;
            if (brep == null || !brep.IsValid || brep.Faces.Count < 1 || brep.Vertices.Count < 1 || brep.Edges.Count < 1)
                return false;

            // if brep is solid no need to break it into solid
            if (brep.IsSolid)
                solid = false;

            // offset brep
            newBrep = Brep.CreateOffsetBrep(brep, distance, solid, extend, tolerance, out Brep[] jne, out Brep[] dps);
            if (newBrep == null || newBrep.Length < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Offset surface of a brep multiple times <br />
        /// returns false if fails.
        /// </summary>
        /// <param name="face">* BrepFace as the base of the projections</param>
        /// <param name="distances">* List of offset distances</param>
        /// <param name="solid">Generate solid breps by lofting between the many faces</param>
        /// <param name="tolerance">tolerance to use</param>
        /// <param name="breps">resulting breps</param>
        /// <returns></returns>
        public static bool OffsetBrepFace(BrepFace face, List<double> distances, bool solid, double tolerance, out List<Brep> breps)
        {
            breps = null;

            // check inputs 
            if (face == null || !face.IsValid || (face.Brep.Vertices.Count < 1) ||
                 face.GetBoundingBox(false).Area < 1e-12)
                return false;

            if (distances == null || distances.Count < 1 || double.IsNaN(tolerance))
                return false;

            if (tolerance < 1E-06) tolerance = 1E-06;

            // remove Nan 
            for (int eachNumber = 0; eachNumber < distances.Count; eachNumber++)
            {
                if (double.IsNaN(distances[eachNumber]))
                {
                    distances.RemoveAt(eachNumber);
                    eachNumber--;
                }
            }

            // remove duplicates
            distances.Sort();
            for (int eachNumber = 1; eachNumber < distances.Count; eachNumber++)
            {
                if (Math.Abs(distances[eachNumber] - distances[eachNumber - 1]) < 1e-06)
                {
                    distances.RemoveAt(eachNumber);
                    eachNumber--;
                }
            }

            // check new distances
            if (distances == null || distances.Count < 1)
            {
                return false;
            }

            // duplicate breps fo generate if there is only one 
            if (distances.Count == 1 & solid == true)
            {
                distances.Add(0);
                distances.Sort();
            }

            // offset the face for each distance
            breps = new List<Brep>();
            List<Brep> breps2 = new List<Brep>();
            foreach (double each in distances)
            {
                // Offsets that do not give a valid single face are skipped. Later lofts then pair
                // whichever neighbours are left.
                Brep eachBrep = Brep.CreateFromOffsetFace(face, each, tolerance, false, false);

                // check output brep
                if (eachBrep == null || !eachBrep.IsValid || eachBrep.Faces.Count != 1 || eachBrep.Vertices.Count <= 0 ||
                    eachBrep.GetBoundingBox(false).Area <= 1e-12)
                    continue;

                breps2.Add(eachBrep);
            }

            // create solids between them 
            if (solid)
            {
                for (int c = 0; c < breps2.Count - 1; c++)
                {
                    // get perimeter curves
                    Brep eachFirst = breps2[c];
                    Brep eachSecond = breps2[c + 1];

                    // break down the surfaces into edges
                    List<Brep> newBreps = new List<Brep>();
                    newBreps.Add(eachFirst);
                    newBreps.Add(eachSecond);

                    // Edge i of one offset is lofted to edge i of the next. This assumes the
                    // offsets keep the same edge order, which holds for offsets of one face.
                    for (int i = 0; i < eachFirst.Edges.Count; i++)
                    {
                        // loft 
                        Brep[] eachBrep = Brep.CreateFromLoft(new Curve[] { eachFirst.Edges[i], eachSecond.Edges[i] }, Point3d.Unset, Point3d.Unset, LoftType.Loose, false);

                        // check output brep
                        if (eachBrep != null && eachBrep.Length == 1 && eachBrep[0] != null && eachBrep[0].IsValid && 
                            eachBrep[0].Faces.Count == 1 && eachBrep[0].Vertices.Count > 0)
                        {
                            newBreps.Add(eachBrep[0]);
                        }

                    }

                    // join surfaces resulting in a solid
                    Brep[] finalBrep = Brep.JoinBreps(newBreps, tolerance);
                    if (finalBrep != null && finalBrep.Length == 1 && finalBrep[0] != null && finalBrep[0].IsValid && 
                        finalBrep[0].Faces.Count > 0 && finalBrep[0].Vertices.Count > 0)
                    {
                        breps.Add(finalBrep[0]);
                    }
                }
            }
            else
            {
                breps = breps2;
            }

            return true;
        }

        /// <summary>
        /// Get the displays for a brep <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brep">* input brep </param>
        /// <param name="curves">naked and interior edges </param>
        /// <param name="locations">points in the middle of edges (xyz)</param>
        /// <param name="indices">index of the edge</param>
        /// <param name="tags">naked or interior edge </param>
        /// <param name="colours">colours respect status of the edges </param>
        /// <param name="errorMsg">If there is an error show this</param>
        /// <returns></returns>
        public static bool DisplayBrepEdges(Brep brep, out List<Curve> curves, out List<Point3d> locations, out List<int> indices, out List<string> tags, out List<Color> colours, out string errorMsg)
        {
            locations = null;
            indices = null;
            tags = null;
            errorMsg = "";
            curves = null;
            colours = null;

            // check inputs
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1 || brep.Faces.Count < 1)
            {
                errorMsg = "Invalid input brep";
                return false;
            }

            // display edges
            curves = new List<Curve>();
            locations = new List<Point3d>();
            indices = new List<int>();
            tags = new List<string>();
            colours = new List<Color>();
            for (int i = 0; i < brep.Edges.Count; i++)
            {
                var eachEdge = brep.Edges[i];

                // topology 
                curves.Add((eachEdge as Curve).ToNurbsCurve());

                // locations 
                locations.Add(((eachEdge as Curve).ToNurbsCurve()).PointAtNormalizedLength(0.5));

                // index 
                indices.Add(i);

                // status 
                int numberOfMatches = eachEdge.AdjacentFaces().Length;
                if (numberOfMatches == 1) tags.Add("Naked Edge");
                else if (numberOfMatches == 2) tags.Add("Interior Edge");
                else tags.Add("Manifold-" + numberOfMatches);

                // colour 
                if (numberOfMatches == 1) colours.Add(Color.FromArgb(191, 48, 48));
                else if (numberOfMatches == 2) colours.Add(Color.FromArgb(204, 163, 82));
                else colours.Add(Color.FromArgb(76, 76, 76));
            }

            return true;
        }

        /// <summary>
        /// Get the displays for a brep <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brep">* input brep </param>
        /// <param name="locations">position of vertices </param>
        /// <param name="indices">index of the vertex</param>
        /// <param name="tags">naked or interior</param>
        /// <param name="colours">colours respect status of the vertices </param>
        /// <param name="errorMsg">If there is an error show this</param>
        /// <returns></returns>
        public static bool DisplayBrepVertices(Brep brep, out List<Point3d> locations, out List<int> indices, out List<string> tags, out List<Color> colours, out string errorMsg)
        {
            locations = null;
            indices = null;
            tags = null;
            errorMsg = "";
            colours = null;

            // check inputs
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1 || brep.Faces.Count < 1)
            {
                errorMsg = "Invalid input brep";
                return false;
            }

            // display vertices
            locations = new List<Point3d>();
            indices = new List<int>();
            tags = new List<string>();
            colours = new List<Color>();
            for (int i = 0; i < brep.Vertices.Count; i++)
            {
                var eachVertex = brep.Vertices[i];

                // locations 
                locations.Add(eachVertex.Location);

                // index 
                indices.Add(i);

                // status
                int[] ind = eachVertex.EdgeIndices();
                // A vertex is naked if any of its edges touches only one face.
                bool interior = true;
                foreach (int felem in ind)
                {
                    if (brep.Edges[felem].AdjacentFaces().Length == 1 )
                    { interior = false; break; }
                }
                if (!interior) tags.Add("Naked Vertex");
                else tags.Add("Interior Vertex");

                // colour 
                if (!interior) colours.Add(Color.FromArgb(48, 120, 191));
                else colours.Add(Color.FromArgb(48, 191, 167));
            }

            return true;
        }

        /// <summary>
        /// Get the display mesh for a brep <br />
        /// returns false is operation fails.
        /// </summary>
        /// <param name="brep">* input brep </param>
        /// <param name="meshDisplay">joined mesh on brep </param>
        /// <param name="locations">position of vertices</param>
        /// <param name="indices">index of the vertex</param>
        /// <param name="colours">colours respect status of the vertices </param>
        /// <param name="errorMsg">If there is an error show this</param>
        /// <returns></returns>
        public static bool DisplayBrepFaces(Brep brep, out Mesh meshDisplay, out List<Point3d> locations, out List<int> indices, out List<Color> colours, out string errorMsg)
        {
            locations = null;
            indices = null;
            errorMsg = "";
            colours = null;
            meshDisplay = null;

            // check inputs
            if (brep == null || !brep.IsValid || brep.Vertices.Count < 1 || brep.Faces.Count < 1)
            {
                errorMsg = "Invalid input brep";
                return false;
            }

            // display faces
            locations = new List<Point3d>();
            indices = new List<int>();
            colours = new List<Color>();
            meshDisplay = new Mesh();
            for (int i = 0; i < brep.Faces.Count; i++)
            {
                var eachFace = brep.Faces[i];
                // Faces with an invalid or near-zero bounding box get no label. The label indices
                // can therefore skip numbers, and the mesh is built from the whole brep anyway.
                if (eachFace == null || !eachFace.IsValid || eachFace.GetBoundingBox(false).Area < 1e-06) continue;

                // faces brep 
                Brep copy = eachFace.DuplicateFace(false);

                // faces locations 
                var pt = copy.GetBoundingBox(true).Center;
                locations.Add(pt);

                // indices 
                indices.Add(i);

                // colour 
                colours.Add(Color.FromArgb(48, 120, 191));
            }

            // faces mesh  
            Mesh[] meshFaces = Mesh.CreateFromBrep(brep, MeshingParameters.QualityRenderMesh);
            if (meshFaces == null || meshFaces.Length < 1 || meshFaces[0] == null || !meshFaces[0].IsValid || meshFaces[0].Faces.Count < 1 || meshFaces[0].Vertices.Count < 1)
            {
                errorMsg = "Unable to generate mesh from a brep";
                return false;
            }
            // The per-face meshes are appended into a single display mesh.
            meshDisplay = meshFaces[0];
            for (int i = 1;i < meshFaces.Length; i++)
            {
                if (meshFaces[i] != null && meshFaces[i].IsValid && meshFaces[i].Faces.Count > 0 && meshFaces[i].Vertices.Count > 0) meshDisplay.Append(meshFaces[i]);
            }

            return true;
        }

        //     
        // *************************** PLANAR BREPS  ********************
        // 

        /// <summary>
        /// Extrude a planar curve  both sides to get a solid brep <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="boundary"> Planar input closed curve</param>
        /// <param name="holes"> List of planar closed curves defining holes</param>
        /// <param name="extrusionRange"> Range of the extrusion</param>
        /// <param name="closed"> if the extrusion is closed to get solid</param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="extrusion"> Extrusion brep </param>
        /// <param name="errorMsg"> Error mesage to communicate a failed operation </param>
        /// <returns></returns>
        public static bool Extrude(Curve boundary, List<Curve> holes, Interval extrusionRange, bool closed, double tolerance, out Extrusion extrusion, out string errorMsg)
        {
            extrusion = null;
            errorMsg = "";

            // check inputs  and operation 
            if (boundary == null || !boundary.IsValid || boundary.GetLength() < 1e-04)
            {
                errorMsg = "Input boundary curve is invalid";
                return false;
            }
            if (!boundary.IsClosed)
            {
                errorMsg = "Input boundary curve is not closed";
                return false;
            }
            if (!boundary.IsPlanar(1e-04))
            {
                errorMsg = "Input boundary curve is not planar";
                return false;
            }
            if (extrusionRange == Interval.Unset || !extrusionRange.IsValid)
            {
                errorMsg = "Input extrusion range is invalid";
                return false;
            }
            if (Math.Abs(extrusionRange.Length) < tolerance * 10)
            {
                errorMsg = "Extrusion range is too small";
                return false;
            }
            if (double.IsNaN(tolerance))
            {
                errorMsg = "Invalid numeric value - tolerance";
                return false;
            }

            // modify holes   
            if (holes != null && holes.Count > 0)
            {
                for (int i = 0; i < holes.Count; i++)
                {
                    if (holes[i] == null || !holes[i].IsValid || holes[i].GetLength() < 1e-04 || !holes[i].IsClosed || !holes[i].IsPlanar(1e-04))
                    {
                        // Unusable holes are removed from the caller's list itself, and the index
                        // steps back so the next item is not skipped.
                        holes.RemoveAt(i);
                        i--;
                    }
                }
            }

            // extrusion length  
            double length = extrusionRange.Length;

            // get plane 
            bool b = boundary.TryGetPlane(out Plane localPlane);
            if (!b || localPlane == Plane.Unset || !localPlane.IsValid)
            {
                errorMsg = "Invalid operation - unable to get the local plane for the boundary curve";
                return false;
            }

            // move curve to plane 
            Transform lj = Transform.Translation(localPlane.ZAxis * extrusionRange.T0);
            bool c = boundary.Transform(lj);
            if (!c || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Invalid transformation of the boundary curve";
                return false;
            }

            // extrude boundary   
            extrusion = Extrusion.Create(boundary, length, closed);
            if (extrusion == null || !extrusion.IsValid)
            {
                errorMsg = "Invalid extrusion for the input curve";
                return false;
            }

            // add holes 
            if (holes == null || holes.Count < 1) return true;
            // The holes are mapped into the coordinates of the boundary plane and flattened to 2D,
            // because inner profiles are given in the profile plane.
            Transform tx = Transform.ChangeBasis(Plane.WorldXY, localPlane);
            foreach (var each in holes)
            {
                Curve localHole = each.DuplicateCurve();
                localHole.Transform(tx);
                localHole.ChangeDimension(2);
                extrusion.AddInnerProfile(localHole);
            }

            return true;
        }

        /// <summary>
        /// Extend an extrusion <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="extrusion"> Extrusion to extend </param>
        /// <param name="start"> Start distance </param>
        /// <param name="end"> End distance </param>
        /// <param name="errorMsg"> Error mesage to communicate a failed operation </param>
        /// <returns></returns>
        public static bool ExtendExtrusion(ref Extrusion extrusion, double start, double end, out string errorMsg)
        {
            errorMsg = "";

            // check inputs and operation 
            if (extrusion == null || !extrusion.IsValid || extrusion.GetBoundingBox(false).Area < 1e-04)
            {
                errorMsg = "Invalid input extrusion";
                return false;
            }
            if (double.IsNaN(start) || double.IsInfinity(start) || double.IsNegativeInfinity(start))
            {
                errorMsg = "Invalid input value for start";
                return false;
            }
            if (double.IsNaN(end) || double.IsInfinity(end) || double.IsNegativeInfinity(end))
            {
                errorMsg = "Invalid input value for end";
                return false;
            }

            // Get profile and path properties 
            int profileCount = extrusion.ProfileCount;
            var path0 = extrusion.PathStart;
            var path1 = extrusion.PathEnd;
            if (profileCount < 1) { errorMsg = "Invalid extrusion, there are no profile curves"; return false; }
            if (path0 == Point3d.Unset || !path0.IsValid || path1 == Point3d.Unset || !path1.IsValid)
            { errorMsg = "Invalid extrusion, unable to get start and end path points"; return false; }

            // Profile 0 is the outer boundary, and profiles 1 and up are holes. All of them are
            // taken at the path start.
            Curve boundary = extrusion.Profile3d(0, 0d);
            if (boundary == null || !boundary.IsValid || boundary.GetLength() < 1e-04 || !boundary.IsClosed || !boundary.IsPlanar(1e-04)) 
            { errorMsg = "Invalid extrusion, boundary curve was null, short, open or not planar"; return false; }

            // Get holes
            List<Curve> holes = new List<Curve>();
            for (int i = 1; i < profileCount; i++)
            {
                holes.Add(extrusion.Profile3d(i, 0));
            }

            // Get new range 
            Interval range = new Interval(-1 * start, path0.DistanceTo(path1) + end);
            // The new extrusion keeps the capped or uncapped state of the old one.
            bool isSolid = extrusion.IsSolid;

            // Get new extrusion 
            bool a = Extrude(boundary, holes, range, isSolid, 1e-04, out Extrusion ext, out errorMsg);
            if (!a || ext == null || !ext.IsValid) return false;
            extrusion = ext;
            return true;
        }

        /// <summary>
        /// Intersects a sphere with plane and generates a polyhedron cell (brep) around the origin point (node) 
        /// that is encapsulated between the planes <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="origin"> Reference node that is considered as the center for the cell </param>
        /// <param name="radius"> Radius of the initial sphere before intersections</param>
        /// <param name="planes"> List of planes around the sphere </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="polyhedron"> Polyhedron generated </param>
        /// <returns></returns>
        public static bool GeneratePolyhedronCell(Point3d origin, double radius, List<Plane> planes, double tolerance, out Brep polyhedron)
        {
            polyhedron = new Brep();

            // sphere
            Brep brp = new Sphere(origin, radius).ToBrep();
            Interval infinity = new Interval(-1 * radius, radius);
            Interval height = new Interval(0, radius);

            // cut 
            for (int i = 0; i < planes.Count; i++)
            {
                Plane cutPlane = planes[i];
                // If the point one unit along +Z is nearer to the origin, the normal points toward
                // the origin and is flipped. After that, the box, which spans from 0 to +height
                // along Z, always lies on the far side of the plane from the origin, and
                // subtracting it trims away that half-space.
                if (origin.DistanceTo(cutPlane.Origin + cutPlane.ZAxis) < origin.DistanceTo(cutPlane.Origin - cutPlane.ZAxis))
                {
                    cutPlane.Flip();
                }
                // The box is as wide as the sphere diameter and as deep as the radius. This is
                // enough to cover every part of the sphere beyond the plane.
                Brep box = new Box(cutPlane, infinity, infinity, height).ToBrep();
                Brep[] brpc = Brep.CreateBooleanDifference(brp, box, tolerance);

                // A cut that does not return exactly one valid solid is ignored, and the cell
                // keeps its previous shape. The method therefore returns true even if some planes
                // did not trim it.
                if (brpc != null && brpc.Length == 1 && brpc[0].IsValid && brpc[0].IsSolid) { brp = brpc[0]; }
            }
            polyhedron = brp;

            return true;
        }

        /// <summary>
        /// Generates a polyhedron cell (brep) around the origin point (node) <br />
        /// encapsulated between planes furthest away from node <br />
        /// returns the polyhedron and the invalid curves for display if experimental method is used <br />
        /// This is an experimental method - optimized version below 
        /// </summary>
        /// <param name="origin"> Reference node that is considered as the center for the cell </param>
        /// <param name="inscribedR"> Radius of the incribed sphere that encapsulates the polyhedral cell </param>
        /// <param name="vectors"> List of vectors from origin to planes that define the cell </param>
        /// <param name="tolerance"> Tolerance to use with curve boolean difference </param>
        /// <param name="polyhedron"> Polyhedron generated </param>
        /// <param name="invalidCurves"> Edges of the faces if the polyhedron could not be joined </param>
        /// <returns></returns>
        public static void GeneratePolyhedronCell(Point3d origin, double inscribedR, List<Vector3d> vectors, double tolerance, out Brep polyhedron, out List<Curve> invalidCurves)
        {
            polyhedron = new Brep();
            invalidCurves = new List<Curve>();

            // check inputs 
            if (inscribedR < 0) inscribedR = Math.Abs(inscribedR);
            if (inscribedR < tolerance * 10) inscribedR = tolerance * 10;

            // construct planes
            List<Plane> planes = new List<Plane>();
            foreach (var each in vectors)
            {
                Vector3d direction = each;
                direction.Unitize();
                planes.Add(new Plane(origin + direction * inscribedR, direction));
            }

            // intersect cells  
            double bigNumber = 100;
            // Everything is scaled up 100 times the inscribed radius so the sphere and boxes
            // extend far past the planes. For example, with inscribedR = 1 the sphere radius is
            // 100 and each box is 200 wide and 100 deep.
            Interval infinity = new Interval(-1 * inscribedR * bigNumber, inscribedR * bigNumber);
            Interval height = new Interval(0, inscribedR * bigNumber);
            var sp = new Sphere(origin, inscribedR * bigNumber).ToBrep();

            for (int i = 0; i < planes.Count; i++)
            {
                // flip the planes to cut a hallf part of spaces 
                if (origin.DistanceTo(planes[i].Origin + planes[i].ZAxis) < origin.DistanceTo(planes[i].Origin - planes[i].ZAxis))
                {
                    planes[i].Flip();
                }

                Brep box = new Box(planes[i], infinity, infinity, height).ToBrep();
                Brep[] brpc = Brep.CreateBooleanDifference(sp, box, tolerance);

                if (brpc != null && brpc.Length == 1 && brpc[0].IsValid && brpc[0].IsSolid) { sp = brpc[0]; }
            }

            // get the faces of the sphere
            List<Brep> breps = new List<Brep>();
            for (int i = 0; i < sp.Faces.Count; i++)
            {
                Brep copy = sp.Faces[i].DuplicateFace(false);
                // Only planar faces are kept. Curved patches left over from the sphere are
                // dropped, so only a fully trimmed cell can join into a solid.
                if (TestBrep_Planar(copy, tolerance))
                {
                    List<Curve> perimeter = new List<Curve>();
                    foreach (BrepEdge j in copy.Edges) perimeter.Add(j.EdgeCurve);
                    // The face is rebuilt from its edge curves, which gives an untrimmed planar
                    // brep. If that fails, the duplicated face is used as it is.
                    Brep[] face = Brep.CreatePlanarBreps(perimeter, tolerance);
                    if (face != null && face.Length == 1 && face[0].IsValid) breps.Add(face[0]);
                    else breps.Add(copy);
                }
            }

            // Draw each face and check if boolean failed 
            Brep[] finalBrep = Brep.JoinBreps(breps, tolerance);
            if (finalBrep != null && finalBrep.Length == 1 && finalBrep[0].IsValid && finalBrep[0].IsSolid)
            {
                polyhedron = finalBrep[0];
                // The output is null on success. Callers test it for null to tell a joined solid
                // apart from the debug-curve case.
                invalidCurves = null;
            }
            else
            {
                polyhedron = null;
                foreach (Brep brep in breps)
                {
                    // scale back to the smaller size 
                    Transform sc = new Transform();
                    // The debug curves are scaled about the origin by 5/bigNumber = 0.05, so the
                    // 100·R construction is shown at 5·R. For example, with R = 1 an edge 100
                    // units out is drawn 5 units out.
                    sc = Transform.Scale(origin, 5 / bigNumber);

                    // get faces 
                    foreach (BrepEdge j in brep.Edges)
                    {
                        Curve jc = j.EdgeCurve;
                        jc.Transform(sc);
                        invalidCurves.Add(jc);
                    }
                }
            }
        }

        /// <summary>
        /// Intersects a sphere with plane and generates a polyhedron cell (brep) around the origin point (node) 
        /// that is encapsulated between the planes <br />
        /// returns false if operation fails <br />
        /// This is an optimized version above the experimental one 
        /// </summary>
        /// <param name="origin"> Reference node that is considered as the center for the cell </param>
        /// <param name="planes"> List of planes around the sphere </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="useParallel">Use it is the the count of planes is relatively high</param>
        /// <param name="polyhedron"> Polyhedron generated </param>
        /// <returns></returns>
        public static bool PolyhedronCell_Optimized(Point3d origin, List<Plane> planes, double tolerance, bool useParallel, out Brep polyhedron)
        {
            // outputs
            polyhedron = null;

            // check basic numerical inputs
            AA_Numbers.TestNumberNaN(tolerance, out bool ab);
            // At least four planes are required, because that is the fewest that can enclose a
            // volume.
            if (origin == Point3d.Unset || !origin.IsValid || planes == null || planes.Count < 4 || ab ) return false;

            // check planes 
            List<Plane> orientedPlanes = new List<Plane>();
            foreach (Plane each in planes)
            {
                // Each plane is oriented relative to the origin before use. The face clipping
                // relies on the kept side of each plane being consistent for all planes.
                AA_Vectors.OrientPlane(each, origin, false, out Plane plane);
                orientedPlanes.Add(plane);
            }

            // tolerance should not be small to fit intersection breps 
            if (tolerance < 0.000001) tolerance = 0.000001;

            // predict if the use of parrallel fits 
            int step = 12;
            // Below 12 planes the parallel path is turned off and the faces are built one after
            // another.
            if (useParallel && planes.Count < step) useParallel = false;

            // find the largest distance and make this the radius 
            double radius = tolerance * 10;
            foreach (Plane each in orientedPlanes) if (radius < origin.DistanceTo(each.Origin)) radius = origin.DistanceTo(each.Origin);
            // The starting size is the distance to the farthest plane origin times 100000, so the
            // initial polygons and sphere reach well past every plane. For example, if the
            // farthest plane is 2 units away, the radius is 200000.
            radius = radius * 100000;

            // make faces 
            Brep[] faces = new Brep[planes.Count];
            int errorFaces = 0;

            // make polyhedron faces   
            if (useParallel)
            {
                System.Threading.Tasks.Parallel.For(0, orientedPlanes.Count, i =>
                {
                    // Every task works on its own copies of the planes and writes only to its own
                    // slot of the faces array.
                    Plane localPlane = new Plane(orientedPlanes[i]);
                    List<Plane> cuttingPlanes = new List<Plane>();
                    for (int c = 0; c < orientedPlanes.Count; c++)
                    {
                        // The face on plane i is clipped by every other plane and never by itself.
                        if (c != i) cuttingPlanes.Add(new Plane(orientedPlanes[c]));
                    }

                    bool a = GenerateSinglePolyhedronFace(localPlane, cuttingPlanes, radius, tolerance, i, out Brep bFace);
                    if (a)
                        faces[i] = bFace.DuplicateBrep();
                    else
                    {
                        errorFaces++;
                    }
                });
            }
            else
            {
                for (int i = 0; i < orientedPlanes.Count; i++)
                {
                    Plane localPlane = new Plane(orientedPlanes[i]);
                    List<Plane> cuttingPlanes = new List<Plane>();
                    for (int c = 0; c < orientedPlanes.Count; c++)
                    {
                        if (c != i) cuttingPlanes.Add(new Plane(orientedPlanes[c]));
                    }

                    bool a = GenerateSinglePolyhedronFace(localPlane, cuttingPlanes, radius, tolerance, i, out Brep bFace);
                    if (a) faces[i] = bFace.DuplicateBrep();
                    else errorFaces++;
                }
            }

            // faile to make it 
            if (errorFaces > 0) return false;

            // join faces 
            Brep[] joinedFaceTest = Brep.JoinBreps(faces, (tolerance * 10));
            if (joinedFaceTest == null || joinedFaceTest.Length < 1) return false;
            else if (joinedFaceTest.Length == 1 && joinedFaceTest[0].IsValid && joinedFaceTest[0].IsSolid)
            {
                polyhedron = new Brep();
                polyhedron = joinedFaceTest[0].DuplicateBrep();
                return true;
            }
            else
            {
                bool a = PolyhedronCell_SolidDifference(origin, orientedPlanes, radius, tolerance, out Brep outPoly);
                if (!a)
                {
                    polyhedron = null;
                    return false;
                }
                else
                {
                    polyhedron = outPoly.DuplicateBrep();
                    return true;
                }
            }
        }

        /// <summary>
        /// Generate a polyhedral face part of the polyhedron 
        /// </summary>
        /// <param name="localPlane"> Plane where face is generated on </param>
        /// <param name="cuttingPlanes"> Planes used to trim the face on the localPlane </param>
        /// <param name="initialRadius"> Radius of the initial polygon before the cuts </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="iteration"> Item number in list - used for tests</param>
        /// <param name="bFace"> Final brep face </param>
        /// <returns></returns>
        private static bool GenerateSinglePolyhedronFace(Plane localPlane, List<Plane> cuttingPlanes, double initialRadius, double tolerance, int iteration, out Brep bFace)
        {
            bFace = null;

            // check inputs
            AA_Numbers.TestNumberNaN(initialRadius, out bool radiusNaN);
            if (localPlane == Plane.Unset || !localPlane.IsValid || cuttingPlanes == null || cuttingPlanes.Count < 1 || radiusNaN) return false;

            // trim a polygon on the local plane with all cutting planes
            bool cut = CutPolylineWithPlanes_Split(localPlane, cuttingPlanes, initialRadius, tolerance, out Polyline facePolyline);
            if (!cut) return false;

            // make the planar face
            Curve faceCurve = facePolyline.Duplicate().ToNurbsCurve();
            Brep[] planarFaces = Brep.CreatePlanarBreps(faceCurve, tolerance);
            if (planarFaces != null && planarFaces.Length == 1 && planarFaces[0].IsValid)
            {
                bFace = planarFaces[0].DuplicateBrep();
                return true;
            }

            bFace = null;
            return false;
        }

        /// <summary>
        /// Cuts a polygon lying on the local plane with each cutting plane, keeping the part behind the planes <br />
        /// returns false if the polygon was not reduced
        /// </summary>
        /// <param name="localPlane"> Plane of the polygon </param>
        /// <param name="cuttingPlanes"> Planes that trim the polygon </param>
        /// <param name="initialRadius"> Radius of the initial polygon </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="result"> Trimmed closed polyline </param>
        /// <returns></returns>
        private static bool CutPolylineWithPlanes_Split(Plane localPlane, List<Plane> cuttingPlanes, double initialRadius, double tolerance, out Polyline result)
        {
            result = null;
            if (localPlane == Plane.Unset || !localPlane.IsValid || cuttingPlanes == null || cuttingPlanes.Count < 1) return false;

            // initial polygon
            Polyline initialPolygon = Polyline.CreateCircumscribedPolygon(new Circle(localPlane, initialRadius), 64);
            Polyline current = initialPolygon.Duplicate();

            for (int t = 0; t < cuttingPlanes.Count; t++)
            {
                Plane cutter = new Plane(cuttingPlanes[t]);
                Curve currentCurve = current.Duplicate().ToNurbsCurve();
                CurveIntersections intersections = Intersection.CurvePlane(currentCurve, cutter, tolerance);
                // A cutter that does not reach the current polygon leaves it unchanged.
                if (intersections == null || intersections.Count < 1) continue;

                // collect the vertices together with the points where segments cross the cutting plane
                Point3dList points = new Point3dList();
                // Each vertex is collected in order, followed by the point where its outgoing
                // segment crosses the cutter. This gives an ordered ring of candidate corners.
                // Dropping the points in front of the plane then leaves the clipped polygon.
                for (int k = 0; k < current.Count - 1; k++)
                {
                    points.Add(new Point3d(current[k]));
                    Line segment = new Line(current[k], current[k + 1]);
                    if (!Intersection.LinePlane(segment, cutter, out double param)) continue;

                    Point3d crossing = segment.PointAt(param);
                    // A crossing is accepted only if it lies on the finite segment. The line-plane
                    // parameter can fall outside 0..1 because the segment is treated as an
                    // infinite line.
                    if (segment.DistanceTo(crossing, true) < tolerance) points.Add(new Point3d(crossing));
                }

                // remove duplicates
                if (!AA_Points.RemoveDuplicatePoints(points, tolerance * 2, out Point3dList uniquePoints) || uniquePoints.Count < 3) continue;

                // keep the points behind the cutting plane
                Point3dList keptPoints = new Point3dList();
                foreach (Point3d pt in uniquePoints)
                {
                    if (cutter.RemapToPlaneSpace(pt, out Point3d localPt))
                    {
                        // Points whose local Z is below the tolerance lie on or behind the cutting
                        // plane, on the side opposite its normal, and are kept. Points within the
                        // tolerance in front of the plane are kept too, so crossings that land
                        // exactly on the plane survive.
                        if (localPt.Z < tolerance) keptPoints.Add(pt);
                    }
                    else
                    {
                        // This is the fallback when the point cannot be remapped into the cutter's
                        // space. The point is kept if it is nearer to a probe one radius behind
                        // the plane than to a probe one radius in front of it, with the tolerance
                        // giving a small bias toward keeping.
                        Point3d above = cutter.Origin + cutter.ZAxis * initialRadius;
                        Point3d below = cutter.Origin - cutter.ZAxis * initialRadius;
                        if (pt.DistanceTo(below) - tolerance < pt.DistanceTo(above)) keptPoints.Add(pt);
                    }
                }
                // The first kept point is appended again so the polyline closes. The check below
                // needs at least four points, which means three distinct corners plus the closing
                // repeat.
                keptPoints.Add(keptPoints[0]);

                // new polygon
                Polyline cutPolyline = new Polyline(keptPoints);
                // The polygon is replaced only when the cut gives a valid closed ring. Otherwise
                // the previous polygon carries on to the next cutter.
                if (cutPolyline != null && cutPolyline.IsValid && cutPolyline.Count >= 4 && cutPolyline.IsClosed) current = cutPolyline.Duplicate();
            }

            // Success means that at least one cutter shortened the perimeter. A polygon that was
            // never cut is still the huge starting polygon and is reported as a failure.
            if (initialPolygon.Length > current.Length)
            {
                result = current.Duplicate();
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Generates a polyhedron cell by boolean difference of a sphere with boxes behind each plane <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="origin"> Reference node that is considered as the center for the cell </param>
        /// <param name="planes"> List of planes around the node </param>
        /// <param name="sphereRadius"> Radius of the initial sphere </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="polyhedron"> Polyhedron generated </param>
        /// <returns></returns>
        private static bool PolyhedronCell_SolidDifference(Point3d origin, List<Plane> planes, double sphereRadius, double tolerance, out Brep polyhedron)
        {
            polyhedron = null;

            // check inputs
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceNaN);
            AA_Numbers.TestNumberNaN(sphereRadius, out bool radiusNaN);
            if (origin == Point3d.Unset || !origin.IsValid || planes == null || planes.Count < 4 || toleranceNaN || radiusNaN) return false;

            // orient planes
            List<Plane> orientedPlanes = new List<Plane>();
            foreach (Plane each in planes)
            {
                AA_Vectors.OrientPlane(each, origin, false, out Plane plane);
                orientedPlanes.Add(plane);
            }

            // boolean operations need a fine tolerance
            if (tolerance > 0.0001) tolerance = 0.0001;

            // cut the sphere
            Brep cell = new Sphere(origin, sphereRadius).ToBrep();
            Interval infinity = new Interval(-sphereRadius, sphereRadius);
            Interval height = new Interval(0, sphereRadius);
            for (int i = 0; i < orientedPlanes.Count; i++)
            {
                // This is the same flip as in the face-based path: the normal is set away from the
                // origin, so the box covers the outside half-space.
                if (origin.DistanceTo(orientedPlanes[i].Origin + orientedPlanes[i].ZAxis) < origin.DistanceTo(orientedPlanes[i].Origin - orientedPlanes[i].ZAxis))
                {
                    orientedPlanes[i].Flip();
                }

                Brep box = new Box(orientedPlanes[i], infinity, infinity, height).ToBrep();
                Brep[] difference = Brep.CreateBooleanDifference(cell, box, tolerance);
                if (difference != null && difference.Length == 1 && difference[0].IsValid && difference[0].IsSolid) cell = difference[0];
            }

            // check the result
            bool valid = TestBrep_Universal(cell.DuplicateBrep(), tolerance, true, false, true, true);
            if (!valid)
            {
                polyhedron = null;
                return false;
            }

            Brep rebuilt = ReconstructBrepWithAllPlanarSurfaces(cell.DuplicateBrep(), tolerance);
            polyhedron = rebuilt.DuplicateBrep();
            return true;
        }

        /// <summary>
        /// Generates a polyhedron cell around the origin from lines meeting at the node <br />
        /// each face is perpendicular to a line at the inner radius <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="origin"> Reference node that is considered as the center for the cell </param>
        /// <param name="innerRadius"> Distance of the faces from the node </param>
        /// <param name="lines"> Lines around the node </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="polyhedron"> Polyhedron generated </param>
        /// <returns></returns>
        public static bool PolyhedronCell_Optimized(Point3d origin, double innerRadius, List<Line> lines, double tolerance, out Brep polyhedron)
        {
            polyhedron = null;

            // check inputs
            AA_Numbers.TestNumberNaN(innerRadius, out bool radiusNaN);
            AA_Numbers.TestNumberNaN(tolerance, out bool toleranceNaN);
            if (origin == Point3d.Unset || !origin.IsValid || lines == null || lines.Count < 4 || radiusNaN || toleranceNaN) return false;

            if (innerRadius < 0) innerRadius = Math.Abs(innerRadius);
            // The radius is made positive and at least ten times the tolerance so the planes never
            // collapse onto the node.
            if (innerRadius < tolerance * 10) innerRadius = tolerance * 10;

            // planes perpendicular to the lines facing away from the node
            List<Plane> planes = new List<Plane>();
            foreach (Line each in lines)
            {
                // Invalid lines are skipped. The count is then checked again, because skipping can
                // drop below the four planes needed.
                if (each == Line.Unset || !each.IsValid) continue;

                Vector3d direction = each.Direction;
                direction.Unitize();
                // The line is read as pointing away from the node whichever end is nearer. If From
                // is farther than To, the direction is reversed.
                if (origin.DistanceTo(each.From) > origin.DistanceTo(each.To)) direction *= -1;
                // Each face plane sits innerRadius away from the node along its line, with the
                // normal facing outward. For example, with innerRadius 2 and a line along +X, the
                // plane passes through origin + (2,0,0).
                planes.Add(new Plane(origin + direction * innerRadius, direction));
            }
            if (planes.Count < 4) return false;

            // make the cell
            bool a = PolyhedronCell_Optimized(origin, planes, tolerance, false, out Brep cell);
            if (a)
            {
                polyhedron = cell.DuplicateBrep();
                return true;
            }

            polyhedron = null;
            return false;
        }

        /// <summary>
        /// Generates a regular prism <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="prism"> Prism generated </param>
        /// <param name="radius"> Radius of the polygon </param>
        /// <param name="plane"> Base plane </param>
        /// <param name="sides"> Number of sides </param>
        /// <param name="edgelength"> Length of the polygon edges </param>
        /// <param name="height"> Range of the prism along the plane normal </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <returns></returns>
        public static bool Prism(out Brep prism, out double radius, Plane plane, int sides, double edgelength, Interval height, double tolerance)
        {
            prism = new Brep();
            List<Brep> faces = new List<Brep>();
            Point3d origin = plane.Origin;
            Vector3d xAxis = plane.XAxis;
            Vector3d yAxis = plane.YAxis;
            Vector3d zAxis = plane.ZAxis;

            // top and bottom polygons
            radius = edgelength / (2 * Math.Sin(Math.PI / sides));
            Plane topPlane = new Plane(origin + zAxis * height.Max, xAxis, yAxis);
            Polyline top = Polyline.CreateInscribedPolygon(new Circle(topPlane, radius), sides);
            Plane bottomPlane = new Plane(origin + zAxis * height.Min, xAxis, yAxis);
            Polyline bottom = Polyline.CreateInscribedPolygon(new Circle(bottomPlane, radius), sides);

            Brep[] topFace = Brep.CreatePlanarBreps(top.ToNurbsCurve(), tolerance);
            if (topFace.Length == 1 && topFace[0].IsValid) faces.Add(topFace[0]);
            Brep[] bottomFace = Brep.CreatePlanarBreps(bottom.ToNurbsCurve(), tolerance);
            if (bottomFace.Length == 1 && bottomFace[0].IsValid) faces.Add(bottomFace[0]);

            // side faces
            for (int i = 0; i < sides; i++)
            {
                // Side i joins top[i], top[i+1], bottom[i+1] and bottom[i]. The index wraps with %
                // sides because an inscribed polygon repeats its first point at index sides.
                Brep side = PlanarBrepFromFourPts(top[i], top[(i + 1) % sides], bottom[(i + 1) % sides], bottom[i], tolerance);
                if (side != null && side.IsValid) faces.Add(side);
            }

            // join as solid
            Brep[] joined = Brep.JoinBreps(faces, tolerance);
            // The joined faces are closed into a solid. The prism is accepted only if this gives
            // exactly one valid solid.
            Brep[] solids = Brep.CreateSolid(joined, tolerance);
            if (solids.Length == 1 && solids[0].IsValid)
            {
                prism = solids[0];
                return true;
            }

            prism = null;
            return false;
        }

        /// <summary>
        /// Generates a regular pyramid, an inverted pyramid or a cut pyramid depending on the edge lengths <br />
        /// </summary>
        /// <param name="pyramid"> Pyramid generated, NULL if both edges are zero </param>
        /// <param name="radius01"> Radius of the base polygon </param>
        /// <param name="radius02"> Radius of the top polygon </param>
        /// <param name="plane"> Base plane </param>
        /// <param name="height"> Vector from base to top </param>
        /// <param name="sides"> Number of sides </param>
        /// <param name="edgeBase"> Edge length of the base polygon </param>
        /// <param name="edgeTop"> Edge length of the top polygon </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <returns></returns>
        public static bool Pyramid(out Brep pyramid, out double radius01, out double radius02, Plane plane, Vector3d height, int sides, double edgeBase, double edgeTop, double tolerance)
        {
            pyramid = new Brep();
            Point3d origin = plane.Origin;
            Vector3d xAxis = plane.XAxis;
            Vector3d yAxis = plane.YAxis;

            // The edge lengths pick the shape. Both zero gives no shape. Base only gives a pyramid
            // pointing up, top only gives one pointing down, and both give a frustum. Negative
            // values fall into the last branch and also give null.
            if (edgeBase == 0 && edgeTop == 0)
            {
                pyramid = null;
                radius01 = 0;
                radius02 = 0;
            }
            else if (edgeBase > 0 && edgeTop == 0)
            {
                RegularPyramid(out pyramid, out radius01, plane, height, sides, edgeBase, tolerance);
                radius02 = 0;
            }
            else if (edgeBase == 0 && edgeTop > 0)
            {
                Plane topPlane = new Plane(origin + height, xAxis, yAxis);
                // An inverted pyramid is built as an ordinary one. Its base is placed at the top
                // plane, and the height is reversed so the apex lands on the base plane.
                RegularPyramid(out pyramid, out radius02, topPlane, -height, sides, edgeTop, tolerance);
                radius01 = 0;
            }
            else if (edgeBase > 0 && edgeTop > 0)
            {
                CutPyramid(out pyramid, out radius01, out radius02, plane, height, sides, edgeBase, edgeTop, tolerance);
            }
            else
            {
                pyramid = null;
                radius01 = 0;
                radius02 = 0;
            }

            // The result is true in every branch, so callers must check the pyramid for null,
            // including when a builder fails.
            return true;
        }

        /// <summary>
        /// Generates a regular pyramid with its apex at the end of the height vector <br />
        /// returns false if operation fails 
        /// </summary>
        private static bool RegularPyramid(out Brep pyramid, out double radius, Plane plane, Vector3d height, int sides, double edgeLength, double tolerance)
        {
            pyramid = new Brep();
            List<Brep> faces = new List<Brep>();
            Point3d origin = plane.Origin;

            // base polygon
            radius = edgeLength / (2 * Math.Sin(Math.PI / sides));
            Polyline basePolygon = Polyline.CreateInscribedPolygon(new Circle(plane, radius), sides);
            Brep[] baseFace = Brep.CreatePlanarBreps(basePolygon.ToNurbsCurve(), tolerance);
            if (baseFace.Length == 1 && baseFace[0].IsValid) faces.Add(baseFace[0]);

            // side faces
            Point3d apex = origin + height;
            for (int i = 0; i < sides; i++)
            {
                // Each triangle runs from the apex to two neighbouring base corners. The index
                // wraps with % sides because the last corner repeats the first.
                Brep side = PlanarBrepFromThreePts(apex, basePolygon[i], basePolygon[(i + 1) % sides], tolerance);
                if (side != null && side.IsValid) faces.Add(side);
            }

            // join as solid
            Brep[] joined = Brep.JoinBreps(faces, tolerance);
            Brep[] solids = Brep.CreateSolid(joined, tolerance);
            if (solids.Length == 1 && solids[0].IsValid)
            {
                pyramid = solids[0];
                return true;
            }

            pyramid = null;
            return false;
        }

        /// <summary>
        /// Generates a cut pyramid between a base and a top polygon <br />
        /// returns false if operation fails 
        /// </summary>
        private static bool CutPyramid(out Brep pyramid, out double baseRadius, out double topRadius, Plane plane, Vector3d height, int sides, double edgeBase, double edgeTop, double tolerance)
        {
            pyramid = new Brep();
            List<Brep> faces = new List<Brep>();
            Point3d origin = plane.Origin;
            Vector3d xAxis = plane.XAxis;
            Vector3d yAxis = plane.YAxis;

            // base and top polygons
            baseRadius = edgeBase / (2 * Math.Sin(Math.PI / sides));
            // Both radii use the same circumradius formula. For example, for a square with
            // edgeBase 2 and edgeTop 1 the radii are about 1.414 and 0.707.
            topRadius = edgeTop / (2 * Math.Sin(Math.PI / sides));
            Plane topPlane = new Plane(origin + height, xAxis, yAxis);
            Polyline basePolygon = Polyline.CreateInscribedPolygon(new Circle(plane, baseRadius), sides);
            Polyline topPolygon = Polyline.CreateInscribedPolygon(new Circle(topPlane, topRadius), sides);

            Brep[] baseFace = Brep.CreatePlanarBreps(basePolygon.ToNurbsCurve(), tolerance);
            if (baseFace.Length == 1 && baseFace[0].IsValid) faces.Add(baseFace[0]);
            Brep[] topFace = Brep.CreatePlanarBreps(topPolygon.ToNurbsCurve(), tolerance);
            if (topFace.Length == 1 && topFace[0].IsValid) faces.Add(topFace[0]);

            // side faces
            for (int i = 0; i < sides; i++)
            {
                // Corner i of the base is joined to corner i of the top. Both polygons share the
                // plane axes, so their corners line up.
                Brep side = PlanarBrepFromFourPts(basePolygon[i], basePolygon[(i + 1) % sides], topPolygon[(i + 1) % sides], topPolygon[i], tolerance);
                if (side != null && side.IsValid) faces.Add(side);
            }

            // join as solid
            Brep[] joined = Brep.JoinBreps(faces, tolerance);
            Brep[] solids = Brep.CreateSolid(joined, tolerance);
            if (solids.Length == 1 && solids[0].IsValid)
            {
                pyramid = solids[0];
                return true;
            }

            pyramid = null;
            return false;
        }

        /// <summary>
        /// Generates a faceted UV sphere with planar faces <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="sphereUV"> Faceted sphere </param>
        /// <param name="plane"> Plane at the center of the sphere </param>
        /// <param name="radius"> Radius of the sphere </param>
        /// <param name="U"> Number of faces around </param>
        /// <param name="V"> Number of faces from pole to pole </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <returns></returns>
        public static bool SphereUV(out Brep sphereUV, Plane plane, double radius, int U, int V, double tolerance)
        {
            sphereUV = new Brep();
            Sphere sphere = new Sphere(plane, radius);
            Mesh mesh = Mesh.CreateFromSphere(sphere, U, V);
            MeshFaceList meshFaces = mesh.Faces;

            // convert every mesh face to a planar brep
            List<Brep> faces = new List<Brep>();
            for (int i = 0; i < meshFaces.Count; i++)
            {
                Brep face;
                // For a triangular mesh face the fourth vertex is the same as the third.
                // IsTriangle is therefore tested before choosing three or four points.
                meshFaces.GetFaceVertices(i, out Point3f a, out Point3f b, out Point3f c, out Point3f d);
                if (meshFaces[i].IsTriangle)
                    face = PlanarBrepFromThreePts(new Point3d(a), new Point3d(b), new Point3d(c), tolerance);
                else
                    face = PlanarBrepFromFourPts(new Point3d(a), new Point3d(b), new Point3d(c), new Point3d(d), tolerance);

                if (face != null && face.IsValid) faces.Add(face);
            }

            // join faces
            Brep[] joined = Brep.JoinBreps(faces, tolerance);
            // The faceted sphere is accepted only when every face joins into one closed solid. A
            // face that fails to build leaves a hole and makes this fail.
            if (joined.Length == 1 && joined[0].IsValid && joined[0].IsSolid)
            {
                sphereUV = joined[0];
                return true;
            }

            sphereUV = null;
            return false;
        }

        /// <summary>
        /// Generates a faceted icosphere with planar faces <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="sphereICO"> Faceted sphere </param>
        /// <param name="plane"> Plane at the center of the sphere </param>
        /// <param name="radius"> Radius of the sphere </param>
        /// <param name="subdiv"> Number of subdivisions </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <returns></returns>
        public static bool SphereICO(out Brep sphereICO, Plane plane, double radius, int subdiv, double tolerance)
        {
            sphereICO = new Brep();
            Sphere sphere = new Sphere(plane, radius);
            Mesh mesh = Mesh.CreateIcoSphere(sphere, subdiv);
            MeshFaceList meshFaces = mesh.Faces;

            // convert every mesh face to a planar brep
            List<Brep> faces = new List<Brep>();
            for (int i = 0; i < meshFaces.Count; i++)
            {
                Brep face;
                // This works as in SphereUV: triangles use the first three vertices and quads use
                // all four.
                meshFaces.GetFaceVertices(i, out Point3f a, out Point3f b, out Point3f c, out Point3f d);
                if (meshFaces[i].IsTriangle)
                    face = PlanarBrepFromThreePts(new Point3d(a), new Point3d(b), new Point3d(c), tolerance);
                else
                    face = PlanarBrepFromFourPts(new Point3d(a), new Point3d(b), new Point3d(c), new Point3d(d), tolerance);

                if (face != null && face.IsValid) faces.Add(face);
            }

            // join faces
            Brep[] joined = Brep.JoinBreps(faces, tolerance);
            if (joined.Length == 1 && joined[0].IsValid && joined[0].IsSolid)
            {
                sphereICO = joined[0];
                return true;
            }

            sphereICO = null;
            return false;
        }

        /// <summary>
        /// Get the outer boundary and the holes of a planar brep <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="planarBrep"> Planar brep </param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="localPlane"> Plane fitting the brep </param>
        /// <param name="boundary"> Outer boundary curve </param>
        /// <param name="holes"> Inner curves, NULL if there are none </param>
        /// <returns></returns>
        public static bool GetExtrusionCurves(Brep planarBrep, double tolerance, out Plane localPlane, out Curve boundary, out List<Curve> holes)
        {
            boundary = null;
            holes = null;
            localPlane = Plane.Unset;

            // check inputs
            if (planarBrep == null || !planarBrep.IsValid || planarBrep.GetArea() < tolerance * 10) return false;
            if (!TestBrep_Planar(planarBrep, tolerance, out localPlane, out double deviation)) return false;
            if (localPlane == Plane.Unset || !localPlane.IsValid) return false;
            // The planarity test has already checked the deviation, so this repeats the same
            // limit.
            if (deviation > tolerance) return false;

            // naked edges as loops
            Curve[] nakedEdges = planarBrep.DuplicateNakedEdgeCurves(true, true);
            if (nakedEdges == null || nakedEdges.Length < 1) return false;
            // The naked edges are joined into closed loops. One loop means there are no holes, and
            // holes is returned as null rather than empty.
            Curve[] loops = Curve.JoinCurves(nakedEdges, tolerance);
            if (loops == null || loops.Length < 1) return false;
            if (loops.Length == 1)
            {
                boundary = loops[0];
                holes = null;
                return true;
            }

            // the outer boundary is the loop closest to a point far away on the plane
            double farDistance = Math.Sqrt(planarBrep.GetArea()) * 10000;
            Point3d farPoint = localPlane.PointAt(farDistance, farDistance, 0);
            double closestDistance = 1e12;
            int boundaryIndex = -1;
            for (int i = 0; i < loops.Length; i++)
            {
                double t = double.NaN;
                loops[i].ClosestPoint(farPoint, out t);
                double distance = farPoint.DistanceTo(loops[i].PointAt(t));
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    boundaryIndex = i;
                }
            }
            if (boundaryIndex < 0) return false;

            boundary = loops[boundaryIndex];
            holes = new List<Curve>();
            for (int i = 0; i < loops.Length; i++)
            {
                // Every loop except the outer one is returned as a hole.
                if (i != boundaryIndex) holes.Add(loops[i]);
            }
            return true;
        }

        /// <summary>
        /// Extrude a planar closed curve to both sides to get a solid <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="boundary"> Planar input closed curve</param>
        /// <param name="positiveExtrusion"> Extrusion along the plane normal</param>
        /// <param name="negativeExtrusion"> Extrusion against the plane normal</param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="extrusion"> Extrusion brep </param>
        /// <param name="errorMsg"> Error mesage to communicate a failed operation </param>
        /// <returns></returns>
        public static bool Extrude(Curve boundary, double positiveExtrusion, double negativeExtrusion, double tolerance, out Extrusion extrusion, out string errorMsg)
        {
            extrusion = null;
            errorMsg = "";

            // check inputs
            if (boundary == null || !boundary.IsValid || !boundary.IsClosed || boundary.GetLength() < tolerance * 10)
            {
                errorMsg = "Invalid input curve";
                return false;
            }
            if (double.IsNaN(positiveExtrusion) || double.IsNaN(negativeExtrusion) || double.IsNaN(tolerance))
            {
                errorMsg = "Invalid numeric values";
                return false;
            }
            if (!boundary.IsPlanar(tolerance))
            {
                errorMsg = "Input curve is not planar";
                return false;
            }

            // Negative lengths are read as magnitudes. One side may be zero as long as the other
            // is at least ten times the tolerance.
            if (positiveExtrusion < 0) positiveExtrusion = Math.Abs(positiveExtrusion);
            if (negativeExtrusion < 0) negativeExtrusion = Math.Abs(negativeExtrusion);
            if (positiveExtrusion < tolerance * 10 && negativeExtrusion < tolerance * 10)
            {
                errorMsg = "Extrusion length is too small";
                return false;
            }

            // extrusion length
            double length = positiveExtrusion + negativeExtrusion;

            // get plane
            bool b = boundary.TryGetPlane(out Plane localPlane);
            if (!b || localPlane == Plane.Unset || !localPlane.IsValid)
            {
                errorMsg = "Invalid local plane for the input curve";
                return false;
            }

            // move curve to the start
            Transform move = Transform.Translation(localPlane.ZAxis * -1 * negativeExtrusion);
            bool c = boundary.Transform(move);
            if (!c || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Invalid transformation of the input curve";
                return false;
            }

            // extrude
            extrusion = Extrusion.Create(boundary, length, true);
            if (extrusion == null || !extrusion.IsValid)
            {
                errorMsg = "Invalid extrusion for the input curve";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Extrude a planar closed curve within a range to get a solid <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="boundary"> Planar input closed curve</param>
        /// <param name="extrusionRange"> Range of the extrusion</param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="extrusion"> Extrusion brep </param>
        /// <param name="errorMsg"> Error mesage to communicate a failed operation </param>
        /// <returns></returns>
        public static bool Extrude(Curve boundary, Interval extrusionRange, double tolerance, out Extrusion extrusion, out string errorMsg)
        {
            extrusion = null;
            errorMsg = "";

            // check inputs
            if (boundary == null || !boundary.IsValid || !boundary.IsClosed || boundary.GetLength() < tolerance * 10)
            {
                errorMsg = "Invalid input curve";
                return false;
            }
            if (double.IsNaN(tolerance))
            {
                errorMsg = "Invalid numeric values";
                return false;
            }
            if (!boundary.IsPlanar(tolerance))
            {
                errorMsg = "Input curve is not planar";
                return false;
            }
            if (extrusionRange == Interval.Unset || !extrusionRange.IsValid)
            {
                errorMsg = "Invalid extrusion range";
                return false;
            }
            if (Math.Abs(extrusionRange.Length) < tolerance * 10)
            {
                errorMsg = "Extrusion length is too small";
                return false;
            }

            // extrusion length
            double length = extrusionRange.Length;

            // get plane
            bool b = boundary.TryGetPlane(out Plane localPlane);
            if (!b || localPlane == Plane.Unset || !localPlane.IsValid)
            {
                errorMsg = "Invalid local plane for the input curve";
                return false;
            }

            // move curve to the start
            Transform move = Transform.Translation(localPlane.ZAxis * extrusionRange.T0);
            bool c = boundary.Transform(move);
            if (!c || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Invalid transformation of the input curve";
                return false;
            }

            // extrude
            extrusion = Extrusion.Create(boundary, length, true);
            if (extrusion == null || !extrusion.IsValid)
            {
                errorMsg = "Invalid extrusion for the input curve";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Extrude a planar brep (with holes) to both sides to get a solid <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="planarBrep"> Planar input brep</param>
        /// <param name="positiveExtrusion"> Extrusion along the plane normal</param>
        /// <param name="negativeExtrusion"> Extrusion against the plane normal</param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="extrusion"> Extrusion brep </param>
        /// <param name="errorMsg"> Error mesage to communicate a failed operation </param>
        /// <returns></returns>
        public static bool Extrude(Brep planarBrep, double positiveExtrusion, double negativeExtrusion, double tolerance, out Extrusion extrusion, out string errorMsg)
        {
            extrusion = null;
            errorMsg = "";

            // check inputs
            if (planarBrep == null || !planarBrep.IsValid || planarBrep.GetArea() < tolerance * 10)
            {
                errorMsg = "Invalid input brep";
                return false;
            }
            if (double.IsNaN(positiveExtrusion) || double.IsNaN(negativeExtrusion) || double.IsNaN(tolerance))
            {
                errorMsg = "Invalid numeric values";
                return false;
            }

            if (positiveExtrusion < 0) positiveExtrusion = Math.Abs(positiveExtrusion);
            if (negativeExtrusion < 0) negativeExtrusion = Math.Abs(negativeExtrusion);
            if (positiveExtrusion < tolerance * 10 && negativeExtrusion < tolerance * 10)
            {
                errorMsg = "Extrusion length is too small";
                return false;
            }

            // get boundary and holes
            bool b = GetExtrusionCurves(planarBrep, tolerance, out Plane fitPlane, out Curve boundary, out List<Curve> holes);
            if (!b || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Unsuccessfull extraction of curves from the brep";
                return false;
            }

            // no holes
            if (holes == null || holes.Count < 1)
            {
                bool simple = Extrude(boundary, positiveExtrusion, negativeExtrusion, tolerance, out extrusion, out errorMsg);
                return simple;
            }

            // extrusion length
            double length = positiveExtrusion + negativeExtrusion;

            // get plane
            bool c = boundary.TryGetPlane(out Plane localPlane);
            if (!c || localPlane == Plane.Unset || !localPlane.IsValid)
            {
                errorMsg = "Invalid local plane 2 for the input curve";
                return false;
            }

            // move curve to the start
            Transform move = Transform.Translation(localPlane.ZAxis * -1 * negativeExtrusion);
            bool d = boundary.Transform(move);
            if (!d || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Invalid transformation of the input curve";
                return false;
            }

            // extrude
            extrusion = Extrusion.Create(boundary, length, true);
            if (extrusion == null || !extrusion.IsValid)
            {
                errorMsg = "Invalid extrusion for the input curve";
                return false;
            }

            // add holes
            Transform tx = Transform.ChangeBasis(Plane.WorldXY, localPlane);
            foreach (var each in holes)
            {
                Curve localHole = each.DuplicateCurve();
                localHole.Transform(tx);
                localHole.ChangeDimension(2);
                extrusion.AddInnerProfile(localHole);
            }

            return true;
        }

        /// <summary>
        /// Extrude a planar brep (with holes) within a range to get a solid <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="planarBrep"> Planar input brep</param>
        /// <param name="extrusionRange"> Range of the extrusion</param>
        /// <param name="tolerance"> Tolerance to use </param>
        /// <param name="extrusion"> Extrusion brep </param>
        /// <param name="errorMsg"> Error mesage to communicate a failed operation </param>
        /// <returns></returns>
        public static bool Extrude(Brep planarBrep, Interval extrusionRange, double tolerance, out Extrusion extrusion, out string errorMsg)
        {
            extrusion = null;
            errorMsg = "";

            // check inputs
            if (planarBrep == null || !planarBrep.IsValid || planarBrep.GetArea() < tolerance * 10)
            {
                errorMsg = "Invalid input brep";
                return false;
            }
            if (double.IsNaN(tolerance))
            {
                errorMsg = "Invalid numeric values";
                return false;
            }
            if (extrusionRange == Interval.Unset || !extrusionRange.IsValid)
            {
                errorMsg = "Invalid extrusion range";
                return false;
            }
            if (Math.Abs(extrusionRange.Length) < tolerance * 10)
            {
                errorMsg = "Extrusion length is too small";
                return false;
            }

            // get boundary and holes
            bool b = GetExtrusionCurves(planarBrep, tolerance, out Plane fitPlane, out Curve boundary, out List<Curve> holes);
            if (!b || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Unsuccessfull extraction of curves from the brep";
                return false;
            }

            // no holes
            if (holes == null || holes.Count < 1)
            {
                bool simple = Extrude(boundary, extrusionRange, tolerance, out extrusion, out errorMsg);
                return simple;
            }

            // extrusion length
            double length = extrusionRange.Length;

            // get plane
            bool c = boundary.TryGetPlane(out Plane localPlane);
            if (!c || localPlane == Plane.Unset || !localPlane.IsValid)
            {
                errorMsg = "Invalid local plane 2 for the input curve";
                return false;
            }

            // move curve to the start
            Transform move = Transform.Translation(localPlane.ZAxis * extrusionRange.T0);
            bool d = boundary.Transform(move);
            if (!d || boundary == null || !boundary.IsValid)
            {
                errorMsg = "Invalid transformation of the input curve";
                return false;
            }

            // extrude
            extrusion = Extrusion.Create(boundary, length, true);
            if (extrusion == null || !extrusion.IsValid)
            {
                errorMsg = "Invalid extrusion for the input curve";
                return false;
            }

            // add holes
            Transform tx = Transform.ChangeBasis(Plane.WorldXY, localPlane);
            foreach (var each in holes)
            {
                Curve localHole = each.DuplicateCurve();
                localHole.Transform(tx);
                localHole.ChangeDimension(2);
                extrusion.AddInnerProfile(localHole);
            }

            return true;
        }

        #endregion

        #region audit_breps_methods_long
        #region probably first methods for valid surfaces

        //
        // *************************** TESTING BREPS and SURFACES *******************
        // 

        /// <summary>
        /// Tests a brep depending on the true or false status passed<br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep"> Brep to test</param>
        /// <param name="tolerance"> Tolerance to use for planarity</param>
        /// <param name="ifValid"> Make true to test for validity</param>
        /// <param name="ifSurfcae"> Make true to test if the surface is in a surface form </param>
        /// <param name="ifAllFacesPlanar"> Make true to test if all the brep faces are planar </param>
        /// <param name="ifSolid"> Make true to test if the surface is in a volumetric form </param>
        /// <returns></returns>
        public static bool TestBrep_Universal(Brep brep, double tolerance, bool ifValid, bool ifSurfcae, bool ifAllFacesPlanar, bool ifSolid)
        {
            // is valid
            if (ifValid)
            {
                if (!brep.IsValid) return false;
            }

            // is surface
            if (ifSurfcae)
            {
                if (!brep.IsSurface) return false;
            }

            // if is planar face 
            if (ifAllFacesPlanar)
            {
                for (int i = 0; i < brep.Faces.Count; i++)
                {
                    // get planar face 
                    var eachSingleFace = brep.Faces[i].DuplicateFace(false);
                    if (!eachSingleFace.IsValid) return false;
                    bool singleFace = TestBrep_Planar(eachSingleFace, tolerance);
                    if (!singleFace) return false;
                }
            }

            // is solid
            if (ifSolid)
            {
                if (!brep.IsSolid) return false;
            }

            // test input conditions 
            if (!ifValid && !ifSurfcae && !ifAllFacesPlanar && !ifSolid) return false;

            // return succesful results
            return true;
        }

        /// <summary>
        /// Tests a brep for validity condition <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep"> Brep to test</param>
        /// <returns></returns>
        public static bool TestBrep_Valid(Brep brep)
        {
            if (!brep.IsValid) return false;
            return true;
        }

        /// <summary>
        /// Tests a brep for surface condition <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep"> Brep to test</param>
        /// <returns></returns>
        public static bool TestBrep_Surface(Brep brep)
        {
            if (!brep.IsSurface) return false;
            return true;
        }

        /// <summary>
        /// Tests a brep for solid condition <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep"> Brep to test</param>
        /// <returns></returns>
        public static bool TestBrep_Solid(Brep brep)
        {
            if (!brep.IsSolid) return false;
            return true;
        }

        /// <summary>
        /// Tests a brep for planar condition <br />
        /// Solids (polyehdrons) always fails this test<br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep">Brep to work with</param>
        /// <param name="tolerance">Tolerance to use</param>
        /// <param name="fitPlane">Plane that fit brep</param>
        /// <param name="deviation">Deviation of brep to fit plane</param>
        /// <returns></returns>
        public static bool TestBrep_Planar(Brep brep, double tolerance, out Plane fitPlane, out double deviation)
        {
            // state preliminaries
            fitPlane = Plane.Unset;
            deviation = double.NaN;
            bool outBool = true;
            // A closed brep is never planar, so it fails at once.
            if (brep.IsSolid) return false;

            // generate fit of the surface with 3 points: start end middle (handles NURBS and faces such as flipped polysurfaces ) 
            Point3dList cloudPts = new Point3dList();
            // The plane is fitted to the vertices plus points at 5%, 50% and 95% along each edge.
            // This catches curved edges that pass through planar vertices.
            foreach (BrepVertex vertex in brep.Vertices) if (vertex.Location.IsValid) cloudPts.Add(vertex.Location);
            foreach (BrepEdge edge in brep.Edges) // joined polysurface not semi perfect (asking for surfaces does not work)
            {
                cloudPts.Add(edge.PointAtNormalizedLength(0.05));
                cloudPts.Add(edge.PointAtNormalizedLength(0.5));
                cloudPts.Add(edge.PointAtNormalizedLength(0.95));
            }
            Plane.FitPlaneToPoints(cloudPts, out fitPlane, out double maxPlaneErr);
            // If the largest distance from the fitted plane is over the tolerance, the brep is not
            // planar. Both outputs are then reset.
            if (maxPlaneErr > tolerance)
            {
                fitPlane = Plane.Unset;
                deviation = double.NaN;
                return false;
            }

            deviation = maxPlaneErr;
            return outBool;
        }

        /// <summary>
        /// Tests a brep for planar condition <br />
        /// Solids (polyehdrons) always fails this test<br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep">Brep to work with</param>
        /// <param name="tolerance">Tolerance to use</param>
        /// <returns></returns>
        public static bool TestBrep_Planar(Brep brep, double tolerance)
        {
            bool outBool = true;
            // This is the same test as the overload above, without returning the plane or the
            // deviation.
            if (brep.IsSolid) return false;

            // generate fit of the surface with 3 points: start end middle (handles NURBS and faces such as flipped polysurfaces ) 
            Point3dList cloudPts = new Point3dList();     
            foreach (BrepVertex vertex in brep.Vertices) if (vertex.Location.IsValid) cloudPts.Add(vertex.Location);
            foreach (BrepEdge edge in brep.Edges) // joined polysurface not semi perfect (asking for surfaces does not work)
            {
                cloudPts.Add(edge.PointAtNormalizedLength(0.05));
                cloudPts.Add(edge.PointAtNormalizedLength(0.5));
                cloudPts.Add(edge.PointAtNormalizedLength(0.95));
            }    
            Plane.FitPlaneToPoints(cloudPts, out Plane fitPlane, out double maxPlaneErr);
            
            if (maxPlaneErr > tolerance)
            {
                return false;
            }

            return outBool;
        }

        /// <summary>
        /// Tests a brep for overlapping planar surfaces <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="face1"> Original planar surface </param>
        /// <param name="face2"> Copied planar surface with changes to the boundary </param>
        /// <param name="tolerance"> Tolerance to use</param>
        /// <returns></returns>
        public static bool TestBrep_DuplicatePlanarFaces(Brep face1, Brep face2, double tolerance)
        {
            // check inputs 
            if (face1 == null || !face1.IsValid || face2 == null || !face2.IsValid) return false;
            if (face1.Faces.Count != 1) return false;
            if (face1.Faces.Count != face2.Faces.Count) return false;
            if (face1.Faces.Count != face2.Faces.Count) return false;
            if (face1.Vertices.Count != face2.Vertices.Count) return false;

            // test curves 
            bool a = AA_Curves.TotalCurveLengths(face1.DuplicateEdgeCurves(), tolerance, out double totalLength1);
            bool b = AA_Curves.TotalCurveLengths(face2.DuplicateEdgeCurves(), tolerance, out double totalLength2);
            // The total edge lengths must match within the tolerance.
            bool c = totalLength1 > totalLength2 - tolerance && totalLength1 < totalLength2 + tolerance;
            if (!c) return false;
            
            // test points 
            AA_Points.AveragePoint(face1, out Point3d avg1);
            // The average point of the first face must lie on the second within the tolerance.
            Point3d pt2 =  face2.ClosestPoint(avg1);
            double d = pt2.DistanceTo(avg1);
            if (d > tolerance) return false;

            return true;
        }

        /// <summary>
        /// Tests a point if its inside a brep <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep"> Brep to work with </param>
        /// <param name="testPt"> Point to test</param>
        /// <param name="tolerance"> Tolerance to use</param>
        /// <param name="ifInside"> True if point is inside the brep</param>
        /// <returns></returns>
        public static bool PointInsideBrep(Brep brep, Point3d testPt, double tolerance, out bool ifInside)
        {
            ifInside = false;
            if (brep == null || !brep.IsValid) return false;
            if (testPt == Point3d.Unset || !testPt.IsValid) return false;

            // The inside test is strict: false is passed as strictlyIn, so points on the surface
            // within the tolerance also count as inside.
            ifInside = brep.IsPointInside(testPt, tolerance, false);
            return true;
        }

        /// <summary>
        /// Tests a cloud of points if its inside a brep <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="brep"> Brep to work with </param>
        /// <param name="ptsCloud"> Points to test</param>
        /// <param name="ptsInside"> List of points inside the brep</param>
        /// <param name="tolerance"> Tolerance to use</param>
        /// <returns></returns>
        public static bool PointInsideBrep(Brep brep, Point3dList ptsCloud, out Point3dList ptsInside, double tolerance)
        {
            ptsInside = null;
            if (brep == null || !brep.IsValid) return false;
            if (ptsCloud == null || ptsCloud.Count < 1) return false;
            
            ptsInside = new Point3dList();
            for (int i = 0; i < ptsCloud.Count; i++)
            {
                // Each point is tested on its own, and the points inside are copied into the
                // output.
                bool b = brep.IsPointInside(ptsCloud[i], tolerance, false);
                if (b) ptsInside.Add(new Point3d(ptsCloud[i]));
            }
            return true;
        }

        /// <summary>
        /// Tests the polyhedron containment in another brep (useful for polyhedron overlapping/gaps) <br />
        /// returns false if operation fails 
        /// </summary>
        /// <param name="polyhedron"> Brep to test</param>
        /// <param name="testBrepBig"> Outside brep to test inclusivity</param>
        /// <param name="tolerance"> Tolerance to use</param>
        /// <returns></returns>
        public static bool TestPolyhedronInBrep(Brep polyhedron, Brep testBrepBig, double tolerance)
        {
            int check = 0;
            foreach (var felem in polyhedron.Vertices)
            {
                // is the point being tested as inside the brep - inside the polyhedron
                bool b = testBrepBig.IsPointInside(felem.Location, tolerance, false);
                if (!b) check++;
            }
            if (check > 0) return false;
            else return true;
        }

        #endregion

        /// <summary>
        /// Convert normal breps to ghBreps for grasshopper output<br />
        /// returns false if operation fails.
        /// </summary>
        /// <param name="breps"> List of Breps </param>
        /// <param name="ghBreps"> List of Grasshopper breps</param>
        /// <returns></returns>
        public static bool ConvertToGHSurfaces(List<Brep> breps, out List<GH_Brep> ghBreps)
        {
            ghBreps = null;
            if (breps == null || breps.Count < 1) return false;

            ghBreps = new List<GH_Brep>();
            foreach (var felem in breps) ghBreps.Add(new GH_Brep(felem));
            // One wrapper is made for each input brep, so the counts always match.
            if (breps.Count == ghBreps.Count) return true;

            return false;
        }

        #endregion
    }
}
