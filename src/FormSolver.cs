/*
 * Drives an iterative form-finding loop inside Grasshopper: each solve rotates form-diagram edges
 * toward the normals of their force-diagram faces, can lengthen short edges, moves nodes to the
 * average of their edge ends and rebuilds the edges from those nodes. The edge and node objects
 * from the incoming 3DGS data are changed in place. The iteration count, the convergence flag and
 * the preview lists are fields, so progress carries over from one solve to the next. When the
 * Trigger input is false, the component expires its own solution so the loop keeps running without
 * outside input. Reset returns every edge and node to its original location.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using GraphicStatics3D;
using GraphicStatics3D.Properties;

namespace GraphicStatics3D
{
    /// <summary>
    /// Steps the solver a batch of iterations per solve and reports the lines, the current
    /// iteration and the edge-to-normal angles in degrees.
    /// </summary>
    public class FormSolver : GH_Component
    {
        /// <summary>
        /// Holds the last 3DGS object read from input 0; its diagrams are the ones changed in
        /// place.
        /// </summary>
        GS3D threeDGS;
        /// <summary>
        /// Chooses between the sequential and the Parallel.ForEach variants of each pass.
        /// </summary>
        private bool parallel;
        private bool run;
        private bool reset;
        private bool timer;
        /// <summary>
        /// Holds the user iteration cap after it has been clamped into 1 up to the global solver
        /// maximum.
        /// </summary>
        private int userMaxIteration;
        /// <summary>
        /// Holds the angle in degrees at or below which an edge counts as aligned with its face
        /// normal and is not rotated.
        /// </summary>
        private double angleTolerance;
        /// <summary>
        /// Stays NaN unless input 7 is supplied.
        /// </summary>
        private double minEdgeLength;
        /// <summary>
        /// Once set, turns on the length-extension pass in every later iteration.
        /// </summary>
        private bool extendEdges;

        /// <summary>
        /// Keeps the lines and angles of the last solve, one entry per edge in edge order, for the
        /// Preview and Angles outputs.
        /// </summary>
        List<Line> linesPreview;
        List<double> angleList;
        /// <summary>
        /// Counts the iterations done since the last reset; a value below 1 triggers the first-time
        /// setup.
        /// </summary>
        int currentIteration;
        /// <summary>
        /// Becomes true after an iteration in which no edge exceeded the tolerance, which stops
        /// further stepping.
        /// </summary>
        bool angleSuccess;

        /// <summary>
        /// Registers the component name, the description and the ribbon category and subcategory
        /// taken from Universal.
        /// </summary>
        public FormSolver()
          : base("Form Solver", "Form Solver",
              "This component will generate the Form Diagram, showing the iteration",
              Universal.Plugin(), Universal.SubC_Processor())
        {
        }

        // An exposure property can be used to determine in which part of the Main ribbon tab a component arrives.
        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        /// <summary>
        /// Declares inputs 0 to 8; their positions must match the DA.GetData indices in
        /// SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS", "3DGS", "3DGS data from constructor", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Parallel computing", "Parallel", "If true, parallel computing is activated", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Run", "Run", "Run", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Reset", "Reset", "Reset", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Trigger", "Trigger", "If you set this to 'True', you can use the 'trigger' component. Otherwise component runs as fast as it can.", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Maximum number of iterations", "Iterations", "Number of iterations for component to run (max: 10.000)", GH_ParamAccess.item, 500);
            pManager.AddNumberParameter("Angle tolerance", "Angle[°]", "Angle tolerance in degrees[°]", GH_ParamAccess.item, 0.1);
            // Has no default value, so when it is left unconnected minEdgeLength keeps its NaN
            // start value.
            pManager.AddNumberParameter("Min Edge Length", "minL", "(Optional) Min Edge Length for solver to aim", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddIntegerParameter("Preview Nth", "Nth", "Preview every Nth iteration", GH_ParamAccess.item, 10);
            pManager[8].Optional = true;
        }

        /// <summary>
        /// Declares outputs 0 to 4, filled in the same order by the DA.Set calls at the end of
        /// SolveInstance.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS updated", GH_ParamAccess.item);
            pManager.AddLineParameter("Preview", "Preview", "Preview of Form Diagram", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Current iteration", "Iteration", "Current iteration", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angles", "Angles[°]", "Angles between lines and face normals (in degrees[°])", GH_ParamAccess.list);
            pManager.AddIntervalParameter("Angle domain", "bnd[°]", "Domain of Angles between lines and face normals", GH_ParamAccess.list);
        }

        /// <summary>
        /// Reads the inputs, sets things up on the first run or after a reset, then either reports
        /// the current state or runs up to nth iterations. It always finishes by publishing the
        /// lines, the angles and their range.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ////////////////////////////////////////
            ////Check if valid input///////////////
            //////////////////////////////////////

            int maxIteration = GlobalParameters.GetSolverMaxIteration();     // max number of iterations
            // Scales how far a short edge is pushed out at each end in the extension pass.
            double extendKoef = 2.0;

            // inputs
            DA.GetData(0, ref threeDGS);
            parallel = true;
            DA.GetData(1, ref parallel);
            run = false;
            DA.GetData(2, ref run);
            reset = false;
            DA.GetData(3, ref reset);
            timer = false;
            DA.GetData(4, ref timer);
            userMaxIteration = 500;
            DA.GetData(5, ref userMaxIteration);
            // Clamps the cap, so an input of 0 becomes 1 and an input above GetSolverMaxIteration
            // becomes that maximum.
            if (userMaxIteration < 1) userMaxIteration = 1;
            else if (userMaxIteration > maxIteration) userMaxIteration = maxIteration;
            angleTolerance = 0.1;
            DA.GetData(6, ref angleTolerance);
            minEdgeLength = Double.NaN;
            DA.GetData(7, ref minEdgeLength);
            // A NaN value fails the greater-than-zero test, so leaving minL empty or giving zero
            // or a negative number skips edge extension.
            if (minEdgeLength != Double.NaN && minEdgeLength > 0)
                extendEdges = true;
            // The loop below runs nth times per solve, and at least once.
            int nth = 10;
            DA.GetData(8, ref nth);
            // Values below 1 are raised to 1, so each solve does at least one iteration.
            if (nth < 1) nth = 1;

            // Form edges and nodes are paired with force faces through each edge's Index and its
            // Connectivity_Face.
            List<Edge> EdgesF = threeDGS.FormDiagram.Edges;
            List<Node> NodesF = threeDGS.FormDiagram.Nodes;
            List<Face> FacesF = threeDGS.ForceDiagram.Faces;
            // The lists are reused across solves, so they are emptied here before being refilled.
            if (linesPreview == null) linesPreview = new List<Line>(); else if (linesPreview.Count > 0) linesPreview.Clear();
            if (angleList == null) angleList = new List<double>(); else if (angleList.Count > 0) angleList.Clear();

            //////////////////////////////////////////
            //Set things for the first time///////////
            /////////////////////////////////////////
            if (currentIteration < 1)
            {
                linesPreview.Clear();
                angleList.Clear();

                // Builds each edge from its nodes' original locations and measures its angle to
                // the connected face normal.
                foreach (Edge item in EdgesF)
                {
                    item.Line = new Line(item.StartNode.LocationOriginal, item.EndNode.LocationOriginal);
                    linesPreview.Add(item.Line);
                    item.Direction = item.Line.Direction;
                    item.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(item.Direction, item.Connectivity_Face.Normal));
                    // An angle above 90 degrees means the normal points away from the edge, so the
                    // normal of the face at the edge's index is flipped and the angle is measured
                    // again. For example, 170 degrees becomes 10 degrees.
                    if (item.AngleDeg > 90)
                    {
                        FacesF[item.Index].Normal *= -1;
                        item.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(item.Direction, item.Connectivity_Face.Normal));
                    }
                    angleList.Add(item.AngleDeg);
                }
                // Starts every updated location as a copy of the original, since the median pass
                // reads and writes LocationUpdated.
                foreach (Node item in NodesF)
                {
                    item.LocationUpdated = new Point3d(item.LocationOriginal);
                }
            }

            ///////////////////////////////////////
            ////////RESET_THINGS///////////////////
            ///////////////////////////////////////
            if (reset)
            {
                // reset iterator
                currentIteration = 0;
                // Clearing the flag together with the counter lets the solver step again after it
                // has converged.
                angleSuccess = false;

                // reset edge directions and angles based on original locations
                linesPreview.Clear();
                angleList.Clear();
                // Unlike the first-time setup, this loop does not flip any normals; it keeps the
                // orientation set earlier.
                foreach (Edge item in EdgesF)
                {
                    item.Line = new Line(item.StartNode.LocationOriginal, item.EndNode.LocationOriginal);
                    item.Direction = item.Line.Direction;
                    linesPreview.Add(item.Line);
                    item.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(item.Direction, item.Connectivity_Face.Normal));
                    angleList.Add(item.AngleDeg);
                }
                // Returns every node to its original location.
                foreach (Node item in NodesF)
                {
                    item.LocationUpdated = new Point3d(item.LocationOriginal);
                }
            }

            ///////////////////////////////////
            ////SOLVER//////////////////////////
            ///////////////////////////////////
            if (!run)
            {
                // While stopped, the outputs show the edges as they stand, without stepping.
                base.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component is not running");
                linesPreview.Clear(); angleList.Clear();
                foreach (Edge item in EdgesF)
                {
                    linesPreview.Add(item.Line);
                    angleList.Add(item.AngleDeg);
                }
            }
            else if (currentIteration >= maxIteration || (currentIteration >= userMaxIteration))
            {
                // Either cap stops stepping, while the current lines and angles are still
                // published.
                base.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component has reached maximum number of iterations");
                foreach (Edge item in EdgesF)
                {
                    linesPreview.Add(item.Line);
                    angleList.Add(item.AngleDeg);
                }
            }
            else if (angleSuccess)
            {
                // Convergence was found in an earlier iteration, so the stored state is output
                // unchanged.
                base.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Converged");
                foreach (Edge item in EdgesF)
                {
                    linesPreview.Add(item.Line);
                    angleList.Add(item.AngleDeg);
                }
            }
            else
            {
                // Each pass of this loop is one full iteration: rotate the edges, optionally
                // extend them, average the nodes, then rebuild the edges.
                for (int i = 0; i < nth; i++)
                {
                    // Each iteration rebuilds the angle and preview lists from scratch, so only
                    // the last iteration's values are output.
                    angleSuccess = false;
                    angleList.Clear();
                    linesPreview.Clear();

                    //sequential update
                    int angleCounter = 0;
                    // Counts the edges rotated in this iteration; zero rotations mark convergence.
                    if (!parallel)
                    {
                        foreach (Edge item in EdgesF)
                        {
                            item.Direction = item.Line.Direction;
                            item.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(item.Direction, item.Connectivity_Face.Normal));
                            // Only edges whose angle exceeds the tolerance are rotated. With a
                            // tolerance of 0.1, an edge at 0.05 degrees is left as it is.
                            if (item.AngleDeg > angleTolerance)
                            {
                                Line edgeLine = new Line(item.Line.From, item.Line.To);
                                Transform xform = new Transform();

                                Point3d originPoint = new Point3d();
                                // Inner edges turn about their midpoint, so both ends move; other
                                // edges turn about their From point, so that end stays put.
                                if (item.Type == Enumerations.EdgeType.Inner)
                                    originPoint = (edgeLine.From + edgeLine.To) / 2;
                                else
                                    originPoint = item.Line.From;

                                // Builds the rotation that carries the edge direction onto the
                                // face normal around the chosen center. This sequential branch
                                // reads the normal of FacesF at the edge's index.
                                xform = Transform.Rotation(item.Direction, FacesF[item.Index].Normal, originPoint);
                                edgeLine.Transform(xform);
                                item.Line = new Line(edgeLine.From, edgeLine.To);
                                // The rotated line is stored on the edge; the median pass later
                                // reads its endpoints.
                                angleCounter++;
                            }
                        }
                    }

                    //parallel update
                    else if (parallel)
                    {
                        // Does the same rotation per edge on worker threads, reading the normal
                        // through Connectivity_Face.
                        Parallel.ForEach(EdgesF, (edge) =>
                        {
                            edge.Direction = edge.Line.Direction;
                            edge.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));
                            if (edge.AngleDeg > angleTolerance)
                            {
                                Line edgeLine = new Line(edge.Line.From, edge.Line.To);
                                Transform xform = new Transform();

                                Point3d originPoint = new Point3d();
                                if (edge.Type == Enumerations.EdgeType.Inner)
                                    originPoint = (edgeLine.From + edgeLine.To) / 2;
                                else
                                    originPoint = edge.Line.From;

                                xform = Transform.Rotation(edge.Direction, edge.Connectivity_Face.Normal, originPoint);
                                edgeLine.Transform(xform);
                                edge.Line = new Line(edgeLine.From, edgeLine.To);
                                angleCounter++;
                            }
                        });
                    }

                    // Lengthens edges shorter than minEdgeLength, using the rotated lines.
                    if (extendEdges)
                    {
                        if (!parallel)
                        {
                            foreach (Edge item in EdgesF)
                            {
                                item.Direction = item.Line.Direction;
                                item.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(item.Direction, item.Connectivity_Face.Normal));

                                // if current length is shorter than imposed one
                                if (item.Line.Length < minEdgeLength)
                                {
                                    // get influence of the angle
                                    Interval angleDomain = new Interval(0, 180);
                                    // The angle range 0 to 180 is passed to RemapNumber with the
                                    // target range 1.0 to 2.0, which gives the factor applied to
                                    // the length shortfall.
                                    Interval influenceDomain = new Interval(1.0, 2.0);
                                    double influence = AA_Numbers.RemapNumber(item.AngleDeg, angleDomain, influenceDomain);

                                    // compute change of length
                                    double length = extendKoef * influence * (minEdgeLength - item.Line.Length) / 2;

                                    // compute directional vector to where we extend each edge
                                    Vector3d direc = item.Direction;
                                    // A unit vector makes length the exact distance each endpoint
                                    // moves.
                                    direc.Unitize();

                                    // compute new points
                                    Point3d p0 = new Point3d(item.Line.From);
                                    Point3d p1 = new Point3d(item.Line.To);

                                    // get new edge line
                                    item.Line = new Line(p0 - direc * length, p1 + direc * length);
                                }
                            }
                        }

                        else
                        {
                            // The same extension done per edge in parallel. Example: with minL 10,
                            // a length of 6 and an influence of 1.5, each end moves 2*1.5*4/2 = 6,
                            // giving a new length of 18.
                            Parallel.ForEach(EdgesF, (edge) =>
                            {
                                edge.Direction = edge.Line.Direction;
                                edge.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(edge.Direction, edge.Connectivity_Face.Normal));

                                // if current length is shorter than imposed one
                                if (edge.Line.Length < minEdgeLength)
                                {
                                    // get influence of the angle
                                    Interval angleDomain = new Interval(0, 180);
                                    Interval influenceDomain = new Interval(1.0, 2.0);
                                    double influence = AA_Numbers.RemapNumber(edge.AngleDeg, angleDomain, influenceDomain);

                                    // compute change of length
                                    double length = extendKoef * influence * (minEdgeLength - edge.Line.Length) / 2;

                                    // compute directional vector to where we extend each edge
                                    Vector3d direc = edge.Direction;
                                    direc.Unitize();

                                    // compute new points
                                    Point3d p0 = new Point3d(edge.Line.From);
                                    Point3d p1 = new Point3d(edge.Line.To);

                                    // get new edge line
                                    edge.Line = new Line(p0 - direc * length, p1 + direc * length);
                                }
                            });
                        }
                    }

                    //median update
                    if (!parallel)
                    {
                        // Moves each node to a location agreed on by the edges that meet there,
                        // since the rotated edges no longer share endpoints.
                        foreach (Node node in NodesF)
                        {
                            // Outer nodes take the To point of their first connected edge.
                            if (node.Type == Enumerations.NodeType.Outer)
                            {
                                Edge connectedEdge = node.Connectivity_Edges[0];
                                node.LocationUpdated = new Point3d(connectedEdge.Line.To);
                            }
                            else
                            {
                                // Collects, for each connected edge, whichever endpoint belongs to
                                // this node, or the node's current location if it is neither the
                                // start nor the end node.
                                Point3dList median = new Point3dList();
                                for (int j = 0; j < node.Connectivity_Edges.Count; j++)
                                {
                                    if (node.Index == node.Connectivity_Edges[j].StartNode.Index) median.Add(node.Connectivity_Edges[j].Line.From);
                                    else if (node.Index == node.Connectivity_Edges[j].EndNode.Index) median.Add(node.Connectivity_Edges[j].Line.To);
                                    else median.Add(node.LocationUpdated);
                                }
                                // Example: a node that is the start of edge A and the end of edge
                                // B moves to the average of A.From and B.To.
                                AA_Points.AveragePoint(median, out Point3d location);
                                node.LocationUpdated = new Point3d(location);
                            }
                        }
                    }
                    else
                    {
                        // The same node update done in parallel; each node writes only its own
                        // LocationUpdated.
                        Parallel.ForEach(NodesF, (node) =>
                        {
                            if (node.Type == Enumerations.NodeType.Outer)
                            {
                                Edge connectedEdge = node.Connectivity_Edges[0];
                                node.LocationUpdated = new Point3d(connectedEdge.Line.To);
                            }
                            else
                            {
                                Point3dList median = new Point3dList();
                                for (int j = 0; j < node.Connectivity_Edges.Count; j++)
                                {
                                    if (node.Index == node.Connectivity_Edges[j].StartNode.Index) median.Add(node.Connectivity_Edges[j].Line.From);
                                    else if (node.Index == node.Connectivity_Edges[j].EndNode.Index) median.Add(node.Connectivity_Edges[j].Line.To);
                                    else median.Add(node.LocationUpdated);
                                }
                                AA_Points.AveragePoint(median, out Point3d location);
                                node.LocationUpdated = new Point3d(location);
                            }
                        });
                    }

                    // Rebuilds every edge from its two node locations, so rotation and extension
                    // change the result only through the averaged nodes. The preview and the
                    // angles are then remeasured.
                    foreach (Edge item in EdgesF)
                    {
                        item.Line = new Line(item.StartNode.LocationUpdated, item.EndNode.LocationUpdated);
                        linesPreview.Add(item.Line);
                        item.Direction = item.Line.Direction;
                        item.AngleDeg = RhinoMath.ToDegrees(Vector3d.VectorAngle(item.Direction, item.Connectivity_Face.Normal));
                        angleList.Add(item.AngleDeg);
                    }
                    // Convergence is judged on angles measured before this iteration's rotations.
                    if (angleCounter < 1) angleSuccess = true;
                    currentIteration++;                     // add the iteration

                    // exit loop if there is nothing more to do
                    if (currentIteration == userMaxIteration || angleSuccess == true) i = nth;
                }

                // Without Trigger, the solution expires itself, so Grasshopper runs the next batch
                // at once and the loop continues until stopped, capped or converged.
                if (timer == false) ExpireSolution(true);
            }

            
            ///////////////////////////////////
            ////return results/////////////////
            ///////////////////////////////////
            Interval angleRange = new Interval(Convert.ToDouble(angleList.Min()), Convert.ToDouble(angleList.Max()));
            // The range runs from the smallest to the largest edge angle and is stored on the 3DGS
            // data. With no edges, angleList is empty and Min throws.
            threeDGS.AngleDomain = angleRange;

            // Passes on the same 3DGS object whose diagrams were changed in place.
            DA.SetData(0, threeDGS);
            DA.SetDataList(1, linesPreview);
            DA.SetData(2, currentIteration);
            DA.SetDataList(3, angleList);
            DA.SetData(4, angleRange);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // Returns the bitmap embedded in the project resources.
                return (Resources._2_2_FormSolver);
            }
        }

        public override Guid ComponentGuid
        {
            // This fixed Guid identifies the component in saved Grasshopper definitions, so
            // changing it breaks files that already use it.
            get { return new Guid("82a3b73d-6c53-4bde-a3d7-a934b11f5566"); }
        }
    }
}
