// Stand-in for the host (RhinoCommon): the 4x4 Transform matrix (row-major, acting on column vectors:
// p' = M·p) with its exact constructors. `new Transform()` is the zero matrix, as a struct default.
using System;

namespace Rhino.Geometry
{
    public struct Transform
    {
        internal double M00, M01, M02, M03;
        internal double M10, M11, M12, M13;
        internal double M20, M21, M22, M23;
        internal double M30, M31, M32, M33;

        internal double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
                    case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
                    case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
                    case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
                    case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
                    case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
                    case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>All entries are valid numbers, as the host documents it (the zero matrix is valid).</summary>
        public bool IsValid
        {
            get
            {
                for (int i = 0; i < 16; i++)
                    if (!RhinoMath.IsValidDouble(this[i / 4, i % 4])) return false;
                return true;
            }
        }

        public static Transform Identity => new Transform { M00 = 1, M11 = 1, M22 = 1, M33 = 1 };

        internal bool IsAffine => M30 == 0 && M31 == 0 && M32 == 0 && M33 == 1;

        /// <summary>Matrix product a·b: b is applied first, then a.</summary>
        public static Transform Multiply(Transform a, Transform b)
        {
            var r = new Transform();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public static Transform Translation(Vector3d motion)
        {
            var t = Identity;
            t.M03 = motion.X; t.M13 = motion.Y; t.M23 = motion.Z;
            return t;
        }

        /// <summary>Uniform scale about the anchor point.</summary>
        public static Transform Scale(Point3d anchor, double scaleFactor)
        {
            var t = Identity;
            t.M00 = t.M11 = t.M22 = scaleFactor;
            double k = 1.0 - scaleFactor;
            t.M03 = anchor.X * k; t.M13 = anchor.Y * k; t.M23 = anchor.Z * k;
            return t;
        }

        /// <summary>Right-handed rotation by angleRadians about the axis through the center point.
        /// A zero axis gives the identity.</summary>
        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            RhinoMath.CosSin(angleRadians, out double c, out double s);
            return Rotation(s, c, rotationAxis, rotationCenter);
        }

        /// <summary>The rotation about the center that turns startDirection onto endDirection (about their
        /// common normal). Parallel directions give the identity, opposite ones a half turn about an axis
        /// perpendicular to the start direction.</summary>
        public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
        {
            Vector3d a = startDirection, b = endDirection;
            if (!a.Unitize() || !b.Unitize()) return Identity;
            Vector3d axis = Vector3d.CrossProduct(a, b);
            double s = axis.Length, c = Vector3d.Multiply(a, b);
            if (s == 0)
            {
                if (c > 0) return Identity;
                axis.PerpendicularTo(a);
                return Rotation(0.0, -1.0, axis, rotationCenter);
            }
            double len = Math.Sqrt(s * s + c * c);
            return Rotation(s / len, c / len, axis, rotationCenter);
        }

        /// <summary>Rodrigues' rotation from the sine and cosine of the angle.</summary>
        internal static Transform Rotation(double sin, double cos, Vector3d axis, Point3d center)
        {
            if (!axis.Unitize()) return Identity;
            double x = axis.X, y = axis.Y, z = axis.Z, k = 1.0 - cos;
            var t = Identity;
            t.M00 = cos + k * x * x; t.M01 = k * x * y - sin * z; t.M02 = k * x * z + sin * y;
            t.M10 = k * y * x + sin * z; t.M11 = cos + k * y * y; t.M12 = k * y * z - sin * x;
            t.M20 = k * z * x - sin * y; t.M21 = k * z * y + sin * x; t.M22 = cos + k * z * z;
            t.SetFixedPoint(center);
            return t;
        }

        /// <summary>Sets the translation column so the linear part keeps the point in place.</summary>
        private void SetFixedPoint(Point3d p)
        {
            M03 = p.X - (M00 * p.X + M01 * p.Y + M02 * p.Z);
            M13 = p.Y - (M10 * p.X + M11 * p.Y + M12 * p.Z);
            M23 = p.Z - (M20 * p.X + M21 * p.Y + M22 * p.Z);
        }

