// Stand-in for the host (Grasshopper): the document objects, components and the solve.
// Simplified: no canvas or UI; a component is solved when the host (the example or a test) calls
// ComputeData(), the way Grasshopper solves it: inputs' data (or their defaults) go in, item inputs
// are matched branch by branch by the longest list, SolveInstance runs once per iteration and the
// outputs are gathered per iteration. ExpireSolution(true) during a solve makes it solve again.
// An exception thrown by SolveInstance ends the solve with an error message, as in Grasshopper.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }

    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }

    [Flags]
    public enum GH_Exposure
    {
        hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32,
        senary = 64, septenary = 128, obscure = 65536
    }

    public interface IGH_InstanceDescription
    {
        string Name { get; }
        string NickName { get; }
        string Description { get; }
        string Category { get; }
        string SubCategory { get; }
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription
    {
        Guid ComponentGuid { get; }
        GH_Exposure Exposure { get; }
        GH_Document OnPingDocument();
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        bool Locked { get; set; }
        void ComputeData();
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
    }

    public interface IGH_Component : IGH_ActiveObject
    {
        GH_ComponentParamServer Params { get; }
    }

    public interface IGH_Attributes
    {
        PointF Pivot { get; }
    }

    public interface IGH_Param : IGH_ActiveObject
    {
        GH_ParamAccess Access { get; }
        bool Optional { get; set; }
        IGH_Attributes Attributes { get; }
        GH_Structure<IGH_Goo> VolatileData { get; }
        void AddVolatileData(GH_Path path, int index, object data);
        void ClearData();
    }

    public interface IGH_PreviewArgs
    {
        Rhino.Display.DisplayPipeline Display { get; }
    }

    public class GH_InstanceDescription : IGH_InstanceDescription
    {
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
        }
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
    }

    public abstract class GH_DocumentObject : GH_InstanceDescription, IGH_DocumentObject
    {
        internal GH_Document Document;

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        /// <summary>The icon the host shows on the toolbar and canvas.</summary>
        public Bitmap Icon_24x24 => Icon;
        public GH_Document OnPingDocument() => Document;

        /// <summary>Asks the host to solve this object again; during a solve, right after it.</summary>
        public void ExpireSolution(bool recompute)
        {
            // With recompute false nothing happens here, and true only asks ComputeData for
            // another pass; Grasshopper expires the object in both cases, clearing its output
            // data.
            if (recompute) ExpireRequested = true;
        }
        internal bool ExpireRequested;
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<(GH_RuntimeMessageLevel Level, string Text)> messages = new List<(GH_RuntimeMessageLevel, string)>();

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public bool Locked { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => messages.Add((level, text));

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            messages.Where(m => m.Level == level).Select(m => m.Text).ToList();

        public void ClearRuntimeMessages() => messages.Clear();

        public abstract void ComputeData();
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

        /// <summary>The text shown under the component.</summary>
        public string Message { get; set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        /// <summary>
        /// ClippingBox is always empty and both Draw methods draw nothing here; Grasshopper's
        /// defaults bound and draw the previewable geometry in the component's outputs.
        /// </summary>
        public virtual BoundingBox ClippingBox => BoundingBox.Empty;
        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }

        /// <summary>Solves the component as the host does, and again while it asks to be expired.</summary>
        public override void ComputeData()
        {
            // Grasshopper solves a component once per document solution; this loop instead re-runs
            // SolveOnce in place, and it stops without a message after 100000 passes if the
            // component keeps expiring itself.
            for (int pass = 0; pass < 100000; pass++)
            {
                ExpireRequested = false;
                SolveOnce();
                if (!ExpireRequested) break;
            }
        }

        private void SolveOnce()
        {
            ClearRuntimeMessages();
            foreach (var output in Params.Output) output.ClearData();

            var inputs = new List<GH_Structure<IGH_Goo>>();
            foreach (StandInParam input in Params.Input)
            {
                GH_Structure<IGH_Goo> data = input.VolatileData.DataCount > 0 ? input.VolatileData : input.PersistentData;
                if (data.DataCount == 0 && !input.Optional)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {input.NickName} failed to collect data");
                    return;
                }
                inputs.Add(data);
            }

            int branchCount = Math.Max(1, inputs.Count == 0 ? 1 : inputs.Max(d => d.PathCount));
            for (int b = 0; b < branchCount; b++)
            {
                GH_Path path = new GH_Path(0);
                var branches = new List<List<IGH_Goo>>();
                for (int i = 0; i < inputs.Count; i++)
                {
                    var data = inputs[i];
                    if (data.PathCount == 0) { branches.Add(new List<IGH_Goo>()); continue; }
                    int k = Math.Min(b, data.PathCount - 1);
                    if (data.PathCount == branchCount) path = data.Paths[k];
                    branches.Add(data.Branches[k]);
                }

                int iterations = 1;
                for (int i = 0; i < inputs.Count; i++)
                    if (Params.Input[i].Access == GH_ParamAccess.item) iterations = Math.Max(iterations, branches[i].Count);

                for (int it = 0; it < iterations; it++)
                {
                    var access = new DataAccess(this, inputs, branches, it, iterations > 1 ? path.AppendElement(it) : path, path);
                    try { SolveInstance(access); }
                    catch (Exception e)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message);
                        return;
                    }
                }
            }
        }

        public class GH_InputParamManager
        {
            private readonly GH_Component owner;
            internal GH_InputParamManager(GH_Component owner) { this.owner = owner; }

            public IGH_Param this[int index] => owner.Params.Input[index];

            private int Add(Type type, string name, string nickname, string description, GH_ParamAccess access, object defaultValue = null)
            {
                var param = new StandInParam(type, name, nickname, description, access);
                if (defaultValue != null) param.SetPersistentData(defaultValue);
                owner.Params.Input.Add(param);
                return owner.Params.Input.Count - 1;
            }

            public int AddArcParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Arc), name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(bool), name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(typeof(bool), name, nickname, description, access, @default);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Box), name, nickname, description, access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Brep), name, nickname, description, access);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Color), name, nickname, description, access);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) => Add(typeof(Color), name, nickname, description, access, @default);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Curve), name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(object), name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(IGH_GeometricGoo), name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(int), name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add(typeof(int), name, nickname, description, access, @default);
            public int AddInterval2DParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(UVInterval), name, nickname, description, access);
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access, Interval @default) => Add(typeof(Interval), name, nickname, description, access, @default);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Line), name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Mesh), name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(double), name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(typeof(double), name, nickname, description, access, @default);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Plane), name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) => Add(typeof(Plane), name, nickname, description, access, @default);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Point3d), name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Point3d @default) => Add(typeof(Point3d), name, nickname, description, access, @default);
            public int AddRectangleParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Rectangle3d), name, nickname, description, access);
            public int AddSubDParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(SubD), name, nickname, description, access);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Surface), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(string), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add(typeof(string), name, nickname, description, access, @default);
            public int AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Transform), name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Vector3d), name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default) => Add(typeof(Vector3d), name, nickname, description, access, @default);
        }

        public class GH_OutputParamManager
        {
            private readonly GH_Component owner;
            internal GH_OutputParamManager(GH_Component owner) { this.owner = owner; }

            private int Add(Type type, string name, string nickname, string description, GH_ParamAccess access)
            {
                owner.Params.Output.Add(new StandInParam(type, name, nickname, description, access));
                return owner.Params.Output.Count - 1;
            }

            public int AddArcParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Arc), name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(bool), name, nickname, description, access);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Box), name, nickname, description, access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Brep), name, nickname, description, access);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Color), name, nickname, description, access);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Curve), name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(object), name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(IGH_GeometricGoo), name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(int), name, nickname, description, access);
            public int AddInterval2DParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(UVInterval), name, nickname, description, access);
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Interval), name, nickname, description, access);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Line), name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Mesh), name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(double), name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Plane), name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Point3d), name, nickname, description, access);
            public int AddRectangleParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Rectangle3d), name, nickname, description, access);
            public int AddSubDParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(SubD), name, nickname, description, access);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Surface), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(string), name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(typeof(Vector3d), name, nickname, description, access);
        }
    }

    /// <summary>What SolveInstance reads its inputs from and writes its outputs to, for one iteration.</summary>
    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
        bool SetData(int paramIndex, object data);
        bool SetData(string paramName, object data);
        bool SetDataList(int paramIndex, System.Collections.IEnumerable data);
        bool SetDataList(string paramName, System.Collections.IEnumerable data);
        bool SetDataTree(int paramIndex, IGH_DataTree tree);
    }

    internal class DataAccess : IGH_DataAccess
    {
        private readonly GH_Component owner;
        private readonly List<GH_Structure<IGH_Goo>> inputs;
        private readonly List<List<IGH_Goo>> branches;
        private readonly int iteration;
        private readonly GH_Path listPath, itemPath;

        internal DataAccess(GH_Component owner, List<GH_Structure<IGH_Goo>> inputs, List<List<IGH_Goo>> branches, int iteration, GH_Path listPath, GH_Path itemPath)
        {
            this.owner = owner; this.inputs = inputs; this.branches = branches; this.iteration = iteration;
            this.listPath = listPath; this.itemPath = itemPath;
        }

        private int IndexOf(string name) => owner.Params.Input.FindIndex(p => p.Name == name || p.NickName == name);
        private int OutputIndexOf(string name) => owner.Params.Output.FindIndex(p => p.Name == name || p.NickName == name);

        private bool Fail(string text)
        {
            owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, text);
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            if (index < 0 || index >= branches.Count) return Fail("Input parameter index out of range");
            var branch = branches[index];
            if (branch.Count == 0) return false;
            IGH_Goo goo = branch[Math.Min(iteration, branch.Count - 1)];
            if (goo == null) return false;
            if (!Conversion.TryConvert(goo, typeof(T), out object value))
                return Fail($"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
            destination = (T)value;
            return true;
        }

        public bool GetData<T>(string name, ref T destination) => GetData(IndexOf(name), ref destination);

        public bool GetDataList<T>(int index, List<T> list)
        {
            if (index < 0 || index >= branches.Count) return Fail("Input parameter index out of range");
            var branch = owner.Params.Input[index].Access == GH_ParamAccess.tree ? inputs[index].AllData(false).ToList() : branches[index];
            if (branch.Count == 0) return false;
            foreach (IGH_Goo goo in branch)
            {
                if (goo == null) continue;
                if (!Conversion.TryConvert(goo, typeof(T), out object value))
                    return Fail($"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
                list.Add((T)value);
            }
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list) => GetDataList(IndexOf(name), list);

        private StandInParam Output(int index) => (StandInParam)owner.Params.Output[index];

        public bool SetData(int paramIndex, object data)
        {
            if (paramIndex < 0 || paramIndex >= owner.Params.Output.Count) return false;
            Output(paramIndex).AddVolatileData(itemPath, -1, data);
            return true;
        }

        public bool SetData(string paramName, object data) => SetData(OutputIndexOf(paramName), data);

        public bool SetDataList(string paramName, System.Collections.IEnumerable data) => SetDataList(OutputIndexOf(paramName), data);

        public bool SetDataList(int paramIndex, System.Collections.IEnumerable data)
        {
            if (paramIndex < 0 || paramIndex >= owner.Params.Output.Count) return false;
            var output = Output(paramIndex);
            output.VolatileData.EnsurePath(listPath);
            if (data != null) foreach (object item in data) output.AddVolatileData(listPath, -1, item);
            return true;
        }

        public bool SetDataTree(int paramIndex, IGH_DataTree tree)
        {
            if (paramIndex < 0 || paramIndex >= owner.Params.Output.Count || tree == null) return false;
            var output = Output(paramIndex);
            if (!(tree is IBranchSource source)) return false;
            foreach (var (path, items) in source.BranchesWithPaths())
            {
                output.VolatileData.EnsurePath(path);
                foreach (object item in items) output.AddVolatileData(path, -1, item);
            }
            return true;
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual Bitmap Icon => null;
        public virtual string Description => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
        public virtual string Version => null;
        public virtual string AssemblyVersion => null;
    }

    /// <summary>The canvas document: holds the objects placed on it.</summary>
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();

        public bool AddObject(IGH_DocumentObject docObject, bool update)
        {
            if (docObject == null || objects.Contains(docObject)) return false;
            objects.Add(docObject);
            if (docObject is GH_DocumentObject owned) owned.Document = this;
            return true;
        }

        public List<IGH_ActiveObject> ActiveObjects() => objects.OfType<IGH_ActiveObject>().ToList();
    }

    public class GH_FontServer
    {
        public static Font Standard => new Font(FontFamily.GenericSansSerif, 8f);
        public static Font StandardBold => new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
    }
}
