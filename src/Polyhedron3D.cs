/*
 * Wraps a Polyhedron with the index and validity flag used to find it among 3D representation
 * records. FindIndex looks a wrapper up by that index.
 */
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Class containing AGS' Polyhedron's information required for 3d representation.
    /// </summary>
    internal class Polyhedron3D
    {
        public int Index { get; set; }
        public bool IsValid { get; set; }
        public Polyhedron Polyhedron { get; set; }
        public Polyhedron3D(Polyhedron poly)
        {
            if (poly.IsValid)
            {
                Index = poly.Index;
                IsValid = true;
                Polyhedron = poly;
            }
            else
            {
                Index = -1;
                IsValid = false;
                Polyhedron = null;
            }
        }
        /// <summary>
        /// An invalid polyhedron passed to the other constructor leaves Polyhedron null, but this
        /// constructor creates an empty Polyhedron instance.
        /// </summary>
        public Polyhedron3D()
        {
            Index = -1;
            IsValid = false;
            Polyhedron = new Polyhedron();
        }
        /// <summary>
        /// Checks every item without breaking, so the last matching index wins; null is returned
        /// when none match.
        /// </summary>
        public static Polyhedron3D FindIndex(List<Polyhedron3D> polys3D, int index)
        {
            Polyhedron3D found = new Polyhedron3D();
            bool b = false;
            foreach (Polyhedron3D poly in polys3D)
            {
                if (poly.Index == index)
                {
                    b = true;
                    found = poly;
                }
            }
            if (!b)
                found = null;
            return found;
        }
    }
}
