// Stand-in for the host (RhinoCommon): Surface, Extrusion and AreaMassProperties. A surface here
// is planar: a plane rectangle (its U,V ranges in plane coordinates) with a U,V parameter domain
// mapped linearly onto it. An Extrusion is a closed or open planar profile (plus inner profiles)
// swept along a straight path; its Brep is the polygonal prism of the discretized profiles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>
    /// A surface here is only a plane rectangle with a U,V domain mapped linearly onto it, unlike
    /// RhinoCommon's general curved surfaces. Extrusion overrides Domain, SetDomain, Extend and
    /// ToBrep, working from its own profile and path fields instead of the rectangle.
    /// </summary>
    public abstract class Surface : GeometryBase
    {
        internal Plane Frame;
        internal Interval URange, VRange; // the rectangle in Frame coordinates
        internal Interval UDom, VDom;     // the parameter domain mapped onto it

        internal Surface() { }

        internal void CopySurfaceFrom(Surface s)
        {
            Frame = s.Frame;
            URange = s.URange; VRange = s.VRange;
            UDom = s.UDom; VDom = s.VDom;
        }

        internal static double ToParam(double x, Interval range, Interval dom) =>
            range.Length == 0 ? dom.T0 : dom.T0 + (x - range.T0) / range.Length * dom.Length;

        internal void ParametersOf(Point3d p, out double u, out double v)
        {
            BrepMath.ToLocal(Frame, p, out double x, out double y);
            u = ToParam(x, URange, UDom);
            v = ToParam(y, VRange, VDom);
        }

        internal Point3d LocalPoint(double x, double y) =>
            BrepMath.Move(BrepMath.Move(Frame.Origin, Frame.XAxis, x), Frame.YAxis, y);

        internal Point3d[] Corners() => new[]
        {
            LocalPoint(URange.T0, VRange.T0), LocalPoint(URange.T1, VRange.T0),
            LocalPoint(URange.T1, VRange.T1), LocalPoint(URange.T0, VRange.T1),
        };

        public virtual Interval Domain(int direction) => direction == 0 ? UDom : VDom;

        public virtual bool SetDomain(int direction, Interval domain)
        {
            if (!domain.IsValid || !(domain.T0 < domain.T1) || direction < 0 || direction > 1) return false;
            if (direction == 0) UDom = domain; else VDom = domain;
            return true;
        }

        /// <summary>Grows the plane rectangle on one side by a length; the domain grows in proportion.</summary>
        public virtual Surface Extend(IsoStatus edge, double extensionLength, bool smooth)
        {
            // smooth is ignored in this stub, while RhinoCommon uses it to choose between a smooth
            // and a straight-line extension.
            var s = new PlanarSurface(this);
            double du = URange.Length > 0 ? UDom.Length / URange.Length : 1;
            double dv = VRange.Length > 0 ? VDom.Length / VRange.Length : 1;
            switch (edge)
            {
                case IsoStatus.West:
                    s.URange = new Interval(URange.T0 - extensionLength, URange.T1);
                    s.UDom = new Interval(UDom.T0 - extensionLength * du, UDom.T1);
                    break;
                case IsoStatus.East:
                    s.URange = new Interval(URange.T0, URange.T1 + extensionLength);
                    s.UDom = new Interval(UDom.T0, UDom.T1 + extensionLength * du);
                    break;
                case IsoStatus.South:
                    s.VRange = new Interval(VRange.T0 - extensionLength, VRange.T1);
                    s.VDom = new Interval(VDom.T0 - extensionLength * dv, VDom.T1);
                    break;
                case IsoStatus.North:
                    s.VRange = new Interval(VRange.T0, VRange.T1 + extensionLength);
                    s.VDom = new Interval(VDom.T0, VDom.T1 + extensionLength * dv);
                    break;
                default:
                    return null;
            }
            return s;
        }

        /// <summary>The plane rectangle as a one-face brep keeping this surface's frame and domain.</summary>
        public virtual Brep ToBrep()
        {
            var face = new BrepFace(Corners(), null);
            face.CopySurfaceFrom(this);
            return Brep.FromBrepFaces(new[] { face }, false);
        }

        public override bool IsValid => URange.Length > 0 && VRange.Length > 0 && Frame.IsValid;
    }

    /// <summary>A plain plane rectangle surface (what DuplicateSurface and Extend return).</summary>
    internal sealed class PlanarSurface : Surface
    {
        internal PlanarSurface(Surface source) { CopySurfaceFrom(source); }

        public override GeometryBase Duplicate() => new PlanarSurface(this);

        public override BoundingBox GetBoundingBox(bool accurate) => BrepMath.BBox(Corners());

        public override bool Transform(Transform xform)
        {
            var c = Corners();
            for (int i = 0; i < c.Length; i++) c[i].Transform(xform);
            var face = new BrepFace(c, null);
            Interval ud = UDom, vd = VDom;
            CopySurfaceFrom(face);
            UDom = ud;
            VDom = vd;
            return true;
        }
    }

    public class Extrusion : Surface
    {
        private Curve _outer;
        private readonly List<Curve> _inner = new List<Curve>();
        private Plane _plane;          // profile plane at the path start
        private Point3d _start, _end;  // the straight path
        private bool _cap;
        private Interval _pathDomain;

        private Extrusion() { }

        /// <summary>Extrudes a planar curve along its plane normal by height (negative: below the plane).</summary>
        public static Extrusion Create(Curve planarCurve, double height, bool cap)
        {
            if (planarCurve == null || !planarCurve.IsValid || height == 0 || double.IsNaN(height)) return null;
            if (!planarCurve.TryGetPlane(out Plane plane)) return null;
            var e = new Extrusion();
            Vector3d z = plane.ZAxis;
            double low = Math.Min(0, height);
            e._outer = planarCurve.DuplicateCurve();
            if (low != 0) e._outer.Transform(Rhino.Geometry.Transform.Translation(BrepMath.Scale(z, low)));
            e._plane = new Plane(BrepMath.Move(plane.Origin, z, low), plane.XAxis, plane.YAxis);
            e._start = e._plane.Origin;
            e._end = BrepMath.Move(e._start, z, Math.Abs(height));
            e._cap = cap && planarCurve.IsClosed;
            e._pathDomain = new Interval(0, Math.Abs(height));
            return e;
        }

        /// <summary>Adds a hole; the curve is given in the 2D coordinates of the profile plane.</summary>
        public bool AddInnerProfile(Curve innerProfile)
        {
            if (innerProfile == null || !innerProfile.IsClosed) return false;
            var c = innerProfile.DuplicateCurve();
            c.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, _plane));
            _inner.Add(c);
            return true;
        }

        public bool IsSolid => _cap;
        public Point3d PathStart => _start;
        public Point3d PathEnd => _end;
        public int ProfileCount => 1 + _inner.Count;

        /// <summary>Profile i moved to the path at normalized parameter s (0 = start, 1 = end).</summary>
        public Curve Profile3d(int profileIndex, double s)
        {
            if (profileIndex < 0 || profileIndex >= ProfileCount) return null;
            var c = (profileIndex == 0 ? _outer : _inner[profileIndex - 1]).DuplicateCurve();
            c.Transform(Rhino.Geometry.Transform.Translation(BrepMath.Scale(BrepMath.Sub(_end, _start), s)));
            return c;
        }

        private static Point3d[] Ring(Curve c)
        {
            var pts = c.Discretize().ToList();
            if (pts.Count > 1 && BrepMath.Dist(pts[0], pts[pts.Count - 1]) <= 1e-12 * Math.Max(1, BrepMath.Size(pts)))
                pts.RemoveAt(pts.Count - 1);
            return pts.ToArray();
        }

        /// <summary>The prism: one planar side face per profile segment, plus the caps when capped.</summary>
        public override Brep ToBrep()
        {
            // Side faces are flat quadrilaterals between consecutive profile points, so a curved
            // profile gives faceted sides and polygonal caps. RhinoCommon's extrusion brep keeps
            // the curved surfaces.
            Vector3d h = BrepMath.Sub(_end, _start);
            var faces = new List<(Point3d[], List<Point3d[]>)>();
            var rings = new List<Point3d[]> { Ring(_outer) };
            // A hole runs against the outer profile, as a face's inner loop does.
            rings.AddRange(_inner.Select(Ring).Select(q =>
                BrepMath.Dot(BrepMath.Newell(q), BrepMath.Newell(rings[0])) > 0 ? BrepMath.Reversed(q) : q));
            bool closed = _outer.IsClosed;
            for (int r = 0; r < rings.Count; r++)
            {
                var p = rings[r];
                int segs = closed || r > 0 ? p.Length : p.Length - 1;
                for (int i = 0; i < segs; i++)
                {
                    Point3d a = p[i], b = p[(i + 1) % p.Length];
                    faces.Add((new[] { a, b, BrepMath.Move(b, h), BrepMath.Move(a, h) }, null));
                }
            }
            if (_cap)
            {
                var holes = rings.Skip(1).ToList();
                faces.Add((rings[0], holes));
                faces.Add((rings[0].Select(q => BrepMath.Move(q, h)).ToArray(),
                    holes.Select(hl => hl.Select(q => BrepMath.Move(q, h)).ToArray()).ToList()));
            }
            return Brep.FromFaces(faces);
        }

        public override Interval Domain(int direction) => direction == 0 ? _outer.Domain : _pathDomain;

        public override bool SetDomain(int direction, Interval domain)
        {
            if (!domain.IsValid || !(domain.T0 < domain.T1) || direction < 0 || direction > 1) return false;
            if (direction == 0) _outer.Domain = domain; else _pathDomain = domain;
            return true;
        }

        /// <summary>
        /// This always throws NotImplementedException in this stub, while RhinoCommon's
        /// Surface.Extend returns an extended surface or null.
        /// </summary>
        public override Surface Extend(IsoStatus edge, double extensionLength, bool smooth) =>
            throw new NotImplementedException("stand-in: Extrusion.Extend");

        public override bool IsValid => _outer != null && _outer.IsValid && BrepMath.Dist(_start, _end) > 0;

        public override GeometryBase Duplicate()
        {
            var e = new Extrusion
            {
                _outer = _outer.DuplicateCurve(), _plane = _plane, _start = _start, _end = _end,
                _cap = _cap, _pathDomain = _pathDomain,
            };
            e._inner.AddRange(_inner.Select(c => c.DuplicateCurve()));
            return e;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            Vector3d h = BrepMath.Sub(_end, _start);
            var pts = Ring(_outer).ToList();
            pts.AddRange(pts.Select(p => BrepMath.Move(p, h)).ToList());
            return BrepMath.BBox(pts);
        }

        public override bool Transform(Transform xform)
        {
            _outer.Transform(xform);
            foreach (var c in _inner) c.Transform(xform);
            _plane.Transform(xform);
            _start.Transform(xform);
            _end.Transform(xform);
            return true;
        }
    }

    public class AreaMassProperties : IDisposable
    {
        private AreaMassProperties() { }

        public double Area { get; private set; }

        /// <summary>Area of a closed planar curve (its polygon); null if the curve is open or not planar.</summary>
        public static AreaMassProperties Compute(Curve closedPlanarCurve, double planarTolerance)
        {
            // Only Area is filled, computed from the polygon of the discretized curve, so a curved
            // boundary gives an approximate area. RhinoCommon integrates the curve itself and also
            // gives the centroid and moments.
            if (closedPlanarCurve == null || !closedPlanarCurve.IsClosed) return null;
            var pts = closedPlanarCurve.Discretize().ToList();
            if (pts.Count > 1) pts.RemoveAt(pts.Count - 1);
            if (pts.Count < 3 || BrepMath.MaxPlaneDeviation(pts) > Math.Max(planarTolerance, 1e-9 * BrepMath.Size(pts))) return null;
            return new AreaMassProperties { Area = BrepMath.Area(pts) };
        }

        public void Dispose() { }
    }
}
