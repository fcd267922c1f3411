using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using static GraphicStatics3D.Enumerations;

namespace GraphicStatics3D
{
  /// <summary>
  /// This class will create an instance of a class SimplifyExternalForces.
  /// </summary>
  public class SimplifyExternalForces : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public SimplifyExternalForces()
      : base("Simplify External Forces", "Simplify EFs",
        "This component will convert multiple external forces to a single reaction for each node",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
      // This value is used only as the display length of each reaction line, not as an edge length
      // in the model.
      pManager.AddNumberParameter("Edge length", "L", "Set new Edge length", GH_ParamAccess.item);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddLineParameter("Lines", "line", "Edges as lines", GH_ParamAccess.list);
      pManager.AddNumberParameter("Force Intensity", "F[N]", "Force intensity in the edge", GH_ParamAccess.list);
      // Access is item here, yet SolveInstance writes a list to this output.
      pManager.AddIntegerParameter("Starting Node index", "node S", "Index of a starting node in 3DGS data", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // get the tolerance
      double tolerance = GlobalParameters.GetTestDistanceTolerance();

      // Input parameters
      GS3D threeDGS = new GS3D();
      DA.GetData(0, ref threeDGS);
      double scale = 1.0;
      DA.GetData(1, ref scale);
      // A negative length is flipped to positive, and anything below ten times the tolerance is
      // raised to that floor so a line never collapses to zero. For example, with tolerance 0.001,
      // an input of -0.0005 becomes 0.01.
      if (scale < 0)
        scale = Math.Abs(scale);
      if (scale < tolerance * 10)
        scale = tolerance * 10;

      // Output parameters
      List<Line> line = new List<Line>();
      List<double> forceIntensity = new List<double>();
      List<int> indexS = new List<int>();

      // Process

      // 0. Define inner nodes from the form diagram
      List<int> iNodes = new List<int>();
      // A node is counted as inner when it is not of type Outer and sits on at least one form
      // edge, so a node with no edges is skipped.
      foreach (Edge edge in threeDGS.FormDiagram.Edges)
      {
        if (edge.StartNode.Type != NodeType.Outer)
          iNodes.Add(edge.StartNode.Index);
        if (edge.EndNode.Type != NodeType.Outer)
          iNodes.Add(edge.EndNode.Index);
      }
      // Both ends of many edges add the same node, so duplicates are removed here. Sorting keeps
      // the output in ascending node order.
      AA_Numbers.SortAndRemoveDuplicateIntegers(iNodes);

      // 1. FOR EVERY INNER NODE
      foreach (int iNode in iNodes)
      {
        Node node = threeDGS.FormDiagram.Nodes.Find(n => n.Index == iNode);

        // 2. Get index of the external faces of the force diagram
        List<int> iEF = new List<int>();
        foreach (Edge connEdge in node.Connectivity_Edges)
        {
          // The edge index is reused below as a force diagram face index, so the two diagrams must
          // share that numbering.
          if (connEdge.Type == EdgeType.Outer)
            iEF.Add(connEdge.Index);
        }

        // 3. Proceed based on the number of external connected edges
        if (iEF.Count < 1) continue;
        // With a single outer edge, its face normal is used as the line direction as is, and the
        // edge's own intensity is reported without any orientation check.
        if (iEF.Count == 1)
        {
          int ef = iEF[0];
          Vector3d nef = threeDGS.ForceDiagram.Faces[ef].Normal;
          // This Line constructor takes a start point, a direction and a length, so the
          // direction's magnitude does not matter.
          line.Add(new Line(node.LocationUpdated, nef, scale));
          forceIntensity.Add(threeDGS.FormDiagram.Edges[ef].ForceIntensity);
          indexS.Add(node.Index);
        }
        else
        {
          // force in the new reaction edge
          List<double> X = new List<double>();
          List<double> Y = new List<double>();
          List<double> Z = new List<double>();

          // 4. Sum the forces
          foreach (int ef in iEF)
          {
            Vector3d nef = threeDGS.ForceDiagram.Faces[ef].Normal;
            double intensity = threeDGS.FormDiagram.Edges[ef].ForceIntensity;
            Vector3d edgeVec = threeDGS.FormDiagram.Edges[ef].Direction;
            // Both vectors are unitized before the angle test so that only direction counts. The
            // normal is flipped when it points away from the edge by more than 90 degrees.
            nef.Unitize();
            edgeVec.Unitize();
            if (Vector3d.VectorAngle(nef, edgeVec) > Rhino.RhinoMath.ToRadians(90))
              nef.Reverse();

            // Each unit normal is scaled by its intensity, so the reported magnitude below is the
            // length of the vector sum. For example, perpendicular forces of 3 and 4 give 5.
            Vector3d newF = nef * intensity;
            X.Add(newF.X);
            Y.Add(newF.Y);
            Z.Add(newF.Z);
          }
          // sum all components
          AA_Numbers.AdditionMultipleNumbers(X, out double x);
          AA_Numbers.AdditionMultipleNumbers(Y, out double y);
          AA_Numbers.AdditionMultipleNumbers(Z, out double z);
          // If the forces cancel, n is zero and the Line built from it has no direction.
          Vector3d n = new Vector3d(x, y, z);
          
          line.Add(new Line(node.LocationUpdated, n, scale));
          forceIntensity.Add(n.Length);
          indexS.Add(node.Index);
        }
      }

      // Set Output parameters
      DA.SetDataList(0, line);
      DA.SetDataList(1, forceIntensity);
      DA.SetDataList(2, indexS);
    }

    /// <summary>
    /// The Exposure property controls where in the panel a component icon 
    /// will appear. There are seven possible locations (primary to septenary), 
    /// each of which can be combined with the GH_Exposure.obscure flag, which 
    /// ensures the component will only be visible on panel dropdowns.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <summary>
    /// Provides an Icon for every component that will be visible in the User Interface.
    /// Icons need to be 24x24 pixels.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_2_SimplifyExternalForces;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("dcf8e2d1-e52c-4434-a80c-ca95418a5c38");
  }
}
