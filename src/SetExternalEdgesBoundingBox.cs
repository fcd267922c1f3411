using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
  /// <summary>
  /// This class will create an instance of a class SetExternalEdgesBoundingBox.
  /// </summary>
  public class SetExternalEdgesBoundingBox : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public SetExternalEdgesBoundingBox()
      : base("Set External Edges - BoundingBox", "ExEdge - Box",
        "Extend or shorten external edges within the bounding box",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Input order defines the indices 0 to 4 read in SolveInstance, so registering a new input
      // anywhere but last shifts every GetData call.
      pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data", GH_ParamAccess.item);
      pManager.AddPlaneParameter("Plane", "P", "Local plane", GH_ParamAccess.item, Plane.WorldXY);
      // The three extend values default to 1.0 and are passed straight to ExtendExEdges_Box as
      // given, with no clamping here.
      pManager.AddNumberParameter("Extend X", "eX", "Extend box in the local X axis", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Extend Y", "eY", "Extend box in the local Y axis", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Extend Z", "eZ", "Extend box in the local Z axis", GH_ParamAccess.item, 1.0);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      // Output indices 0 to 4 are written by SetData in SolveInstance, so this order and those
      // indices must change together.
      pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
      pManager.AddBoxParameter("Box", "B", "Bounding Box", GH_ParamAccess.item);
      pManager.AddLineParameter("Lines", "Ln", "Preview Edges as lines", GH_ParamAccess.list);
      pManager.AddIntegerParameter("I-Edges", "iE", "Indices of updated edges", GH_ParamAccess.list);
      pManager.AddIntegerParameter("I-Nodes", "iN", "Indices of updated nodes", GH_ParamAccess.list);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // input parameters
      GS3D threeDGS = new GS3D();
      // The object is updated in place by the extend call and then sent out unchanged as output 0.
      DA.GetData(0, ref threeDGS);
      Plane plane = Plane.WorldXY;
      DA.GetData(1, ref plane);
      double xE = 1.0;
      DA.GetData(2, ref xE);
      double yE = 1.0;
      DA.GetData(3, ref yE);
      double zE = 1.0;
      DA.GetData(4, ref zE);

      // process
      List<Line> line = new List<Line>();
      // The second argument is a fixed false, so this component never exposes that option of
      // ExtendExEdges_Box.
      bool success = threeDGS.ExtendExEdges_Box(plane, false, xE, yE, zE, out List<int> iEdges, out List<int> iNodes, out Box box);
      if (success)
        line = threeDGS.ExtractPreviewLines();
      else
      {
        // On failure the index lists are set to null and the box to Box.Unset, so outputs 1, 3 and
        // 4 carry no usable data while output 0 still carries the model.
        iEdges = null;
        iNodes = null;
        box = Box.Unset;
      }

      // output parameters
      DA.SetData(0, threeDGS);
      DA.SetData(1, box);
      // Line stays an empty list on failure because preview lines are only extracted after a
      // successful extend.
      DA.SetDataList(2, line);
      // Output 3 is registered as "I-Edges" but receives iNodes here, and output 4 receives
      // iEdges.
      DA.SetDataList(3, iNodes);
      DA.SetDataList(4, iEdges);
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
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_2_ExEdgesBox;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("E8AF90A5-8413-4DBF-BA64-1E27DCCEC098");
  }
}
