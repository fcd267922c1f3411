/*
 * Builds a form diagram as the geometric dual of a ForceD. Each force face becomes one edge, and
 * each polyhedron centroid and each outer face centroid becomes a node, with points closer than
 * five times the test distance merged into one node. The constructor runs its steps in a fixed
 * order and links faces and polyhedra back to the edges and nodes made from them. When a step
 * fails, it sets IsValid to false, appends that step's label to errorMessage and returns. The
 * static helpers then join edge ends to nodes by distance and derive edge and node neighbourhoods,
 * and node force bounds are filled in last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using static GraphicStatics3D.Enumerations;

namespace GraphicStatics3D
{
    public class FormD
    {
        /// <summary>
        /// These lists stay null when the constructor rejects forceD, because they are only created
        /// after that check passes.
        /// </summary>
        public List<Node> Nodes { get; set; }
        public List<Edge> Edges { get; set; }

        /// <summary>
        /// Set true once forceD is accepted, and cleared by any failing edge, node or connectivity
        /// step.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// testDistance sets both the node merge radius and the edge-to-node matching radius, each
        /// as five times its value. On success errorMessage ends empty; otherwise it reads "FormD -
        /// " followed by the failed step's label.
        /// </summary>
        public FormD(ForceD forceD, double testDistance, double testMinEdgeLength, bool parallel, out string errorMessage)
        {
            // 00 - reset the error message
            errorMessage = "FormD - ";

            // 00 - check if the inputs are valid and inicialize the attributes
            if (forceD == null || !forceD.IsValid)
            {
                IsValid = false;
                errorMessage += "invalid FormD";
                return;
            }
            else
            {
                IsValid = true;
                Nodes = new List<Node>();
                Edges = new List<Edge>();
            }

            // 01 - generate edges and assign reference faces
            foreach (var face in forceD.Faces)
            {
                if (face.Type == FaceType.Outer)
                {
                    // An outer face bounds a single polyhedron, so its edge runs from that
                    // polyhedron's centroid to the face centroid. Step 02 later places an outer
                    // node at that same face centroid, which gives the edge's To end a node to
                    // meet.
                    var edge = new Edge(new Line(face.Connectivity_Polyhedra[0].Centroid, face.Centroid), face.Index, testMinEdgeLength, out var validity);
                    edge.Type = EdgeType.Outer;
                    edge.Connectivity_Face = face;
                    face.Connectivity_Edge = edge;
                    Edges.Add(edge);
                    // A failed edge does not break the loop, so every face still gets an edge and
                    // a back link before the step as a whole is rejected.
                    if (!validity) IsValid = false;
                }
                else
                {
                    // An inner face separates two polyhedra, and its edge joins their centroids,
                    // so this reads index 1 of Connectivity_Polyhedra.
                    var edge = new Edge(new Line(face.Connectivity_Polyhedra[0].Centroid, face.Connectivity_Polyhedra[1].Centroid), face.Index, testMinEdgeLength, out var validity);
                    edge.Type = EdgeType.Inner;
                    edge.Connectivity_Face = face; ;
                    face.Connectivity_Edge = edge;
                    Edges.Add(edge);
                    if (!validity) IsValid = false;
                }
            }
            if (!IsValid)
            {
                errorMessage += "step 01";
                return;
            }

            // 02 - generate nodes
            var nodesGenerated = new Point3dList(); // list of points to test distance
            // Every candidate point is recorded here, including those merged into an existing
            // node. A polyhedron centroid therefore appears once for each inner face it bounds.
            var ptsDuplicates = new Point3dList(); // list of points that generated duplicated nodes
            // Holds the highest polyhedron index given a node, so outer nodes can be numbered
            // after all polyhedron nodes.
            int i = 0; // index for the polyhedra which do not have nodes

            // generate nodes from inner faces
            foreach (var face in forceD.Faces)
            {
                if (face.Type == FaceType.Inner)
                {
                    // A polyhedron bounding several inner faces is visited once per face. The
                    // distance test lets only its first visit create a node.
                    foreach (var polyhedron in face.Connectivity_Polyhedra)
                    {
                        var pt = polyhedron.Centroid;
                        ptsDuplicates.Add(pt);

                        // The first point is added without a distance test, since there is no
                        // existing node yet to measure against.
                        if (nodesGenerated.Count < 1)
                        {
                            var node = new Node(pt, polyhedron.Index, out var nodeValidity);
                            if (!nodeValidity) IsValid = false;
                            node.Type = NodeType.Inner;
                            node.Connectivity_Polyhedron = polyhedron;
                            polyhedron.Connectivity_Node = node;
                            Nodes.Add(node);
                            nodesGenerated.Add(pt);

                            if (polyhedron.Index > i) i = polyhedron.Index;
                        }
                        else
                        {
                            var distance = pt.DistanceTo(nodesGenerated[nodesGenerated.ClosestIndex(pt)]);

                            // Merge rule: with testDistance 0.01, a centroid only becomes a new
                            // node when it is more than 0.05 from every node made so far.
                            if (distance > testDistance * 5)
                            {
                                var node = new Node(pt, polyhedron.Index, out var nodeValidity);
                                if (!nodeValidity) IsValid = false;
                                node.Type = NodeType.Inner;
                                node.Connectivity_Polyhedron = polyhedron;
                                polyhedron.Connectivity_Node = node;
                                Nodes.Add(node);
                                nodesGenerated.Add(pt);

                                if (polyhedron.Index > i) i = polyhedron.Index;
                            }
                        }
                    }
                }
            }

            if (!IsValid)
            {
                errorMessage += "step 02 - nodes from inner faces";
                return;
            }

            // test if a single node must be generated from the only polyhedron in the FormDiagram
            if (nodesGenerated.Count < 1 && forceD.Polyhedra.Count == 1)
            {
                // A diagram with no inner faces produces no node in the loop above. When it has
                // exactly one polyhedron, that polyhedron's centroid becomes the only inner node,
                // which gives the outer-face loop below a point to measure from.
                var polyhedron = forceD.Polyhedra[0];
                var node = new Node(polyhedron.Centroid, polyhedron.Index, out var nodeValidity);
                if (!nodeValidity) IsValid = false;
                node.Type = NodeType.Inner;
                node.Connectivity_Polyhedron = polyhedron;
                polyhedron.Connectivity_Node = node;
                Nodes.Add(node);
                nodesGenerated.Add(polyhedron.Centroid);

                if (polyhedron.Index > i) i = polyhedron.Index;
            }

            if (!IsValid)
            {
                errorMessage += "step 02 - single node";
                return;
            }

            // generate nodes from outer faces
            foreach (var face in forceD.Faces)
            {
                if (face.Type == FaceType.Outer)
                {
                    var pt = face.Centroid;
                    ptsDuplicates.Add(pt);

                    // Outer face centroids use the same five-times merge radius against all nodes
                    // made so far, inner and outer.
                    var distance = pt.DistanceTo(nodesGenerated[nodesGenerated.ClosestIndex(pt)]);

                    if (distance > testDistance * 5)
                    {
                        // The index is bumped before use, so outer nodes follow the polyhedron
                        // indices. With polyhedra up to index 3, the outer nodes get 4, 5, 6 and
                        // so on.
                        i++;
                        var node = new Node(pt, i, out var nodeValidity);
                        if (!nodeValidity) IsValid = false;
                        node.Type = NodeType.Outer;
                        // Outer nodes stand for no polyhedron, so no back link is written.
                        node.Connectivity_Polyhedron = null;
                        Nodes.Add(node);
                        nodesGenerated.Add(pt);
                    }
                }
            }

            if (!IsValid)
            {
                errorMessage += "step 02 - end";
                return;
            }

            // 03 - edges ans nodes - compute connectivity - it requires a valid test distance
            var test1 = Edge.AllEdges_GenerateAttributes(Edges, testDistance);
            // A false result from Edge.AllEdges_GenerateAttributes stops construction before any
            // edge is joined to nodes.
            if (!test1)
            {
                IsValid = false;
                errorMessage += "test1";
                return;
            }

            var test2 = Compute_Connectivity(Nodes, Edges, testDistance, false); // must come after test distance - performance minor
            if (!test2)
            {
                IsValid = false;
                errorMessage += "test2";
                return;
            }

            // The force bounds read each node's Connectivity_Edges, so they depend on the
            // connectivity step having attached edges. A node left without edges makes this step
            // fail.
            var test3 = Node.AllNodes_ComputeForces(Nodes);
            if (!test3)
            {
                IsValid = false;
                errorMessage += "test3";
                return;
            }

            // 08 - finish
            errorMessage = "";
        }

        /// <summary>
        /// Both edge ends are tested against every node's LocationOriginal within five times the
        /// tolerance, the same radius used to merge nodes. When two nodes match one end, the later
        /// one in the list is kept as that end, but both receive the edge in their lists. Because
        /// each match appends to the node's list, running this twice on the same nodes duplicates
        /// entries. Returns true only when both ends found a node.
        /// </summary>
        private static bool Connectivity_EdgeNodes(Edge edge, List<Node> nodes, double tolerance)
        {
            double tol = tolerance * 5;

            for (int i = 0; i < nodes.Count; i++)
            {
                // if from is within tolerance after supports addition
                if (edge.Line.From.DistanceTo(nodes[i].LocationOriginal) < tol)
                {
                    edge.StartNode = nodes[i];
                    nodes[i].Connectivity_Edges.Add(edge);
                }

                // if to is within tolerance after supports addition
                if (edge.Line.To.DistanceTo(nodes[i].LocationOriginal) < tol)
                {
                    edge.EndNode = nodes[i];
                    nodes[i].Connectivity_Edges.Add(edge);
                }
            }

            if (edge.StartNode != null && edge.EndNode != null) // means edges are connected to nodes
                return true;
            else // problem with edges
                return false;
        }
        /// <summary>
        /// An edge's neighbours are all edges at its start node followed by all edges at its end
        /// node. Needs StartNode and EndNode to be set by Connectivity_EdgeNodes first. An edge
        /// sharing both nodes is added twice, and an edge with no other edge at either end returns
        /// false.
        /// </summary>
        private static bool Connectivity_Edges(Edge edge)
        {
            bool valid = true;
            var start = edge.Line.From;
            var end = edge.Line.To;
            edge.Connectivity_Edges = new List<Edge>();

            if (edge.StartNode.Connectivity_Edges.Count < 1 || edge.EndNode.Connectivity_Edges.Count < 1) return false;

            // Any edge sharing this edge's ID or its Index is skipped, which keeps the edge itself
            // out of its own neighbour list.
            foreach (Edge neighbourEdge in edge.StartNode.Connectivity_Edges)
                if (edge.ID != neighbourEdge.ID && edge.Index != neighbourEdge.Index)
                    edge.Connectivity_Edges.Add(neighbourEdge);

            foreach (Edge neighbourEdge in edge.EndNode.Connectivity_Edges)
                if (edge.ID != neighbourEdge.ID && edge.Index != neighbourEdge.Index)
                    edge.Connectivity_Edges.Add(neighbourEdge);

            if (edge.Connectivity_Edges.Count < 1) valid = false;

            return valid;
        }
        /// <summary>
        /// For each attached edge, the end that is not this node is added as a neighbour, so a node
        /// reached by two edges appears twice. The result is false when the node has no edges or no
        /// neighbour remains.
        /// </summary>
        private static bool Connectivity_Nodes(Node node)
        {
            bool valid = true;

            if (node.Connectivity_Edges.Count < 1) valid = false;

            node.Connectivity_Nodes = new List<Node>();

            foreach (Edge edge in node.Connectivity_Edges)
            {
                if (edge.StartNode.ID != node.ID && edge.StartNode.Index != node.Index)
                    node.Connectivity_Nodes.Add(edge.StartNode);

                if (edge.EndNode.ID != node.ID && edge.EndNode.Index != node.Index)
                    node.Connectivity_Nodes.Add(edge.EndNode);
            }

            if (node.Connectivity_Nodes.Count < 1) valid = false;

            return valid;
        }
        /// <summary>
        /// Three passes run in order. First edge ends are matched to nodes, then edge neighbours
        /// are found through the shared nodes, then node neighbours are found through the edges.
        /// Each later pass reads the StartNode, EndNode and node edge lists written by the first.
        /// Every pass visits all items before the result is checked.
        /// </summary>
        private static bool Compute_Connectivity(List<Node> nodes, List<Edge> edges, double tolerance, bool parallel)
        {
            bool valid = true;
            bool test;

            // REFERENCE - update node definition for edges
            if (!parallel)
            {
                foreach (Edge edge in edges)
                {
                    test = Connectivity_EdgeNodes(edge, nodes, tolerance);
                    if (!test) valid = false;
                }
            }
            else
                Parallel.ForEach(edges, (edge) =>
                {
                    var test = Connectivity_EdgeNodes(edge, nodes, tolerance); // taking into consideration the added supports
                    if (!test) valid = false;
                });
            // The later passes dereference StartNode and EndNode, so they only run once every edge
            // end has found a node.
            if (!valid) return false;


            // REFERENCE - get connectivity from edges
            if (!parallel)
            {
                foreach (Edge edge in edges)
                {
                    test = Connectivity_Edges(edge); // taking into consideration the added supports
                    if (!test) valid = false;
                }
            }
            else
                Parallel.ForEach(edges, (edge) =>
                {
                    var test = Connectivity_Edges(edge); // taking into consideration the added supports
                    if (!test) valid = false;
                });
            if (!valid) return false;


            // REFERENCE - get connectivity from nodes
            if (!parallel)
            {
                foreach (Node node in nodes)
                {
                    test = Connectivity_Nodes(node); // taking into consideration the added supports
                    if (!test) valid = false;
                }
            }
            else
                Parallel.ForEach(nodes, (node) =>
                {
                    var test = Connectivity_Nodes(node); // taking into consideration the added supports
                    if (!test) valid = false;
                });
            if (!valid) return false;

            return valid;
        }
        /// <summary>
        /// Classifies each node by how many recorded points lie within testDistance of it. Zero
        /// points sets Unset and makes the result false, one point means Outer, and two or more
        /// mean Inner. For example, a polyhedron centroid recorded by three inner faces counts 3
        /// and becomes Inner.
        /// </summary>
        private static bool Compute_NodeType(List<Node> nodes, Point3dList duplicateNodes, double testDistance)
        {
            bool valid = true;
            foreach (Node node in nodes)
            {
                int found = 0;

                for (int i = 0; i < duplicateNodes.Count; i++)
                {
                    var distance = node.LocationOriginal.DistanceTo(duplicateNodes[i]);

                    // The radius here is testDistance itself, not the five-times radius used for
                    // merging and matching.
                    if (distance < testDistance)
                        found++;
                }

                if (found == 0)
                {
                    node.Type = NodeType.Unset;
                    valid = false;
                }
                else if (found == 1)
                {
                    node.Type = NodeType.Outer;
                }
                else
                {
                    node.Type = NodeType.Inner;
                }
            }

            return valid;
        }
        /// <summary>
        /// Each edge takes the normal of the force face it was built from in step 01.
        /// </summary>
        private static void Compute_EdgeDirection(List<Edge> edges)
        {
            foreach (var edge in edges)
            {
                edge.Direction = edge.Connectivity_Face.Normal;
            }
        }
        /// <summary>
        /// Each edge's force intensity is the area of the force face it was built from. In the
        /// parallel branch, each iteration writes only its own edge.
        /// </summary>
        private static void Compute_EdgeForceIntensity(List<Edge> edges, ForceD forceD, bool parallel)
        {
            if (!parallel)
            {
                foreach (var edge in edges)
                {
                    edge.ForceIntensity = edge.Connectivity_Face.Area;
                }
            }
            else
                Parallel.ForEach(edges, (edge) =>
                {
                    edge.ForceIntensity = edge.Connectivity_Face.Area;
                });
        }
    }
}
