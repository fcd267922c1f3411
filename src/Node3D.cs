/*
 * Wraps a Node with the index and validity flag used to find it among 3D representation records,
 * plus a NodeSize slot that starts at -1. FindIndex looks a wrapper up by that index.
 */
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Class containing AGS' Node's information required for 3d representation.
    /// </summary>
    internal class Node3D
    {
        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Node Node { get; set; }
        public double NodeSize { get; set; }
        /// <summary>
        /// An invalid node gives the sentinel state Index -1, Node null, matching the parameterless
        /// constructor.
        /// </summary>
        public Node3D(Node node)
        {
            if (node.IsValid)
            {
                Index = node.Index;
                IsValid = true;
                Node = node;
                NodeSize = -1;
            }
            else
            {
                Index = -1;
                IsValid = false;
                Node = null;
                NodeSize = -1;
            }
        }
        public Node3D()
        {
            Index = -1;
            IsValid = false;
            Node = null;
            NodeSize = -1;
        }
        /// <summary>
        /// Scans every item without stopping, so the last matching index wins; returns null when
        /// none match.
        /// </summary>
        public static Node3D FindIndex(List<Node3D> nodes3D, int index)
        {
            Node3D found = new Node3D();
            bool b = false;
            foreach (Node3D node in nodes3D)
            {
                if (node.Index == index)
                {
                    b = true;
                    found = node;
                }
            }
            if (!b)
                found = null;
            return found;
        }
    }
}
