using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
  /// <summary>
  /// This class will create an instance of a class DataCrossSection.
  /// </summary>
  public class DataCrossSection : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public DataCrossSection()
      : base("Data - Cross Section", "C.Section",
        "This component will gather cross section data for each curve",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Input order sets the indices 0 to 6 read in SolveInstance.
      pManager.AddIntegerParameter("Sides", "N", "Number of sides", GH_ParamAccess.item, 3);
      pManager.AddNumberParameter("Polygon radius", "r", "Polygon radius", GH_ParamAccess.item, 0.25);
      pManager.AddNumberParameter("Fillet", "f", "Fillet at corners", GH_ParamAccess.item, 0.0);
      // k is the scale of the profile at the middle of the rail; the default 0.75 narrows the
      // member at its midpoint.
      pManager.AddNumberParameter("Scaling at half", "k", "Scaling at 50% of the rail",GH_ParamAccess.item, 0.75);
      pManager.AddNumberParameter("Offset rotate[°]", "rot[°]", "Offset the rotation of the element", GH_ParamAccess.item, 0.0);
      pManager.AddNumberParameter("Twist[°]", "tw[°]", "Twist parameter in degrees", GH_ParamAccess.item, 0.0);
      // Only the snap input is optional, and when it is absent the default of 90 is kept.
      pManager.AddIntegerParameter("Twist[°] snap", "tw.s[°]", "Snap twist parameter to X degrees", GH_ParamAccess.item, 90);
      pManager[6].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Cross Section", "CS", "Cross Section data", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Input parameters
      int nSides = 3;
      DA.GetData(0, ref nSides);
      double r = 0.25;
      DA.GetData(1, ref r);
      double fillet = 0.0;
      DA.GetData(2, ref fillet);
      double k = 0.75;
      DA.GetData(3, ref k);
      double rotation = 0.0;
      DA.GetData(4, ref rotation);
      double twist = 0.0;
      DA.GetData(5, ref twist);
      int twistSnap = 90;
      DA.GetData(6, ref twistSnap);
      // The shared test tolerance is stored with the section so that later geometry uses the same
      // value.
      double tolerance = GlobalParameters.GetTestDistanceTolerance();

      // Output parameters
      CrossSection cs = new CrossSection(nSides, r, fillet, k, rotation, twist, twistSnap, tolerance);

      DA.SetData(0, cs);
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
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_3_CrossSectionData;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("6a57e0b7-7e32-402e-bf77-4defb0d87129");
  }
}
