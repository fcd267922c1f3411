// Stand-in for the host (Grasshopper): the goo types that wrap data on the canvas.
// Simplified: a goo holds its value; TypeName is the name Grasshopper shows; IsValid asks the value.
using System.Drawing;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    /// <summary>
    /// Unlike Grasshopper's IGH_Goo, this stub declares no CastFrom, CastTo or Duplicate, so goo
    /// here cannot convert itself to or from other types or make a copy of itself.
    /// </summary>
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        /// <summary>The plain value inside, as a script would see it.</summary>
        object ScriptVariable();
    }

    /// <summary>
    /// Empty in this stub, unlike Grasshopper's IGH_GeometricGoo, which declares geometric members
    /// such as Boundingbox, Transform and Morph.
    /// </summary>
    public interface IGH_GeometricGoo : IGH_Goo { }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo() { }
        protected GH_Goo(T value) { Value = value; }

        public T Value { get; set; }
        public virtual bool IsValid => Value != null;
        public abstract string TypeName { get; }
        public virtual object ScriptVariable() => Value;
        public override string ToString() => Value?.ToString() ?? "Null";
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo() { }
        protected GH_GeometricGoo(T value) : base(value) { }
        public override bool IsValid => Value is Rhino.Runtime.CommonObject c ? c.IsValid : Value != null;
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) : base(value) { }
        public override bool IsValid => Rhino.RhinoMath.IsValidDouble(Value);
        public override string TypeName => "Number";
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) : base(value) { }
        public override string TypeName => "Integer";
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public override string TypeName => "Boolean";
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String() { }
        public GH_String(string value) : base(value) { }
        public override string TypeName => "Text";
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) : base(value) { }
        public override string TypeName => "Colour";
    }

    public class GH_Interval : GH_Goo<Interval>
    {
        public GH_Interval() { }
        public GH_Interval(Interval value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Domain";
    }

    /// <summary>Any other value, wrapped as is.</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }
        public override string TypeName => Value == null ? "Null" : Value.GetType().Name;
    }

    public class GH_Point : GH_GeometricGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Point";
    }

    public class GH_Vector : GH_GeometricGoo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Vector";
    }

    public class GH_Line : GH_GeometricGoo<Line>
    {
        public GH_Line() { }
        public GH_Line(Line value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Line";
    }

    public class GH_Arc : GH_GeometricGoo<Arc>
    {
        public GH_Arc() { }
        public GH_Arc(Arc value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Arc";
    }

    public class GH_Circle : GH_GeometricGoo<Circle>
    {
        public GH_Circle() { }
        public GH_Circle(Circle value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Circle";
    }

    public class GH_Rectangle : GH_GeometricGoo<Rectangle3d>
    {
        public GH_Rectangle() { }
        public GH_Rectangle(Rectangle3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Rectangle";
    }

    public class GH_Box : GH_GeometricGoo<Box>
    {
        public GH_Box() { }
        public GH_Box(Box value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Box";
    }

    public class GH_Curve : GH_GeometricGoo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
        public override string TypeName => "Curve";
    }

    public class GH_Brep : GH_GeometricGoo<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep value) : base(value) { }
        public override string TypeName => "Brep";
    }

    /// <summary>A surface; Grasshopper keeps it as a single-face Brep.</summary>
    public class GH_Surface : GH_GeometricGoo<Brep>
    {
        public GH_Surface() { }
        public GH_Surface(Surface value) : base(value?.ToBrep()) { }
        public GH_Surface(Brep value) : base(value) { }
        public override string TypeName => "Surface";
    }

    public class GH_Extrusion : GH_GeometricGoo<Extrusion>
    {
        public GH_Extrusion() { }
        public GH_Extrusion(Extrusion value) : base(value) { }
        public override string TypeName => "Extrusion";
    }

    public class GH_Mesh : GH_GeometricGoo<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh value) : base(value) { }
        public override string TypeName => "Mesh";
    }

    public class GH_SubD : GH_GeometricGoo<SubD>
    {
        public GH_SubD() { }
        public GH_SubD(SubD value) : base(value) { }
        public override string TypeName => "SubD";
    }
}
