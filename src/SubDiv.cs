/*
 * Builds a checked subdivision of space from a list of closed Breps and then answers selection
 * queries on it. The constructor runs in stages: it checks the inputs, wraps each Brep as a
 * Polyhedron, extracts shared faces through ForceD.Extract_UniqueFaces into Face objects, computes
 * geometric attributes, connects faces to polyhedra, and finally assigns types and connects
 * polyhedra to each other. A failure does not throw; it sets IsValid to false, and the first three
 * checks return early so later stages never see incomplete lists. The static getters read the
 * finished Faces and Polyhedra and return paired lists of indices and Breps, selected by type, by
 * index, or by position relative to planes. Callers should test IsValid first, because an early
 * failure leaves Faces or Polyhedra null or only partly filled.
 */
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;


namespace GraphicStatics3D
{
    public class SubDiv
    {

        // PROPERTIES //
        ///////////////

        public List<Polyhedron> Polyhedra { get; set; }
        /// <summary>
        /// Each Face is built with its position in this list as its index, so an index returned by
        /// the getters below is also a position in Faces.
        /// </summary>
        public List<Face> Faces { get; set; }
        /// <summary>
        /// False after any failed stage; the lists are set to null only when the input checks fail,
        /// while later failures keep whatever was already built.
        /// </summary>
        public bool IsValid { get; set; }



        // CONSTRUCTOR //
        ////////////////

        public SubDiv(List<Brep> inputPolyhedra, double tolerance, bool parallel)
        {

            // (0) Sanity check inputs =======================================================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            // Are inputs present?
            if (inputPolyhedra == null || inputPolyhedra.Count < 1 || double.IsNaN(tolerance))
            {
                // A null or empty list or a NaN tolerance rejects the whole call; no other
                // tolerance value is tested here, so zero or negative tolerances pass on.
                this.IsValid = false;
                this.Polyhedra = null;
                this.Faces = null;
                return;
            }

            // Are input breps valid?
            foreach (Brep P in inputPolyhedra)
            {
                // One null, invalid or non-solid Brep rejects the whole set, before any Polyhedron
                // is created.
                if (P == null || !P.IsValid || P.IsSolid == false)
                {
                    this.IsValid = false;
                    this.Polyhedra = null;
                    this.Faces = null;
                    return;
                }
            }

            // If we got here, inputs are good!
            this.IsValid = true;



            // (1) Create polyhedra ==========================================================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            this.Polyhedra = new List<Polyhedron>();                                                                // Prepare list
            // Faces is allocated here so that a failure while building polyhedra leaves it empty
            // rather than null.
            this.Faces = new List<Face>();                                                                          // Prepare list

            for (int i = 0; i < inputPolyhedra.Count; i++)
            {
                // The loop keeps going after a failed Polyhedron, so every input is constructed
                // and the errors are gathered before the single check below.
                this.Polyhedra.Add(new Polyhedron(inputPolyhedra[i], i, out bool isValid));                         // Make PolyHedron
                if (isValid == false) this.IsValid = false;                                                         // Collect errors
            }

            // Are inputs good?
            if (this.IsValid == false) return;



            // (2) Extract unique faces ======================================================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            ForceD.Extract_UniqueFaces(this.Polyhedra, tolerance, out List<Brep> uniqueFaces, out Point3dList cullCandidates);              // Get unique Breps

            // Faces are numbered in the order Extract_UniqueFaces returned them, so a face shared
            // by two polyhedra appears once and gets one index.
            for (int i = 0; i < uniqueFaces.Count; i++)
            {
                this.Faces.Add(new Face(uniqueFaces[i], i, out bool isValid));                                      // Make Face
                if (isValid == false) this.IsValid = false;                                                         // Collect errors
            }

            // Are inputs good?
            if (this.IsValid == false) return;



            // (3) Compute geometric attributes of polyhedra and faces =======================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            bool geom_faces = Face.AllFaces_GenerateAttributes(this.Faces, tolerance);
            // Both attribute passes run before the result is checked, so polyhedra attributes are
            // still computed when the face pass fails; only the face pass receives the tolerance.
            bool geom_polyh = Polyhedron.AllPolyhedra_GenerateAttributes(this.Polyhedra);

            // Is geometric processing good?
            if (geom_faces == false || geom_polyh == false)
            {
                // The lists stay populated here, but IsValid marks them as unusable for later
                // stages.
                this.IsValid = false;
                return;
            }



            // (4) Compute connectivity between polyhedra and faces ==========================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            bool topol_ph_fc = ForceD.Connectivity_PolyhedraFaces(this.Polyhedra, this.Faces, tolerance, parallel);

            // Is connectivity good?
            if (topol_ph_fc == false)
            {
                // The type computation below runs only when the polyhedra-to-face connectivity has
                // succeeded.
                this.IsValid = false;
                return;
            }



            // (5) Compute the type of faces and polyhedra ===================================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            bool types_fcs = Face.AllFaces_ComputeTypes(this.Faces);
            // Face types set here are what GetExternalFaceIndices and GetInternalFaceIndices
            // compare against Outer and Inner.
            bool types_ppe = Polyhedron.AllPolyhedra_ComputeTypes(this.Polyhedra);
            // All three final steps run before their results are combined, so a failure in one
            // does not stop the others.
            bool topol_pp  = ForceD.Connectivity_Polyhedra(this.Polyhedra);



            // (6) Finalize compute ==========================================================================================================================
            // ===============================================================================================================================================
            // ===============================================================================================================================================

            if (types_fcs == false || types_ppe == false || topol_pp == false)
            {
                // This is the last stage, so no return is needed; the lists stay filled even when
                // the subdivision is marked invalid.
                this.IsValid = false;
            }
        }



