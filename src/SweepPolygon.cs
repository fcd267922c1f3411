using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;


namespace GraphicStatics3D
{
    /// <summary>
    /// Sweeps a regular polygon profile along each rail, with per-rail side count, circumradius,
    /// fillet and rotation.
    /// </summary>
    public class SweepPolygon : GH_Component
    {
       
        /// <summary>
        /// Initializes a new instance of the SweepPolygon class.
        /// </summary>
        public SweepPolygon()
          : base("Sweep Polygon", "S-Polygon", "This component will perform sweep operation with a polygon as a cross section"
              , Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

        // Register Input Params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Rail (crv)", "crv", "Rail as curve for sweep", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Number of sides", "N", "Number of sides", GH_ParamAccess.list, 4);
            // The radius is to the polygon's corners, not its edges: a square with r = 1 has sides
            // of about 1.414.
            pManager.AddNumberParameter("Polygon radius", "r", "The radius of the circumscribed circle around polygon", GH_ParamAccess.list, 1.0);
            pManager.AddNumberParameter("Fillet", "f", "Fillet edges", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("Rotation[°]", "r[°]", "Offset rotation in degrees",
                GH_ParamAccess.list, 0);
            pManager.AddBooleanParameter("Cap holes", "cap", "Cap holes: if true, geometry is closed",
                GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Parallel", "P", "Parallel computation"
                , GH_ParamAccess.item, true);
        }

        // Register Output Params
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get tolerance
            double tolerance = GlobalParameters.GetTestDistanceTolerance();

            // Input variables 
            var rails = new List<Rhino.Geometry.Curve>();
            var nsideslist = new List<int>();
            var radiuslist = new List<double>();
            var filletlist = new List<double>();
            var rotation = new List<double>();
            bool cap = true;
            bool parallelBool = false;

            // Access input Variables
            DA.GetDataList(0, rails);
            DA.GetDataList(1, nsideslist);
            DA.GetDataList(2, radiuslist);
            DA.GetDataList(3, filletlist);
            DA.GetDataList(4, rotation);
            DA.GetData(5, ref cap);
            DA.GetData(6, ref parallelBool);

            // Correct data lenght
            if (nsideslist.Count < rails.Count) for (int i = nsideslist.Count - 1, j = nsideslist.Count; j < rails.Count; j++) nsideslist.Add(nsideslist[i]);
            if (radiuslist.Count < rails.Count) for (int i = radiuslist.Count - 1, j = radiuslist.Count; j < rails.Count; j++) radiuslist.Add(radiuslist[i]);
            if (filletlist.Count < rails.Count) for (int i = filletlist.Count - 1, j = filletlist.Count; j < rails.Count; j++) filletlist.Add(filletlist[i]);
            if (rotation.Count < rails.Count) for (int i = rotation.Count - 1, j = rotation.Count; j < rails.Count; j++) rotation.Add(rotation[i]);

            // Prepare variables
            var elements = new List<Rhino.Geometry.Brep>();
            var errorlist = new List<int>();

            // Sequential branch; results are added in rail order.
            if (!parallelBool)  //if non-parallel, go like this
            {
                for (int i = 0; i < rails.Count; i++)
                {
                    // Rotation is entered in degrees and converted to radians for the sweep, e.g.
                    // 90 becomes about 1.571.
                    bool sweepTest = PresetSweep.Polygon(out Rhino.Geometry.Brep sweep, rails[i], cap, nsideslist[i], radiuslist[i], filletlist[i], Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

                    // Skipped nulls make output indices drift from rail indices after the first
                    // failure.
                    if (sweep != null) elements.Add(sweep);
                    if (!sweepTest) errorlist.Add(i);
                }
            }
            else  // else use parallel for
            {
                
                // Each rail's sweep goes to its own slot, so the output keeps the rail order.
                var sweeps = new Rhino.Geometry.Brep[rails.Count];
                Parallel.For(0, rails.Count, i =>
                {
                    bool sweepTest = PresetSweep.Polygon(out sweeps[i], rails[i], cap, nsideslist[i], radiuslist[i], filletlist[i], Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

                    // List<T> is not thread-safe, so errorlist is written under a lock on elements.
                    lock (elements)
                    {
                        if (!sweepTest) errorlist.Add(i);
                    }
                });
                elements.AddRange(sweeps.Where(sweep => sweep != null));
            }

            // Set all data
            DA.SetDataList(0, elements); // Elements       
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4d_3_Sweep_Polygon;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("2e98bd80-76e3-4cd3-b4b2-71a91be7f7d7"); } }

    }
}