        /// <summary>Moves and turns geometry from plane0 to plane1: the point O0 + aX0 + bY0 + cZ0 goes to
        /// O1 + aX1 + bY1 + cZ1.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            // Linear part R = F1 · F0ᵀ (F = the matrix whose columns are the plane axes).
            var t = Identity;
            Vector3d[] a0 = { plane0.XAxis, plane0.YAxis, plane0.ZAxis };
            Vector3d[] a1 = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    t[i, j] = Comp(a1[0], i) * Comp(a0[0], j) + Comp(a1[1], i) * Comp(a0[1], j) + Comp(a1[2], i) * Comp(a0[2], j);
            Point3d o0 = plane0.Origin, o1 = plane1.Origin;
            t.M03 = o1.X - (t.M00 * o0.X + t.M01 * o0.Y + t.M02 * o0.Z);
            t.M13 = o1.Y - (t.M10 * o0.X + t.M11 * o0.Y + t.M12 * o0.Z);
            t.M23 = o1.Z - (t.M20 * o0.X + t.M21 * o0.Y + t.M22 * o0.Z);
            return t;
        }

        /// <summary>Change of basis: maps the coordinates (a, b, c) of a point relative to plane0 to its
        /// coordinates relative to plane1. ChangeBasis(WorldXY, plane) maps world points into the plane's
        /// local coordinates.</summary>
        public static Transform ChangeBasis(Plane plane0, Plane plane1)
        {
            // Linear part R = F1ᵀ · F0, translation F1ᵀ · (O0 - O1).
            var t = Identity;
            Vector3d[] a0 = { plane0.XAxis, plane0.YAxis, plane0.ZAxis };
            Vector3d[] a1 = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    t[i, j] = Vector3d.Multiply(a1[i], a0[j]);
                t[i, 3] = Vector3d.Multiply(a1[i], plane0.Origin - plane1.Origin);
            }
            return t;
        }

        /// <summary>Orthogonal projection onto the plane.</summary>
        public static Transform PlanarProjection(Plane plane)
        {
            Vector3d n = plane.ZAxis;
            n.Unitize();
            double[] v = { n.X, n.Y, n.Z };
            var t = Identity;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    t[i, j] = (i == j ? 1.0 : 0.0) - v[i] * v[j];
            t.SetFixedPoint(plane.Origin);
            return t;
        }

        /// <summary>Reflection in the plane.</summary>
        internal static Transform Mirror(Plane mirrorPlane)
        {
            Vector3d n = mirrorPlane.ZAxis;
            n.Unitize();
            double[] v = { n.X, n.Y, n.Z };
            var t = Identity;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    t[i, j] = (i == j ? 1.0 : 0.0) - 2.0 * v[i] * v[j];
            t.SetFixedPoint(mirrorPlane.Origin);
            return t;
        }

        private static double Comp(Vector3d v, int i) => i == 0 ? v.X : (i == 1 ? v.Y : v.Z);

        internal Point3d TransformPoint(Point3d p)
        {
            double x = M00 * p.X + M01 * p.Y + M02 * p.Z + M03;
            double y = M10 * p.X + M11 * p.Y + M12 * p.Z + M13;
            double z = M20 * p.X + M21 * p.Y + M22 * p.Z + M23;
            double w = M30 * p.X + M31 * p.Y + M32 * p.Z + M33;
            if (w != 1.0 && w != 0.0) { x /= w; y /= w; z /= w; }
            return new Point3d(x, y, z);
        }

        internal Vector3d TransformVector(Vector3d v) => new Vector3d(
            M00 * v.X + M01 * v.Y + M02 * v.Z,
            M10 * v.X + M11 * v.Y + M12 * v.Z,
            M20 * v.X + M21 * v.Y + M22 * v.Z);

        /// <summary>The inverse matrix (Gauss-Jordan with partial pivoting); false when singular.</summary>
        internal bool TryGetInverse(out Transform inverse)
        {
            var a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) a[i, j] = this[i, j];
                a[i, 4 + i] = 1.0;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                if (a[pivot, col] == 0) { inverse = Identity; return false; }
                if (pivot != col) for (int j = 0; j < 8; j++) { double tmp = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = tmp; }
                double d = a[col, col];
                for (int j = 0; j < 8; j++) a[col, j] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == col || a[r, col] == 0) continue;
                    double f = a[r, col];
                    for (int j = 0; j < 8; j++) a[r, j] -= f * a[col, j];
                }
            }
            inverse = new Transform();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++) inverse[i, j] = a[i, 4 + j];
            return true;
        }
    }
}
