// Stand-in for the host (Grasshopper): the conversions Grasshopper makes between data types when data
// flows into a parameter or out of it into SolveInstance. Simplified to the types the plug-in uses.
using System;
using System.Drawing;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    internal static class Conversion
    {
        /// <summary>Wraps a value in the goo type Grasshopper gives it.</summary>
        internal static IGH_Goo Wrap(object data)
        {
            switch (data)
            {
                case IGH_Goo goo: return goo;
                case double d: return new GH_Number(d);
                case int i: return new GH_Integer(i);
                case bool b: return new GH_Boolean(b);
                case string s: return new GH_String(s);
                case Point3d p: return new GH_Point(p);
                case Vector3d v: return new GH_Vector(v);
                case Line l: return new GH_Line(l);
                case Arc a: return new GH_Arc(a);
                case Circle c: return new GH_Circle(c);
                case Rectangle3d r: return new GH_Rectangle(r);
                case Box x: return new GH_Box(x);
                case Interval n: return new GH_Interval(n);
                case Color c: return new GH_Colour(c);
                case Curve c: return new GH_Curve(c);
                case Brep b: return new GH_Brep(b);
                case Extrusion e: return new GH_Extrusion(e);
                case Surface s: return new GH_Surface(s);
                case Mesh m: return new GH_Mesh(m);
                case SubD s: return new GH_SubD(s);
                default: return new GH_ObjectWrapper(data);
            }
        }

        /// <summary>Converts goo to a value of the target type, as Grasshopper does for GetData.</summary>
        internal static bool TryConvert(IGH_Goo goo, Type target, out object value)
        {
            value = null;
            if (goo == null) return false;
            if (target.IsInstanceOfType(goo)) { value = goo; return true; }
            object v = goo.ScriptVariable();
            if (v != null && target.IsInstanceOfType(v)) { value = v; return true; }
            switch (v)
            {
                case null: return false;
                case double d:
                    if (target == typeof(int)) { value = (int)Math.Round(d); return true; }
                    if (target == typeof(bool)) { value = d != 0; return true; }
                    if (target == typeof(string)) { value = d.ToString(System.Globalization.CultureInfo.InvariantCulture); return true; }
                    if (target == typeof(Interval)) { value = new Interval(0, d); return true; }
                    break;
                case int i:
                    if (target == typeof(double)) { value = (double)i; return true; }
                    if (target == typeof(bool)) { value = i != 0; return true; }
                    if (target == typeof(string)) { value = i.ToString(); return true; }
                    if (target == typeof(Interval)) { value = new Interval(0, i); return true; }
                    break;
                case bool b:
                    if (target == typeof(double)) { value = b ? 1.0 : 0.0; return true; }
                    if (target == typeof(int)) { value = b ? 1 : 0; return true; }
                    if (target == typeof(string)) { value = b ? "True" : "False"; return true; }
                    break;
                // A string converts only to double, int, bool or Guid in this stub. Grasshopper
                // also parses strings into points and other types.
                case string s:
                    var inv = System.Globalization.CultureInfo.InvariantCulture;
                    if (target == typeof(double) && double.TryParse(s, System.Globalization.NumberStyles.Float, inv, out double ds)) { value = ds; return true; }
                    if (target == typeof(int) && double.TryParse(s, System.Globalization.NumberStyles.Float, inv, out double di)) { value = (int)Math.Round(di); return true; }
                    if (target == typeof(bool) && bool.TryParse(s, out bool bs)) { value = bs; return true; }
                    if (target == typeof(Guid) && Guid.TryParse(s, out Guid gs)) { value = gs; return true; }
                    return false;
                case Point3d p:
                    if (target == typeof(Vector3d)) { value = new Vector3d(p.X, p.Y, p.Z); return true; }
                    if (target == typeof(Plane)) { value = new Plane(p, Vector3d.ZAxis); return true; }
                    if (target == typeof(GeometryBase)) { value = new Rhino.Geometry.Point(p); return true; }
                    break;
                case Vector3d vec:
                    if (target == typeof(Point3d)) { value = new Point3d(vec.X, vec.Y, vec.Z); return true; }
                    break;
                case Line l:
                    if (target.IsAssignableFrom(typeof(LineCurve))) { value = new LineCurve(l); return true; }
                    break;
                case Arc a:
                    if (target.IsAssignableFrom(typeof(ArcCurve))) { value = new ArcCurve(a); return true; }
                    break;
                case Circle c:
                    if (target.IsAssignableFrom(typeof(ArcCurve))) { value = new ArcCurve(c); return true; }
                    break;
                case Rectangle3d r:
                    if (target.IsAssignableFrom(typeof(PolylineCurve))) { value = r.ToPolyline().ToPolylineCurve(); return true; }
                    break;
                case Box x:
                    if (target.IsAssignableFrom(typeof(Brep))) { value = x.ToBrep(); return true; }
                    break;
                case Extrusion e:
                    if (target.IsAssignableFrom(typeof(Brep))) { value = e.ToBrep(); return true; }
                    break;
                case Brep br:
                    if (target == typeof(Surface) && br.Faces.Count == 1) { value = br.Faces[0]; return true; }
                    break;
                case Surface sf:
                    if (target.IsAssignableFrom(typeof(Brep))) { value = sf.ToBrep(); return true; }
                    break;
            }
            if (v is IConvertible && (target == typeof(double) || target == typeof(int)))
            {
                try { value = System.Convert.ChangeType(v, target); return true; } catch (Exception) { }
            }
            if (target == typeof(string)) { value = v.ToString(); return true; }
            return false;
        }
    }
}