        // CUSTOM UTILITY METHODS //
        ///////////////////////////

        public static void GetExternalFaceIndices(SubDiv subdiv, out List<int> indices, out List<Brep> faces)
        {
            // Outputs start empty, so a valid subdivision with no Outer faces returns empty lists,
            // while a null subdivision replaces them with null.
            indices = new List<int>();
            faces = new List<Brep>();

            if (subdiv == null)
            {
                indices = null;
                faces = null;
            }

            else
            {
                // Each index is added together with its Brep, so indices[k] always names the face
                // whose Brep is faces[k].
                for(int i = 0; i < subdiv.Faces.Count; i++) 
                {
                    if (subdiv.Faces[i].Type == Enumerations.FaceType.Outer)
                    {
                        indices.Add(i);
                        faces.Add(subdiv.Faces[i].Brep);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the external query but keeps Inner faces; a face of any other FaceType
        /// appears in neither result.
        /// </summary>
        public static void GetInternalFaceIndices(SubDiv subdiv, out List<int> indices, out List<Brep> faces)
        {
            indices = new List<int>();
            faces = new List<Brep>();

            if (subdiv == null)
            {
                indices = null;
                faces = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Faces.Count; i++)
                {
                    if (subdiv.Faces[i].Type == Enumerations.FaceType.Inner)
                    {
                        indices.Add(i);
                        faces.Add(subdiv.Faces[i].Brep);
                    }
                }
            }
        }

        /// <summary>
        /// Returns every face, so indices runs 0, 1, ... up to Faces.Count - 1 in order.
        /// </summary>
        public static void GetAllFaceIndices(SubDiv subdiv, out List<int> indices, out List<Brep> faces)
        {
            indices = new List<int>();
            faces = new List<Brep>();

            if (subdiv == null)
            {
                indices = null;
                faces = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Faces.Count; i++)
                {
                    indices.Add(i);
                    faces.Add(subdiv.Faces[i].Brep);
                }
            }
        }

        /// <summary>
        /// Selects polyhedra whose Type is Outer, pairing each position with its Brep as the face
        /// queries do.
        /// </summary>
        public static void GetExternalPolyIndices(SubDiv subdiv, out List<int> indices, out List<Brep> polyhedra)
        {
            indices = new List<int>();
            polyhedra = new List<Brep>();

            if (subdiv == null)
            {
                indices = null;
                polyhedra = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Polyhedra.Count; i++)
                {
                    if (subdiv.Polyhedra[i].Type == Enumerations.PolyhedronType.Outer)
                    {
                        indices.Add(i);
                        polyhedra.Add(subdiv.Polyhedra[i].Brep);
                    }
                }
            }
        }

        /// <summary>
        /// Selects polyhedra whose Type is Inner; polyhedra of any other type appear in neither
        /// polyhedron query.
        /// </summary>
        public static void GetInternalPolyIndices(SubDiv subdiv, out List<int> indices, out List<Brep> polyhedra)
        {
            indices = new List<int>();
            polyhedra = new List<Brep>();

            if (subdiv == null)
            {
                indices = null;
                polyhedra = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Polyhedra.Count; i++)
                {
                    if (subdiv.Polyhedra[i].Type == Enumerations.PolyhedronType.Inner)
                    {
                        indices.Add(i);
                        polyhedra.Add(subdiv.Polyhedra[i].Brep);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetPolyByIndices, an empty index list here gives null outputs rather than empty
        /// ones.
        /// </summary>
        public static void GetFacesByIndices(SubDiv subdiv, List<int> inputInt, out List<int> indices, out List<Brep> faces)
        {
            indices = new List<int>();
            faces = new List<Brep>();

            if (subdiv == null || inputInt == null || inputInt.Count < 1)
            {
                indices = null;
                faces = null;
            }

            else
            {
                List<int> mod_idx = new List<int>();
                for(int i = 0; i < inputInt.Count; i++) 
                {
                    int index = inputInt[i];                                            // Get index
                    // Negative indices are mirrored, not rejected; int.MinValue has no positive
                    // int counterpart, so Math.Abs throws an OverflowException on it.
                    if (index < 0) index = Math.Abs(index);                             // Sanatize index (only positive)
                    // Wraps the index around the face count: with 10 faces, -23 becomes 23 and
                    // then 3, and 10 becomes 0.
                    index %= subdiv.Faces.Count;                                        // Sanatize index (in-range of list)
                    mod_idx.Add(index);                                                 // Use sanatized index
                }

                // Folding can send different inputs to the same face, for example 2 and 12 with 10
                // faces both give 2, which is why repeats are removed before selecting.
                AA_Numbers.SortAndRemoveDuplicateIntegers(mod_idx);                     // Prevent duplicates

                // Each Brep and its index are appended together, so the two outputs stay aligned.
                for (int i = 0; i < mod_idx.Count; i++)
                {
                    faces.Add(subdiv.Faces[mod_idx[i]].Brep);
                    indices.Add(mod_idx[i]);
                }
            }
        }

        public static void GetPolyByIndices(SubDiv subdiv, List<int> inputInt, out List<int> indices, out List<Brep> polyhedra)
        {
            indices = new List<int>();
            polyhedra = new List<Brep>();

            // An empty subdivision gives null outputs, as does a null one or a null index list.
            if (subdiv == null || inputInt == null || subdiv.Polyhedra.Count < 1)
            {
                indices = null;
                polyhedra = null;
            }

            else
            {
                List<int> mod_idx = new List<int>();
                // The guard above does not test for an empty inputInt, so an empty list returns
                // empty outputs, not null ones.
                for (int i = 0; i < inputInt.Count; i++)
                {
                    int index = inputInt[i];                                            // Get index
                    if (index < 0) index = Math.Abs(index);                             // Sanatize index (only positive)
                    // The guard above ensures Polyhedra.Count is at least one, so this modulo
                    // cannot divide by zero; with 4 polyhedra, -6 becomes 6 and then 2.
                    index %= subdiv.Polyhedra.Count;                                    // Sanatize index (in-range of list)
                    mod_idx.Add(index);                                                 // Use sanatized index
                }

                AA_Numbers.SortAndRemoveDuplicateIntegers(mod_idx);                     // Prevent duplicates

                for (int i = 0; i < mod_idx.Count; i++)
                {
                    polyhedra.Add(subdiv.Polyhedra[mod_idx[i]].Brep);
                    indices.Add(mod_idx[i]);
                }
            }
        }

        /// <summary>
        /// Selects faces whose normal lines up with the Z axis of at least one plane, in either
        /// direction, which means the face lies parallel to that plane.
        /// </summary>
        public static void GetFacesParallelToPlanes(SubDiv subdiv, List<Plane> planes, out List<int> indices, out List<Brep> faces)
        {
            indices = new List<int>();
            faces = new List<Brep>();

            if (subdiv == null || planes == null || planes.Count < 1)
            {
                indices = null;
                faces = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Faces.Count; i++)
                {
                    int counter = 0;
                    Vector3d n = subdiv.Faces[i].Normal;
                    for (int j = 0; j < planes.Count; j++) 
                    {
                        Vector3d n_pln = planes[j].ZAxis;
                        // VectorAngle gives radians between 0 and pi, converted here so the 0.1
                        // degree tolerance below can be read directly.
                        double angle = RhinoMath.ToDegrees(Vector3d.VectorAngle(n, n_pln));
                        // An angle near 0 or near 180 degrees both count, so flipped normals still
                        // match; counter > 0 below means any single plane is enough.
                        if (Math.Abs(angle) < 0.1) { counter++; }
                        else if (Math.Abs(angle - 180) < 0.1) { counter++; }
                    }

                    if (counter > 0)
                    {
                        indices.Add(i);
                        faces.Add(subdiv.Faces[i].Brep);
                    }
                }
            }
        }

        /// <summary>
        /// Selects faces whose centroid lies on or above every plane, that is, on the side each
        /// plane's Z axis points to, within the intersection of those half-spaces.
        /// </summary>
        public static void GetFacesAbovePlanes(SubDiv subdiv, List<Plane> planes, out List<int> indices, out List<Brep> faces)
        {
            indices = new List<int>();
            faces = new List<Brep>();

            if (subdiv == null || planes == null || planes.Count < 1)
            {
                indices = null;
                faces = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Faces.Count; i++)
                {
                    int counter = 0;
                    Point3d a = subdiv.Faces[i].Centroid;
                    for (int j = 0; j < planes.Count; j++)
                    {
                        // In plane coordinates Z is the signed distance along the plane's Z axis:
                        // for a plane at height 5 whose Z axis points down, a centroid at z = 3
                        // gives Z = 2 and one at z = 6 gives Z = -1.
                        planes[j].RemapToPlaneSpace(a, out Point3d two);
                        // Z equal to zero counts, so a centroid exactly on a plane is treated as
                        // above it.
                        if (two.Z >= 0) { counter++; }
                    }

                    // All planes must agree; one plane with the centroid below it excludes the
                    // face.
                    if (counter == planes.Count)
                    {
                        indices.Add(i);
                        faces.Add(subdiv.Faces[i].Brep);
                    }
                }
            }
        }

        /// <summary>
        /// Same half-space test as GetFacesAbovePlanes, applied to each polyhedron's centroid
        /// instead of a face's.
        /// </summary>
        public static void GetPolyAbovePlanes(SubDiv subdiv, List<Plane> planes, out List<int> indices, out List<Brep> polyhedra)
        {
            indices = new List<int>();
            polyhedra = new List<Brep>();

            if (subdiv == null || planes == null || planes.Count < 1)
            {
                indices = null;
                polyhedra = null;
            }

            else
            {
                for (int i = 0; i < subdiv.Polyhedra.Count; i++)
                {
                    int counter = 0;
                    Point3d a = subdiv.Polyhedra[i].Centroid;
                    for (int j = 0; j < planes.Count; j++)
                    {
                        planes[j].RemapToPlaneSpace(a, out Point3d two);
                        if (two.Z >= 0) { counter++; }
                    }

                    // A polyhedron is kept only when its centroid is on the non-negative side of
                    // every plane, so a polyhedron that straddles a plane is decided by its
                    // centroid alone.
                    if (counter == planes.Count)
                    {
                        indices.Add(i);
                        polyhedra.Add(subdiv.Polyhedra[i].Brep);
                    }
                }
            }
        }


    }
}
