// Stand-in for the host (RhinoCommon): the static Mesh constructors. Simplified: a Brep face (a
// planar polygon, with any number of holes, each bridged to the outline) and a closed polyline are
// triangulated exactly by ear clipping in their plane, to the face's own area (a Brep face with 3
// or 4 corners and no holes stays one triangle/quad),
// so meshing parameters change nothing; a SubD gives its control net (its faces as triangles/quads,
// larger faces triangulated and kept as an ngon) whatever the density, since the stand-in's SubD
// surface is its control net; boxes and spheres are built from their parameters (UV sphere: a
// triangle fan at each pole, quads between; ico sphere: an icosahedron split n times, projected).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public partial class Mesh
    {
        /// <summary>One mesh per Brep face; null when the Brep has no face that can be meshed.</summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            if (brep == null) return null;
            var list = new List<Mesh>();
            foreach (BrepFace face in brep.Faces)
            {
                var m = FromPolygon(face.Outline, face.Holes, true);
                if (m != null) list.Add(m);
            }
            return list.Count > 0 ? list.ToArray() : null;
        }

        /// <summary>A triangulation of the closed polyline; null when it is not closed or has fewer than 3 corners.</summary>
        public static Mesh CreateFromClosedPolyline(Polyline polyline)
        {
            if (polyline == null || polyline.Count < 4 || !polyline.IsClosed) return null;
            return FromPolygon(polyline.Take(polyline.Count - 1).ToList(), null, false);
        }

        /// <summary>The polygon (last point not repeated) and its holes as one mesh; null if it has no area.</summary>
        internal static Mesh FromPolygon(IList<Point3d> outer, IList<Point3d[]> holes, bool keepQuad)
        {
            if (outer == null || outer.Count < 3) return null;
            var m = new Mesh();
            bool noHoles = holes == null || holes.Count == 0;
            if (noHoles && (outer.Count == 3 || outer.Count == 4 && keepQuad && PolygonTriangulation.IsConvex(outer)))
            {
                foreach (var p in outer) m.V.Add(ToF(p));
                m.F.Add(outer.Count == 3 ? new MeshFace(0, 1, 2, 2) : new MeshFace(0, 1, 2, 3));
                if (m.FaceNormal(m.F[0]).IsZero) return null;
            }
            else
            {
                var tris = PolygonTriangulation.Triangulate(outer, holes, out List<Point3d> pts);
                if (tris.Count == 0) return null;
                foreach (var p in pts) m.V.Add(ToF(p));
                foreach (var t in tris) m.F.Add(new MeshFace(t[0], t[1], t[2], t[2]));
            }
            m.ComputeVertexNormals();
            return m;
        }

        /// <summary>The SubD's control net as a mesh (vertex i is the SubD's vertex i).</summary>
        public static Mesh CreateFromSubDControlNet(SubD subd)
        {
            if (subd == null || subd.F.Count == 0) return null;
            var m = new Mesh();
            var index = new Dictionary<SubDVertex, int>();
            foreach (var v in subd.V) { index[v] = m.V.Count; m.V.Add(ToF(v.ControlNetPoint)); }
            foreach (var f in subd.F)
            {
                var ids = f.Corners.Select(v => index[v]).ToList();
                if (ids.Count == 3) m.F.Add(new MeshFace(ids[0], ids[1], ids[2], ids[2]));
                else if (ids.Count == 4) m.F.Add(new MeshFace(ids[0], ids[1], ids[2], ids[3]));
                else
                {
                    var tris = PolygonTriangulation.Triangulate(f.Corners.Select(v => v.ControlNetPoint).ToList(), null, out _);
                    var faces = new List<int>();
                    foreach (var t in tris) { faces.Add(m.F.Count); m.F.Add(new MeshFace(ids[t[0]], ids[t[1]], ids[t[2]], ids[t[2]])); }
                    if (faces.Count > 0) m.G.Add(new MeshNgon(ids, faces));
                }
            }
            m.ComputeVertexNormals();
            return m;
        }

        /// <summary>The stand-in's SubD surface is its control net, so this is that net at any density.</summary>
        public static Mesh CreateFromSubD(SubD subd, int displayDensity) => CreateFromSubDControlNet(subd);

        /// <summary>A closed box of xCount × yCount × zCount quads per side pair, welded, normals outwards.</summary>
        public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount)
        {
            if (!box.IsValid) return null;
            int[] n = { Math.Max(1, xCount), Math.Max(1, yCount), Math.Max(1, zCount) };
            Interval[] iv = { box.X, box.Y, box.Z };
            Vector3d[] ax = { box.Plane.XAxis, box.Plane.YAxis, box.Plane.ZAxis };
            var m = new Mesh();
            var index = new Dictionary<(int, int, int), int>();
            int Vertex(int[] g)
            {
                var key = (g[0], g[1], g[2]);
                if (index.TryGetValue(key, out int i)) return i;
                var p = box.Plane.Origin;
                for (int k = 0; k < 3; k++) p = p + ax[k] * (iv[k].T0 + (iv[k].T1 - iv[k].T0) * g[k] / n[k]);
                index[key] = m.V.Count;
                m.V.Add(ToF(p));
                return m.V.Count - 1;
            }
            for (int a = 0; a < 3; a++)
            {
                int b = (a + 1) % 3, c = (a + 2) % 3;   // b × c points along +a
                foreach (int side in new[] { 0, n[a] })
                    for (int i = 0; i < n[b]; i++)
                        for (int j = 0; j < n[c]; j++)
                        {
                            var q = new int[4];
                            int[][] uv = { new[] { i, j }, new[] { i + 1, j }, new[] { i + 1, j + 1 }, new[] { i, j + 1 } };
                            for (int k = 0; k < 4; k++)
                            {
                                var g = new int[3];
                                g[a] = side; g[b] = uv[k][0]; g[c] = uv[k][1];
                                q[k] = Vertex(g);
                            }
                            m.F.Add(side == 0 ? new MeshFace(q[0], q[3], q[2], q[1]) : new MeshFace(q[0], q[1], q[2], q[3]));
                        }
            }
            m.UnifyNormals();   // turns it outwards if an interval runs backwards
            m.ComputeVertexNormals();
            return m;
        }

        /// <summary>
        /// A UV sphere: xCount faces around, yCount from pole to pole (triangles at the poles, quads
        /// between), on the sphere's equatorial plane, normals outwards.
        /// </summary>
        public static Mesh CreateFromSphere(Sphere sphere, int xCount, int yCount)
        {
            if (!(sphere.Radius > 0)) return null;
            int nx = Math.Max(3, xCount), ny = Math.Max(2, yCount);
            var pl = sphere.EquatorialPlane;
            double r = sphere.Radius;
            var m = new Mesh();
            Point3d At(double lon, double lat) =>
                pl.Origin + pl.XAxis * (r * Math.Cos(lat) * Math.Cos(lon)) + pl.YAxis * (r * Math.Cos(lat) * Math.Sin(lon)) + pl.ZAxis * (r * Math.Sin(lat));
            m.V.Add(ToF(At(0, Math.PI / 2)));
            for (int j = 1; j < ny; j++)
                for (int i = 0; i < nx; i++)
                    m.V.Add(ToF(At(2 * Math.PI * i / nx, Math.PI / 2 - Math.PI * j / ny)));
            m.V.Add(ToF(At(0, -Math.PI / 2)));
            int south = m.V.Count - 1;
            int R(int j, int i) => 1 + (j - 1) * nx + (i % nx);   // ring j = 1..ny-1
            for (int i = 0; i < nx; i++) m.F.Add(new MeshFace(0, R(1, i), R(1, i + 1), R(1, i + 1)));
            for (int j = 1; j < ny - 1; j++)
                for (int i = 0; i < nx; i++) m.F.Add(new MeshFace(R(j, i), R(j + 1, i), R(j + 1, i + 1), R(j, i + 1)));
            for (int i = 0; i < nx; i++) m.F.Add(new MeshFace(south, R(ny - 1, i + 1), R(ny - 1, i), R(ny - 1, i)));
            m.ComputeVertexNormals();
            return m;
        }

        /// <summary>An icosahedron whose triangles are split in four `subdivisions` times, projected on the sphere.</summary>
        public static Mesh CreateIcoSphere(Sphere sphere, int subdivisions)
        {
            if (!(sphere.Radius > 0) || subdivisions < 0) return null;
            double phi = (1 + Math.Sqrt(5)) / 2;
            var pts = new List<Vector3d>();
            foreach (double s1 in new[] { -1.0, 1.0 })
                foreach (double s2 in new[] { -phi, phi })
                {
                    pts.Add(new Vector3d(0, s1, s2));
                    pts.Add(new Vector3d(s1, s2, 0));
                    pts.Add(new Vector3d(s2, 0, s1));
                }
            // the 20 faces: triples of vertices two apart from each other (the edge length), outwards
            var tris = new List<int[]>();
            bool Adjacent(int a, int b) => Math.Abs((pts[a] - pts[b]).Length - 2) < 1e-9;
            for (int a = 0; a < 12; a++)
                for (int b = a + 1; b < 12; b++)
                    for (int c = b + 1; c < 12; c++)
                        if (Adjacent(a, b) && Adjacent(b, c) && Adjacent(a, c))
                        {
                            var n = Vector3d.CrossProduct(pts[b] - pts[a], pts[c] - pts[a]);
                            tris.Add(Dot(n, pts[a]) > 0 ? new[] { a, b, c } : new[] { a, c, b });
                        }
            for (int s = 0; s < subdivisions; s++)
            {
                var mid = new Dictionary<(int, int), int>();
                int Mid(int a, int b)
                {
                    var key = a < b ? (a, b) : (b, a);
                    if (!mid.TryGetValue(key, out int i))
                    {
                        var v = pts[a] + pts[b];
                        v.Unitize();
                        i = pts.Count; pts.Add(v); mid[key] = i;
                    }
                    return i;
                }
                var next = new List<int[]>();
                foreach (var t in tris)
                {
                    int ab = Mid(t[0], t[1]), bc = Mid(t[1], t[2]), ca = Mid(t[2], t[0]);
                    next.Add(new[] { t[0], ab, ca }); next.Add(new[] { ab, t[1], bc });
                    next.Add(new[] { ca, bc, t[2] }); next.Add(new[] { ab, bc, ca });
                }
                tris = next;
            }
            var pl = sphere.EquatorialPlane;
            var m = new Mesh();
            foreach (var v0 in pts)
            {
                var v = v0;
                v.Unitize();
                m.V.Add(ToF(pl.Origin + (pl.XAxis * v.X + pl.YAxis * v.Y + pl.ZAxis * v.Z) * sphere.Radius));
            }
            foreach (var t in tris) m.F.Add(new MeshFace(t[0], t[1], t[2], t[2]));
            m.ComputeVertexNormals();
            return m;
        }
    }

    /// <summary>Ear-clipping triangulation of a planar polygon with holes, in the polygon's plane.</summary>
    internal static class PolygonTriangulation
    {
        /// <summary>Normal by Newell's method (length = twice the area).</summary>
        internal static Vector3d Newell(IList<Point3d> p)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < p.Count; i++)
            {
                var a = p[i]; var b = p[(i + 1) % p.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector3d(x, y, z);
        }

        internal static bool IsConvex(IList<Point3d> p)
        {
            var n = Newell(p);
            if (n.IsZero) return false;
            for (int i = 0; i < p.Count; i++)
            {
                var a = p[(i + p.Count - 1) % p.Count]; var b = p[i]; var c = p[(i + 1) % p.Count];
                if (Mesh.Dot(Vector3d.CrossProduct(b - a, c - b), n) <= 0) return false;
            }
            return true;
        }

        /// <summary>
        /// Triangles (index triples into points = outer followed by the holes' points) running the
        /// same way round as the outer polygon. Empty when the outer polygon has no area.
        /// </summary>
        internal static List<int[]> Triangulate(IList<Point3d> outer, IList<Point3d[]> holes, out List<Point3d> points)
        {
            points = new List<Point3d>(outer);
            var result = new List<int[]>();
            var n = Newell(outer);
            if (!n.Unitize()) return result;
            var u = Vector3d.CrossProduct(n, Math.Abs(n.X) < 0.9 ? Vector3d.XAxis : Vector3d.YAxis);
            u.Unitize();
            var v = Vector3d.CrossProduct(n, u);
            var ring = Enumerable.Range(0, outer.Count).ToList();
            var holeRings = new List<List<int>>();
            foreach (var h in holes ?? new List<Point3d[]>())
            {
                if (h == null || h.Length < 3) continue;
                holeRings.Add(Enumerable.Range(points.Count, h.Length).ToList());
                points.AddRange(h);
            }
            var o = outer[0];
            var xy = points.Select(p => (X: Mesh.Dot(p - o, u), Y: Mesh.Dot(p - o, v))).ToList();
            double scale = xy.Max(q => Math.Max(Math.Abs(q.X), Math.Abs(q.Y)));
            double eps = 1e-12 * scale * scale;
            double Cross(int a, int b, int c) =>
                (xy[b].X - xy[a].X) * (xy[c].Y - xy[a].Y) - (xy[b].Y - xy[a].Y) * (xy[c].X - xy[a].X);
            bool Same(int a, int b) => xy[a].X == xy[b].X && xy[a].Y == xy[b].Y;
            double Area(List<int> r) { double s = 0; for (int i = 0; i < r.Count; i++) s += Cross(r[0], r[i], r[(i + 1) % r.Count]); return s; }

            // holes run clockwise; each is joined to the ring by a bridge to a visible ring vertex
            foreach (var h in holeRings) if (Area(h) > 0) h.Reverse();
            var pending = holeRings.OrderByDescending(h => h.Max(i => xy[i].X)).ToList();
            bool Crosses(int a, int b, List<int> r)
            {
                for (int i = 0; i < r.Count; i++)
                {
                    int c = r[i], d = r[(i + 1) % r.Count];
                    if (Same(a, c) || Same(a, d) || Same(b, c) || Same(b, d)) continue;
                    double d1 = Cross(a, b, c), d2 = Cross(a, b, d), d3 = Cross(c, d, a), d4 = Cross(c, d, b);
                    if ((d1 > 0 && d2 < 0 || d1 < 0 && d2 > 0) && (d3 > 0 && d4 < 0 || d3 < 0 && d4 > 0)) return true;
                }
                return false;
            }
            while (pending.Count > 0)
            {
                var h = pending[0];
                pending.RemoveAt(0);
                int hk = h.IndexOf(h.OrderByDescending(i => xy[i].X).First());
                int hv = h[hk];
                int best = -1;
                double bestD = double.MaxValue;
                for (int i = 0; i < ring.Count; i++)
                {
                    double d = Math.Pow(xy[ring[i]].X - xy[hv].X, 2) + Math.Pow(xy[ring[i]].Y - xy[hv].Y, 2);
                    if (d >= bestD) continue;
                    if (Crosses(hv, ring[i], ring) || Crosses(hv, ring[i], h) || pending.Any(p => Crosses(hv, ring[i], p))) continue;
                    best = i; bestD = d;
                }
                if (best < 0) best = 0;
                // a vertex that an earlier bridge doubled stands twice: take the copy whose corner holds hv
                bool InCorner(int i)
                {
                    int a = ring[(i + ring.Count - 1) % ring.Count], b = ring[i], c = ring[(i + 1) % ring.Count];
                    bool left = Cross(a, b, hv) > 0, right = Cross(b, c, hv) > 0;
                    return Cross(a, b, c) > 0 ? left && right : left || right;
                }
                best = Enumerable.Range(0, ring.Count).Where(i => Same(ring[i], ring[best]) && InCorner(i)).DefaultIfEmpty(best).First();
                // ring[best], hole from hv round to hv, back to ring[best], on along the ring
                var splice = new List<int>();
                for (int k = 0; k <= h.Count; k++) splice.Add(h[(hk + k) % h.Count]);
                splice.Add(ring[best]);
                ring.InsertRange(best + 1, splice);
            }

            // ear clipping
            while (ring.Count > 3)
            {
                int cut = -1;
                for (int i = 0; i < ring.Count && cut < 0; i++)
                {
                    int a = ring[(i + ring.Count - 1) % ring.Count], b = ring[i], c = ring[(i + 1) % ring.Count];
                    if (Cross(a, b, c) <= eps) continue;
                    bool empty = true;
                    foreach (int p in ring)
                    {
                        if (Same(p, a) || Same(p, b) || Same(p, c)) continue;
                        if (Cross(a, b, p) >= -eps && Cross(b, c, p) >= -eps && Cross(c, a, p) >= -eps) { empty = false; break; }
                    }
                    if (empty) cut = i;
                }
                if (cut < 0)
                {
                    // only flat or reflex corners left (rounding): drop the flattest corner
                    cut = Enumerable.Range(0, ring.Count).OrderBy(i =>
                        Math.Abs(Cross(ring[(i + ring.Count - 1) % ring.Count], ring[i], ring[(i + 1) % ring.Count]))).First();
                    ring.RemoveAt(cut);
                    continue;
                }
                result.Add(new[] { ring[(cut + ring.Count - 1) % ring.Count], ring[cut], ring[(cut + 1) % ring.Count] });
                ring.RemoveAt(cut);
            }
            if (ring.Count == 3 && Cross(ring[0], ring[1], ring[2]) > eps) result.Add(ring.ToArray());
            return result;
        }
    }
}
