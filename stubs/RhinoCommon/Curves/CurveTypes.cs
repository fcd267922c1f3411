// Stand-in for the host (RhinoCommon): the concrete curve classes LineCurve, ArcCurve and
// PolylineCurve, plus an internal curve for chains of lines and arcs (the host's poly-curve).
// Simplified: all of them are chains of CurveSegment (see Curve.cs).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>A straight line, domain [0, length].</summary>
    public class LineCurve : Curve
    {
        /// <summary>A zero-length (invalid) line at the origin, domain [0, 1].</summary>
        public LineCurve() { Segs.Add(CurveSegment.Line(Point3d.Origin, Point3d.Origin, 0, 1)); }
        public LineCurve(Line line) : this(line.From, line.To) { }
        public LineCurve(Point3d from, Point3d to) { SetLine(from, to); }

        public Line Line => new Line(PointAtStart, PointAtEnd);
    }

    /// <summary>A circular arc or a whole circle, domain the angle interval in radians.</summary>
    public class ArcCurve : Curve
    {
        internal ArcCurve() { }

        public ArcCurve(Arc arc)
        {
            Interval ang = arc.AngleDomain;
            Segs.Add(CurveSegment.Arc(arc.Plane, arc.Radius, ang.T0, ang.T1, ang.T0, ang.T1));
        }

        public ArcCurve(Circle circle)
        {
            Segs.Add(CurveSegment.Arc(circle.Plane, circle.Radius, 0, 2 * Math.PI, 0, 2 * Math.PI));
        }
    }

    /// <summary>A polyline, domain [0, number of segments] (vertex i at parameter i).</summary>
    public class PolylineCurve : Curve
    {
        internal PolylineCurve() { }

        public PolylineCurve(IEnumerable<Point3d> points)
        {
            var pts = new List<Point3d>(points);
            for (int i = 0; i + 1 < pts.Count; i++) Segs.Add(CurveSegment.Line(pts[i], pts[i + 1], i, i + 1));
            // A single point: a zero-length (invalid) curve that still knows its point.
            if (pts.Count == 1) Segs.Add(CurveSegment.Line(pts[0], pts[0], 0, 1));
        }

        public Polyline ToPolyline()
        {
            var pl = new Polyline();
            foreach (var p in Vertices()) pl.Add(p);
            if (IsClosed) pl[pl.Count - 1] = pl[0];
            return pl;
        }
    }

    /// <summary>A chain of lines and arcs joined end to end (joins, fillets, curve booleans).</summary>
    internal sealed class JoinedCurve : Curve
    {
    }
}
