/*
 * Builds one solid brep per input rail curve by sweeping or lofting a cross section along it, and
 * reports which rails failed. SolveInstance reads the inputs and pads the cross-section and
 * resolution lists by repeating their last item until every rail has one. It clamps the method and
 * the resolutions, then calls CrossSection.SweepOrLoftCrossSection for each rail, either in a
 * plain loop or with Parallel.For. Every rail gets the same tolerance, cap flag and sweep flag.
 * The per-rail results are gathered into three output lists in rail order.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using GHLists = Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo>;
using Rhino.Geometry;
using System.Threading.Tasks;
using Grasshopper.Kernel.Types;
using System.Security.Cryptography.X509Certificates;
using System.Linq.Expressions;

namespace GraphicStatics3D
{
    public class GenerateElementsManual : GH_Component
    {
        public GenerateElementsManual()
          : base("Generate 3D Elements - Curves", "Elements.Curves",
              "Use curves & CS data to generate 3D form",
              Universal.Plugin(), Universal.SubC_PostProcessor())
        { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "crv", "Curves", GH_ParamAccess.list);
            pManager.AddGenericParameter("Cross Section", "CS", "Cross Section data", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Method", "M", "Method: [0]-sweep, [1]-loft", GH_ParamAccess.item, 0);
            // Resolution is a list so each rail can have its own count; SolveInstance clamps each
            // value to the range 4 to 64.
            pManager.AddIntegerParameter("Resolution", "res", "Resolution - number of cross sections along rail", GH_ParamAccess.list, 12);
            pManager.AddBooleanParameter("Cap holes", "cap", "Cap holes", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Parallel computing", "Parallel", "If true, parallel computing is activated", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep Edges", "E", "Generated Edges as list of breps", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Error indices", "x.i", "Indices of elements that could not be generated as single solid elemet", GH_ParamAccess.list);
            pManager.AddBrepParameter("Error elements", "x.b", "Elements that could not be generated as single solid elemet", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // input
            var rails = new List<Curve>();
            DA.GetDataList(0, rails);

            var crossSections = new List<CrossSection>();
            DA.GetDataList(1, crossSections);

            int method = 0;
            DA.GetData(2, ref method);

            List<int> inputResolutions = new List<int>();
            DA.GetDataList(3, inputResolutions);

            bool cap = true;
            DA.GetData(4, ref cap);

            // When true, GotaFast selects the Parallel.For path; when false, it selects the serial
            // loop. Both paths give the same outputs in the same order.
            bool GotaFast = true;
            DA.GetData(5, ref GotaFast);

            // checkInputs
            double tolerance = GlobalParameters.GetTestDistanceTolerance();
            // Any resolution outside 4 to 64 is clamped to the nearer bound, so an input of 2
            // becomes 4 and an input of 100 becomes 64.
            int minResolution = 4;
            int maxResolution = 64;
            bool sweep = true;

            List<int> resolutions = new List<int>();
            List<double> rLengths = new List<double>();

            // batch crossSections to fill at least one per rails
            if (crossSections.Count < rails.Count)
            {
                // Pads the list by repeating the last cross section. With 2 cross sections and 5
                // rails, rails 2, 3 and 4 all use crossSections[1]. Cross sections beyond the rail
                // count are never indexed.
                for (int j = crossSections.Count - 1, i = crossSections.Count; i < rails.Count; i++) crossSections.Add(crossSections[j]);
            }

            // check method
            if (method < 0) method = 0;
            else if (method > 1) method = 1;

            if (method == 0) sweep = true;
            else sweep = false;

            // check resolution
            foreach (int res in inputResolutions)
            {
                int rl = res;
                // A negative value takes its magnitude first. So -20 gives 20, and -2 gives 2,
                // which the next line then raises to 4.
                if (rl < 0) rl = Math.Abs(rl);
                if (rl < minResolution) rl = minResolution;
                if (rl > maxResolution) rl = maxResolution;

                resolutions.Add(rl);
            }

            // batch resolutions to fill at least one per rails
            if (resolutions.Count < rails.Count)
            {
                // Same padding as for cross sections, but done after clamping, so the repeated
                // value is already in range. With inputs {8, 30} and 4 rails, the list becomes {8,
                // 30, 30, 30}.
                for (int j = resolutions.Count - 1, i = resolutions.Count; i < rails.Count; i++) resolutions.Add(resolutions[j]);
            }

            // per rail: calc parameters
            foreach (Curve rail in rails) rLengths.Add(rail.GetLength());

            // ---------------------------------
            // generate brep Edge per each rail
            var bEdges = new List<Brep>();
            var badIndices = new List<int>();
            var badBreps = new List<Brep>();

            // Both paths keep the output in rail order.
            if (!GotaFast)
            {
                // use serial computing (for debug)
                for (int i = 0; i < rails.Count; i++)
                {
                    CrossSection.SweepOrLoftCrossSection(rails[i], crossSections[i], resolutions[i],
                    cap, sweep,
                    tolerance,
                    out Brep bEdge, out List<Curve> connectionPolylines, out bool valid, out List<Brep> listOfMachedbreps);

                    // Only non-null valid breps are kept, so after a failed rail the later edges
                    // shift down and bEdges is not index-aligned with rails. badIndices carries
                    // the real rail indices.
                    if (bEdge != null && bEdge.IsValid) bEdges.Add(bEdge);

                    // valid is checked independently of bEdge, so the same rail may add a brep to
                    // E and also appear in x.i with its matched breps.
                    if (!valid)
                    {
                        badIndices.Add(i);
                        foreach (Brep brep in listOfMachedbreps) badBreps.Add(brep);
                    }
                }
            }
            else
            {
                var resultLock = new object();
                // Each rail's results go to its own slot and are gathered in rail index order
                // after the loop, so the outputs keep the rail order.
                var railEdges = new Brep[rails.Count];
                // Holds each failed rail's matched breps at that rail's index. Slots for
                // successful rails stay null and are never read, because only indices listed in
                // badIndices are visited.
                var railBadBreps = new List<Brep>[rails.Count];
                Parallel.For(0, rails.Count,

                    i =>
                    {
                        CrossSection.SweepOrLoftCrossSection(rails[i], crossSections[i], resolutions[i],
                        cap, sweep,
                        tolerance,
                        out Brep bEdge, out List<Curve> connectionPolylines, out bool valid, out List<Brep> listOfMachedbreps);

                        // The lock guards badIndices, a List<int> that cannot take concurrent Add
                        // calls. The array writes inside it each go to a distinct slot per rail.
                        lock (resultLock)
                        {
                            if (bEdge != null && bEdge.IsValid) railEdges[i] = bEdge;

                            if (!valid)
                            {
                                badIndices.Add(i);
                                railBadBreps[i] = listOfMachedbreps;
                            }
                        }
                    });
                // Drops the null slots left by failed or invalid rails, giving the same shifted,
                // rail-ordered list as the serial path.
                bEdges.AddRange(railEdges.Where(bEdge => bEdge != null));
                // Parallel.For completes rails in any order, so badIndices is sorted to match the
                // serial path before it drives the gathering of error breps.
                badIndices.Sort();
                foreach (int i in badIndices) badBreps.AddRange(railBadBreps[i]);
            }

            // ---------------------------------
            // output
            DA.SetDataList(0, bEdges);
            // x.i holds rail indices, not positions in the E output.
            DA.SetDataList(1, badIndices);
            DA.SetDataList(2, badBreps);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._3_3_GenerateElManual;

        public override Guid ComponentGuid => new Guid("7f4f8ac9-f408-49a5-b8af-c01211a6d2d5");
    }
}
