// Stand-in for the host (RhinoCommon): the Rhino document. Simplified: one in-memory document per
// process, created on first use (as a running Rhino has one); no file, no undo, no events.
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public sealed class RhinoDoc
    {
        static readonly object gate = new object();
        static RhinoDoc active;

        RhinoDoc()
        {
            Layers = new LayerTable(this);
            Objects = new ObjectTable(this);
            InstanceDefinitions = new InstanceDefinitionTable(this);
            NamedViews = new NamedViewTable();
            Views = new ViewTable(this);
        }

        /// <summary>The one document; created with a "Default" layer and the four standard views.</summary>
        public static RhinoDoc ActiveDoc
        {
            get { lock (gate) return active ?? (active = new RhinoDoc()); }
        }

        /// <summary>Replaces the active document by a new empty one (for a host starting over).</summary>
        internal static RhinoDoc ResetActiveDoc()
        {
            lock (gate) return active = new RhinoDoc();
        }

        public ObjectTable Objects { get; }
        public LayerTable Layers { get; }
        public InstanceDefinitionTable InstanceDefinitions { get; }
        public NamedViewTable NamedViews { get; }
        public ViewTable Views { get; }

        /// <summary>The model's absolute tolerance, in model units.</summary>
        public double ModelAbsoluteTolerance => 0.001;
    }
}
