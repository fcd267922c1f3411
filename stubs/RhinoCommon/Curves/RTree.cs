// Stand-in for the host (RhinoCommon): RTree, a spatial search structure over points with ids.
// Simplified: a plain list scanned in insertion order (same answers, no tree).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public class RTree : IDisposable
    {
        private readonly List<KeyValuePair<Point3d, int>> items = new List<KeyValuePair<Point3d, int>>();

        public RTree() { }

        public bool Insert(Point3d point, int elementId)
        {
            if (!point.IsValid) return false;
            items.Add(new KeyValuePair<Point3d, int>(point, elementId));
            return true;
        }

        /// <summary>Calls back once for each point inside the sphere (boundary included), in insertion
        /// order.</summary>
        public bool Search(Sphere sphere, EventHandler<RTreeEventArgs> callback)
        {
            if (callback == null) return false;
            foreach (var item in items)
            {
                if (item.Key.DistanceTo(sphere.Center) > sphere.Radius) continue;
                callback(this, new RTreeEventArgs(item.Value));
            }
            return true;
        }

        public void Dispose() { }
    }

    public class RTreeEventArgs : EventArgs
    {
        internal RTreeEventArgs(int id) { Id = id; }

        public int Id { get; }
    }
}
