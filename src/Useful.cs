using System;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    /// <summary>
    /// Static helpers that build four-sided arrow meshes along a line. Every method returns null
    /// rather than an invalid mesh.
    /// </summary>
    public class Useful
    {
        #region ForceArrowMesh
        /// <summary>
        /// Computes an arrow mesh in compression, to be attached to a line, that represents a pushing force.
        /// </summary>
        /// <param name="line">Line that represents the force.</param>
        /// <param name="size">Size of the arrow.</param>
        /// <returns>A mesh consisting of cones at both ends of a thin cylinder, or null if the mesh is invalid.</returns>
        public static Mesh ForceArrowCompressionInternal(Line line, double size)
        {
            Mesh ret = new Mesh();
            // A negative size is mirrored to positive, so -1 and 1 give the same arrow.
            if (size < 0)
                size = Math.Abs(size);
            double length = size * 2; // Full length of the cone
            // Lines shorter than five arrow sizes get a cone scaled to the line instead. With size
            // 1 and a line of length 4, the cone length is 1.6 and not 2.
            if (line.Length < size * 5)
                length = 0.4 * line.Length;
            double cyllength = length + size * 0.25;  // Full Length of the cylinder, start of cone
            // Uses the same five-size threshold as the cone, so the gap between cone and cylinder
            // also shrinks. With size 1 and length 4, the gap is 0.25 * 0.8 = 0.2, so cyllength is
            // 1.8. On a long line it is 2.25.
            if (line.Length < size * 5)
                cyllength = length + 0.25 * (line.Length * 0.2);
            // Must be computed before size is overwritten on the next line, because the cone base
            // uses the original size. Size 1 gives a cone offset of 0.5 and a cylinder offset of
            // 0.375.
            double size2 = size * 0.5;
            size = size / 2.0 * 0.75; // Radius of the cylinder
            Mesh mesh = new Mesh();
            Plane plane = new Plane(line.From, line.Direction);
            Point3d center = plane.Origin;        // Plane centre
            Vector3d xaxis = plane.XAxis;         // Plane's local X axis
            Vector3d yaxis = plane.YAxis;         // Plane's local Y axis
            Vector3d zaxis = plane.ZAxis;         // Plane's local Z axis
            // Passing 4 sides gives a closed polyline of five points, so poly[i + 1] stays in
            // range for i = 3.
            Polyline poly = Polyline.CreateInscribedPolygon(new Circle(plane, size), 4);
            for (int i = 0; i < 4; i++)
            {
                // These are unit directions to two adjacent square corners. Adding ±v1 to v2 gives
                // two corner points of one side of the square section, so each pass of the loop
                // builds one side.
                Vector3d v1 = new Line(center, poly[i]).Direction;
                Vector3d v2 = new Line(center, poly[i + 1]).Direction;
                v1.Unitize();
                v2.Unitize();
                // Each pass adds exactly 10 vertices, and the faces below index them with i * 10.
                // The vertex count per pass and that stride must change together.
                mesh.Vertices.Add(line.From);
                mesh.Vertices.Add(line.From + zaxis * length + v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.From + zaxis * length - v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.From + zaxis * cyllength + v1 * size + v2 * size);
                mesh.Vertices.Add(line.From + zaxis * cyllength - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * cyllength + v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * cyllength - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * length + v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.To - zaxis * length - v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.To);
                // One triangle for each cone tip and quads between the rings. The faces walk from
                // line.From to line.To, and the pairs are ordered so every side has the same
                // winding.
                mesh.Faces.AddFace(i * 10, i * 10 + 1, i * 10 + 2);
                mesh.Faces.AddFace(i * 10 + 1, i * 10 + 3, i * 10 + 4, i * 10 + 2);
                mesh.Faces.AddFace(i * 10 + 3, i * 10 + 5, i * 10 + 6, i * 10 + 4);
                mesh.Faces.AddFace(i * 10 + 5, i * 10 + 7, i * 10 + 8, i * 10 + 6);
                mesh.Faces.AddFace(i * 10 + 7, i * 10 + 9, i * 10 + 8);
            }
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            // The tips and ring points are shared by adjacent sides but were added once per side.
            // Merging identical vertices joins the four sides into one closed shape.
            Mesh temp = new Mesh();
            temp.Append(mesh);
            temp.Normals.ComputeNormals();
            temp.Vertices.CombineIdentical(true, true);
            // The angle is so small that only vertices with almost equal normals are welded, so
            // the edges between cone, gap and cylinder stay sharp.
            temp.Weld(RhinoMath.ToRadians(0.01));
            temp.Normals.ComputeNormals();
            temp.UnifyNormals();
            // Callers must handle null. A degenerate line, for example a zero-length one, can
            // leave an invalid mesh.
            if (temp != null && temp.IsValid)
            {
                ret = temp;
            }
            else
                ret = null;
            return ret;
        }

        /// <summary>
        /// Computes an arrow mesh in compression, to be attached to a line, that represents a pushing force.
        /// </summary>
        /// <param name="line">Line that represents the force.</param>
        /// <param name="size">Size of the arrow.</param>
        /// <returns>A mesh consisting of a cone on top of a thin cylinder, or null if the mesh is invalid.</returns>
        public static Mesh ForceArowCompressionExternal(Line line, double size)
        {
            Mesh ret = new Mesh();
            if (size < 0)
                size = Math.Abs(size);
            double length = size * 2; // Full length of the cone
            if (line.Length < size * 5)
                length = 0.4 * line.Length;
            double cyllength = length + size * 0.25;  // Full Length of the cylinder, start of cone
            if (line.Length < size * 5)
                cyllength = length + 0.25 * (line.Length * 0.2);
            double size2 = size * 0.5;
            size = size / 2.0 * 0.75; // Radius of the cylinder
            Mesh mesh = new Mesh();
            Plane plane = new Plane(line.From, line.Direction);
            Point3d center = plane.Origin;        // Plane centre
            Vector3d xaxis = plane.XAxis;         // Plane's local X axis
            Vector3d yaxis = plane.YAxis;         // Plane's local Y axis
            Vector3d zaxis = plane.ZAxis;         // Plane's local Z axis
            Polyline poly = Polyline.CreateInscribedPolygon(new Circle(plane, size), 4);
            for (int i = 0; i < 4; i++)
            {
                Vector3d v1 = new Line(center, poly[i]).Direction;
                Vector3d v2 = new Line(center, poly[i + 1]).Direction;
                v1.Unitize();
                v2.Unitize();
                // Each pass adds 8 vertices, and that matches the i * 8 stride in the faces below.
                mesh.Vertices.Add(line.From);
                mesh.Vertices.Add(line.From + zaxis * length + v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.From + zaxis * length - v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.From + zaxis * cyllength + v1 * size + v2 * size);
                mesh.Vertices.Add(line.From + zaxis * cyllength - v1 * size + v2 * size);
                // The cylinder ends a quarter of the radius before line.To. Line.To is then joined
                // as a shallow apex, so that end is closed and not left open.
                mesh.Vertices.Add(line.To - zaxis * size/4.0 + v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * size/4.0 - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To);
                mesh.Faces.AddFace(i * 8, i * 8 + 1, i * 8 + 2);
                mesh.Faces.AddFace(i * 8 + 1, i * 8 + 3, i * 8 + 4, i * 8 + 2);
                mesh.Faces.AddFace(i * 8 + 3, i * 8 + 5, i * 8 + 6, i * 8 + 4);
                // The last triangle closes the line.To end against the single vertex added at
                // line.To.
                mesh.Faces.AddFace(i * 8 + 5, i * 8 + 7, i * 8 + 6);
            }
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            Mesh temp = new Mesh();
            temp.Append(mesh);
            temp.Normals.ComputeNormals();
            temp.Vertices.CombineIdentical(true, true);
            temp.Weld(RhinoMath.ToRadians(0.01));
            temp.Normals.ComputeNormals();
            temp.UnifyNormals();
            if (temp != null && temp.IsValid)
            {
                ret = temp;
            }
            else
                ret = null;
            return ret;
        }

        /// <summary>
        /// Computes an arrow mesh in tension, to be attached to a line, that represents a tension force.
        /// </summary>
        /// <param name="line">Line that represents the force.</param>
        /// <param name="size">Size of the arrow.</param>
        /// <returns>A mesh consisting of cones at the middle of a thin cylinder, or null if the mesh is invalid.</returns>
        public static Mesh ForceArrowTensionInternal(Line line, double size)
        {
            Mesh ret = new Mesh();
            if (size < 0)
                size = Math.Abs(size);
            // This cone is 0.75 times the compression cone, since two cones share the middle. Size
            // 1 gives 1.5 on long lines and 0.3 * L on lines shorter than 5.
            double length = size * 2 * 0.75; // Full length of the cone
            if (line.Length < size * 5)
                length = 0.4 * line.Length * 0.75;
            double cyllength = length + size * 0.25;  // Full Length of the cylinder, start of cone
            if (line.Length < size * 5)
                cyllength = length + 0.25 * (line.Length * 0.2);
            double size2 = size * 0.5;
            size = size / 2.0 * 0.75; // Radius of the cylinder
            Mesh mesh = new Mesh();
            Plane plane = new Plane(line.From, line.Direction);
            Point3d center = plane.Origin;        // Plane centre
            Vector3d xaxis = plane.XAxis;         // Plane's local X axis
            Vector3d yaxis = plane.YAxis;         // Plane's local Y axis
            Vector3d zaxis = plane.ZAxis;         // Plane's local Z axis
            Polyline poly = Polyline.CreateInscribedPolygon(new Circle(plane, size), 4);
            // This is the midpoint that both cones are measured from.
            Point3d pointint = (line.From + line.To)/2.0;
            for (int i = 0; i < 4; i++)
            {
                Vector3d v1 = new Line(center, poly[i]).Direction;
                Vector3d v2 = new Line(center, poly[i + 1]).Direction;
                v1.Unitize();
                v2.Unitize();
                // Each pass adds 16 vertices, and that matches the i * 16 stride in the faces.
                mesh.Vertices.Add(line.From);
                mesh.Vertices.Add(line.From + zaxis * size/4.0 + v1 * size + v2 * size);
                mesh.Vertices.Add(line.From + zaxis * size / 4.0 - v1 * size + v2 * size);
                mesh.Vertices.Add(pointint - zaxis * cyllength + v1 * size + v2 * size);
                mesh.Vertices.Add(pointint - zaxis * cyllength - v1 * size + v2 * size);
                mesh.Vertices.Add(pointint - zaxis * length + v1 * size2 + v2 * size2);
                mesh.Vertices.Add(pointint - zaxis * length - v1 * size2 + v2 * size2);
                // Near the midpoint, the section narrows to an eighth of the cone offset instead
                // of a point. That keeps the two cone tips joined by a thin neck and stops them
                // from meeting in one vertex.
                mesh.Vertices.Add(pointint + v1 * size2/4.0 + v2 * size2/4.0);
                mesh.Vertices.Add(pointint - v1 * size2/4.0 + v2 * size2/4.0);
                mesh.Vertices.Add(pointint + zaxis * length + v1 * size2 + v2 * size2);
                mesh.Vertices.Add(pointint + zaxis * length - v1 * size2 + v2 * size2);
                mesh.Vertices.Add(pointint + zaxis * cyllength + v1 * size + v2 * size);
                mesh.Vertices.Add(pointint + zaxis * cyllength - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * size/4.0 + v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * size/4.0 - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To);
                mesh.Faces.AddFace(i * 16, i * 16 + 1, i * 16 + 2);
                mesh.Faces.AddFace(i * 16 + 1, i * 16 + 3, i * 16 + 4, i * 16 + 2);
                mesh.Faces.AddFace(i * 16 + 3, i * 16 + 5, i * 16 + 6, i * 16 + 4);
                mesh.Faces.AddFace(i * 16 + 5, i * 16 + 7, i * 16 + 8, i * 16 + 6);
                mesh.Faces.AddFace(i * 16 + 7, i * 16 + 9, i * 16 + 10, i * 16 + 8);
                mesh.Faces.AddFace(i * 16 + 9, i * 16 + 11, i * 16 + 12, i * 16 + 10);
                mesh.Faces.AddFace(i * 16 + 11, i * 16 + 13, i * 16 + 14, i * 16 + 12);
                mesh.Faces.AddFace(i * 16 + 13, i * 16 + 15, i * 16 + 14);
            }
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            Mesh temp = new Mesh();
            temp.Append(mesh);
            temp.Normals.ComputeNormals();
            temp.Vertices.CombineIdentical(true, true);
            temp.Weld(RhinoMath.ToRadians(0.01));
            temp.Normals.ComputeNormals();
            temp.UnifyNormals();
            if (temp != null && temp.IsValid)
            {
                ret = temp;
            }
            else
                ret = null;
            return ret;
        }

        /// <summary>
        /// Computes an arrow mesh in tension, to be attached to a line, that represents a tension force.
        /// </summary>
        /// <param name="line">Line that represents the force.</param>
        /// <param name="size">Size of the arrow.</param>
        /// <returns>A mesh consisting of a cone on top of a thin cylinder, or null if the mesh is invalid.</returns>
        public static Mesh ForceArrowTensionExternal(Line line, double size)
        {
            Mesh ret = new Mesh();
            if (size < 0)
                size = Math.Abs(size);
            double length = size * 2; // Full length of the cone
            if (line.Length < size * 5)
                length = 0.4 * line.Length;
            double cyllength = length + size * 0.25;  // Full Length of the cylinder, start of cone
            if (line.Length < size * 5)
                cyllength = length + 0.25 * (line.Length * 0.2);
            // Same as size * 0.5 in the other methods. It must be read before size becomes the
            // radius.
            double size2 = size/2.0;
            size = size / 2.0 * 0.75; // Radius of the cylinder
            Mesh mesh = new Mesh();
            Plane plane = new Plane(line.From, line.Direction);
            Point3d center = plane.Origin;        // Plane centre
            Vector3d xaxis = plane.XAxis;         // Plane's local X axis
            Vector3d yaxis = plane.YAxis;         // Plane's local Y axis
            Vector3d zaxis = plane.ZAxis;         // Plane's local Z axis
            Polyline poly = Polyline.CreateInscribedPolygon(new Circle(plane, size), 4);
            for (int i = 0; i < 4; i++)
            {
                Vector3d v1 = new Line(center, poly[i]).Direction;
                Vector3d v2 = new Line(center, poly[i + 1]).Direction;
                v1.Unitize();
                v2.Unitize();
                // Each pass adds 8 vertices, and that matches the i * 8 stride in the faces below.
                mesh.Vertices.Add(line.From);
                mesh.Vertices.Add(line.From + zaxis * size/4.0 + v1 * size + v2 * size);
                mesh.Vertices.Add(line.From + zaxis * size / 4.0 - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * cyllength + v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * cyllength - v1 * size + v2 * size);
                mesh.Vertices.Add(line.To - zaxis * length + v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.To - zaxis * length - v1 * size2 + v2 * size2);
                mesh.Vertices.Add(line.To);
                mesh.Faces.AddFace(i * 8, i * 8 + 1, i * 8 + 2);
                mesh.Faces.AddFace(i * 8 + 1, i * 8 + 3, i * 8 + 4, i * 8 + 2);
                mesh.Faces.AddFace(i * 8 + 3, i * 8 + 5, i * 8 + 6, i * 8 + 4);
                mesh.Faces.AddFace(i * 8 + 5, i * 8 + 7, i * 8 + 6);
            }
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            Mesh temp = new Mesh();
            temp.Append(mesh);
            temp.Normals.ComputeNormals();
            temp.Vertices.CombineIdentical(true, true);
            temp.Weld(RhinoMath.ToRadians(0.01));
            temp.Normals.ComputeNormals();
            temp.UnifyNormals();
            if (temp != null && temp.IsValid)
            {
                ret = temp;
            }
            else
                ret = null;
            return ret;
        }
        #endregion
    }
}
