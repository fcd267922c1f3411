using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;

namespace GraphicStatics3D
{
    /// <summary>
    /// Sweeps a rectangle profile with edges A and B along each rail, with per-rail fillet and
    /// rotation.
    /// </summary>
    public class SweepRectangle : GH_Component
    {
       
        /// <summary>
        /// Initializes a new instance of the SweepRectangle class.
        /// </summary>
        public SweepRectangle()
          : base("Sweep Rectangle", "S-Rect", "This component will perform sweep operation with a rectangle as a cross section"
              , Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

        // Register Input Params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Rail (crv)", "crv", "Rail as curve for sweep", GH_ParamAccess.list);
            // Defaults give a 2 by 1 rectangle without fillet.
            pManager.AddNumberParameter("Edge length A", "a", "Edge length A", GH_ParamAccess.list, 2.0);
            pManager.AddNumberParameter("Edge length B", "b", "Edge length B", GH_ParamAccess.list, 1.0);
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
            var edgelengthsA = new List<double>();
            var edgelengthsB = new List<double>();
            var filletlist = new List<double>();
            var rotation = new List<double>();
            bool cap = true;
            bool parallelBool = false;

            // Access input Variables
            DA.GetDataList(0, rails);
            DA.GetDataList(1, edgelengthsA);
            DA.GetDataList(2, edgelengthsB);
            DA.GetDataList(3, filletlist);
            DA.GetDataList(4, rotation);
            DA.GetData(5, ref cap);
            DA.GetData(6, ref parallelBool);

            // Correct data lenght
            if (edgelengthsA.Count < rails.Count) for (int i = edgelengthsA.Count - 1, j = edgelengthsA.Count; j < rails.Count; j++) edgelengthsA.Add(edgelengthsA[i]);
            if (edgelengthsB.Count < rails.Count) for (int i = edgelengthsB.Count - 1, j = edgelengthsB.Count; j < rails.Count; j++) edgelengthsB.Add(edgelengthsB[i]);
            if (filletlist.Count < rails.Count) for (int i = filletlist.Count - 1, j = filletlist.Count; j < rails.Count; j++) filletlist.Add(filletlist[i]);
            if (rotation.Count < rails.Count) for (int i = rotation.Count - 1, j = rotation.Count; j < rails.Count; j++) rotation.Add(rotation[i]);

            // Prepare variables
            var elements = new List<Rhino.Geometry.Brep>();
            var errorlist = new List<int>();

            // Sequential branch keeps output order equal to rail order.
            if (!parallelBool)  //if non-parallel, go like this
            {
                for (int i = 0; i < rails.Count; i++)
                {
                    // Rotation goes in as radians, e.g. 45 degrees becomes about 0.785.
                    bool sweepTest = PresetSweep.Rectangle(out Rhino.Geometry.Brep sweep, rails[i], cap, edgelengthsA[i], edgelengthsB[i],
                        filletlist[i], Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

                    // A null result is not added, so a failure shifts the positions of later
                    // Breps.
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
                    bool sweepTest = PresetSweep.Rectangle(out sweeps[i], rails[i], cap, edgelengthsA[i], edgelengthsB[i],
                        filletlist[i], Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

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
                return Properties.Resources._4d_3_Sweep_Rectangle;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("dc18d5ad-7e33-4e37-9ee7-0451f51a9cba"); } }

    }
}
