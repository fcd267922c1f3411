using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Helper class to be used to encode data which user can input for AGS nodes in 3d.
    /// </summary>
    public class Node3DInfo
    {
        public double RadiusMin { get; set; }
        public double RadiusMax { get; set; }
        public Enumerations.Node3DType Type { get; set; }
        public double Scaling { get; set; }

        public Node3DInfo()
        {
            RadiusMin = double.NaN;
            RadiusMax = double.NaN;
            Type = Enumerations.Node3DType.None;
            Scaling = 1;
        }
        /// <summary>
        /// Radii become non-negative and RadiusMax is raised to RadiusMin if smaller. Type is the
        /// absolute value clamped to at most 1: 0 means sphere, anything else polyhedron. Scaling
        /// is at least 0.001.
        /// </summary>
        public Node3DInfo(double radiusMin, double radiusMax, int type, double scaling)
        {
            if (radiusMin < 0)
                radiusMin = Math.Abs(radiusMin);
            RadiusMin = radiusMin;
            if (radiusMax < 0)
                radiusMax = Math.Abs(radiusMax);
            if (radiusMax < radiusMin)
                radiusMax = radiusMin;
            RadiusMax = radiusMax;
            if (type < 0)
                type = Math.Abs(type);
            if (type > 1)
                type = 1;
            if (type == 0)  // sphere
                Type = Enumerations.Node3DType.Sphere;
            else if (type == 1)  // box
                Type = Enumerations.Node3DType.Polyhedron;
            if (scaling < 0)
                scaling = Math.Abs(scaling);
            if (scaling < 0.001)
                scaling = 0.001;
            Scaling = scaling;
        }

        /// <summary>
        /// Useful method to determine how large nodes preview in 3d geometry can be.
        /// </summary>
        /// <returns>Max percentage of nodes to istelf</returns>
        public static double GetNodePercentageSize()
        {
            double percentage = 0.4;
            return percentage;
        }

        /// <summary>
        /// This method generates a node sphere
        /// </summary>
        /// <param name="nodeIndex">Node Index.</param>
        /// <param name="threeDGS">AGS' input</param>
        /// <param name="node3D">Node3DInfo class input</param>
        /// <param name="tolerance">Precision of operation</param>
        /// <param name="nodeBrep">Resulting node Brep</param>
        /// <param name="success">True for sucess False for failure</param>
        public static void GenerateSphere(int nodeIndex, GS3D threeDGS, Node3DInfo node3D, double tolerance, out Brep nodeBrep, out bool success)
        {
            nodeBrep = new Brep();
            success = false;

            // find node
            Node node = threeDGS.FormDiagram.Nodes.Find(n => n.Index == nodeIndex);
            Point3d nodeLocation = node.LocationUpdated;

            // radius
            double radius = AA_Numbers.RemapNumber(node.ForceIntensities.T1, threeDGS.ForcesDomain, new Interval(node3D.RadiusMin, node3D.RadiusMax));

            // box size - do not let it to be larger that common percentage of min. portion of its edges lengths

            double edgeMinLength = double.NaN;
            // Finds the shortest connected member. With no connected members it stays NaN, the
            // comparison below is false and the radius is left unclamped.
            for (int i = 0; i < node.Connectivity_Edges.Count; i++)
            {
                double edgeLength = Math.Abs(node.Connectivity_Edges[i].Line.Length);
                if (i == 0)
                    edgeMinLength = edgeLength;
                else
                {
                    if (edgeLength < edgeMinLength)
                        edgeMinLength = edgeLength;
                }
            }
            double percentage = Node3DInfo.GetNodePercentageSize();
            if (radius > edgeMinLength * percentage)
                radius = edgeMinLength * percentage;

            // generate sphere
            Brep brep = new Brep();
            brep = new Sphere(nodeLocation, radius).ToBrep();

            if ((brep != null) && (brep.IsValid) && (brep.IsSolid))
            {
                // Scaling is constant, it does not depend on force and member length
                if (node3D.Scaling != 1)
                {
                    Transform xform = new Transform();
                    xform = Transform.Scale(nodeLocation, node3D.Scaling);
                    brep.Transform(xform);
                }
                nodeBrep = brep;
                success = true;

            }
            else
            {
                nodeBrep = null;
                success = false;
            }
        }

        /// <summary>
        /// This method generates a polyhedron
        /// </summary>
        /// <param name="nodeIndex">Node Index.</param>
        /// <param name="threeDGS">AGS' input</param>
        /// <param name="node3D">Node3DInfo class input</param>
        /// <param name="tolerance">Precision of operation</param>
        /// <param name="nodeBrep">Resulting node Brep</param>
        /// <param name="success">True for sucess False for failure</param>
        public static void GeneratePolyhedron(int nodeIndex, GS3D threeDGS, Node3DInfo node3D, double tolerance, out Brep nodeBrep, out bool success)
        {
            nodeBrep = new Brep();
            success = false;

            // find node
            Node node = threeDGS.FormDiagram.Nodes.Find(n => n.Index == nodeIndex);
            Point3d nodeLocation = node.LocationUpdated;

            // radius ----------------------------------

            double radius;
            double forceNode = 0;
            forceNode = node.ForceIntensities.T1;

            // User determines radius
            radius = AA_Numbers.RemapNumber(forceNode, threeDGS.ForcesDomain, new Interval(node3D.RadiusMin, node3D.RadiusMax));

            // box size - do not let it to be larger that common percentage of min. portion of its edges lengths

            double edgeMinLength = double.NaN;
            for (int i = 0; i < node.Connectivity_Edges.Count; i++)
            {
                double edgeLength = Math.Abs(node.Connectivity_Edges[i].Line.Length);
                if (i == 0)
                    edgeMinLength = edgeLength;
                else
                {
                    if (edgeLength < edgeMinLength)
                        edgeMinLength = edgeLength;
                }
            }
            double percentage = Node3DInfo.GetNodePercentageSize();
            if (radius > edgeMinLength * percentage)
                radius = edgeMinLength * percentage;

            // Generate polyhedron
            List<Line> planes = new List<Line>();
            for (int i = 0; i < node.Connectivity_Edges.Count; i++)
            {
                int index = node.Connectivity_Edges[i].Index;
                planes.Add(threeDGS.FormDiagram.Edges[index].Line);
            }

            bool created = AA_Breps.PolyhedronCell_Optimized(nodeLocation, radius, planes, tolerance, out Brep brepCell);

            // A failed or non-solid cell yields null while success stays false.
            if ((brepCell == null) || (!brepCell.IsValid) || (!brepCell.IsSolid) || (created == false))
            {
                nodeBrep = null;
            }
            else
            {
                // Boolean Intersection
                // make a bounding sphere
                Brep brep = new Sphere(node.LocationUpdated, radius * 1.5).ToBrep();
                Brep[] boundedBrep = Brep.CreateBooleanIntersection(brepCell, brep, tolerance);
                if ((boundedBrep != null) && (boundedBrep.Length == 1) && (boundedBrep[0].IsValid) && (boundedBrep[0].IsSolid))
                {
                    // Scaling is constant, it does not depend on force and member length
                    if (node3D.Scaling != 1)
                    {
                        Transform xform = new Transform();
                        xform = Transform.Scale(nodeLocation, node3D.Scaling);
                        boundedBrep[0].Transform(xform);
                    }

                    nodeBrep = boundedBrep[0];
                    success = true;
                }
                else
                {
                    nodeBrep = null;
                    success = false;
                }
            }

        }
    }
}
