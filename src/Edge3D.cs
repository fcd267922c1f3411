/*
 * Wraps an Edge with the index and validity flag used to find it among 3D representation records,
 * plus an EdgeRadius slot that starts at -1. FindIndex looks a wrapper up by that index.
 */
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Class containing AGS' Edge's information required for 3d representation.
    /// </summary>
    public class Edge3D
    {
        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Edge Edge { get; set; }
        public double EdgeRadius { get; set; }
        /// <summary>
        /// An invalid edge gives the same sentinel state as the parameterless constructor: Index -1
        /// and Edge null.
        /// </summary>
        public Edge3D(Edge edge)
        {
            if (edge.IsValid)
            {
                Index = edge.Index;
                IsValid = true;
                Edge = edge;
                EdgeRadius = -1;
            }
            else
            {
                Index = -1;
                IsValid = false;
                Edge = null;
                EdgeRadius = -1;
            }
        }
        public Edge3D()
        {
            Index = -1;
            IsValid = false;
            Edge = null;
            EdgeRadius = -1;
        }
        /// <summary>
        /// Scans the whole list without stopping, so with duplicate indices the last match wins. It
        /// returns null when nothing matches, including for an empty list.
        /// </summary>
        public static Edge3D FindIndex(List<Edge3D> edges3D, int index)
        {
            Edge3D found = new Edge3D();
            bool b = false;
            foreach (Edge3D edge in edges3D)
            {
                if (edge.Index == index)
                {
                    b = true;
                    found = edge;
                }
            }
            if (!b)
                found = null;
            return found;
        }
    }
}
