using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Display;
using Rhino.Geometry;

namespace GraphicStatics3D.Tests
{
    /// <summary>Drives a component as Grasshopper does: wires data into its inputs, solves it, reads its outputs.</summary>
    static class Host
    {
        /// <summary>Each argument feeds one input in order: a list (not a string) gives several items, null leaves the input unwired.</summary>
        public static T Solve<T>(T component, params object[] inputs) where T : GH_Component
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i] == null) continue;
                var items = inputs[i] is IEnumerable list && !(inputs[i] is string) ? list.Cast<object>() : new[] { inputs[i] };
                foreach (object item in items) component.Params.Input[i].AddVolatileData(new GH_Path(0), -1, item);
            }
            component.ComputeData();
            return component;
        }

        /// <summary>The plain values of one output, all branches in order.</summary>
        public static List<object> Out(this GH_Component component, int output) =>
            component.Params.Output[output].VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToList();

        public static List<T> Out<T>(this GH_Component component, int output) => component.Out(output).Cast<T>().ToList();

        /// <summary>Previews the component as the host does (shaded pass, then wires) and returns what was drawn.</summary>
        public static List<(string Kind, object[] Args)> Draw(GH_Component c)
        {
            var p = new Preview();
            c.DrawViewportMeshes(p);
            c.DrawViewportWires(p);
            return p.Display.Drawn;
        }

        private sealed class Preview : IGH_PreviewArgs
        {
            public DisplayPipeline Display { get; } = new DisplayPipeline();
        }

        /// <summary>Volume by the divergence theorem over each face's boundary loops, run as the face runs them (positive for outward faces).</summary>
        public static double Volume(Brep b)
        {
            double v = 0;
            foreach (var f in b.Faces)
            {
                var segs = f.DuplicateFace(false).DuplicateNakedEdgeCurves(true, true);
                var n = Vector3d.Zero;
                foreach (var c in segs) n += Vector3d.CrossProduct(c.PointAtStart - Point3d.Origin, c.PointAtEnd - Point3d.Origin);
                Point3d a = segs[0].PointAtStart;
                v += (n.X * a.X + n.Y * a.Y + n.Z * a.Z) / 6;
            }
            return v;
        }

        public static IList<string> Warnings(this GH_Component component) => component.RuntimeMessages(GH_RuntimeMessageLevel.Warning);
    }
}
