/*
 * Builds a polyhedron whose faces follow the given vector directions, then reshapes it step by
 * step so the faces picked by index move toward target areas. SolveInstance cleans the inputs and
 * pairs each chosen index with a target area. It then asks AreaBrepFace for an oriented unit
 * polyhedron, its vertex list and one record per face. Single relaxation steps run on deep copies
 * of the faces and points, and a step is kept only when it reports no failure. The loop ends on
 * success, a failed step, the iteration cap or the time limit; the surviving faces are rebuilt as
 * Breps and joined into the final polyhedron.
 */
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GraphicStatics3D
{
    public class AreaControlledPolyhedron : GH_Component
    {
        public AreaControlledPolyhedron() : base("Area Controlled Polyhedron", "A. Poly", @"From article 'Area-controlled construction of global force polyhedra'. Please try to use reasonable values for 'Target Areas' (TA) - numbers should be proportional to forces' magnitudes.For example 1.5:1:2.25 for 6kN:4kN:9kN.", Universal.Plugin(), Universal.SubC_U4_Surface()) { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// Every input after the first is optional, and inputs 4 to 8 carry defaults. SolveInstance
        /// reads them by these exact names, so renaming an input here means changing the matching
        /// string there as well.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Origin Point", "Pt", "Origin Point", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddVectorParameter("Vectors", "V", "Vectors representing directions of forces", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddIntegerParameter("Indices", "i", "Indices of vectors for changing their magnitudes", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Target Areas", "TA", "Target areas representing magnitudes of forces (for each index)", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Area Tolerance", "[at]", "Area Tolerance - a value from 0 to 100 (%). If the desired tolerance is reached, then the solver will stop.", GH_ParamAccess.item, 90.0);
            pManager[4].Optional = true;
            pManager.AddIntegerParameter("Max Iterations", "[mI]", "Maximum number of iterations. If the number is reached, then the solver will stop.", GH_ParamAccess.item, 100);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Seconds", "[s]", "Optimal number of seconds after which the solver will stop", GH_ParamAccess.item, 5.0);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Welding", "w", "Welding tolerance - a number determining when to collapse two vertices into a single one", GH_ParamAccess.item, 0.05);
            pManager[7].Optional = true;
            pManager.AddBooleanParameter("Adjust Normals", "xN", "Adjust Normals to best fit Target Areas", GH_ParamAccess.item, false);
            pManager[8].Optional = true;
        }
        /// <summary>
        /// Outputs are set by name at the end of SolveInstance, and the area and success lists come
        /// out in the same face order.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Final Polyhedron", "FP", "Final Brep Polyhedron", GH_ParamAccess.item);
            pManager.AddBrepParameter("Unit Polyhedron", "uP", "Unit Brep Polyhedron", GH_ParamAccess.item);
            pManager.AddNumberParameter("Res. Areas", "RA", "Resulting Face Areas", GH_ParamAccess.list);
            pManager.AddNumberParameter("Success", "S", "Success (%)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Iterations", "I", "Iteration count at wich solver ended", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Inputs
            Point3d OriginPoint = new Point3d(0, 0, 0);
            _ = DA.GetData("Origin Point", ref OriginPoint);
            List<Vector3d> Vectors = new List<Vector3d>();
            _ = DA.GetDataList("Vectors", Vectors);
            List<int> Indices = new List<int>();
            _ = DA.GetDataList("Indices", Indices);
            List<double> TargetAreas = new List<double>();
            _ = DA.GetDataList("Target Areas", TargetAreas);
            double areaTolerance = 90;
            _ = DA.GetData("Area Tolerance", ref areaTolerance);
            int max_iter = 100;
            _ = DA.GetData("Max Iterations", ref max_iter);
            double seconds = 5;
            _ = DA.GetData("Seconds", ref seconds);
            bool adjust_normals = false;
            _ = DA.GetData("Adjust Normals", ref adjust_normals);
            double weld = 0.05;
            _ = DA.GetData("Welding", ref weld);
            // Fixed solver constants: tolerance is the geometric tolerance passed to every helper,
            // relaxedness is the upper cap on iterations, and divisionCount is the largest face
            // count the solver will try.
            double tolerance = 0.00001;
            int relaxedness = 1000;
            int divisionCount = 20;
            //preparig data
            if (Vectors.Count < 4)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "You need at least 4 vectors");
                Vectors.Clear();
                Vectors = new List<Vector3d>();
                Vector3d zUnit = new Vector3d(0, 0, 1); zUnit.Unitize(); Vectors.Add(zUnit);
                Vector3d xUnit = new Vector3d(1, 0, 0); xUnit.Unitize(); Vectors.Add(xUnit);
                Vector3d forAreaZero = new Vector3d(-1, -1, -1); forAreaZero.Unitize(); Vectors.Add(forAreaZero);
                Vector3d forAreaZero2 = new Vector3d(-1, 1, -1); forAreaZero2.Unitize(); Vectors.Add(forAreaZero2);
                Vector3d forAreaZero3 = new Vector3d(1, 0, -1); forAreaZero3.Unitize(); Vectors.Add(forAreaZero3);
            }
            // Each index is folded into the range of Vectors, which is why this runs after the
            // fallback above. With five vectors, -7 becomes 7, and 7 % 5 = 2.
            for (int i = 0; i < Indices.Count; i++) { int ind = Indices[i]; if (ind < 0) { ind = Math.Abs(ind); }; if (ind >= Vectors.Count) { ind = ind % Vectors.Count; }; Indices[i] = ind; };
            // Indices are sorted and their duplicates removed; each keeps its target area below.
            List<int> rawIndices = new List<int>(Indices);
            AA_Numbers.SortAndRemoveDuplicateIntegers(Indices);
            // Negative target areas are taken by magnitude.
            for (int i = 0; i < TargetAreas.Count; i++) { double ta = TargetAreas[i]; if (ta < 0) { ta = Math.Abs(ta); }; TargetAreas[i] = ta; }
            // Area tolerance is a percentage clamped to 10 to 99.9. For example, -5 becomes 5 and
            // then 10, and 120 becomes 99.9.
            if (areaTolerance < 0) areaTolerance = Math.Abs(areaTolerance);
            if (areaTolerance < 10) areaTolerance = 10;
            if (areaTolerance > 99.9) areaTolerance = 99.9;
            // Max iterations is made positive and kept within 1 to relaxedness, so 0 runs one pass
            // and 5000 runs at most 1000.
            if (max_iter < 0) max_iter = Math.Abs(max_iter);
            if (max_iter < 1) { max_iter = 1; }
            if (max_iter > relaxedness) { max_iter = relaxedness; }
            // When fewer areas than raw indices are given, the last area is repeated to fill the
            // gap. Indices 3,1,4 with areas 2,5 give 2,5,5, which keeps the position lookup below
            // in range.
            if (TargetAreas.Count > 0) { if (TargetAreas.Count < rawIndices.Count) { for (int j = TargetAreas.Count; j < rawIndices.Count; j++) { int k = TargetAreas.Count - 1; TargetAreas.Add(TargetAreas[k]); } } }
            // Each sorted index takes the target area given with it (the first one, if repeated).
            if (TargetAreas.Count > 0) TargetAreas = Indices.ConvertAll(ind => TargetAreas[rawIndices.IndexOf(ind)]);
            //solving
            int iteration = 0;
            bool success = false;
            bool allGood = true;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            bool thereIsTimeForIteration = true;
            Brep finalPolyhedron = new Brep();
            Brep UnitPolyhedron = new Brep();
            List<double> ResFaceAreas = new List<double>();
            List<double> ResSuccesses = new List<double>();
            List<Polyline> polyXBefore = new List<Polyline>();
            List<Polyline> polyXAfter = new List<Polyline>();
            List<Polyline> polyGBefore = new List<Polyline>();
            List<Polyline> polyGAfter = new List<Polyline>();
            Point3dList pointsBefore = new Point3dList();
            Point3dList pointsAfter = new Point3dList();
            // Without indices or areas there is nothing to solve. Only the unit polyhedron is
            // built around the origin point from the raw vectors, and the other outputs stay empty
            // or zero.
            if (Indices.Count < 1 || TargetAreas.Count < 1)
            {
                List<Curve> unitPolyEdges;
                AA_Breps.GeneratePolyhedronCell(OriginPoint, 1.0, Vectors, tolerance, out UnitPolyhedron, out unitPolyEdges);
                if (Indices.Count < 1) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input 'Indices' ('i') for vectors that are going to be changed.");
                if (TargetAreas.Count < 1) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input 'Target Areas' ('TA') for vectors that are going to be changed.");
            }
            else
            {
                // The stopwatch starts before orientation testing and pre-processing, so their
                // time counts against the seconds limit.
                sw.Start();
                List<Vector3d> testedVectors;
                // The vectors returned here, not the raw inputs, feed PreAerisation, which yields
                // the unit polyhedron, the vertex list and the face records used by the loop.
                AreaBrepFace.TestingVectorsOrientations(OriginPoint, 1.0, Vectors, tolerance, out testedVectors);
                List<AreaBrepFace> faces;
                Point3dList points;
                AreaBrepFace.PreAerisation(OriginPoint, testedVectors, Indices, TargetAreas, tolerance, out UnitPolyhedron, out points, out faces);
                // More than divisionCount (20) faces stops before the loop with an error. The unit
                // polyhedron is still output, while the final polyhedron stays an empty Brep.
                if (UnitPolyhedron.Faces.Count > divisionCount) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unit polyhedron might be too complex."); } else
                {
                    // The loop stops on success, a failed step, the iteration cap or elapsed time.
                    // Time is only checked after a pass, so the limit can be overrun by up to one
                    // step.
                    while (!success && allGood != false && iteration < max_iter && thereIsTimeForIteration)
                    {
                        // Each pass works on deep copies, so a failed step leaves faces and points
                        // at the last accepted state, and that state is what becomes the final
                        // Brep.
                        List<AreaBrepFace> prepAerisationFaces = new List<AreaBrepFace>();
                        Point3dList prepPoints = new Point3dList();
                        for (int i = 0; i < faces.Count; i++)
                        {
                            AreaBrepFace tempAreBreFace = new AreaBrepFace();
                            tempAreBreFace.BrepFace = faces[i].BrepFace.Duplicate() as Brep;
                            tempAreBreFace.Centroid = new Point3d(faces[i].Centroid);
                            tempAreBreFace.FaceArea = faces[i].FaceArea;
                            tempAreBreFace.Normal = new Vector3d(faces[i].Normal);
                            tempAreBreFace.TargetFaceArea = faces[i].TargetFaceArea;
                            tempAreBreFace.SuccessfulArea = faces[i].SuccessfulArea;
                            tempAreBreFace.Polyline = faces[i].Polyline.Duplicate();
                            tempAreBreFace.MovementUnitVector = new Vector3d(faces[i].MovementUnitVector);
                            tempAreBreFace.LastFaceArea = faces[i].LastFaceArea;
                            tempAreBreFace.GlobalPolyVertConnectivity = new List<int>();
                            if (faces[i].GlobalPolyVertConnectivity.Count > 0) { for (int j = 0; j < faces[i].GlobalPolyVertConnectivity.Count; j++) tempAreBreFace.GlobalPolyVertConnectivity.Add(faces[i].GlobalPolyVertConnectivity[j]); }
                            tempAreBreFace.MovementUnitVector = new Vector3d(faces[i].MovementUnitVector);
                            tempAreBreFace.LastFaceArea = faces[i].LastFaceArea;
                            prepAerisationFaces.Add(tempAreBreFace);
                        }
                        // Vertices are copied alongside the faces so that faces and points from
                        // the same step stay paired.
                        for (int i = 0; i < points.Count; i++) { prepPoints.Add(new Point3d(points[i])); }
                        List<double> faceAreas;
                        // The step edits the copies in place. Its false return and its success
                        // flag are what end the loop, and the before/after polylines and points
                        // are overwritten on every pass.
                        allGood = AreaBrepFace.OneStepPolyhedronAerisation(prepAerisationFaces, prepPoints, weld, tolerance, adjust_normals, areaTolerance, out success, out faceAreas, out polyXBefore, out polyXAfter, out polyGBefore, out polyGAfter, out pointsBefore, out pointsAfter);
                        // Only an accepted step is recentred on the origin point, copied back and
                        // counted, so Iterations reports accepted steps only.
                        if (allGood) { AreaBrepFace.KeepingAroundOrigin(prepAerisationFaces, prepPoints, OriginPoint);
                            faces.Clear();
                            points.Clear();
                            for (int i = 0; i < prepAerisationFaces.Count; i++)
                            {
                                // Face Breps are not carried over here; they are rebuilt from the
                                // stored polylines after the loop.
                                AreaBrepFace tempAreBreFace = new AreaBrepFace();
                                tempAreBreFace.Centroid = new Point3d(prepAerisationFaces[i].Centroid);
                                tempAreBreFace.FaceArea = prepAerisationFaces[i].FaceArea;
                                tempAreBreFace.Normal = new Vector3d(prepAerisationFaces[i].Normal);
                                tempAreBreFace.TargetFaceArea = prepAerisationFaces[i].TargetFaceArea;
                                tempAreBreFace.SuccessfulArea = prepAerisationFaces[i].SuccessfulArea;
                                tempAreBreFace.Polyline = prepAerisationFaces[i].Polyline.Duplicate();
                                tempAreBreFace.GlobalPolyVertConnectivity = new List<int>();
                                if (prepAerisationFaces[i].GlobalPolyVertConnectivity.Count > 0) { for (int j = 0; j < prepAerisationFaces[i].GlobalPolyVertConnectivity.Count; j++) tempAreBreFace.GlobalPolyVertConnectivity.Add(prepAerisationFaces[i].GlobalPolyVertConnectivity[j]); }
                                tempAreBreFace.MovementUnitVector = new Vector3d(prepAerisationFaces[i].MovementUnitVector);
                                tempAreBreFace.LastFaceArea = prepAerisationFaces[i].LastFaceArea;
                                faces.Add(tempAreBreFace);
                            }
                            for (int i = 0; i < prepPoints.Count; i++) { points.Add(new Point3d(prepPoints[i])); }
                            iteration++;
                        }
                        // Elapsed time is checked after every pass, whether or not its step was
                        // accepted.
                        double executionTime = sw.Elapsed.TotalSeconds; if (executionTime > seconds) thereIsTimeForIteration = false;
                    }
                    sw.Stop();
                    // Rebuilds each face's Brep from its polyline so the Breps match the last
                    // accepted geometry.
                    if (faces != null) { if (faces.Count > 0) { AreaBrepFace.ConstructingBrepFacesFromPolylines(faces, tolerance); }; }
                    if (faces != null && faces.Count > 0)
                    {
                        List<Brep> brepFaces = new List<Brep>();
                        foreach (AreaBrepFace face in faces) { brepFaces.Add(face.BrepFace.Duplicate() as Brep); ResFaceAreas.Add(face.FaceArea); ResSuccesses.Add(face.SuccessfulArea); }
                        // Joining uses ten times the tolerance, 0.0001, to close small gaps
                        // between neighbouring faces. Only the first joined piece is kept, and
                        // only if it is valid; otherwise the final output stays an empty Brep.
                        Brep[] mergedFaces = Brep.JoinBreps(brepFaces, tolerance * 10.0);
                        if (mergedFaces != null && mergedFaces.Length > 0) { if (mergedFaces[0].IsValid) { finalPolyhedron = mergedFaces[0].Duplicate() as Brep; } }
                    }
                }
            }
            // On the early error paths these outputs are an empty Brep, empty lists and an
            // iteration count of zero.
            DA.SetData("Final Polyhedron", finalPolyhedron);
            DA.SetData("Unit Polyhedron", UnitPolyhedron);
            DA.SetDataList("Res. Areas", ResFaceAreas);
            DA.SetDataList("Success", ResSuccesses);
            DA.SetData("Iterations", iteration);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4d_4_Brep_AreaPolyhedron;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1ba50437-d53e-41fd-8d69-5d8a0fb0b0cc"); }
        }
    }
}
