// Stand-in for the host (RhinoCommon): the document's tables (objects, layers, block definitions,
// named views, views). Simplified: plain lists in memory; an added object keeps a copy of the given
// geometry and attributes; names compare without regard to case; deleted entries are only flagged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Display;
using Rhino.Geometry;
using Rectangle = System.Drawing.Rectangle;

namespace Rhino.DocObjects.Tables
{
    public sealed class ObjectTable
    {
        readonly RhinoDoc doc;
        readonly List<RhinoObject> objects = new List<RhinoObject>();

        internal ObjectTable(RhinoDoc doc) { this.doc = doc; }

        /// <summary>The objects not deleted, in the order they were added.</summary>
        internal IEnumerable<RhinoObject> Live => objects.Where(o => !o.IsDeleted);

        /// <summary>
        /// Adds an object holding this geometry (the caller's copy) and a copy of the attributes.
        /// Invalid geometry adds nothing (Guid.Empty). The attributes' ObjectId is used when it is
        /// set and free; an unknown layer index becomes the current layer.
        /// </summary>
        Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null || !geometry.IsValid) return Guid.Empty;
            ObjectAttributes stored = attributes?.Copy() ?? new ObjectAttributes();
            if (doc.Layers.FindIndex(stored.LayerIndex) == null) stored.LayerIndex = doc.Layers.CurrentLayerIndex;
            Guid id = stored.ObjectId;
            if (id == Guid.Empty || objects.Any(o => o.Id == id)) id = Guid.NewGuid();
            stored.ObjectId = id;
            RhinoObject obj = RhinoObject.Create(geometry, stored);
            obj.Id = id;
            obj.Document = doc;
            objects.Add(obj);
            return id;
        }

        public Guid AddArc(Arc arc, ObjectAttributes attributes) => arc.IsValid ? Add(new ArcCurve(arc), attributes) : Guid.Empty;
        public Guid AddBox(Box box, ObjectAttributes attributes) => box.IsValid ? Add(box.ToBrep(), attributes) : Guid.Empty;
        public Guid AddBrep(Brep brep, ObjectAttributes attributes) => Add(brep?.Duplicate(), attributes);
        public Guid AddCircle(Circle circle, ObjectAttributes attributes) => Add(new ArcCurve(circle), attributes);
        public Guid AddCurve(Curve curve, ObjectAttributes attributes) => Add(curve?.Duplicate(), attributes);
        public Guid AddExtrusion(Extrusion extrusion, ObjectAttributes attributes) => Add(extrusion?.Duplicate(), attributes);
        public Guid AddLine(Line line, ObjectAttributes attributes) => line.IsValid ? Add(new LineCurve(line), attributes) : Guid.Empty;
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh?.Duplicate(), attributes);
        public Guid AddPoint(Point3d point, ObjectAttributes attributes) => point.IsValid ? Add(new Point(point), attributes) : Guid.Empty;
        public Guid AddSubD(SubD subD, ObjectAttributes attributes) => Add(subD?.Duplicate(), attributes);
        /// <summary>Adds the surface as a brep of one face, as the host stores it.</summary>
        public Guid AddSurface(Surface surface, ObjectAttributes attributes) => Add(surface?.ToBrep(), attributes);

        /// <summary>Adds the rectangle as a closed polyline curve through its four corners.</summary>
        public Guid AddRectangle(Rectangle3d rectangle, ObjectAttributes attributes)
        {
            if (!rectangle.IsValid) return Guid.Empty;
            Plane p = rectangle.Plane;
            Interval x = rectangle.X, y = rectangle.Y;
            var corners = new[]
            {
                p.Origin + p.XAxis * x.T0 + p.YAxis * y.T0,
                p.Origin + p.XAxis * x.T1 + p.YAxis * y.T0,
                p.Origin + p.XAxis * x.T1 + p.YAxis * y.T1,
                p.Origin + p.XAxis * x.T0 + p.YAxis * y.T1,
                p.Origin + p.XAxis * x.T0 + p.YAxis * y.T0,
            };
            return Add(new PolylineCurve(corners), attributes);
        }

        /// <summary>Adds an instance of the block definition at this index, placed by the transform.</summary>
        public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform, ObjectAttributes attributes)
        {
            InstanceDefinition definition = doc.InstanceDefinitions.FindIndex(instanceDefinitionIndex);
            if (definition == null) return Guid.Empty;
            return Add(new InstanceReferenceGeometry(definition, instanceXform), attributes);
        }

        public bool Delete(Guid objectId, bool quiet)
        {
            RhinoObject obj = FindId(objectId);
            if (obj == null) return false;
            obj.IsDeleted = true;
            return true;
        }

        /// <summary>Adds a copy of the object (geometry and attributes) under a new id.</summary>
        public Guid Duplicate(RhinoObject source)
        {
            if (source?.Geometry == null) return Guid.Empty;
            ObjectAttributes attributes = source.Attributes.Copy();
            attributes.ObjectId = Guid.Empty;
            return Add(source.Geometry.Duplicate(), attributes);
        }

        public RhinoObject Find(Guid objectId) => FindId(objectId);

        public RhinoObject FindId(Guid id) => id == Guid.Empty ? null : Live.FirstOrDefault(o => o.Id == id);

        /// <summary>The objects on this layer (found by its id, else by its index); empty when none.</summary>
        public RhinoObject[] FindByLayer(Layer layer)
        {
            if (layer == null) return new RhinoObject[0];
            Layer inDoc = doc.Layers.FindId(layer.Id) ?? doc.Layers.FindIndex(layer.Index);
            if (inDoc == null) return new RhinoObject[0];
            return Live.Where(o => o.Attributes.LayerIndex == inDoc.Index).ToArray();
        }

        /// <summary>Locks an object of this document; false when it is not one or is already locked.</summary>
        public bool Lock(RhinoObject obj, bool ignoreLayerMode) => SetLocked(obj, true);

        public bool Unlock(RhinoObject obj, bool ignoreLayerMode) => SetLocked(obj, false);

        bool SetLocked(RhinoObject obj, bool locked)
        {
            if (obj == null || obj.Document != doc || obj.IsDeleted || obj.Attributes.Locked == locked) return false;
            obj.Attributes.Locked = locked;
            return true;
        }
    }

    public sealed class LayerTable
    {
        readonly RhinoDoc doc;
        readonly List<Layer> layers = new List<Layer>();

        internal LayerTable(RhinoDoc doc)
        {
            this.doc = doc;
            Add(new Layer { Name = "Default" });
        }

        internal IEnumerable<Layer> All => layers;
        internal int CurrentLayerIndex { get; private set; }

        public Layer CurrentLayer => layers[CurrentLayerIndex];

        /// <summary>
        /// Adds a copy of the layer and returns its index. Fails (-1) for an invalid name, an unknown
        /// parent, or a sibling of the same name. A missing or used id is replaced by a new one.
        /// </summary>
        public int Add(Layer layer)
        {
            if (layer == null || !ModelComponent.IsValidComponentName(layer.Name)) return -1;
            Guid parentId = layer.ParentLayerId;
            if (parentId != Guid.Empty && FindId(parentId) == null) return -1;
            if (layers.Any(l => l.ParentLayerId == parentId && ModelComponent.NamesEqual(l.Name, layer.Name))) return -1;
            Guid id = layer.Id == Guid.Empty || FindId(layer.Id) != null ? Guid.NewGuid() : layer.Id;
            var stored = new Layer
            {
                Name = layer.Name,
                Color = layer.Color,
                ParentLayerId = parentId,
                Id = id,
                Index = layers.Count,
                Document = doc,
            };
            layers.Add(stored);
            return stored.Index;
        }

        public Layer FindId(Guid layerId) => layerId == Guid.Empty ? null : layers.FirstOrDefault(l => l.Id == layerId);

        public Layer FindIndex(int index) => index >= 0 && index < layers.Count ? layers[index] : null;

        /// <summary>The first layer (at any depth) with this name, or null.</summary>
        public Layer FindName(string layerName) => FindName(layerName, 0);

        /// <summary>The first layer with this name at startIndex or after, or null.</summary>
        public Layer FindName(string layerName, int startIndex) =>
            layers.Skip(Math.Max(0, startIndex)).FirstOrDefault(l => ModelComponent.NamesEqual(l.Name, layerName));

        public bool SetCurrentLayerIndex(int layerIndex, bool quiet)
        {
            if (FindIndex(layerIndex) == null) return false;
            CurrentLayerIndex = layerIndex;
            return true;
        }
    }

    public sealed class InstanceDefinitionTable : IEnumerable<InstanceDefinition>
    {
        readonly RhinoDoc doc;
        readonly List<InstanceDefinition> definitions = new List<InstanceDefinition>();

        internal InstanceDefinitionTable(RhinoDoc doc) { this.doc = doc; }

        public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes) =>
            Add(name, description, "", "", basePoint, geometry, attributes);

        /// <summary>
        /// Adds a block definition holding copies of the geometry moved so that basePoint is at the
        /// origin, and copies of the attributes (defaults where fewer are given). Returns its index,
        /// or -1 for an invalid or used name, an invalid base point, or no, null or invalid geometry.
        /// </summary>
        public int Add(string name, string description, string url, string urlTag, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes)
        {
            if (!ModelComponent.IsValidComponentName(name) || Find(name) != null || !basePoint.IsValid || geometry == null) return -1;
            List<GeometryBase> source = geometry.ToList();
            if (source.Count == 0 || source.Any(g => g == null || !g.IsValid)) return -1;
            List<ObjectAttributes> given = attributes?.ToList() ?? new List<ObjectAttributes>();

            Transform toOrigin = Transform.Translation(Point3d.Origin - basePoint);
            var pieces = new List<GeometryBase>();
            var pieceAttributes = new List<ObjectAttributes>();
            for (int i = 0; i < source.Count; i++)
            {
                GeometryBase piece = source[i].Duplicate();
                piece.Transform(toOrigin);
                pieces.Add(piece);
                pieceAttributes.Add(i < given.Count && given[i] != null ? given[i].Copy() : new ObjectAttributes());
            }
            var definition = new InstanceDefinition(doc, pieces, pieceAttributes)
            {
                Name = name,
                Id = Guid.NewGuid(),
                Index = definitions.Count,
                Description = description ?? "",
                Url = url ?? "",
                UrlTag = urlTag ?? "",
            };
            definitions.Add(definition);
            return definition.Index;
        }

        public InstanceDefinition Find(string instanceDefinitionName) =>
            definitions.FirstOrDefault(d => ModelComponent.NamesEqual(d.Name, instanceDefinitionName));

        internal InstanceDefinition FindIndex(int index) => index >= 0 && index < definitions.Count ? definitions[index] : null;

        public IEnumerator<InstanceDefinition> GetEnumerator() => definitions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class NamedViewTable
    {
        readonly List<ViewInfo> views = new List<ViewInfo>();

        internal NamedViewTable() { }

        public int Count => views.Count;

        public ViewInfo this[int index] => index >= 0 && index < views.Count ? views[index] : null;

        /// <summary>Saves the viewport's projection and screen rectangle under a name; returns its index.</summary>
        internal int Add(string name, RhinoViewport viewport)
        {
            views.Add(new ViewInfo(name, new ViewportInfo(viewport.ScreenPort, viewport.CameraX, viewport.CameraY)));
            return views.Count - 1;
        }

        /// <summary>Gives the viewport the named view's projection.</summary>
        public bool Restore(int index, RhinoViewport viewport)
        {
            ViewInfo view = this[index];
            if (view == null || viewport == null) return false;
            viewport.CameraX = view.Viewport.CameraX;
            viewport.CameraY = view.Viewport.CameraY;
            return true;
        }
    }

    public sealed class ViewTable
    {
        readonly RhinoDoc doc;
        readonly List<RhinoView> views = new List<RhinoView>();
        readonly List<RhinoView> standard = new List<RhinoView>();
        static readonly Rectangle standardPort = new Rectangle(0, 0, 800, 600);

        internal ViewTable(RhinoDoc doc)
        {
            this.doc = doc;
            double s2 = Math.Sqrt(2), s6 = Math.Sqrt(6);
            AddStandard("Top", new Vector3d(1, 0, 0), new Vector3d(0, 1, 0), DisplayModeDescription.WireframeId);
            AddStandard("Front", new Vector3d(1, 0, 0), new Vector3d(0, 0, 1), DisplayModeDescription.WireframeId);
            AddStandard("Right", new Vector3d(0, 1, 0), new Vector3d(0, 0, 1), DisplayModeDescription.WireframeId);
            // Seen from (+x, -y, +z) towards the origin, drawn as a parallel projection.
            AddStandard("Perspective", new Vector3d(1 / s2, 1 / s2, 0), new Vector3d(-1 / s6, 1 / s6, 2 / s6), DisplayModeDescription.ShadedId);
            ActiveView = standard[3];
        }

        void AddStandard(string name, Vector3d x, Vector3d y, Guid displayModeId)
        {
            var view = new RhinoView(doc, new RhinoViewport(name, x, y, standardPort, displayModeId));
            views.Add(view);
            standard.Add(view);
        }

        public RhinoView ActiveView { get; private set; }

        /// <summary>Opens a new view (which becomes the active one) with this title, projection and screen rectangle.</summary>
        public RhinoView Add(string title, DefinedViewportProjection projection, Rectangle position, bool floating)
        {
            if (projection != DefinedViewportProjection.Top) throw new NotImplementedException("stand-in: ViewTable.Add (projection " + projection + ")");
            var view = new RhinoView(doc, new RhinoViewport(title ?? "", new Vector3d(1, 0, 0), new Vector3d(0, 1, 0), position, DisplayModeDescription.WireframeId));
            views.Add(view);
            ActiveView = view;
            return view;
        }

        /// <summary>The Top, Front, Right and Perspective views still open.</summary>
        public RhinoView[] GetStandardRhinoViews() => standard.Where(views.Contains).ToArray();

        /// <summary>Nothing to do: the stand-in draws a view only when it is captured.</summary>
        public void Redraw() { }

        internal bool Close(RhinoView view)
        {
            if (!views.Remove(view)) return false;
            if (ActiveView == view) ActiveView = views.LastOrDefault();
            return true;
        }
    }
}
