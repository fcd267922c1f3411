// Stand-in for the host (RhinoCommon): document objects, their attributes, layers and block
// definitions. Simplified: plain data held by the in-memory document; no materials, linetypes,
// groups or history; an object's attributes are edited in place and CommitChanges only confirms it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Rhino.Geometry;
using Color = System.Drawing.Color;

namespace Rhino.DocObjects
{
    [Flags]
    public enum ObjectType
    {
        Point = 1,
        Curve = 4,
        Surface = 8,
        Brep = 0x10,
        Mesh = 0x20,
        Light = 0x100,
        Annotation = 0x200,
        InstanceReference = 0x1000,
        Grip = 0x4000,
        SubD = 0x40000,
        Phantom = 0x20000000,
        Extrusion = 0x40000000,
    }

    public enum ObjectColorSource
    {
        ColorFromLayer = 0,
        ColorFromObject = 1,
        ColorFromMaterial = 2,
        ColorFromParent = 3,
    }

    public enum TextHorizontalAlignment
    {
        Left = 0,
        Center = 1,
    }

    public enum TextVerticalAlignment
    {
        Top = 0,
        Middle = 3,
    }

    /// <summary>Only named in a `using static` line of the plug-in; no members are used.</summary>
    public sealed class PhysicallyBasedMaterial
    {
        PhysicallyBasedMaterial() { }
    }

    /// <summary>A named, indexed table entry (layer, block definition).</summary>
    public abstract class ModelComponent : Runtime.CommonObject
    {
        internal ModelComponent() { }

        public Guid Id { get; set; }
        public int Index { get; set; } = -1;
        public string Name { get; set; } = "";

        /// <summary>
        /// A name is valid when it is not empty, does not start or end with white space, does not
        /// start with a bracket, holds no control character and no "::" (the layer path separator).
        /// </summary>
        public static bool IsValidComponentName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            if (char.IsWhiteSpace(name[0]) || char.IsWhiteSpace(name[name.Length - 1])) return false;
            if ("()[]{}".IndexOf(name[0]) >= 0) return false;
            if (name.Any(char.IsControl)) return false;
            return !name.Contains("::");
        }

        internal static bool NamesEqual(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public class Layer : ModelComponent
    {
        public Layer() { }

        /// <summary>The document holding this layer; null for a layer not (yet) in a layer table.</summary>
        internal RhinoDoc Document;

        public Color Color { get; set; } = Color.Black;
        public Guid ParentLayerId { get; set; }

        public override bool IsValid => IsValidComponentName(Name);

        /// <summary>The names from the top-level layer down to this one, joined by "::".</summary>
        public string FullPath
        {
            get
            {
                var names = new List<string> { Name };
                var seen = new HashSet<Guid> { Id };
                Layer parent = Document?.Layers.FindId(ParentLayerId);
                while (parent != null && seen.Add(parent.Id))
                {
                    names.Insert(0, parent.Name);
                    parent = Document.Layers.FindId(parent.ParentLayerId);
                }
                return string.Join("::", names);
            }
        }

        /// <summary>The direct children in index order, or null when there are none.</summary>
        public Layer[] GetChildren()
        {
            if (Document == null) return null;
            Layer[] children = Document.Layers.All.Where(l => l.ParentLayerId == Id && Id != Guid.Empty).ToArray();
            return children.Length > 0 ? children : null;
        }
    }

    public class ObjectAttributes : Runtime.CommonObject
    {
        NameValueCollection userStrings = new NameValueCollection();

        public ObjectAttributes() { }

        public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;
        public int LayerIndex { get; set; }
        public int LinetypeIndex { get; set; } = -1;
        public int MaterialIndex { get; set; } = -1;
        public string Name { get; set; } = "";
        public Color ObjectColor { get; set; } = Color.Black;
        public Guid ObjectId { get; set; }
        public Color PlotColor { get; set; } = Color.Black;
        public double PlotWeight { get; set; }
        public bool Visible { get; set; } = true;
        public int WireDensity { get; set; } = 1;

        /// <summary>Set by ObjectTable.Lock/Unlock.</summary>
        internal bool Locked;

        /// <summary>The colour the object shows: its layer's colour when the colour comes from the
        /// layer, else ObjectColor (the stand-in has no materials and no parents).</summary>
        public Color DrawColor(RhinoDoc document) =>
            ColorSource == ObjectColorSource.ColorFromLayer && document?.Layers.FindIndex(LayerIndex) is Layer layer ? layer.Color : ObjectColor;

        public int UserStringCount => userStrings.Count;

        /// <summary>A copy of the key/value pairs, in the order they were first set.</summary>
        public NameValueCollection GetUserStrings() => new NameValueCollection(userStrings);

        /// <summary>Sets the value of a key; a null value removes the key. False for an empty key.</summary>
        public bool SetUserString(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) return false;
            if (value == null) userStrings.Remove(key);
            else userStrings.Set(key, value);
            return true;
        }

        internal ObjectAttributes Copy()
        {
            var copy = (ObjectAttributes)MemberwiseClone();
            copy.userStrings = new NameValueCollection(userStrings);
            return copy;
        }
    }

