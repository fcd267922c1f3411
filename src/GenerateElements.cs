using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

namespace GraphicStatics3D
{

  /// <summary>
  /// This component builds a brep for every form edge and every inner node, and reports the indices
  /// that failed. Its results can run in parallel.
  /// </summary>
  public class GenerateElements : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public GenerateElements()
      : base("Generate 3D Elements - 3DGS", "Elements.3DGS",
        "Use 3DGS', Edge3D & Node3D data to generate 3D form",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS updated", GH_ParamAccess.item);
      pManager.AddGenericParameter("Edge 3D", "E.3D", "Edge 3D data", GH_ParamAccess.item);
      pManager.AddGenericParameter("Node 3D", "N.3D", "Node 3D data", GH_ParamAccess.item);
      // Resolution is clamped to the range 4 to 64 in SolveInstance whatever value is entered.
      pManager.AddIntegerParameter("Resolution", "res", "Resolution - number of cross sections along rail", GH_ParamAccess.item, 12);
      pManager.AddBooleanParameter("Cut near nodes", "cut", "Cut near nodes", GH_ParamAccess.item, true);
      pManager.AddBooleanParameter("Cap holes", "cap", "Cap holes", GH_ParamAccess.item, true);
      pManager.AddBooleanParameter("Parallel computing", "Parallel", "If true, parallel computing is activated", GH_ParamAccess.item, true);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddBrepParameter("Brep Edges", "E", "Generated Edges as list of breps", GH_ParamAccess.list);
      pManager.AddBrepParameter("Brep Nodes", "N", "Generated Nodes as list of breps", GH_ParamAccess.list);
      pManager.AddIntegerParameter("Error Edges (i)", "E.i", "Indices of elements that could not be generated as single a brep", GH_ParamAccess.list);
      pManager.AddIntegerParameter("Error Nodes (i)", "N.i", "Indices of nodes that could not be generated as single a brep", GH_ParamAccess.list);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Input parameters
      GS3D threeDGS = new GS3D();
      DA.GetData(0, ref threeDGS);
      Edge3DInfo edge3D = new Edge3DInfo();
      DA.GetData(1, ref edge3D);
      Node3DInfo node3D = new Node3DInfo();
      DA.GetData(2, ref node3D);
      int resolution = 12;
      DA.GetData(3, ref resolution);
      bool cut = true;
      DA.GetData(4, ref cut);
      bool cap = true;
      DA.GetData(5, ref cap);
      bool parallel = true;
      DA.GetData(6, ref parallel);

      // Output parameters
      var tolerance = GlobalParameters.GetTestDistanceTolerance();
      // A negative resolution is made positive first, then clamped. For example, -2 becomes 2 and
      // then rises to 4, while 100 drops to 64.
      var resMin = 4;
      var resMax = 64;
      if (resolution < 0)
        resolution = Math.Abs(resolution);
      if (resolution < resMin)
        resolution = resMin;
      if (resolution > resMax)
        resolution = resMax;
      List<Brep> bEdges = new List<Brep>();
      List<Brep> bNodes = new List<Brep>();
      List<int> errorEdges = new List<int>();
      List<int> errorNodes = new List<int>();
      // This lock guards the four shared result lists, which List cannot safely update from
      // several threads at once.
      object resultLock = new object();

      // Process
      var tEdges = threeDGS.FormDiagram.Edges;
      var tNodes = threeDGS.FormDiagram.Nodes;
      // The edge lengths are gathered once so that every loft receives the same min to max
      // interval. An empty edge set makes Min() throw.
      var edgeLengths = new List<double>();
      foreach (var edge in tEdges)
      {
        edgeLengths.Add(edge.Line.Length);
      }
      if (!parallel)
      {
        //1. check all edges
        foreach (var edge in tEdges)
        {
          // Min and Max are recomputed on every iteration but give the same interval each time.
          Edge3DInfo.LoftEdge3D(edge.Index, threeDGS, edge3D, node3D, resolution, cap, cut, tolerance,
            new Interval(edgeLengths.Min(), edgeLengths.Max()), out Brep brep, out bool success);
          // A brep is kept only when it is valid, while failure is judged from the success flag
          // alone, so a valid brep may still be listed as an error.
          if (brep != null && brep.IsValid)
            bEdges.Add(brep);
          if (!success)
            errorEdges.Add(edge.Index);
        }
      }
      else
      {
        // With parallel on, edges finish in any order, so the order of bEdges does not follow edge
        // order.
        System.Threading.Tasks.Parallel.ForEach(tEdges, edge =>
        {
          Edge3DInfo.LoftEdge3D(edge.Index, threeDGS, edge3D, node3D, resolution, cap, cut, tolerance,
            new Interval(edgeLengths.Min(), edgeLengths.Max()), out Brep brep, out bool success);
          // Both lists are updated under a single lock so that no concurrent Add corrupts them.
          lock (resultLock)
          {
            if (brep != null && brep.IsValid)
              bEdges.Add(brep);
            if (!success)
              errorEdges.Add(edge.Index);
          }
        });
      }
      
      //2. check all nodes

      if (!parallel)
      {
        foreach (var node in tNodes)
        {
          // Only inner nodes get a joint, and outer nodes are skipped without error.
          if (node.Type == Enumerations.NodeType.Inner)
          {
            Brep sphere = new Brep();
            var success = false;
            // If the type is neither Sphere nor Polyhedron, no generator runs, and success stays
            // false, so the node is listed as an error.
            if (node3D.Type == Enumerations.Node3DType.Sphere)
            {
              Node3DInfo.GenerateSphere(node.Index, threeDGS, node3D, tolerance, out sphere, out success);
            }
            else if (node3D.Type == Enumerations.Node3DType.Polyhedron)
            {
              Node3DInfo.GeneratePolyhedron(node.Index, threeDGS, node3D, tolerance, out sphere, out success);
            }

            // Node breps must also be closed solids to be kept, unlike edge breps.
            if (sphere != null && sphere.IsValid && sphere.IsSolid)
              bNodes.Add(sphere);
            //set indices
            if (!success)
            {
              errorNodes.Add(node.Index);
            }
          }
        }
      }
      else
      {
        // Node results also arrive in any order when parallel is on.
        System.Threading.Tasks.Parallel.ForEach(tNodes, node =>
        {
          if (node.Type == Enumerations.NodeType.Inner)
          {
            Brep sphere = new Brep();
            var success = false;
            if (node3D.Type == Enumerations.Node3DType.Sphere)
            {
              Node3DInfo.GenerateSphere(node.Index, threeDGS, node3D, tolerance, out sphere, out success);
            }
            else if (node3D.Type == Enumerations.Node3DType.Polyhedron)
            {
              Node3DInfo.GeneratePolyhedron(node.Index, threeDGS, node3D, tolerance, out sphere, out success);
            }

            lock (resultLock)
            {
              if (sphere != null && sphere.IsValid && sphere.IsSolid)
                bNodes.Add(sphere);
              //set indices
              if (!success)
              {
                errorNodes.Add(node.Index);
              }
            }
          }
        });
      }
      
      // Sorting gives the error indices a stable order regardless of thread scheduling; the brep
      // lists are left unsorted.
      AA_Numbers.SortIntegers(errorEdges);
      AA_Numbers.SortIntegers(errorNodes);
      
      // Set output parameters

      DA.SetDataList(0, bEdges);
      DA.SetDataList(1, bNodes);
      DA.SetDataList(2, errorEdges);
      DA.SetDataList(3, errorNodes);
    }

    /// <summary>
    /// The Exposure property controls where in the panel a component icon 
    /// will appear. There are seven possible locations (primary to septenary), 
    /// each of which can be combined with the GH_Exposure.obscure flag, which 
    /// ensures the component will only be visible on panel dropdowns.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    /// <summary>
    /// Provides an Icon for every component that will be visible in the User Interface.
    /// Icons need to be 24x24 pixels.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_3_GenerateEl;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("59ff9210-982d-4f1f-911d-d9a7789350b6");
  }
}
