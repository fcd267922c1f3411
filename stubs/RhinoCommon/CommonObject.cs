// Stand-in for the host (RhinoCommon): the common base of geometry and document objects.
// Simplified: no native pointer; validity is computed by each derived class.
using System;

namespace Rhino.Runtime
{
    public class CommonObject : IDisposable
    {
        public virtual bool IsValid => true;
        public void Dispose() { }
    }
}

namespace Rhino.Geometry
{
    // Stand-in for the host: the base of every geometry object. Each derived class holds plain data
    // and overrides these members to compute from it.
    public abstract class GeometryBase : Rhino.Runtime.CommonObject
    {
        public abstract GeometryBase Duplicate();
        public abstract BoundingBox GetBoundingBox(bool accurate);
        public abstract bool Transform(Transform xform);

        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            var copy = Duplicate();
            copy.Transform(Rhino.Geometry.Transform.ChangeBasis(Plane.WorldXY, plane));
            BoundingBox local = copy.GetBoundingBox(true);
            worldBox = new Box(plane, local);
            return GetBoundingBox(true);
        }
    }
}
