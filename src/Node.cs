/*
 * Represents one vertex of the form diagram. It holds its original and updated positions, index,
 * type, a back link to the polyhedron it stands for, and lists of adjacent nodes and edges that
 * FormD fills. AllNodes_ComputeForces turns each node's edge forces into a min–max interval. The
 * two Extract methods flatten a node into output values, the second joining neighbour indices into
 * underscore-separated strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class Node
    {
        /// <summary>
        /// The constructor point, which FormD uses for all distance matching. LocationUpdated
        /// starts Unset and is what both Extract methods report.
        /// </summary>
        public Point3d LocationOriginal { get; set; }
        public Point3d LocationUpdated { get; set; }
        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Guid ID { get; set; }
        public Enumerations.NodeType Type { get; set; }
        /// <summary>
        /// Stays (NaN, NaN) until AllNodes_ComputeForces runs.
        /// </summary>
        public Interval ForceIntensities { get; set; }

        // TOPOLOGY FROM RECIPROCAL

        // references to elements on the primal diagram - to update positions
        public Polyhedron Connectivity_Polyhedron { get; set; }

        // references on the dual diagram - from edges
        public List<Node> Connectivity_Nodes { get; set; }
        public List<Edge> Connectivity_Edges { get; set; }

        // constructor to generate from Rhino
        public Node(Point3d ptOriginal, int index, out bool successfulNode)
        {
            successfulNode = true;

            // A rejected point returns at once, leaving every property at its type default. The
            // lists are then null and IsValid stays false.
            if (!AA_Points.TestPoint_Valid(ptOriginal))
            {
                successfulNode = false;
                return;
            }
            else
            {
                LocationOriginal = ptOriginal;
                Index = index;
                IsValid = true;
                // Each node gets a fresh Guid. FormD compares these IDs to keep a node or edge out
                // of its own neighbour lists.
                ID = Guid.NewGuid();
                LocationUpdated = Point3d.Unset;
                Type = Enumerations.NodeType.Unset;
                ForceIntensities = new Interval(double.NaN, double.NaN);
                Connectivity_Polyhedron = null;
                Connectivity_Nodes = new List<Node>();
                Connectivity_Edges = new List<Edge>();
            }
        }

        // constructor to generate empty node
        public Node()
        {
            // Sentinel values mark an empty node: Index -1, Guid.Empty and IsValid false.
            LocationOriginal = Point3d.Unset;
            Index = -1;
            IsValid = false;
            ID = Guid.Empty;
            LocationUpdated = Point3d.Unset;
            Type = Enumerations.NodeType.Unset;
            ForceIntensities = new Interval(double.NaN, double.NaN);
            Connectivity_Polyhedron = null;
            Connectivity_Nodes = new List<Node>();
            Connectivity_Edges = new List<Edge>();
        }

        // methods for all nodes (list)
        public static bool AllNodes_ComputeForces(List<Node> nodes)
        {
            var valid = true;

            // Every node is checked before any interval is written, so a single node without edges
            // leaves all nodes unchanged.
            foreach (var node in nodes)
                if (node.Connectivity_Edges == null || node.Connectivity_Edges.Count < 1)
                    return false;

            foreach (var node in nodes)
            {
                // The minimum starts at 1e9 and the maximum at 0, and both track absolute values.
                // For example, edge forces of -3, 5 and 2 give the interval (2, 5).
                var minF = 1000000000.0;
                var maxF = 0.0;

                foreach (var edge in node.Connectivity_Edges)
                {
                    if (Math.Abs(edge.ForceIntensity) > maxF)
                        maxF = Math.Abs(edge.ForceIntensity);

                    if (Math.Abs(edge.ForceIntensity) < minF)
                        minF = Math.Abs(edge.ForceIntensity);
                }

                node.ForceIntensities = new Interval(minF, maxF);
            }

            return valid;
        }

        // method to extract data
        public void ExtractNode(out Point3d ptUpdated, out int index, out string type,
            out Point3dList neighbourNodes, out List<int> indicesNodes,
            out List<Line> neighbourEdges, out List<int> indicesEdges,
            out Interval bndForce)
        {
            if (this == null)
            {
                ptUpdated = Point3d.Unset;
                index = -1;
                type = "";
                neighbourNodes = new Point3dList();
                indicesNodes = new List<int>();
                neighbourEdges = new List<Line>();
                indicesEdges = new List<int>();
                bndForce = new Interval(double.NaN, double.NaN);

                return;
            }

            // node updated point
            ptUpdated = LocationUpdated;

            // node index
            index = Index;

            // node type
            type = "unset";
            // Type maps to a label: Outer becomes "external", Inner becomes "internal", and
            // anything else stays "unset".
            if (Type == Enumerations.NodeType.Outer)
                type = "external";
            else if (Type == Enumerations.NodeType.Inner)
                type = "internal";

            // neighbour nodes
            neighbourNodes = new Point3dList();
            indicesNodes = new List<int>();
            // The points and index lists are filled in the same order, so position k in each
            // refers to the same neighbour. The edge lists below follow the same rule.
            foreach (var node in Connectivity_Nodes)
            {
                neighbourNodes.Add(node.LocationUpdated);
                indicesNodes.Add(node.Index);
            }

            // neighbour edges
            neighbourEdges = new List<Line>();
            indicesEdges = new List<int>();
            foreach (var edge in Connectivity_Edges)
            {
                neighbourEdges.Add(edge.Line);
                indicesEdges.Add(edge.Index);
            }

            // node force intensities
            bndForce = ForceIntensities;
        }

        /// <summary>
        /// Returns the same data as ExtractNode, but neighbours are given as index strings instead
        /// of geometry.
        /// </summary>
        public void ExtractNode2(out Point3d location, out int index, out string type, out Interval bndForce, 
            out string neighbourNodes, out string neighbourEdges)
        {
            if (this == null)
            {
                location = Point3d.Unset;
                index = -1;
                type = "";
                bndForce = new Interval(double.NaN, double.NaN);
                neighbourNodes = "";
                neighbourEdges = "";

                return;
            }

            location = LocationUpdated;

            index = Index;

            type = "unset";
            if (Type == Enumerations.NodeType.Outer)
                type = "external";
            else if (Type == Enumerations.NodeType.Inner)
                type = "internal";

            bndForce = ForceIntensities;

            neighbourNodes = "";
            // Indices are joined with "_" and no trailing separator, so neighbours 3, 7 and 9 give
            // "3_7_9". A node with no neighbours gives an empty string.
            for (int i = 0; i < Connectivity_Nodes.Count; i++)
            {
                if (i < Connectivity_Nodes.Count - 1)
                    neighbourNodes += Connectivity_Nodes[i].Index.ToString() + "_";
                else
                    neighbourNodes += Connectivity_Nodes[i].Index.ToString();
            }

            neighbourEdges = "";
            for (int i = 0; i < Connectivity_Edges.Count; i++)
            {
                if (i < Connectivity_Edges.Count - 1)
                    neighbourEdges += Connectivity_Edges[i].Index.ToString() + "_";
                else
                    neighbourEdges += Connectivity_Edges[i].Index.ToString();
            }
        }
    }
}
