// Stand-in for the host (RhinoCommon): Point, a geometry object holding one location (document
// point objects, and the base of brep vertices). Simplified: plain data.
namespace Rhino.Geometry
{
    public class Point : GeometryBase
    {
        internal Point(Point3d location) { Location = location; }

        public Point3d Location { get; internal set; }

        public override bool IsValid => Location.IsValid;
        public override GeometryBase Duplicate() => new Point(Location);
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(new[] { Location });

        public override bool Transform(Transform xform)
        {
            Point3d p = Location;
            p.Transform(xform);
            Location = p;
            return true;
        }
    }
}
