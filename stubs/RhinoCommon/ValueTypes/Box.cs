// Stand-in for the host (RhinoCommon): the BoundingBox (world-aligned, Min/Max) and Box (a plane and
// three intervals) structs with exact measures. ToBrep builds the box's planar faces through
// Brep.FromPolygons (6 quads; a box flat in one direction gives its single rectangle).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public struct BoundingBox
    {
        internal Point3d m_min, m_max;

        internal BoundingBox(Point3d min, Point3d max) { m_min = min; m_max = max; }

        /// <summary>The smallest box holding the valid points (Empty when there are none).</summary>
        internal BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (var p in points) Union(p);
        }

        internal Point3d Min { get => m_min; set => m_min = value; }
        internal Point3d Max { get => m_max; set => m_max = value; }

        /// <summary>The invalid box (Min > Max) that a union starts from.</summary>
        internal static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));

        internal bool IsValid => m_min.IsValid && m_max.IsValid && m_min.X <= m_max.X && m_min.Y <= m_max.Y && m_min.Z <= m_max.Z;

        public Point3d Center => Point3d.Interpolate(m_min, m_max, 0.5);
        public Vector3d Diagonal => m_max - m_min;

        /// <summary>Total area of the six sides.</summary>
        public double Area
        {
            get
            {
                Vector3d d = Diagonal;
                return 2.0 * (d.X * d.Y + d.Y * d.Z + d.Z * d.X);
            }
        }

        internal double Volume { get { Vector3d d = Diagonal; return d.X * d.Y * d.Z; } }

        internal void Union(Point3d p)
        {
            if (!p.IsValid) return;
            if (!IsValid) { m_min = m_max = p; return; }
            m_min = new Point3d(Math.Min(m_min.X, p.X), Math.Min(m_min.Y, p.Y), Math.Min(m_min.Z, p.Z));
            m_max = new Point3d(Math.Max(m_max.X, p.X), Math.Max(m_max.Y, p.Y), Math.Max(m_max.Z, p.Z));
        }

        internal void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            if (!IsValid) { this = other; return; }
            Union(other.m_min);
            Union(other.m_max);
        }

        internal static BoundingBox Union(BoundingBox a, BoundingBox b) { a.Union(b); return a; }

        internal bool Contains(Point3d p) => Contains(p, false);
        internal bool Contains(Point3d p, bool strict) => IsValid && (strict
            ? m_min.X < p.X && p.X < m_max.X && m_min.Y < p.Y && p.Y < m_max.Y && m_min.Z < p.Z && p.Z < m_max.Z
            : m_min.X <= p.X && p.X <= m_max.X && m_min.Y <= p.Y && p.Y <= m_max.Y && m_min.Z <= p.Z && p.Z <= m_max.Z);

        internal void Inflate(double amount)
        {
            var d = new Vector3d(amount, amount, amount);
            m_min -= d;
            m_max += d;
        }

        /// <summary>Corner (x, y, z) with each index 0 for Min, 1 for Max.</summary>
        internal Point3d Corner(bool minX, bool minY, bool minZ) =>
            new Point3d(minX ? m_min.X : m_max.X, minY ? m_min.Y : m_max.Y, minZ ? m_min.Z : m_max.Z);

        /// <summary>The 8 corners: bottom (Min.Z) counter-clockwise from Min, then the top likewise.</summary>
        internal Point3d[] GetCorners() => new Box(this).GetCorners();

        internal bool Transform(Transform xform)
        {
            if (!IsValid) return false;
            this = new BoundingBox(Array.ConvertAll(GetCorners(), p => xform.TransformPoint(p)));
            return true;
        }

        /// <summary>The box as a brep (see Box.ToBrep); null for an invalid box.</summary>
        public Brep ToBrep() => IsValid ? new Box(this).ToBrep() : null;
    }

    public struct Box
    {
        internal Plane m_plane;
        internal Interval m_dx, m_dy, m_dz;

        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            m_plane = basePlane; m_dx = xSize; m_dy = ySize; m_dz = zSize;
        }

        /// <summary>The world-aligned box (on the world XY plane) of the bounding box.</summary>
        public Box(BoundingBox bbox)
        {
            m_plane = Plane.WorldXY;
            m_dx = new Interval(bbox.m_min.X, bbox.m_max.X);
            m_dy = new Interval(bbox.m_min.Y, bbox.m_max.Y);
            m_dz = new Interval(bbox.m_min.Z, bbox.m_max.Z);
        }

        /// <summary>The box on the plane that holds all the points (Unset when there are none or the
        /// plane is invalid).</summary>
        public Box(Plane basePlane, IEnumerable<Point3d> points)
        {
            this = Unset;
            if (!basePlane.IsValid || points == null) return;
            var local = BoundingBox.Empty;
            foreach (var p in points)
            {
                basePlane.RemapToPlaneSpace(p, out Point3d q);
                local.Union(q);
            }
            if (local.IsValid) this = new Box(basePlane, local);
        }

        public Box(Box other) { this = other; }

        /// <summary>The box on the plane whose local (plane) coordinates span the bounding box.</summary>
        internal Box(Plane basePlane, BoundingBox localBox)
        {
            m_plane = basePlane;
            m_dx = new Interval(localBox.m_min.X, localBox.m_max.X);
            m_dy = new Interval(localBox.m_min.Y, localBox.m_max.Y);
            m_dz = new Interval(localBox.m_min.Z, localBox.m_max.Z);
        }

        public Plane Plane => m_plane;
        public Interval X => m_dx;
        public Interval Y => m_dy;
        public Interval Z => m_dz;

        public static Box Unset => new Box(Plane.Unset, Interval.Unset, Interval.Unset, Interval.Unset);

        /// <summary>Valid plane and intervals, none decreasing (a flat box is valid).</summary>
        public bool IsValid => m_plane.IsValid && m_dx.IsValid && m_dy.IsValid && m_dz.IsValid
            && m_dx.T0 <= m_dx.T1 && m_dy.T0 <= m_dy.T1 && m_dz.T0 <= m_dz.T1;

        /// <summary>Total area of the six sides.</summary>
        public double Area
        {
            get
            {
                double x = Math.Abs(m_dx.Length), y = Math.Abs(m_dy.Length), z = Math.Abs(m_dz.Length);
                return 2.0 * (x * y + y * z + z * x);
            }
        }

        public double Volume => Math.Abs(m_dx.Length * m_dy.Length * m_dz.Length);

        internal Point3d Center => m_plane.PointAt(m_dx.Mid, m_dy.Mid, m_dz.Mid);

        /// <summary>The world-aligned bounding box of the 8 corners.</summary>
        public BoundingBox BoundingBox => new BoundingBox(GetCorners());

        /// <summary>Grows every interval by the amount at both ends.</summary>
        public void Inflate(double amount)
        {
            m_dx = new Interval(m_dx.T0 - amount, m_dx.T1 + amount);
            m_dy = new Interval(m_dy.T0 - amount, m_dy.T1 + amount);
            m_dz = new Interval(m_dz.T0 - amount, m_dz.T1 + amount);
        }

        /// <summary>Corner 0..7: (x0,y0,z0), (x1,y0,z0), (x1,y1,z0), (x0,y1,z0), then the same at z1.</summary>
        internal Point3d[] GetCorners()
        {
            var c = new Point3d[8];
            for (int k = 0; k < 2; k++)
            {
                double z = m_dz[k];
                c[4 * k + 0] = m_plane.PointAt(m_dx.T0, m_dy.T0, z);
                c[4 * k + 1] = m_plane.PointAt(m_dx.T1, m_dy.T0, z);
                c[4 * k + 2] = m_plane.PointAt(m_dx.T1, m_dy.T1, z);
                c[4 * k + 3] = m_plane.PointAt(m_dx.T0, m_dy.T1, z);
            }
            return c;
        }

        internal bool Contains(Point3d p)
        {
            m_plane.RemapToPlaneSpace(p, out Point3d q);
            return m_dx.IncludesParameter(q.X) && m_dy.IncludesParameter(q.Y) && m_dz.IncludesParameter(q.Z);
        }

        internal bool Transform(Transform xform)
        {
            var corners = GetCorners();
            for (int i = 0; i < 8; i++) corners[i] = xform.TransformPoint(corners[i]);
            Vector3d x = corners[1] - corners[0], y = corners[3] - corners[0], z = corners[4] - corners[0];
            double lx = x.Length, ly = y.Length, lz = z.Length;
            var plane = new Plane(corners[0], x, y);
            if (!plane.IsValid) return false;
            this = new Box(plane, new Interval(0, lx), new Interval(0, ly), new Interval(0, lz));
            if (Vector3d.Multiply(z, plane.ZAxis) < 0) m_dz = new Interval(-lz, 0);
            return true;
        }

        /// <summary>A closed brep of the six sides, each wound counter-clockwise seen from outside. A box
        /// flat in exactly one direction gives its single rectangle; null for an invalid box or one flat
        /// in two or more directions.</summary>
        public Brep ToBrep()
        {
            if (!IsValid) return null;
            var c = GetCorners();
            bool fx = m_dx.Length == 0, fy = m_dy.Length == 0, fz = m_dz.Length == 0;
            int flat = (fx ? 1 : 0) + (fy ? 1 : 0) + (fz ? 1 : 0);
            if (flat >= 2) return null;
            var faces = new List<Point3d[]>();
            if (fz) faces.Add(new[] { c[0], c[1], c[2], c[3] });
            else if (fy) faces.Add(new[] { c[0], c[1], c[5], c[4] });
            else if (fx) faces.Add(new[] { c[0], c[3], c[7], c[4] });
            else
            {
                faces.Add(new[] { c[0], c[3], c[2], c[1] }); // bottom, -Z
                faces.Add(new[] { c[4], c[5], c[6], c[7] }); // top, +Z
                faces.Add(new[] { c[0], c[1], c[5], c[4] }); // front, -Y
                faces.Add(new[] { c[1], c[2], c[6], c[5] }); // right, +X
                faces.Add(new[] { c[2], c[3], c[7], c[6] }); // back, +Y
                faces.Add(new[] { c[3], c[0], c[4], c[7] }); // left, -X
            }
            return Brep.FromPolygons(faces);
        }
    }
}
