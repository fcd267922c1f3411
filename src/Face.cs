/*
 * Represents one planar polygonal face of a cell assembly, held as an open Brep, with its
 * centroid, normal, area and the polyhedra that share it. Faces are built, then given geometric
 * attributes, then linked to polyhedra by ForceD. Only after that linking can
 * AllFaces_ComputeTypes classify them, because a face's type is read from how many polyhedra share
 * it. The static matching helpers compare faces by vertex positions within a distance tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Collections;
using static GraphicStatics3D.Enumerations;

namespace GraphicStatics3D
{
    #region Basic Methods

    public class Face
    {
        #region Attributes
        public Brep Brep { get; set; }
        public Point3d Centroid { get; set; }
        public Vector3d Normal { get; set; }
        public double Area { get; set; }

        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Guid ID { get; set; }

        public FaceType Type { get; set; }

        // Face Connectivity
        public Edge Connectivity_Edge { get; set; }
        public List<Polyhedron> Connectivity_Polyhedra { get; set; }
        #endregion


        #region Constructors
        /// <summary>
        /// Initiate a new Face object
        /// </summary>
        public Face(Brep planarBFace, int index, out bool successfulFace)
        {
            successfulFace = true;
            // Accepts only a valid Brep that passes the planarity test at the global distance
            // tolerance. On rejection no property is assigned, so Connectivity_Polyhedra stays
            // null and successfulFace must be checked.
            if (!planarBFace.IsValid || !AA_Breps.TestBrep_Planar(planarBFace, GlobalParameters.GetTestDistanceTolerance()))
            {
                successfulFace = false;
            }
            else
            {
                Brep = planarBFace;
                Index = index;
                IsValid = true;
                ID = Guid.NewGuid();

                Centroid = Point3d.Unset;
                Normal = Vector3d.Unset;
                Area = Double.NaN;
                Type = FaceType.Unset;

                Connectivity_Edge = null;
                Connectivity_Polyhedra = new List<Polyhedron>();
            }
        }

        /// <summary>
        /// Initiates an empty Face object
        /// </summary>
        public Face()
        {
            Brep = null;
            Index = -1;
            IsValid = false;
            ID = Guid.Empty;

            Centroid = Point3d.Unset;
            Normal = Vector3d.Unset;
            Area = Double.NaN;
            Type = FaceType.Unset;

            Connectivity_Edge = null;
            Connectivity_Polyhedra = new List<Polyhedron>();
        }
        #endregion Constructors


        #region Methods

        /// <summary>
        /// Two faces match when their vertex and edge counts agree and each vertex of face1 has its
        /// nearest vertex of face2 within tolerance. For example, two triangles whose corners
        /// differ by at most 0.005 match at tolerance 0.01.
        /// </summary>
        public static bool TestFaceMatch(Face face1, Face face2, double tolerance)
        {
            if (face1.Brep.Vertices.Count != face2.Brep.Vertices.Count)
                return false;
            else if (face1.Brep.Edges.Count != face2.Brep.Edges.Count)
                return false;
            else
            {
                //take minimum distances between two face vertices
                Point3dList vertices1 = new Point3dList();
                foreach (BrepVertex b in face1.Brep.Vertices)
                    vertices1.Add(b.Location);

                Point3dList vertices2 = new Point3dList();
                foreach (BrepVertex b in face2.Brep.Vertices)
                    vertices2.Add(b.Location);

                foreach(Point3d vert1 in vertices1)
                {
                    double dist = vert1.DistanceTo(vertices2[vertices2.ClosestIndex(vert1)]);
                    if (dist > tolerance)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Counts the faces in faces2 for which every vertex of face1 has a nearest vertex within
        /// tolerance. Unlike the two-face overload, it compares no vertex or edge counts.
        /// </summary>
        public static void TestFaceMatch(Face face1, List<Face> faces2, double tolerance, out int nMatches)
        {
            //take minimum distances between two face vertices
            Point3dList vertices1 = new Point3dList();
            foreach (BrepVertex b in face1.Brep.Vertices)
                vertices1.Add(b.Location);

            nMatches = 0;
            for (int i = 0; i < faces2.Count; i++)
            {
                Face face2 = faces2[i];
                Point3dList vertices2 = new Point3dList();
                foreach (BrepVertex b in face2.Brep.Vertices)
                    vertices2.Add(b.Location);

                bool isMatch = true;

                foreach (Point3d vert1 in vertices1)
                {
                    double dist = vert1.DistanceTo(vertices2[vertices2.ClosestIndex(vert1)]);
                    if (dist > tolerance)
                        isMatch = false;
                }

                if (!isMatch)
                    continue;
                else
                    nMatches++;
            }
        }

        /// <summary>
        /// IsValid is only ever cleared here, and every step runs whatever an earlier check found.
        /// A solid Brep is rejected because a face must be an open surface.
        /// </summary>
        public void GenerateAttributes(double tolerance)
        {
            //TESTS
            if (Brep == null || !Brep.IsValid || Brep.IsSolid)
                IsValid = false;

            if (Index < 0)
                IsValid = false;

            //COMPUTE CENTROID
            Centroid = AA_Points.AveragePoint(Brep);
            if (Centroid == Point3d.Unset)
                IsValid = false;

            //COMPUTE NORMAL AND AREA
            Point3dList vertices = new Point3dList();
            for (int i = 0; i < Brep.Vertices.Count; i++)
                vertices.Add(Brep.Vertices[i].Location);

            Plane plane;
            double error;
            // The out value is the largest deviation of a vertex from the fitted plane and is
            // compared with tolerance, so a warped face is marked invalid. Normal is taken from
            // the fitted plane's Z axis, not from the Brep face.
            Plane.FitPlaneToPoints(vertices, out plane, out error);

            if (error > tolerance || !plane.IsValid)
                IsValid = false;
            Normal = plane.ZAxis;

            // Area comes from the Brep itself; Edge.GenerateAttributes later reads it as the force
            // intensity.
            Area = Brep.GetArea();
        }

        /// <summary>
        /// Runs every face to completion and returns false if any ends up invalid; an empty list
        /// returns true.
        /// </summary>
        public static bool AllFaces_GenerateAttributes(List<Face> faces, double tolerance)
        {
            //GENERATE ATTRIBUTES AND TEST IF VALID
            bool success = true;
            foreach (Face face in faces)
            {
                face.GenerateAttributes(tolerance);

                if (!face.IsValid)
                    success = false;
            }

            return success;
        }

        /// <summary>
        /// Requires Connectivity_Polyhedra to be filled first. One sharing polyhedron makes a
        /// boundary face Outer and two make it Inner. Zero or more than two leave it Unset and make
        /// the result false, while the remaining faces are still classified.
        /// </summary>
        public static bool AllFaces_ComputeTypes(List<Face> faces)
        {
            bool success = true;

            foreach (Face face in faces)
            {
                // Resetting first means a repeated call cannot keep a stale type.
                face.Type = FaceType.Unset;
                //COMPUTE FACE POLYHEDRA
                if (face.Connectivity_Polyhedra.Count < 1)
                    success = false;

                if (face.Connectivity_Polyhedra.Count == 1)
                    face.Type = FaceType.Outer;
                else if (face.Connectivity_Polyhedra.Count == 2)
                    face.Type = FaceType.Inner;
                else
                    success = false;
            }

            return success;
        }
        #endregion Methods
    }

    #endregion Basic Methods
}
