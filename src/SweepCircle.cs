using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;

namespace GraphicStatics3D
{
    /// <summary>
    /// Sweeps a circle profile along each rail; one Brep per successful rail, with per-rail radius
    /// and rotation.
    /// </summary>
    public class SweepCircle : GH_Component
    {
       
        /// <summary>
        /// Initializes a new instance of the SweepCircle class.
        /// </summary>
        public SweepCircle()
          : base("Sweep Circle", "S-Circle", "This component will perform sweep operation with a circle as a cross section"
              , Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        /// <summary>
        /// Tertiary exposure places the sweep components in a later group than the extrusions.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

        // Register Input Params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Rail (crv)", "crv", "Rail as curve for sweep", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "r", "Radius", GH_ParamAccess.list, 1.0);
            pManager.AddNumberParameter("Rotation[°]", "r[°]", "Offset rotation in degrees",
                GH_ParamAccess.list, 0);
            pManager.AddBooleanParameter("Cap holes", "cap", "Cap holes: if true, geometry is closed",
                GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Parallel", "P", "Parallel computation; uf true, runs faster for more elements"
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
            var radiusList = new List<double>();
            var rotation = new List<double>();
            bool cap = true;
            // Overwritten by the Parallel input, whose registered default is true.
            bool parallelBool = false;

            // Access input Variables
            DA.GetDataList(0, rails);
            DA.GetDataList(1, radiusList);
            DA.GetDataList(2, rotation);
            DA.GetData(3, ref cap);
            DA.GetData(4, ref parallelBool);

            // Correct data lenght
            if (radiusList.Count < rails.Count) for (int i = radiusList.Count - 1, j = radiusList.Count; j < rails.Count; j++) radiusList.Add(radiusList[i]);
            if (rotation.Count < rails.Count) for (int i = rotation.Count - 1, j = rotation.Count; j < rails.Count; j++) rotation.Add(rotation[i]);

            // Prepare variables
            var elements = new List<Rhino.Geometry.Brep>();
            var errorlist = new List<int>();

            // Both branches call the same sweep with the same arguments; only threading differs.
            if (!parallelBool)  //if non-parallel, go like this
            {
                for (int i = 0; i < rails.Count; i++)
                {
                    bool sweepTest = PresetSweep.Circle(out Rhino.Geometry.Brep sweep, rails[i], radiusList[i], cap, Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

                    // A null Brep is skipped, so output indices do not line up with rail indices
                    // when any sweep fails.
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
                    bool sweepTest = PresetSweep.Circle(out sweeps[i], rails[i], radiusList[i], cap, Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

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
                return Properties.Resources._4d_3_Sweep_Circle;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("de02c734-8aef-4b31-827c-3f3b14d9bed2"); } }

    }
}
