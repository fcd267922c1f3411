using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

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

        public static IList<string> Warnings(this GH_Component component) => component.RuntimeMessages(GH_RuntimeMessageLevel.Warning);
    }
}