    /// <summary>An object of the document: its geometry and attributes.</summary>
    public class RhinoObject : Runtime.CommonObject
    {
        ObjectAttributes attributes;

        internal RhinoObject(GeometryBase geometry, ObjectAttributes attributes)
        {
            Geometry = geometry;
            this.attributes = attributes ?? new ObjectAttributes();
        }

        /// <summary>An object of the right class for this geometry (an InstanceObject for a block reference).</summary>
        internal static RhinoObject Create(GeometryBase geometry, ObjectAttributes attributes) =>
            geometry is InstanceReferenceGeometry reference
                ? new InstanceObject(reference, attributes)
                : new RhinoObject(geometry, attributes);

        /// <summary>The document holding the object; null for the pieces of an exploded block.</summary>
        internal RhinoDoc Document;
        internal bool IsDeleted;

        public Guid Id { get; internal set; }
        public GeometryBase Geometry { get; }

        /// <summary>The object's own attributes, edited in place; setting stores a copy.</summary>
        public ObjectAttributes Attributes
        {
            get => attributes;
            set
            {
                if (value == null) return;
                attributes = value.Copy();
                if (Document != null) attributes.ObjectId = Id;
            }
        }

        public string Name
        {
            get => attributes.Name;
            set => attributes.Name = value;
        }

        public bool Visible => attributes.Visible;

        public ObjectType ObjectType
        {
            get
            {
                switch (Geometry)
                {
                    case Point _: return ObjectType.Point;
                    case Curve _: return ObjectType.Curve;
                    case Extrusion _: return ObjectType.Extrusion;
                    // As in the host, a brep of one face is a surface object.
                    case Brep b: return b.Faces.Count == 1 ? ObjectType.Surface : ObjectType.Brep;
                    case Mesh _: return ObjectType.Mesh;
                    case SubD _: return ObjectType.SubD;
                    case InstanceReferenceGeometry _: return ObjectType.InstanceReference;
                    default: throw new NotImplementedException("stand-in: RhinoObject.ObjectType for " + Geometry?.GetType().Name);
                }
            }
        }

        public override bool IsValid => !IsDeleted && Geometry != null && Geometry.IsValid;

        /// <summary>Edits are made in place, so this only tells whether the object is still in the document.</summary>
        public bool CommitChanges() => Document != null && !IsDeleted;
    }

    /// <summary>A text or dimension object. The stand-in document never holds one.</summary>
    public class AnnotationObjectBase : RhinoObject
    {
        internal AnnotationObjectBase() : base(null, null) { }

        public string DisplayText => throw new NotImplementedException("stand-in: AnnotationObjectBase.DisplayText");
    }

    /// <summary>A block definition: geometry stored relative to its base point, with attributes per piece.</summary>
    public class InstanceDefinition : ModelComponent
    {
        internal InstanceDefinition(RhinoDoc document, List<GeometryBase> geometry, List<ObjectAttributes> attributes)
        {
            Document = document;
            Pieces = geometry;
            PieceAttributes = attributes;
        }

        internal readonly RhinoDoc Document;
        internal readonly List<GeometryBase> Pieces;
        internal readonly List<ObjectAttributes> PieceAttributes;
        internal string Description = "", Url = "", UrlTag = "";

        public override bool IsValid => Document != null && Index >= 0;

        /// <summary>
        /// The block instances in the document that use this definition. Block references nested in
        /// other definitions are not document objects here, so every wheretoLook gives the top-level ones.
        /// </summary>
        public InstanceObject[] GetReferences(int wheretoLook) =>
            Document.Objects.Live.OfType<InstanceObject>().Where(o => o.InstanceDefinition == this).ToArray();
    }

    /// <summary>A block instance: a definition placed by a transform.</summary>
    public class InstanceObject : RhinoObject
    {
        internal InstanceObject(InstanceReferenceGeometry reference, ObjectAttributes attributes) : base(reference, attributes) { }

        InstanceReferenceGeometry Reference => (InstanceReferenceGeometry)Geometry;

        public InstanceDefinition InstanceDefinition => Reference.Definition;
        public Transform InstanceXform => Reference.Xform;

