// The host's part: loads GraphicStatics3D.dll as Grasshopper does, reads its assembly info, creates
// every component it holds, and solves a short chain of them on input built here.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

/// <summary>
/// Takes GraphicStatics3D.dll from the program's own folder, prints its assembly text, and
/// instantiates each public, non-abstract GH_Component type in it, counting them per subcategory.
/// It then fills inputs of five components picked by name and runs each through Solve, which calls
/// ComputeData and prints what went in, what came out and any runtime messages. The last three form
/// a chain: each takes the single item on the previous component's first output, so they have to be
/// solved in this order.
/// </summary>
static class Program
{
    static int Main()
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GraphicStatics3D.dll");
        Assembly plugin = Assembly.LoadFrom(path);

        // Single throws unless exactly one type in the plug-in derives from GH_AssemblyInfo, and
        // CreateInstance needs that type to have a public parameterless constructor.
        var info = (GH_AssemblyInfo)Activator.CreateInstance(plugin.GetTypes().Single(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
        Console.WriteLine($"{info.Name} {info.Version} by {info.AuthorName}");
        Console.WriteLine(info.Description);

        // Creating a component runs the GH_Component constructor, which registers its parameters,
        // so Params is filled before any data is added.
        var components = plugin.GetTypes()
            .Where(t => t.IsPublic && !t.IsAbstract && typeof(GH_Component).IsAssignableFrom(t))
            .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
        Console.WriteLine($"{components.Count} components:");
        foreach (var group in components.GroupBy(c => c.SubCategory).OrderBy(g => g.Key))
            Console.WriteLine($"  {group.Key}: {group.Count()}");

        // Single throws when no component, or more than one, has exactly this Name.
        GH_Component Find(string name) => components.Single(c => c.Name == name);

        var round = Find("Round To Divisible Number");
        // All items go to branch {0}. If both inputs take single items, the component runs three
        // times and each run reads 0.25, because GetData falls back to the last item of a shorter
        // branch.
        foreach (double n in new[] { 1.3, 2.6, -0.4 }) round.Params.Input[0].AddVolatileData(new GH_Path(0), -1, n);
        round.Params.Input[1].AddVolatileData(new GH_Path(0), -1, 0.25);
        Solve(round);

        var majority = Find("Multiple Gate Majority");
        foreach (bool b in new[] { true, false, true }) majority.Params.Input[0].AddVolatileData(new GH_Path(0), -1, b);
        Solve(majority);

        // Graphic statics: a force diagram of two tetrahedra sharing the face (1,0,0),(0,1,0),(0,0,1), as closed
        // breps -> Constructor for the DIRECT method -> Form Solver (Run = true) -> Extract Edges.
        Brep Tetra(params Point3d[] v) => Brep.JoinBreps(new[] { new[] { 0, 1, 2 }, new[] { 0, 1, 3 }, new[] { 0, 2, 3 }, new[] { 1, 2, 3 } }
            .Select(f => Brep.CreatePlanarBreps(new PolylineCurve(new[] { v[f[0]], v[f[1]], v[f[2]], v[f[0]] }), 0.001)[0]), 0.001)[0];
        // Tetra indexes [0] into both RhinoCommon results, so it assumes each triangle gives a
        // planar brep and the four faces join into at least one brep.
        Point3d o = new Point3d(0, 0, 0), x = new Point3d(1, 0, 0), y = new Point3d(0, 1, 0), z = new Point3d(0, 0, 1);
        var direct = Find("Constructor for the DIRECT method");
        // On the plane x+y+z=1 through the shared face, o gives 0 and the apex (2,1,0.5) gives
        // 3.5, so the two cells lie on opposite sides of that face.
        foreach (Brep cell in new[] { Tetra(o, x, y, z), Tetra(x, y, z, new Point3d(2, 1, 0.5)) })
            direct.Params.Input[0].AddVolatileData(new GH_Path(0), -1, cell);
        direct.Params.Input[1].AddVolatileData(new GH_Path(0), -1, false);
        Solve(direct);

        var solver = Find("Form Solver");
        // Single throws unless the first output holds exactly one non-null item; ScriptVariable
        // unwraps that goo so the next input gets the plain value.
        solver.Params.Input[0].AddVolatileData(new GH_Path(0), -1, direct.Params.Output[0].VolatileData.AllData(true).Single().ScriptVariable());
        solver.Params.Input[2].AddVolatileData(new GH_Path(0), -1, true);
        Solve(solver);

        var edges = Find("Extract Edges");
        edges.Params.Input[0].AddVolatileData(new GH_Path(0), -1, solver.Params.Output[0].VolatileData.AllData(true).Single().ScriptVariable());
        Solve(edges);
        return 0;
    }

    static void Solve(GH_Component component)
    {
        component.ComputeData();
        Console.WriteLine($"{component.Name}:");
        foreach (var input in component.Params.Input)
            Console.WriteLine($"  in  {input.NickName} = {string.Join(", ", input.VolatileData.AllData(true))}");
        foreach (var output in component.Params.Output)
            Console.WriteLine($"  out {output.NickName} = {string.Join(", ", output.VolatileData.AllData(true))}");
        // Messages print in enum order Blank, Remark, Warning, Error; an exception from
        // SolveInstance shows up here as an Error rather than stopping the program.
        foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
            foreach (string message in component.RuntimeMessages(level))
                Console.WriteLine($"  {level}: {message}");
    }
}
