// Stand-in for the host (Grasshopper): the input and output parameters of a component.
// Simplified: one parameter class for every data type; it converts what is wired into it into its
// own type, as Grasshopper's typed parameters do (e.g. a Line wired into a Curve input arrives as a curve).
using System;
using System.Drawing;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    public class StandInParam : GH_ActiveObject, IGH_Param, IGH_Attributes
    {
        private readonly Type type;

        public StandInParam(Type type, string name, string nickname, string description, GH_ParamAccess access)
            : base(name, nickname, description, "Params", "Primitive")
        {
            this.type = type;
            Access = access;
        }

        public override Guid ComponentGuid => Guid.Empty;
        public GH_ParamAccess Access { get; }
        public bool Optional { get; set; }
        public IGH_Attributes Attributes => this;
        public PointF Pivot => PointF.Empty;
        public GH_Structure<IGH_Goo> VolatileData { get; } = new GH_Structure<IGH_Goo>();
        /// <summary>The default value given when the input was registered.</summary>
        public GH_Structure<IGH_Goo> PersistentData { get; } = new GH_Structure<IGH_Goo>();

        internal void SetPersistentData(object data) => PersistentData.Append(Convert(data), new GH_Path(0));

        /// <summary>Puts data into the parameter, converted to its type; index -1 appends.</summary>
        public void AddVolatileData(GH_Path path, int index, object data)
        {
            IGH_Goo goo = data == null ? null : Convert(data);
            if (index < 0) VolatileData.Append(goo, path);
            else VolatileData.Insert(goo, path, index);
        }

        private IGH_Goo Convert(object data)
        {
            IGH_Goo goo = Conversion.Wrap(data);
            // A goo holding nothing (e.g. new GH_Brep(null)) stays as an empty item, as Grasshopper keeps it.
            if (type == typeof(object) || goo.ScriptVariable() == null) return goo;
            if (type == typeof(IGH_GeometricGoo))
                return goo is IGH_GeometricGoo ? goo : throw new InvalidCastException($"{goo.TypeName} is no geometry");
            if (!Conversion.TryConvert(goo, type, out object value))
                throw new InvalidCastException($"Data conversion failed from {goo.TypeName} to {type.Name}");
            return Conversion.Wrap(value);
        }

        public void ClearData() => VolatileData.Clear();

        public override void ComputeData() { }
    }
}