        /// <summary>
        /// The definition's pieces as new objects (not in the document), in definition coordinates,
        /// each with its attributes and the transform that puts it where the instance shows it.
        /// </summary>
        public void Explode(bool explodeNestedInstances, out RhinoObject[] pieces, out ObjectAttributes[] pieceAttributes, out Transform[] pieceTransforms)
        {
            var p = new List<RhinoObject>();
            var a = new List<ObjectAttributes>();
            var t = new List<Transform>();
            Collect(InstanceDefinition, InstanceXform, explodeNestedInstances, p, a, t);
            pieces = p.ToArray();
            pieceAttributes = a.ToArray();
            pieceTransforms = t.ToArray();
        }

        static void Collect(InstanceDefinition definition, Transform xform, bool nested, List<RhinoObject> p, List<ObjectAttributes> a, List<Transform> t)
        {
            for (int i = 0; i < definition.Pieces.Count; i++)
            {
                GeometryBase piece = definition.Pieces[i];
                ObjectAttributes attributes = definition.PieceAttributes[i];
                if (nested && piece is InstanceReferenceGeometry inner)
                {
                    Collect(inner.Definition, Transform.Multiply(xform, inner.Xform), true, p, a, t);
                    continue;
                }
                p.Add(Create(piece.Duplicate(), attributes.Copy()));
                a.Add(attributes.Copy());
                t.Add(xform);
            }
        }
    }

    /// <summary>The geometry of a block instance: its definition and placing transform.</summary>
    internal sealed class InstanceReferenceGeometry : GeometryBase
    {
        internal InstanceReferenceGeometry(InstanceDefinition definition, Transform xform)
        {
            Definition = definition;
            Xform = xform;
        }

        internal readonly InstanceDefinition Definition;
        internal Transform Xform;

        public override bool IsValid => Definition != null && Definition.IsValid && Xform.IsValid;

        public override GeometryBase Duplicate() => new InstanceReferenceGeometry(Definition, Xform);

        public override bool Transform(Transform xform)
        {
            Xform = Rhino.Geometry.Transform.Multiply(xform, Xform);
            return true;
        }

        /// <summary>The box around the definition's pieces, each placed by the transform.</summary>
        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var corners = new List<Point3d>();
            foreach (GeometryBase piece in Definition.Pieces)
            {
                GeometryBase placed = piece.Duplicate();
                placed.Transform(Xform);
                Point3d[] c = DocGeometry.Corners(placed.GetBoundingBox(accurate));
                if (c != null) corners.AddRange(c);
            }
            return DocGeometry.BoxAround(corners);
        }
    }

    /// <summary>Bounding-box helpers built on the geometry types' public members.</summary>
    internal static class DocGeometry
    {
        /// <summary>The 8 corners of a box (bit 0: x max, bit 1: y max, bit 2: z max), or null for an empty box.</summary>
        internal static Point3d[] Corners(BoundingBox bbox)
        {
            var box = new Box(bbox);
            Interval x = box.X, y = box.Y, z = box.Z;
            if (!x.IsValid || !y.IsValid || !z.IsValid || x.T0 > x.T1 || y.T0 > y.T1 || z.T0 > z.T1) return null;
            Plane plane = box.Plane;
            var corners = new Point3d[8];
            for (int i = 0; i < 8; i++)
                corners[i] = plane.Origin
                    + plane.XAxis * ((i & 1) == 0 ? x.T0 : x.T1)
                    + plane.YAxis * ((i & 2) == 0 ? y.T0 : y.T1)
                    + plane.ZAxis * ((i & 4) == 0 ? z.T0 : z.T1);
            return corners;
        }

        internal static BoundingBox BoxAround(IEnumerable<Point3d> points) =>
            new Box(Plane.WorldXY, new Rhino.Collections.Point3dList(points.ToArray())).BoundingBox;
    }

    public class ViewInfo
    {
        internal ViewInfo(string name, ViewportInfo viewport)
        {
            Name = name;
            Viewport = viewport;
        }

        public string Name { get; }
        public ViewportInfo Viewport { get; }
    }

    /// <summary>A saved viewport: its screen rectangle and its parallel projection's screen axes.</summary>
    public class ViewportInfo
    {
        internal ViewportInfo(System.Drawing.Rectangle screenPort, Vector3d cameraX, Vector3d cameraY)
        {
            ScreenPort = screenPort;
            CameraX = cameraX;
            CameraY = cameraY;
        }

        public System.Drawing.Rectangle ScreenPort { get; }
        internal readonly Vector3d CameraX, CameraY;
    }
}
