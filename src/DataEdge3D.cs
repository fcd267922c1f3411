using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
  /// <summary>
  /// This class will create an instance of a class DataEdge3D.
  /// </summary>
  public class DataEdge3D : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public DataEdge3D()
      : base("Data - Edge 3D", "Edge 3D",
        "This component will gather Edge 3D data",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // The 3 to 24 range is stated only in the description, and nSides is not clamped here.
      pManager.AddIntegerParameter("Sides", "N", "Number of sides (3-24)", GH_ParamAccess.item, 3);
      // Unlike the cross section component, the radius, fillet, scale and twist inputs are
      // intervals. They appear to be mapped over a range of members, which the generator supplies
      // as the span of edge lengths.
      pManager.AddIntervalParameter("Polygon radius", "r", "Polygon radius as interval (min to max)", GH_ParamAccess.item, new Interval(0.25, 0.5));
      pManager.AddIntervalParameter("Fillet", "f", "Fillet at corners as interval (min to max)", GH_ParamAccess.item, new Interval(0.02, 0.05));
      pManager.AddIntervalParameter("Scaling at half", "k", "Scaling at 50% of the rail as interval (min to max)",GH_ParamAccess.item, new Interval(0.75, 1.0));
      pManager.AddNumberParameter("Offset rotate[°]", "rot[°]", "Offset the rotation of the element", GH_ParamAccess.item, 0.0);
      pManager.AddIntervalParameter("Twist[°]", "tw[°]", "Twist parameter in degrees as interval (min to max)", GH_ParamAccess.item, new Interval(0.0, 360.0));
      // Only the snap input is optional, and when it is absent the default of 90 is kept.
      pManager.AddIntegerParameter("Twist[°] snap", "tw.s[°]", "Snap twist parameter to X degrees", GH_ParamAccess.item, 90);
      pManager[6].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Edge 3D", "E.3D", "Edge 3D data", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Input parameters
      int nSides = 3;
      DA.GetData(0, ref nSides);
      Interval rOut = new Interval(0.25, 0.5);
      DA.GetData(1, ref rOut);
      Interval fillet = new Interval(0.02, 0.05);
      DA.GetData(2, ref fillet);
      Interval kOut = new Interval(0.75, 1.0);
      DA.GetData(3, ref kOut);
      double rotation = 0.0;
      DA.GetData(4, ref rotation);
      Interval twist = new Interval(0.0, 360.0);
      DA.GetData(5, ref twist);
      int twistSnap = 90;
      DA.GetData(6, ref twistSnap);
      double tolerance = GlobalParameters.GetTestDistanceTolerance();

      // Output parameters
      Edge3DInfo e3D = new Edge3DInfo(nSides, rOut, fillet, kOut, rotation, twist, twistSnap, tolerance);

      DA.SetData(0, e3D);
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
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_3_Edge3DData;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("f9d66f6a-66b2-472c-9d3c-51c16daaa0f5");
  }
}
