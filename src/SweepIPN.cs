/*
 * Sweeps an IPN cross-section along each input rail curve and outputs all the resulting Breps as
 * one list. SolveInstance reads the rails and seven per-rail number lists. It pads every shorter
 * list with its last value so that index i lines up across all of them, then passes each rail and
 * its values to PresetSweep.IPN. The Parallel input picks either a plain loop or Parallel.For;
 * both keep rail order and drop rails that gave no Brep. The model's test distance tolerance is
 * passed to every sweep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;

namespace GraphicStatics3D
{
    public class SweepIPN : GH_Component
    {
       
        /// <summary>
        /// Initializes a new instance of the SweepIPN class.
        /// </summary>
        public SweepIPN()
          : base("Sweep IPN", "S-IPN", "This component will perform sweep operation with an IPN profile as a cross section"
              , Universal.Plugin(), Universal.SubC_U4_Surface())
        { }

        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }

        // Register Input Params
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Rail (crv)", "crv", "Rail as curve for sweep", GH_ParamAccess.list);
            // Each dimension input is a list with one default value, so if it is left unwired, the
            // padding step gives every rail the same profile size.
            pManager.AddNumberParameter("Width", "b", "Width", GH_ParamAccess.list, 0.12);
            pManager.AddNumberParameter("Height", "h", "Height", GH_ParamAccess.list, 0.30);
            pManager.AddNumberParameter("Thikness S", "s", "Thikness S", GH_ParamAccess.list, 0.012);
            pManager.AddNumberParameter("Thikness T", "t", "Thikness T", GH_ParamAccess.list, 0.008);
            pManager.AddNumberParameter("Radius 1", "r1", "Radius 1", GH_ParamAccess.list, 0.005);
            pManager.AddNumberParameter("Radius 2", "r2", "Radius 2", GH_ParamAccess.list, 0.005);
            // Rotation is entered in degrees and is converted to radians for each rail just before
            // its sweep.
            pManager.AddNumberParameter("Rotation[°]", "r[°]", "Offset rotation in degrees",
                GH_ParamAccess.list, 0);
            pManager.AddBooleanParameter("Cap holes", "cap", "Cap holes: if true, geometry is closed",
                GH_ParamAccess.item, true);
            // This single item input, not the number of rails, decides between the sequential and
            // parallel paths.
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
            var listB = new List<double>();
            var listH = new List<double>();
            var listS = new List<double>();
            var listT = new List<double>();
            var listR1 = new List<double>();
            var listR2 = new List<double>();
            var rotation = new List<double>();
            bool cap = true;
            bool parallelBool = false;

            // Access input Variables
            DA.GetDataList(0, rails);
            DA.GetDataList(1, listB);
            DA.GetDataList(2, listH);
            DA.GetDataList(3, listS);
            DA.GetDataList(4, listT);
            DA.GetDataList(5, listR1);
            DA.GetDataList(6, listR2);
            DA.GetDataList(7, rotation);
            DA.GetData(8, ref cap);
            DA.GetData(9, ref parallelBool);

            // Correct data lenght
            if (listB.Count < rails.Count) for (int i = listB.Count - 1, j = listB.Count; j < rails.Count; j++) listB.Add(listB[i]);
            // Padding repeats the last entry until the list matches the rail count. With three
            // rails and listH {0.3}, i stays 0 and j runs 1 and 2, giving {0.3, 0.3, 0.3}. Lists
            // longer than the rails keep their extra values, which are never read.
            if (listH.Count < rails.Count) for (int i = listH.Count - 1, j = listH.Count; j < rails.Count; j++) listH.Add(listH[i]);
            if (listS.Count < rails.Count) for (int i = listS.Count - 1, j = listS.Count; j < rails.Count; j++) listS.Add(listS[i]);
            if (listT.Count < rails.Count) for (int i = listT.Count - 1, j = listT.Count; j < rails.Count; j++) listT.Add(listT[i]);
            if (listR1.Count < rails.Count) for (int i = listR1.Count - 1, j = listR1.Count; j < rails.Count; j++) listR1.Add(listR1[i]);
            if (listR2.Count < rails.Count) for (int i = listR2.Count - 1, j = listR2.Count; j < rails.Count; j++) listR2.Add(listR2[i]);
            if (rotation.Count < rails.Count) for (int i = rotation.Count - 1, j = rotation.Count; j < rails.Count; j++) rotation.Add(rotation[i]);

            // Prepare variables
            var elements = new List<Rhino.Geometry.Brep>();
            // Collects the indices of rails whose PresetSweep.IPN call returned false.
            var errorlist = new List<int>();

            if (!parallelBool)  //if non-parallel, go like this
            {
                for (int i = 0; i < rails.Count; i++)
                {
                    // The arguments pass cap before the dimensions. For example, a rotation of 90
                    // becomes about 1.5708 radians here.
                    bool sweepTest = PresetSweep.IPN(out Rhino.Geometry.Brep sweep, rails[i], cap, listB[i], listH[i], listS[i], listT[i], listR1[i],
                        listR2[i], Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

                    // A Brep is kept only because it is non-null, not because of sweepTest, so
                    // later outputs shift down past any rail that produced nothing.
                    if (sweep != null) elements.Add(sweep);
                    if (!sweepTest) errorlist.Add(i);
                }
            }
            else  // else use parallel for
            {
                
                // Each rail's sweep goes to its own slot, so the output keeps the rail order.
                var sweeps = new Rhino.Geometry.Brep[rails.Count];
                // With zero rails the loop body never runs and the component outputs an empty
                // list.
                Parallel.For(0, rails.Count, i =>
                {
                    bool sweepTest = PresetSweep.IPN(out sweeps[i], rails[i], cap, listB[i], listH[i], listS[i], listT[i], listR1[i],
                        listR2[i], Rhino.RhinoMath.ToRadians(rotation[i]), tolerance); // create the shape and then the brep

                    // List<T> is not thread-safe, so errorlist is written under a lock on elements.
                    lock (elements)
                    {
                        if (!sweepTest) errorlist.Add(i);
                    }
                });
                // Nulls are filtered out here, so, as in the sequential path, the output holds one
                // Brep per rail that returned one, in rail order.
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
                // The icon comes from the project's embedded resources.
                return Properties.Resources._4d_3_Sweep_IPN;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("ce455bb1-9c5a-47c6-8f0a-afbac084cdb6"); } }

    }
}
