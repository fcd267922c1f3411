using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
  /// <summary>
  /// This class will create an instance of a class SetExternalEdgesLength.
  /// </summary>
  public class SetExternalEdgesLength : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public SetExternalEdgesLength()
      : base("Set External Edges - Length", "ExEdge - Lng",
        "Extend or shorten external edges to the given length",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Input order sets the indices 0 and 1 read in SolveInstance.
      pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data", GH_ParamAccess.item);
      // Length defaults to 1.0 and is passed as given, with no sign or range check here.
      pManager.AddNumberParameter("Length", "L", "Set length for the external edges", GH_ParamAccess.item, 1.0);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      // Output indices 0 to 3 are written by SetData in SolveInstance, so this order and those
      // indices must change together.
      pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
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
      DA.GetData(0, ref threeDGS);
      double length = 1.0;
      DA.GetData(1, ref length);

      // process
      List<Line> line = new List<Line>();
      // The object is changed in place; output 0 always carries it, whether or not the call
      // succeeded.
      bool success = threeDGS.ExtendExEdges_Length(length, out List<int> iEdges, out List<int> iNodes);
      if (success)
        line = threeDGS.ExtractPreviewLines();
      else
      {
        // On failure both index lists become null, so the index outputs carry no data.
        iEdges = null;
        iNodes = null;
      }

      // output parameters
      DA.SetData(0, threeDGS);
      // Line stays empty on failure because preview lines are only extracted after success.
      DA.SetDataList(1, line);
      // Output 2 is registered as "I-Edges" but receives iNodes here, and output 3 receives
      // iEdges.
      DA.SetDataList(2, iNodes);
      DA.SetDataList(3, iEdges);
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
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_2_ExEdgesLength;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("68961838-CC8A-4215-BBEC-B814EAC735AF");
  }
}
