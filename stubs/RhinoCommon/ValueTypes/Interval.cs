// Stand-in for the host (RhinoCommon): the Interval and UVInterval structs (a domain [T0, T1], which
// may be decreasing). Exact arithmetic; helpers used by other stand-in types are internal.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    public struct Interval
    {
        internal double m_t0, m_t1;

        public Interval(double t0, double t1) { m_t0 = t0; m_t1 = t1; }
        public Interval(Interval other) { m_t0 = other.m_t0; m_t1 = other.m_t1; }

        public double T0 { get => m_t0; set => m_t0 = value; }
        public double T1 { get => m_t1; set => m_t1 = value; }
        public double Min => Math.Min(m_t0, m_t1);
        public double Max => Math.Max(m_t0, m_t1);
        /// <summary>T1 - T0 (negative for a decreasing interval).</summary>
        public double Length => m_t1 - m_t0;
        public bool IsValid => RhinoMath.IsValidDouble(m_t0) && RhinoMath.IsValidDouble(m_t1);
        public static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        /// <summary>
        /// The indexer here only reads; RhinoCommon's Interval indexer can also set T0 or T1 by
        /// index.
        /// </summary>
        public double this[int index]
        {
            get
            {
                if (index == 0) return m_t0;
                if (index == 1) return m_t1;
                throw new IndexOutOfRangeException();
            }
        }

        internal double Mid => m_t0 == m_t1 ? m_t0 : 0.5 * (m_t0 + m_t1);
        internal bool IsIncreasing => IsValid && m_t0 < m_t1;
        internal bool IsDecreasing => IsValid && m_t0 > m_t1;
        internal bool IsSingleton => IsValid && m_t0 == m_t1;
        /// <summary>The value at normalized parameter t (exactly T0 at 0 and T1 at 1).</summary>
        internal double ParameterAt(double normalizedParameter) => Point3d.Lerp(m_t0, m_t1, normalizedParameter);
        internal double NormalizedParameterAt(double t) => m_t1 == m_t0 ? (t == m_t0 ? 0.0 : RhinoMath.UnsetValue) : (t - m_t0) / (m_t1 - m_t0);
        internal bool IncludesParameter(double t) => IsValid && Min <= t && t <= Max;
        internal bool IncludesParameter(double t, bool strict) => strict ? IsValid && Min < t && t < Max : IncludesParameter(t);
        internal void Grow(double value)
        {
            if (!IsValid) { m_t0 = m_t1 = value; return; }
            if (m_t0 <= m_t1) { if (value < m_t0) m_t0 = value; else if (value > m_t1) m_t1 = value; }
            else { if (value > m_t0) m_t0 = value; else if (value < m_t1) m_t1 = value; }
        }
        internal void MakeIncreasing() { if (m_t0 > m_t1) Swap(); }
        internal void Swap() { double t = m_t0; m_t0 = m_t1; m_t1 = t; }

        public static bool operator ==(Interval a, Interval b) => a.m_t0 == b.m_t0 && a.m_t1 == b.m_t1;
        public static bool operator !=(Interval a, Interval b) => !(a == b);

        public override bool Equals(object obj) => obj is Interval i && this == i;
        public override int GetHashCode() => m_t0.GetHashCode() ^ (m_t1.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", m_t0, m_t1);
    }

    /// <summary>A pair of intervals: a surface domain in U and V.</summary>
    public struct UVInterval
    {
        internal Interval m_u, m_v;

        public UVInterval(Interval u, Interval v) { m_u = u; m_v = v; }

        public Interval U => m_u;
        public Interval V => m_v;
        public double U0 { get => m_u.m_t0; set => m_u.m_t0 = value; }
        public double U1 { get => m_u.m_t1; set => m_u.m_t1 = value; }
        public double V0 { get => m_v.m_t0; set => m_v.m_t0 = value; }
        public double V1 { get => m_v.m_t1; set => m_v.m_t1 = value; }
        public bool IsValid => m_u.IsValid && m_v.IsValid;
    }
}
