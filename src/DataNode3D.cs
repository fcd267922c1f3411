using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using static GraphicStatics3D.Enumerations;

namespace GraphicStatics3D
{
  /// <summary>
  /// This class will create an instance of a class DataNode3D.
  /// </summary>
  public class DataNode3D : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public DataNode3D()
      : base("Data - Node 3D", "Node 3D",
        "This component will gather Node 3D data",
        Universal.Plugin(), Universal.SubC_PostProcessor())
    { }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Rmin and Rmax are passed as given, so nothing here ensures that Rmin is no greater than
      // Rmax.
      pManager.AddNumberParameter("Radius Min", "Rmin", "Smallest radius in the set", GH_ParamAccess.item, 0.25);
      pManager.AddNumberParameter("Radius Max", "Rmax", "Larges radius in the set", GH_ParamAccess.item, 0.50);
      // The integer type is handed to Node3DInfo, where 0 means sphere and 1 means polyhedron. No
      // other value is rejected here.
      pManager.AddIntegerParameter("Node type", "Tp", "Node type: [0]-sphere, [1]-polyhedron", GH_ParamAccess.item, 1);
      pManager.AddNumberParameter("Additional scaling", "k", "Additional scaling of the nodes", GH_ParamAccess.item, 1.0);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Node 3D", "N.3D", "Node 3D data", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Input parameters
      double rMin = 0.25;
      DA.GetData(0, ref rMin);
      double rMax = 0.50;
      DA.GetData(1, ref rMax);
      int tipe = 1;
      DA.GetData(2, ref tipe);
      double scale = 1.0;
      DA.GetData(3, ref scale);

      // Output parameters
      Node3DInfo n3D = new Node3DInfo(rMin, rMax, tipe, scale);

      DA.SetData(0, n3D);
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
    protected override System.Drawing.Bitmap Icon => Properties.Resources._3_3_Node3DData;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("ede58605-b7dc-41f4-9bff-070ffdfa019d");
  }
}
