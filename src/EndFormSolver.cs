/*
 * Builds a Grasshopper component that takes a 3D graphic statics object and iteratively moves its
 * form-diagram nodes until every edge lines up with its connected face normal, within an angle
 * tolerance. Each pass runs in order: rotate each misaligned edge line toward its face normal,
 * optionally stretch short edges, move nodes to positions derived from the adjusted line ends,
 * then rebuild every line from the moved nodes. Edges and nodes share state through their Line,
 * Direction, AngleDeg and LocationUpdated members, so each step reads what the previous step
 * wrote. The loop stops when no edge exceeds the tolerance at the start of a pass, or when the
 * iteration limit is reached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using Rhino.Collections;
using System.Threading.Tasks;

namespace GraphicStatics3D
{
    /// <summary>
    /// A Grasshopper component that runs the whole alignment loop in a single solve and outputs
    /// only the final form diagram, its line preview, the iteration count and the edge-to-normal
    /// angles.
    /// </summary>
    public class EndFormSolver: GH_Component
    {
        /// <summary>
        /// Registers the component's name, nickname and description, and the plugin tab and
        /// sub-category returned by the Universal helpers.
        /// </summary>
        public EndFormSolver()
        : base("End Form Solver", "End Form Solver",
          "This component will generate the Form Diagram, without showing each iteration",
          Universal.Plugin(), Universal.SubC_Processor())
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Inputs are read by index in SolveInstance, so their order (0 data, 1 parallel, 2 run, 3
        /// iterations, 4 angle, 5 minL) must stay in step with the DA.GetData calls.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS", "3DGS", "3DGS data from constructor", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Parallel computing", "Parallel", "If true, parallel computing is activated", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Run", "Run", "Run", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Maximum number of iterations", "Iterations", "Number of iterations for component to run (max: 10.000)", GH_ParamAccess.item, (int)500);
            pManager.AddNumberParameter("Angle tolerance", "Angle[°]", "Angle tolerance in degrees[°]", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Min Edge Length", "minL", "(Optional) Min Edge Length for solver to aim", GH_ParamAccess.item);
            // Index 5 is the minimum edge length; because it is optional, minEdgeLength keeps its
            // NaN default when nothing is connected.
            pManager[5].Optional = true;
        }

        /// <summary>
        /// Outputs are written by index at the end of SolveInstance: 0 updated data, 1 lines, 2
        /// iteration, 3 angles, 4 angle domain.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS updated", GH_ParamAccess.item);
            pManager.AddLineParameter("Preview", "Preview", "Preview of Form Diagram", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Final iteration", "Iteration", "Final iteration", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angles", "Angles[°]", "Angles between lines and face normals (in degrees[°])", GH_ParamAccess.list);
            pManager.AddIntervalParameter("Angle domain", "bnd[°]", "Domain of Angles between lines and face normals", GH_ParamAccess.list);
        }
        /// <summary>
        /// Reads the inputs, resets every edge and node to its original geometry, and either
        /// reports those original angles (Run false) or iterates the solver up to maxIt passes (Run
        /// true), then writes the results.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            #region Variables
            int maximumIterations = GlobalParameters.GetSolverMaxIteration();
            double distanceTolerance = GlobalParameters.GetTestDistanceTolerance();
            double extendKoef = 2.0;
            #endregion
            #region INPUT
            GS3D gS3D = new GS3D();
            DA.GetData(0, ref gS3D);
            bool parallel = true;
            DA.GetData(1, ref parallel);
            bool run = false;
            DA.GetData(2, ref run);
            int maxIt = 500;
            DA.GetData(3, ref maxIt);
            // Clamps the requested iteration count to the range from 1 to the global solver
            // maximum. For example, 0 becomes 1 and any value above the global maximum becomes
            // that maximum, so the loop below always ends.
            if (maxIt < 1) maxIt = 1;
            else if (maxIt > maximumIterations) maxIt = maximumIterations;
            double angleTolerance = 0.1;
            DA.GetData(4, ref angleTolerance);
            double minEdgeLength = double.NaN;
            DA.GetData(5, ref minEdgeLength);
            bool isMinL = false;
            if (minEdgeLength != double.NaN && minEdgeLength > 0) isMinL = true;
            #endregion
            this.Message = "";
            // With missing or invalid data, only the message is set and no outputs are written.
            if (gS3D == null || !gS3D.IsValid)
            {
                this.Message = "Invalid 3DGS data";
            }
            else
            {
                //FormEdges initial positions
                List<Line> originalFormEdges = new List<Line>();
                List<double> originalAngleArray_deg = new List<double>();

                //FormEdges solved positions
                List<Line> formEdges = new List<Line>();
                List<double> angleArray_deg = new List<double>();
                int iteration = 0;
                bool exit = false;


                //According to initial node positions, line Positions are updated.
                originalFormEdges.Clear();
                originalAngleArray_deg.Clear();
                foreach (Edge edge in gS3D.FormDiagram.Edges)
                {
                    // Rebuilds each edge from the original node locations, so every solve starts
                    // from the same geometry and not from a previous run's result.
                    edge.Line = new Line(edge.StartNode.LocationOriginal, edge.EndNode.LocationOriginal);
                    originalFormEdges.Add(edge.Line);

                    edge.Direction = edge.Line.Direction;
                    edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                    
                    // VectorAngle returns 0 to 180 degrees. Flipping the face normal when the
                    // angle exceeds 90 brings it back into 0 to 90, so the solver rotates each
                    // edge toward the nearer of the two normal directions. The flip is stored on
                    // the face, so later angle checks use the flipped normal.
                    if (edge.AngleDeg > 90) //To fix face normal direction in special cases -> normal is flipped
                    {
                        edge.Connectivity_Face.Normal = edge.Connectivity_Face.Normal * -1;
                        edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                    }
                    originalAngleArray_deg.Add(edge.AngleDeg);
                }

                //Nodes are set to their positions by default
                foreach (Node node in gS3D.FormDiagram.Nodes)
                {
                    // Node positions for the solve start at their originals. LocationUpdated is
                    // what the node step reads for unmatched edges and what the final line rebuild
                    // uses.
                    node.LocationUpdated = new Point3d(node.LocationOriginal);
                }
                bool algorithmRunIncomplete = false;
                //Solver get activated to "end" the problem in maximum iteration number
                if (!run) //if user doesn't activate computing
                {
                    //In this case, nodes are set to their original positions.
                    iteration = 0;
                    exit = false;
                    formEdges.Clear();
                    angleArray_deg.Clear();
                    //Line Positions are refreshed
                    foreach (Edge edge in gS3D.FormDiagram.Edges)
                    {
                        edge.Line = new Line(edge.StartNode.LocationOriginal, edge.EndNode.LocationOriginal);
                        edge.Direction = edge.Line.Direction;

                        //Updated edge data into lists
                        formEdges.Add(edge.Line);

                        //Angles between Faces and Edges
                        edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                        angleArray_deg.Add(edge.AngleDeg);
                    }
                    //Nodes are set to their positions by default
                    foreach (Node node in gS3D.FormDiagram.Nodes)
                    {
                        node.LocationUpdated = new Point3d(node.LocationOriginal);
                    }
                }
                else //if user activates computing
                {
                    //Solver runs until it comes to maximum number of iterations
                    while (exit == false)
                    {
                        exit = false;
                        algorithmRunIncomplete = false;
                        angleArray_deg.Clear();
                        formEdges.Clear();
                        #region Lines get rotated according to face normal
                        // Counts the edges rotated in this pass. A count of zero after the
                        // rotation step means every edge was already within tolerance, which ends
                        // the loop.
                        int angleCounter = 0;
                        if (!parallel)
                        {
                        foreach (Edge edge in gS3D.FormDiagram.Edges)
                            {
                                edge.Direction = edge.Line.Direction;
                                edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                                // Only edges whose angle to their face normal exceeds the
                                // tolerance (in degrees) are rotated. Edges already within
                                // tolerance keep their current line.
                                if (edge.AngleDeg > angleTolerance)
                                {
                                    Line rLine = new Line(edge.Line.From, edge.Line.To);
                                    Transform translation = new Transform();
                                    Point3d rotationPoint = new Point3d();
                                    // Inner edges rotate about their midpoint, so both ends move.
                                    // Other edges rotate about their From end, so that end stays
                                    // fixed.
                                    if (edge.Type == Enumerations.EdgeType.Inner) rotationPoint = (rLine.From + rLine.To) / 2;
                                    else rotationPoint = edge.Line.From;
                                    // The rotation carries the edge's current direction onto the
                                    // face normal about the chosen point, so after the transform
                                    // the line is parallel to the normal and keeps its length.
                                    translation = Transform.Rotation(edge.Direction, edge.Connectivity_Face.Normal, rotationPoint);
                                    rLine.Transform(translation);

                                    edge.Line = new Line(rLine.From, rLine.To);
                                    angleCounter += 1;
                                }
                            }
                        }
                        else
                        {
                            // Same rotation step as the sequential branch, run across edges
                            // concurrently. Each iteration writes only to its own edge.
                            Parallel.ForEach(gS3D.FormDiagram.Edges, edge =>
                            {
                                edge.Direction = edge.Line.Direction;
                                edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                                if (edge.AngleDeg > angleTolerance)
                                {
                                    Line rLine = new Line(edge.Line.From, edge.Line.To);
                                    Transform translation = new Transform();
                                    Point3d rotationPoint = new Point3d();
                                    if (edge.Type == Enumerations.EdgeType.Inner) rotationPoint = (rLine.From + rLine.To) / 2;
                                    else rotationPoint = edge.Line.From;
                                    translation = Transform.Rotation(edge.Direction, edge.Connectivity_Face.Normal, rotationPoint);
                                    rLine.Transform(translation);

                                    edge.Line = new Line(rLine.From, rLine.To);
                                    angleCounter++;
                                }
                            });
                        }
                        #endregion
                        #region Lines get stretched by set length (minEdgeLength)
                        // Stretching runs only when a positive minimum length was given. It acts
                        // on the rotated lines before the nodes are moved.
                        if (isMinL)
                        {
                            if (!parallel)
                            {
                                foreach (Edge edge in gS3D.FormDiagram.Edges)
                                {
                                    edge.Direction = edge.Line.Direction;
                                    edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                                    // Edges at or above the minimum length are left as they are.
                                    if (edge.Line.Length < minEdgeLength)
                                    {
                                        Interval angleDomain = new Interval(0, 180);
                                        Interval koefDomain = new Interval(1, 2);
                                        // The angle in 0 to 180 degrees is mapped into a factor in
                                        // 1 to 2 by AA_Numbers.RemapNumber, so the factor scales
                                        // how far a short edge is pushed out.
                                        double koef = AA_Numbers.RemapNumber(edge.AngleDeg, angleDomain, koefDomain);
                                        // Distance each end moves outward along the line. For
                                        // example, with extendKoef 2, koef 1, minEdgeLength 10 and
                                        // length 6, move = 2·1·4/2 = 4, so each end moves 4 and
                                        // the line grows to 14.
                                        double move = extendKoef * koef * (minEdgeLength - edge.Line.Length) / 2;

                                        Vector3d direction = edge.Direction;
                                        direction.Unitize();
                                        
                                        Point3d A = new Point3d(edge.Line.From);
                                        Point3d B = new Point3d(edge.Line.To);

                                        // From is pushed back and To forward along the unit
                                        // direction, so the midpoint stays where it was.
                                        edge.Line = new Line(A - direction * move, B + direction * move);
                                    }
                                }
                            }
                            else
                            {
                                Parallel.ForEach(gS3D.FormDiagram.Edges, edge =>
                                {
                                    edge.Direction = edge.Line.Direction;
                                    edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                                    if (edge.Line.Length < minEdgeLength)
                                    {
                                        Interval angleDomain = new Interval(0, 180);
                                        Interval koefDomain = new Interval(1, 2);
                                        double koef = AA_Numbers.RemapNumber(edge.AngleDeg, angleDomain, koefDomain);
                                        double move = extendKoef * koef * (minEdgeLength - edge.Line.Length) / 2;

                                        Vector3d direction = edge.Direction;
                                        direction.Unitize();

                                        Point3d A = new Point3d(edge.Line.From);
                                        Point3d B = new Point3d(edge.Line.To);

                                        edge.Line = new Line(A - direction * move, B + direction * move);
                                    }
                                });
                            }
                        }
                        #endregion
                        #region Nodes get moved to new positions, in which they forms balance (for this reason, component works in iteration) 
                        //Nodes get moved to new positions, in which they forms balance (for this reason, component works in iteration) 
                        if (!parallel)
                        {
                            foreach (Node node in gS3D.FormDiagram.Nodes)
                            {

                                // An outer node takes the To end of its first connected edge. This
                                // assumes it has at least one edge and that it sits at that edge's
                                // end.
                                if (node.Type == Enumerations.NodeType.Outer)
                                {
                                    Edge edge = node.Connectivity_Edges[0];
                                    node.LocationUpdated = new Point3d(edge.Line.To);
                                }
                                else
                                {
                                    // An inner node collects, for each connected edge, the end of
                                    // the adjusted line that belongs to this node, matched by
                                    // index. If neither end matches, it falls back to its current
                                    // position.
                                    Point3dList connectedPointPositions = new Point3dList();
                                    for (int i = 0; i < node.Connectivity_Edges.Count; i++)
                                    {
                                        if (node.Index == node.Connectivity_Edges[i].StartNode.Index)
                                            connectedPointPositions.Add(node.Connectivity_Edges[i].Line.From);
                                        else if (node.Index == node.Connectivity_Edges[i].EndNode.Index)
                                            connectedPointPositions.Add(node.Connectivity_Edges[i].Line.To);
                                        else connectedPointPositions.Add(node.LocationUpdated);
                                    }
                                    // The point that AA_Points.AveragePoint returns from the
                                    // collected ends becomes the node's new location. This
                                    // reconciles the different positions that each rotated or
                                    // stretched edge proposed for the node.
                                    AA_Points.AveragePoint(connectedPointPositions, out Point3d average);
                                    node.LocationUpdated = new Point3d(average);
                                }
                            }
                        }
                        else
                        {
                            // Parallel version of the node step. Each node writes only its own
                            // LocationUpdated and reads only edge lines, which are not changed
                            // during this step.
                            Parallel.ForEach(gS3D.FormDiagram.Nodes, node =>
                            {
                                if (node.Type == Enumerations.NodeType.Outer)
                                {
                                    Edge edge = node.Connectivity_Edges[0];
                                    node.LocationUpdated = new Point3d(edge.Line.To);
                                }
                                else
                                {
                                    Point3dList connectedPointPositions = new Point3dList();
                                    for (int i = 0; i < node.Connectivity_Edges.Count; i++)
                                    {
                                        if (node.Index == node.Connectivity_Edges[i].StartNode.Index)
                                            connectedPointPositions.Add(node.Connectivity_Edges[i].Line.From);
                                        else if (node.Index == node.Connectivity_Edges[i].EndNode.Index)
                                            connectedPointPositions.Add(node.Connectivity_Edges[i].Line.To);
                                        else connectedPointPositions.Add(node.LocationUpdated);
                                    }
                                    AA_Points.AveragePoint(connectedPointPositions, out Point3d average);
                                    node.LocationUpdated = new Point3d(average);
                                }
                            });
                        }
                        //For this node movement, lines positions need to be updated too (hence the iteration)
                        foreach (Edge edge in gS3D.FormDiagram.Edges)
                        {
                            // Lines are rebuilt from the moved nodes, so rotation and stretching
                            // only reach the final geometry through node positions. Because
                            // averaging leaves lines off the normals again, the loop repeats.
                            edge.Line = new Line(edge.StartNode.LocationUpdated, edge.EndNode.LocationUpdated);
                            formEdges.Add(edge.Line);

                            edge.Direction = edge.Line.Direction;
                            edge.AngleDeg = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                            // The angles recorded for output come from the rebuilt lines of the
                            // last pass, not from the pre-rotation angles that angleCounter was
                            // based on.
                            angleArray_deg.Add(edge.AngleDeg);
                        }
                        #endregion
                        if (angleCounter < 1) exit = true;
                        //iteration counter
                        iteration += 1;
                        // Ends the loop once the pass count reaches maxIt. Because maxIt is at
                        // least 1, at least one pass always runs when Run is on.
                        if (iteration == maxIt || exit) exit = true;
                    }
                }
                List<GH_Line> ghLineList = new List<GH_Line>();
                for (int i = 0; i < formEdges.Count; i++)
                {
                    GH_Line ghLine = new GH_Line(formEdges[i]);
                    ghLineList.Add(ghLine);
                }
                GH_Number ghIteration = new GH_Number(iteration);

                List<GH_Number> ghNumberList = new List<GH_Number>();
                for (int i = 0; i < angleArray_deg.Count; i++)
                {
                    GH_Number ghNumber = new GH_Number(angleArray_deg[i]);
                    ghNumberList.Add(ghNumber);
                }
                // The angle domain spans the smallest to largest final edge angle. It is also
                // stored on the data object, so components downstream of output 0 can read it.
                Interval interval = new Interval(Convert.ToDouble(angleArray_deg.Min()), Convert.ToDouble(angleArray_deg.Max()));
                GH_Interval ghInterval = new GH_Interval(interval);

                gS3D.AngleDomain = interval;
                
                // Outputs are set by the indices registered in RegisterOutputParams. The updated
                // object carries the mutated edges, nodes and face normals.
                DA.SetData(0, gS3D);
                DA.SetDataList(1, formEdges);
                DA.SetData(2, iteration);
                DA.SetDataList(3, angleArray_deg);
                DA.SetData(4, interval);
            }
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources._2_2_EndFormSolver;
        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component by this GUID in saved definitions, so changing
            // it breaks existing files that use the component.
            get { return new Guid("6e4c612d-f0e7-47c5-9416-410cfe2434f7"); }
        }
    }
}
