// Stand-in for the host (RhinoCommon): the Arc, Circle, Sphere and Rectangle3d structs (a plane plus
// radius/angle or intervals) with exact evaluation. Curves come out as ArcCurve/PolylineCurve (typed
// Curve: NurbsCurve is not part of the stand-in); Sphere.ToBrep is a UV polyhedron through
// Brep.FromPolygons (16 segments around, 8 bands from pole to pole, triangles at the poles).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>An arc: the circle of the given radius about Plane.Origin in the plane, from angle
    /// AngleDomain.T0 to T1 (radians, counter-clockwise about the Z axis from the X axis).</summary>
    public struct Arc
    {
        internal Plane m_plane;
        internal double m_radius;
        internal Interval m_angle;

        /// <summary>The arc through three points, from start through interior to end. Collinear points
        /// give an invalid arc.</summary>
        public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint)
        {
            this = Unset;
            Vector3d u = pointOnInterior - startPoint, v = endPoint - startPoint;
            Vector3d w = Vector3d.CrossProduct(u, v);
            double ww = w.SquareLength;
            if (!(ww > 0) || !startPoint.IsValid || !pointOnInterior.IsValid || !endPoint.IsValid) return;
            // Circumcentre: a + (|u|² (v × w) + |v|² (w × u)) / (2 |w|²).
            Point3d center = startPoint + (Vector3d.CrossProduct(v, w) * u.SquareLength + Vector3d.CrossProduct(w, u) * v.SquareLength) / (2.0 * ww);
            var plane = new Plane(center, startPoint - center, Vector3d.CrossProduct(w, startPoint - center));
            plane.RemapToPlaneSpace(endPoint, out Point3d e);
            double angle = Math.Atan2(e.Y, e.X);
            if (angle <= 0) angle += 2.0 * Math.PI;
            m_plane = plane;
            m_radius = startPoint.DistanceTo(center);
            m_angle = new Interval(0, angle);
        }

        /// <summary>Centre at plane.Origin, from the X axis over angleRadians.</summary>
        public Arc(Plane plane, double radius, double angleRadians)
        {
            m_plane = plane; m_radius = radius; m_angle = new Interval(0, angleRadians);
        }

        public Plane Plane => m_plane;
        public double Radius => m_radius;
        public Point3d Center => m_plane.Origin;
        public double Angle => m_angle.Length;
        public double Circumference => 2.0 * Math.PI * Math.Abs(m_radius);
        public double Length => Math.Abs(m_radius * m_angle.Length);
        internal Interval AngleDomain => m_angle;

        public static Arc Unset => new Arc { m_plane = Plane.Unset, m_radius = RhinoMath.UnsetValue, m_angle = Interval.Unset };

        /// <summary>Positive radius, valid plane, and an increasing angle of at most a full turn.</summary>
        public bool IsValid => m_plane.IsValid && RhinoMath.IsValidDouble(m_radius) && m_radius > 0 && m_angle.IsValid
            && m_angle.T0 < m_angle.T1 && m_angle.Length <= 2.0 * Math.PI + RhinoMath.ZeroTolerance;

        internal bool IsCircle => Math.Abs(m_angle.Length - 2.0 * Math.PI) <= RhinoMath.ZeroTolerance;

        /// <summary>The point at the angle t (radians).</summary>
        internal Point3d PointAt(double t)
        {
            RhinoMath.CosSin(t, out double c, out double s);
            return m_plane.PointAt(m_radius * c, m_radius * s);
        }

        /// <summary>The unit tangent at the angle t, in the direction of increasing angle.</summary>
        internal Vector3d TangentAt(double t)
        {
            RhinoMath.CosSin(t, out double c, out double s);
            return m_plane.XAxis * -s + m_plane.YAxis * c;
        }

        internal Point3d StartPoint => PointAt(m_angle.T0);
        internal Point3d MidPoint => PointAt(m_angle.Mid);
        internal Point3d EndPoint => PointAt(m_angle.T1);

        internal Curve ToNurbsCurve() => IsValid ? new ArcCurve(this) : null;

        public static bool operator ==(Arc a, Arc b) => a.m_plane == b.m_plane && a.m_radius == b.m_radius && a.m_angle == b.m_angle;
        public static bool operator !=(Arc a, Arc b) => !(a == b);

        public override bool Equals(object obj) => obj is Arc a && this == a;
        public override int GetHashCode() => m_plane.GetHashCode() ^ m_radius.GetHashCode();
    }

    /// <summary>A circle of the given radius about Plane.Origin in the plane, starting on the X axis.</summary>
    public struct Circle
    {
        internal Plane m_plane;
        internal double m_radius;

        public Circle(Plane plane, double radius) { m_plane = plane; m_radius = radius; }

        internal Plane Plane => m_plane;
        internal double Radius => m_radius;
        internal Point3d Center => m_plane.Origin;
        internal Vector3d Normal => m_plane.ZAxis;
        internal double Circumference => 2.0 * Math.PI * Math.Abs(m_radius);
        internal bool IsValid => m_plane.IsValid && RhinoMath.IsValidDouble(m_radius) && m_radius > 0;

        /// <summary>The point at the angle t (radians) from the X axis.</summary>
        internal Point3d PointAt(double t)
        {
            RhinoMath.CosSin(t, out double c, out double s);
            return m_plane.PointAt(m_radius * c, m_radius * s);
        }

        internal Vector3d TangentAt(double t)
        {
            RhinoMath.CosSin(t, out double c, out double s);
            return m_plane.XAxis * -s + m_plane.YAxis * c;
        }

        /// <summary>The circle as an ArcCurve; null for an invalid circle.</summary>
        public Curve ToNurbsCurve() => IsValid ? new ArcCurve(this) : null;
    }

    /// <summary>A sphere: centre at EquatorialPlane.Origin, poles along its Z axis.</summary>
    public struct Sphere
    {
        internal Plane m_plane;
        internal double m_radius;

        public Sphere(Point3d center, double radius)
        {
            m_plane = Plane.WorldXY;
            m_plane.Origin = center;
            m_radius = radius;
        }

        public Sphere(Plane equatorialPlane, double radius) { m_plane = equatorialPlane; m_radius = radius; }

        internal Plane EquatorialPlane => m_plane;
        internal Point3d Center => m_plane.Origin;
        internal double Radius => m_radius;
        internal bool IsValid => m_plane.IsValid && RhinoMath.IsValidDouble(m_radius) && m_radius > 0;

        /// <summary>The point at longitude u and latitude v (radians; v = ±π/2 at the poles).</summary>
        internal Point3d PointAt(double longitude, double latitude)
        {
            RhinoMath.CosSin(longitude, out double cu, out double su);
            RhinoMath.CosSin(latitude, out double cv, out double sv);
            return m_plane.PointAt(m_radius * cv * cu, m_radius * cv * su, m_radius * sv);
        }

        /// <summary>A closed polyhedron inscribed in the sphere: 16 segments around, 8 bands from the
        /// south to the north pole (quads, triangles at the poles), faces wound counter-clockwise seen from
        /// outside. Null for an invalid sphere.</summary>
        public Brep ToBrep()
        {
            if (!IsValid) return null;
            const int around = 16, bands = 8;
            var rings = new Point3d[bands - 1][];
            for (int j = 1; j < bands; j++)
            {
                double v = -Math.PI / 2 + Math.PI * j / bands;
                rings[j - 1] = new Point3d[around];
                for (int i = 0; i < around; i++) rings[j - 1][i] = PointAt(2.0 * Math.PI * i / around, v);
            }
            Point3d south = m_plane.PointAt(0, 0, -m_radius), north = m_plane.PointAt(0, 0, m_radius);
            var faces = new List<Point3d[]>();
            for (int i = 0; i < around; i++)
            {
                int n = (i + 1) % around;
                faces.Add(new[] { south, rings[0][n], rings[0][i] });
                for (int j = 0; j < bands - 2; j++)
                    faces.Add(new[] { rings[j][i], rings[j][n], rings[j + 1][n], rings[j + 1][i] });
                faces.Add(new[] { rings[bands - 2][i], rings[bands - 2][n], north });
            }
            return Brep.FromPolygons(faces);
        }
    }

    /// <summary>A rectangle in a plane: plane coordinates x in X and y in Y.</summary>
    public struct Rectangle3d
    {
        internal Plane m_plane;
        internal Interval m_x, m_y;

        public Rectangle3d(Plane plane, Interval width, Interval height) { m_plane = plane; m_x = width; m_y = height; }

        public Plane Plane => m_plane;
        public Interval X => m_x;
        public Interval Y => m_y;
        internal double Width => Math.Abs(m_x.Length);
        internal double Height => Math.Abs(m_y.Length);
        internal double Area => Width * Height;
        internal Point3d Center => m_plane.PointAt(m_x.Mid, m_y.Mid);

        public static Rectangle3d Unset => new Rectangle3d(Plane.Unset, Interval.Unset, Interval.Unset);

        /// <summary>Valid plane and intervals, with non-zero width and height.</summary>
        public bool IsValid => m_plane.IsValid && m_x.IsValid && m_y.IsValid && m_x.Length != 0 && m_y.Length != 0;

        /// <summary>Corner 0..3: (x0,y0), (x1,y0), (x1,y1), (x0,y1).</summary>
        internal Point3d Corner(int index)
        {
            switch (index)
            {
                case 0: return m_plane.PointAt(m_x.T0, m_y.T0);
                case 1: return m_plane.PointAt(m_x.T1, m_y.T0);
                case 2: return m_plane.PointAt(m_x.T1, m_y.T1);
                case 3: return m_plane.PointAt(m_x.T0, m_y.T1);
                default: throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        /// <summary>The closed outline: the four corners and the first again.</summary>
        internal Polyline ToPolyline() => new Polyline { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) };

        internal Curve ToNurbsCurve() => IsValid ? new PolylineCurve(ToPolyline()) : null;
    }
}
