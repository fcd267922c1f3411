/*
 * Represents a straight line segment with an index, an identity, a direction and a force
 * intensity, plus links to a face, two nodes and other edges. The constructor only checks the
 * segment. GenerateAttributes later copies the linked face's unit normal into Direction and its
 * area into ForceIntensity, so face attributes must be computed before edge attributes.
 */
using System;
using System.Collections.Generic;
using static GraphicStatics3D.Enumerations;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    #region Basic Methods
    public class Edge
    {
        #region Attributes
        public Line Line { get; set; }
        public Vector3d Direction { get; set; }

        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Guid ID { get; set; }
        public EdgeType Type { get; set; }
        public ForceType ForceType { get; set; }
        public double ForceIntensity { get; set; }
        public double AngleDeg { get; set; }

        //Edge Connectivity
        public Face Connectivity_Face { get; set; }
        public Node StartNode { get; set; }
        public Node EndNode { get; set; }
        public List<Edge> Connectivity_Edges { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initiate a new Edge object
        /// </summary>
        public Edge(Line line, int index, double testMinEdgeLength, out bool successfulEdge)
        {
            successfulEdge = true;
            // Rejects an invalid or unset line and any line shorter than testMinEdgeLength. On
            // rejection no property is assigned, so all keep their type defaults
            // (Connectivity_Edges stays null, IsValid false), and callers must check
            // successfulEdge before using the edge.
            if (!line.IsValid || line == Line.Unset || line.Length < testMinEdgeLength)
            {
                successfulEdge = false;
            }
            else
            {
                Line = line;
                Index = index;
                IsValid = true;
                ID = Guid.NewGuid();

                // Derived values start as Unset or NaN and are filled in by GenerateAttributes.
                Direction = Vector3d.Unset;
                Type = EdgeType.Unset;
                ForceType = ForceType.Unset;
                ForceIntensity = Double.NaN;
                AngleDeg = Double.NaN;

                Connectivity_Face = null;
                StartNode = null;
                EndNode = null;
                Connectivity_Edges = new List<Edge>();
            }
        }

        /// <summary>
        /// Initiates an empty Edge object
        /// </summary>
        public Edge()
        {
            // Index -1 and Guid.Empty mark a placeholder; GenerateAttributes treats a negative
            // Index as invalid.
            Line = Line.Unset;
            Index = -1;
            IsValid = false;
            ID = Guid.Empty;

            Direction = Vector3d.Unset;
            Type = EdgeType.Unset;
            ForceType = ForceType.Unset;
            ForceIntensity = Double.NaN;
            AngleDeg = Double.NaN;

            Connectivity_Face = null;
            StartNode = null;
            EndNode = null;
            Connectivity_Edges = new List<Edge>();
        }
        #endregion Constructors


        #region Methods
        /// <summary>
        /// The checks below only ever clear IsValid and never set it, so an edge once marked
        /// invalid stays invalid. The computation after them runs whatever the checks found.
        /// </summary>
        public void GenerateAttributes(double tolerance)
        {
            //TESTS
            if (Line == Line.Unset || !Line.IsValid || Line.Length < tolerance)
                IsValid = false;

            if (Index < 0)
                IsValid = false;

            // Requires Connectivity_Face to be set and to have attributes already; otherwise
            // Normal is Unset and Area is NaN.
            // Direction is a property holding a struct, so the vector is unitized in a local copy
            // before it is stored.
            Vector3d direction = Connectivity_Face.Normal;
            direction.Unitize();
            Direction = direction;

            // Every edge gets compression, with the linked face's area as its intensity; for
            // example a face of area 2.5 gives ForceIntensity 2.5. AngleDeg -1 replaces the NaN
            // set by the constructors.
            ForceType = ForceType.Compression;
            ForceIntensity = Connectivity_Face.Area;
            AngleDeg = -1;
        }

        /// <summary>
        /// Processes every edge without stopping at the first failure and returns false if any edge
        /// ends up invalid; an empty list returns true.
        /// </summary>
        public static bool AllEdges_GenerateAttributes(List<Edge> edges, double tolerance)
        {
            bool success = true;
            foreach (Edge edge in edges)
            {
                edge.GenerateAttributes(tolerance);

                if (!edge.IsValid)
                    success = false;
            }

            return success;
        }
        #endregion Methods
    }
    #endregion Basic Methods
}
