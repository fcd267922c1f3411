// Stand-in for the host (RhinoCommon): RhinoList<T> (a growable list), Point3dList (a list of points
// with closest-point search and transform) and Polyline (a Point3dList read as connected segments).
// Simplified: backed by List<T>; members the plug-in doesn't call are internal.
using System;
using System.Collections;
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.Collections
{
    public class RhinoList<T> : IList<T>
    {
        internal readonly List<T> m_items;

        internal RhinoList() { m_items = new List<T>(); }
        internal RhinoList(int initialCapacity) { m_items = new List<T>(Math.Max(0, initialCapacity)); }
        internal RhinoList(IEnumerable<T> collection) { m_items = collection == null ? new List<T>() : new List<T>(collection); }

        public int Count => m_items.Count;

        public T this[int index]
        {
            get => m_items[index];
            set => m_items[index] = value;
        }

        /// <summary>The first item (default when the list is empty).</summary>
        public T First => m_items.Count > 0 ? m_items[0] : default(T);
        /// <summary>The last item (default when the list is empty).</summary>
        public T Last => m_items.Count > 0 ? m_items[m_items.Count - 1] : default(T);

        public void Add(T item) => m_items.Add(item);
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null) return;
            if (ReferenceEquals(collection, this)) collection = new List<T>(m_items);
            m_items.AddRange(collection);
        }
        public void Clear() => m_items.Clear();
        public void RemoveAt(int index) => m_items.RemoveAt(index);
        /// <summary>Reverses the order of the items in place.</summary>
        public void Reverse() => m_items.Reverse();

        /// <summary>Removes the null items; returns how many were removed (none for value types).</summary>
        public int RemoveNulls() => m_items.RemoveAll(item => item == null);

        public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();

        internal void Insert(int index, T item) => m_items.Insert(index, item);
        internal int IndexOf(T item) => m_items.IndexOf(item);
        internal bool Contains(T item) => m_items.Contains(item);
        internal bool Remove(T item) => m_items.Remove(item);
        internal void RemoveRange(int index, int count) => m_items.RemoveRange(index, count);
        internal T[] ToArray() => m_items.ToArray();

        void IList<T>.Insert(int index, T item) => Insert(index, item);
        int IList<T>.IndexOf(T item) => IndexOf(item);
        bool ICollection<T>.Contains(T item) => Contains(item);
        bool ICollection<T>.Remove(T item) => Remove(item);
        void ICollection<T>.CopyTo(T[] array, int arrayIndex) => m_items.CopyTo(array, arrayIndex);
        bool ICollection<T>.IsReadOnly => false;
    }

    public class Point3dList : RhinoList<Point3d>
    {
        public Point3dList() { }
        public Point3dList(int initialCapacity) : base(initialCapacity) { }
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }

        public void Add(double x, double y, double z) => Add(new Point3d(x, y, z));

        /// <summary>Index of the point nearest to testPoint (the first on a tie); -1 for an empty list.</summary>
        public int ClosestIndex(Point3d testPoint) => ClosestIndexInList(m_items, testPoint);

        internal static int ClosestIndexInList(IEnumerable<Point3d> list, Point3d testPoint)
        {
            int best = -1, i = 0;
            double bestDistance = double.MaxValue;
            foreach (var p in list)
            {
                double d = testPoint.DistanceToSquared(p);
                if (best < 0 || d < bestDistance) { best = i; bestDistance = d; }
                i++;
            }
            return best;
        }

        public Point3dList Duplicate() => new Point3dList(m_items);

        public void Transform(Transform xform)
        {
            for (int i = 0; i < m_items.Count; i++) m_items[i] = xform.TransformPoint(m_items[i]);
        }

        internal BoundingBox BoundingBox => new BoundingBox(m_items);
    }
}

namespace Rhino.Geometry
{
    /// <summary>Points joined by straight segments; closed when the last point repeats the first.</summary>
    public class Polyline : Rhino.Collections.Point3dList
    {
        public Polyline() { }
        public Polyline(int initialCapacity) : base(initialCapacity) { }
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

        /// <summary>At least two points and no zero-length segment.</summary>
        public bool IsValid
        {
            get
            {
                if (Count < 2) return false;
                for (int i = 1; i < Count; i++)
                    if (!m_items[i].IsValid || m_items[i] == m_items[i - 1]) return false;
                return m_items[0].IsValid;
            }
        }

