/*
 * Represents one closed cell of the complex as a solid Brep, with a centroid, a type and links to
 * its faces, neighbouring polyhedra and a node. GenerateAttributes fills the centroid. After faces
 * are linked and classified, AllPolyhedra_ComputeTypes marks a cell Outer when it has a boundary
 * face and Inner otherwise.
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
    public class Polyhedron
    {
        #region Attributes
        public Brep Brep { get; set; }
        public Point3d Centroid { get; set; }

        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Guid ID { get; set; }

        public PolyhedronType Type { get; set; }

        // Polyhedron Connectivity
        public Node Connectivity_Node { get; set; }
        public List<Polyhedron> Connectivity_Polyhedra { get; set; }
        public List<Face> Connectivity_Faces { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initiate a new Polyhedron object
        /// </summary>
        public Polyhedron(Brep solidBPoly, int index, out bool successfulPoly)
        {
            successfulPoly = true;
            // Accepts only a valid closed solid. On rejection no property is assigned, so the link
            // lists stay null and successfulPoly must be checked.
            if (!solidBPoly.IsValid || !solidBPoly.IsSolid)
            {
                successfulPoly = false;
            }
            else
            {
                Brep = solidBPoly;
                Index = index;
                IsValid = true;
                ID = Guid.NewGuid();

                Centroid = Point3d.Unset;
                Type = PolyhedronType.Unset;

                Connectivity_Node = null;
                Connectivity_Polyhedra = new List<Polyhedron>();
                Connectivity_Faces = new List<Face>();
            }
        }

        /// <summary>
        /// Initiates an empty Polyhedron object
        /// </summary>
        public Polyhedron()
        {
            Brep = null;
            Index = -1;
            IsValid = false;
            ID = Guid.Empty;

            Centroid = Point3d.Unset;
            Type = PolyhedronType.Unset;

            Connectivity_Node = null;
            Connectivity_Polyhedra = new List<Polyhedron>();
            Connectivity_Faces = new List<Face>();
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// As with Face, the checks only clear IsValid, and the centroid is computed regardless.
        /// ForceD's subdividing constructor later overwrites this average-point Centroid with the
        /// cell's node.
        /// </summary>
        public void GenerateAttributes()
        {
            //TESTS
            if (Brep == null || !Brep.IsValid || !Brep.IsSolid)
                IsValid = false;

            if (Index < 0)
                IsValid = false;

            //COMPUTE CENTROID
            Centroid = AA_Points.AveragePoint(Brep);
            if (Centroid == Point3d.Unset)
                IsValid = false;
        }

        /// <summary>
        /// Processes every polyhedron and returns false if any ends up invalid; an empty list
        /// returns true.
        /// </summary>
        public static bool AllPolyhedra_GenerateAttributes(List<Polyhedron> polyhedra)
        {
            //GENERATE ATTRIBUTES AND TEST IF VALID
            bool success = true;

            foreach (Polyhedron poly in polyhedra)
            {
                poly.GenerateAttributes();

                if (!poly.IsValid)
                    success = false;
            }

            return success;
        }

        /// <summary>
        /// Requires face types to be computed first. A polyhedron with any Outer face is Outer,
        /// otherwise Inner; for example, a cell whose six faces are all shared with neighbours is
        /// Inner.
        /// </summary>
        public static bool AllPolyhedra_ComputeTypes(List<Polyhedron> polyhedra)
        {
            bool success = true;
            foreach (Polyhedron poly in polyhedra)
            {
                poly.Type = PolyhedronType.Unset;
                //COMPUTE POLYHEDRON FACES
                if (poly.Connectivity_Faces.Count < 1)
                    success = false;

                bool test1 = true;
                foreach (Face face in poly.Connectivity_Faces)
                    if (face.Type == FaceType.Outer)
                        test1 = false;

                // A polyhedron with no linked faces keeps test1 true and is typed Inner, but it
                // has already made the result false.
                if (test1)
                    poly.Type = PolyhedronType.Inner;
                else
                    poly.Type = PolyhedronType.Outer;
            }

            return success;
        }
        #endregion Methods
    }
    #endregion Basic Methods
}