        /// <summary>At least four points, the last equal to the first.</summary>
        public bool IsClosed => Count >= 4 && m_items[0].DistanceTo(m_items[Count - 1]) <= RhinoMath.ZeroTolerance;

        public double Length
        {
            get
            {
                double length = 0;
                for (int i = 1; i < Count; i++) length += m_items[i - 1].DistanceTo(m_items[i]);
                return length;
            }
        }

        internal int SegmentCount => Math.Max(0, Count - 1);
        internal Line SegmentAt(int index) => new Line(m_items[index], m_items[index + 1]);
        internal Line[] GetSegments()
        {
            var lines = new Line[SegmentCount];
            for (int i = 0; i < lines.Length; i++) lines[i] = SegmentAt(i);
            return lines;
        }

        /// <summary>The point at parameter t: segment floor(t) at its normalized parameter t - floor(t).</summary>
        internal Point3d PointAt(double t)
        {
            if (Count == 0) return Point3d.Unset;
            if (Count == 1) return m_items[0];
            int i = (int)Math.Floor(t);
            if (i < 0) i = 0;
            if (i > Count - 2) i = Count - 2;
            return Point3d.Interpolate(m_items[i], m_items[i + 1], t - i);
        }

        /// <summary>Parameter (segment index + normalized parameter on it) of the closest point.</summary>
        internal double ClosestParameter(Point3d testPoint)
        {
            if (Count < 2) return 0;
            double bestT = 0, bestDistance = double.MaxValue;
            for (int i = 0; i < Count - 1; i++)
            {
                var segment = SegmentAt(i);
                double s = RhinoMath.Clamp(segment.ClosestParameter(testPoint), 0.0, 1.0);
                double d = testPoint.DistanceToSquared(segment.PointAt(s));
                if (d < bestDistance) { bestDistance = d; bestT = i + s; }
            }
            return bestT;
        }

        public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));

        /// <summary>The average of the vertices (the repeated last point of a closed polyline counted once).</summary>
        internal Point3d CenterPoint()
        {
            int n = IsClosed ? Count - 1 : Count;
            if (n == 0) return Point3d.Unset;
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < n; i++) { x += m_items[i].X; y += m_items[i].Y; z += m_items[i].Z; }
            return new Point3d(x / n, y / n, z / n);
        }

        public new Polyline Duplicate() => new Polyline(m_items);

        /// <summary>The polyline as a PolylineCurve (typed Curve); null for fewer than two points.</summary>
        public Curve ToNurbsCurve() => Count < 2 ? null : new PolylineCurve(this);

        public PolylineCurve ToPolylineCurve() => Count < 2 ? null : new PolylineCurve(this);

        /// <summary>Regular polygon with its vertices on the circle, the first on the circle's X axis;
        /// closed (sideCount + 1 points). Null for fewer than 3 sides or an invalid circle.</summary>
        public static Polyline CreateInscribedPolygon(Circle circle, int sideCount) => RegularPolygon(circle, sideCount, 1.0);

        /// <summary>Regular polygon whose sides touch the circle (vertices at radius r / cos(π/n)), the first
        /// side touching it on the circle's X axis (first vertex at -π/n); closed (sideCount + 1 points).
        /// Null for fewer than 3 sides or an invalid circle.</summary>
        public static Polyline CreateCircumscribedPolygon(Circle circle, int sideCount) =>
            RegularPolygon(circle, sideCount, sideCount >= 3 ? 1.0 / Math.Cos(Math.PI / sideCount) : 1.0, -Math.PI / sideCount);

        private static Polyline RegularPolygon(Circle circle, int sideCount, double radiusFactor, double start = 0)
        {
            if (sideCount < 3 || !circle.IsValid) return null;
            var scaled = new Circle(circle.Plane, circle.Radius * radiusFactor);
            var polygon = new Polyline(sideCount + 1);
            for (int i = 0; i < sideCount; i++) polygon.Add(scaled.PointAt(start + 2.0 * Math.PI * i / sideCount));
            polygon.Add(polygon[0]);
            return polygon;
        }
    }
}
