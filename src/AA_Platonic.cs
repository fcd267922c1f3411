/*
 * Builds the five regular solids around a plane's origin as closed Breps, and for four of them as
 * wireframe polylines. The constructor normalises the size value, converts it with the matching
 * _ValuesFrom helper into outer radius, inner radius and edge length, and passes the outer radius
 * to a static builder. It then accepts the Brep only if it is valid and solid, meshes it and fills
 * the counters. Builders either join planar faces from computed or fixed vertices, or let
 * AA_Breps.PolyhedronCell_Optimized bound a cell with offset planes. Each builder reports success
 * through its bool return.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Geometry;
using Grasshopper.Kernel.Types;
using Microsoft.VisualBasic;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Geometry.Collections;
using Rhino.Render;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GraphicStatics3D
    {
    /// <summary>
    ///  Class that represents a platonic solid, constructed on a plane from 
    ///  its outer radius, inner radius or edge length.
    ///  </summary>   
    public class AA_Platonic
        {
        
        /// <summary>
        /// Gets a fresh Guid only when the constructor produced a valid solid; otherwise it is
        /// Guid.Empty, so an empty ID marks a failed construction.
        /// </summary>
        public Guid ID { get; set; }
        /// <summary>
        /// True only when the chosen builder gave a Brep that is non-null, valid and solid. ID,
        /// Brep, Mesh and the three counters are all set from this flag.
        /// </summary>
        public bool IsValid { get; set; }
        public PlatonicType Type { get; set; }
        /// <summary>
        /// Null when IsValid is false; otherwise the duplicate the constructor made of the
        /// builder's output.
        /// </summary>
        public Brep Brep { get; set; }
        /// <summary>
        /// Null if the solid failed or AA_Meshes.PolyhedronToMesh reported failure; otherwise a
        /// duplicate of the mesh it returned.
        /// </summary>
        public Mesh Mesh { get; set; }
        /// <summary>
        /// Copied from the input plane and stored even when construction fails.
        /// </summary>
        public Plane LocalPlane { get; set; }
        /// <summary>
        /// The outer radius actually handed to the builder. With one of the three named
        /// ConstructorType values all three sizes are derived from one another; the fallback branch
        /// leaves RadiusInner and EdgeLength at -1.
        /// </summary>
        public double RadiusOuter { get; set; }
        public double RadiusInner { get; set; }
        public double EdgeLength { get; set; }
        /// <summary>
        /// Read from the Brep's faces, edges and vertices when valid, and set to -1 each when not,
        /// so -1 also marks failure.
        /// </summary>
        public int FaceCount { get; set; }
        public int EdgeCount { get; set; }
        public int VerticesCount { get; set; }


        /// <summary>
        /// The constructor picks a builder by comparing against these members; their numeric values
        /// are not read anywhere in this class.
        /// </summary>
        public enum PlatonicType
            {
            Tetrahedron = 4,
            Hexahedron = 6,
            Octahedron = 8,
            Dodecahedron = 12,
            Icosahedron = 20
            }

        /// <summary>
        /// Tells the constructor which measure its size value stands for. An integer cast outside 1
        /// to 3 falls through to the branch that treats the value as the outer radius.
        /// </summary>
        public enum ConstructorType
            {
            OuterRaius = 1,
            InnerRadius = 2,
            EdgeLength = 3
            }


        #region Constructor

        /// <summary>
        /// The solid is centred on localPlane's origin with its axes taken from the plane. Whatever
        /// the ConstructorType, the builder always receives the outer radius, so every size input
        /// is first converted by the matching helper.
        /// </summary>
        public AA_Platonic(PlatonicType platonicType, Plane localPlane, ConstructorType constrType, double constrValue, double tolerance)
            {
            //handle geometry values 
            double rIn = -1;
            double rOut = -1;
            double eL = -1;
            // Negative sizes are made positive, then raised to at least 250 × tolerance. With
            // tolerance 0.001 the floor is 0.25: -1 becomes 1, while 0.1 becomes 0.25.
            if (constrValue < 0)
                constrValue = Math.Abs(constrValue);
            if (constrValue < tolerance * 250)
                constrValue = tolerance * 250;

            //assign calculation values based on constructor type 
            Brep b = new Brep();
            if (platonicType == PlatonicType.Tetrahedron)
                {
                if (constrType == ConstructorType.OuterRaius)
                    {
                    rOut = constrValue;
                    Tetrahedron_ValuesFromRadius(rOut, out rIn, out eL);
                    }

                else if (constrType == ConstructorType.InnerRadius)
                    {
                    rIn = constrValue;
                    Tetrahedron_ValuesFromInnerRadius(rIn, out rOut, out eL);
                    }

                else if (constrType == ConstructorType.EdgeLength)
                    {
                    eL = constrValue;
                    Tetrahedron_ValuesFromEdgeLength(eL, out rOut, out rIn);
                    }

                else
                    {
                    // Reached only for a ConstructorType outside the three named values; the size
                    // is then used as the outer radius and the other two measures stay at -1.
                    rIn = -1;
                    rOut = constrValue;
                    eL = -1;
                    }

                // On failure b becomes null, which the validity test after the branches turns into
                // IsValid false.
                bool tetra = Tetrahedron_Math(out Brep tet, localPlane, rOut, tolerance);
                if (tetra)
                    b = tet.DuplicateBrep();
                else
                    b = null;
                }

            else if (platonicType == PlatonicType.Hexahedron)
                {
                if (constrType == ConstructorType.OuterRaius)
                    {
                    rOut = constrValue;
                    Hexahedron_ValuesFromRadius(rOut, out rIn, out eL);
                    }
                else if (constrType == ConstructorType.InnerRadius)
                    {
                    rIn = constrValue;
                    Hexahedron_ValuesFromInnerRadius(rIn, out rOut, out eL);
                    }
                else if (constrType == ConstructorType.EdgeLength)
                    {
                    eL = constrValue;
                    Hexahedron_ValuesFromEdgeLength(eL, out rOut, out rIn);
                    }
                else
                    {
                    rIn = -1;
                    rOut = constrValue;
                    eL = -1;
                    }

                bool hexa = Hexahedron_Math(out Brep hex, localPlane, rOut, tolerance);
                if (hexa)
                    b = hex.DuplicateBrep();
                else
                    b = null;
                }

            else if (platonicType == PlatonicType.Octahedron)
                {
                if (constrType == ConstructorType.OuterRaius)
                    {
                    rOut = constrValue;
                    Octahedron_ValuesFromRadius(rOut, out rIn, out eL);
                    }
                else if (constrType == ConstructorType.InnerRadius)
                    {
                    rIn = constrValue;
                    Octahedron_ValuesFromInnerRadius(rIn, out rOut, out eL);
                    }
                else if (constrType == ConstructorType.EdgeLength)
                    {
                    eL = constrValue;
                    Octahedron_ValuesFromEdgeLength(eL, out rOut, out rIn);
                    }
                else
                    {
                    rIn = -1;
                    rOut = constrValue;
                    eL = -1;
                    }

                bool octa = Octahedron_Math(out Brep oct, localPlane, rOut, tolerance);
                if (octa)
                    b = oct.DuplicateBrep();
                else
                    b = null;
                }

            else if (platonicType == PlatonicType.Dodecahedron)
                {
                if (constrType == ConstructorType.OuterRaius)
                    {
                    rOut = constrValue;
                    Dodecahedron_ValuesFromRadius(rOut, out rIn, out eL);
                    }
                else if (constrType == ConstructorType.InnerRadius)
                    {
                    rIn = constrValue;
                    Dodecahedron_ValuesFromInnerRadius(rIn, out rOut, out eL);
                    }
                else if (constrType == ConstructorType.EdgeLength)
                    {
                    eL = constrValue;
                    Dodecahedron_ValuesFromEdgeLength(eL, out rOut, out rIn);
                    }
                else
                    {
                    rIn = -1;
                    rOut = constrValue;
                    eL = -1;
                    }

                // The dodecahedron uses the plane-cell builder. Its out Brep is not reset on
                // failure, so it is duplicated only when the call returns true.
                bool dodec = Dodecahedron(out Brep dodeca, localPlane, rOut, tolerance);
                if (dodec)
                    b = dodeca.DuplicateBrep();
                else
                    b = null;
                }

            else if (platonicType == PlatonicType.Icosahedron)
                {
                if (constrType == ConstructorType.OuterRaius)
                    {
                    rOut = constrValue;
                    Icosahedron_ValuesFromRadius(rOut, out rIn, out eL);
                    }
                else if (constrType == ConstructorType.InnerRadius)
                    {
                    rIn = constrValue;
                    Icosahedron_ValuesFromInnerRadius(rIn, out rOut, out eL);
                    }
                else if (constrType == ConstructorType.EdgeLength)
                    {
                    eL = constrValue;
                    Icosahedron_ValuesFromEdgeLength(eL, out rOut, out rIn);
                    }
                else
                    {
                    rIn = -1;
                    rOut = constrValue;
                    eL = -1;
                    }

                // This builder checks only that the join gives one valid Brep; the IsSolid test
                // after the branches rejects an open result.
                bool icosa = Icosahedron(out Brep icosah, localPlane, rOut, tolerance);
                if (icosa)
                    b = icosah.DuplicateBrep();
                else
                    b = null;
                }


            //handle distinction of outcome
            if ((b != null) && b.IsValid && b.IsSolid == true)
                IsValid = true;
            else
                IsValid = false;

            //input parameters
            if (IsValid)
                ID = Guid.NewGuid();
            else ID = Guid.Empty;
            Type = platonicType;

            //geometry outputs
            if (IsValid)
                {
                Brep = new Brep();
                Brep = b;
                }
            else Brep = null;

            if (IsValid)
                {
                // Maximum mesh edge length is 0.5% of the distance reported by
                // AA_Points.ClosestPairOfPoints, but never below 20 × tolerance. For example, a
                // distance of 10 gives 0.05, which with tolerance 0.01 is raised to the 0.2 floor.
                // If the pair search fails, the floor is used directly.
                double meshMaxlength = tolerance * 20;
                bool minPair = AA_Points.ClosestPairOfPoints(b, out double minDist);
                if (minPair)
                    meshMaxlength = minDist * 0.005;

                if (meshMaxlength < tolerance * 20)
                    meshMaxlength = tolerance * 20;
                // A failed meshing leaves Mesh null while Brep and IsValid stay set.
                bool prismMesh = AA_Meshes.PolyhedronToMesh(b, true, tolerance, meshMaxlength, out Mesh meshOut);

                if (prismMesh)
                    {
                    Mesh = new Mesh();
                    Mesh = meshOut.DuplicateMesh();
                    }
                else Mesh = null;
                }
            else Mesh = null;

            // Stored whether or not construction succeeded.
            LocalPlane = new Plane(localPlane);
            RadiusOuter = rOut;
            RadiusInner = rIn;
            EdgeLength = eL;


            //counters 
            if (IsValid)
                {
                FaceCount = b.Faces.Count;
                EdgeCount = b.Edges.Count;
                VerticesCount = b.Vertices.Count;
                }
            else
                {
                FaceCount = -1;
                EdgeCount = -1;
                VerticesCount = -1;
                }
            }
        #endregion


        #region Tetrahedron

        #region Difference approach
        /// <summary>
        /// Bounds a tetrahedron by four planes, each at radius/3 from the origin. That is the same
        /// inner radius Tetrahedron_ValuesFromRadius gives. AA_Breps.PolyhedronCell_Optimized then
        /// builds the cell around plane.Origin.
        /// </summary>
        public static bool Tetrahedron_SolidDifference (out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //INPUT
            //1) Plane:
            //           classic C# plane. Will define the orientation, and XY plane of the platonic solid as it is constructed
            //2) Radius:
            //           measures distance from the outermost points (vertices) to the centre of the shape
            //           if the polyhedron is regular, that is the desired value. 
            //           Too calculate differently, check the constructor helper function

            //read the input guides
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;

            platonic = new Brep();

            //deconstruct the plane 
            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis;
            Vector3d vY = plane.YAxis;
            Vector3d vZ = plane.ZAxis;

            // rad is the distance from the centre to every face plane; dist only sets how far the
            // side normals lean. For radius 3, rad is 1 and dist is about 2.828.
            double rad = radius / 3;
            double dist = 2 * radius * Math.Sqrt(2) / 3;

            // The expression equals vZ·rad − vY·dist. For radius 3 that is (0, −2.828, 1) in plane
            // axes; after unitising and scaling to rad, the first side plane sits one unit from
            // the centre, toward −Y and upward.
            Vector3d midVector = -((-vZ * rad) + (dist * vY));
            midVector.Unitize();
            midVector *= rad;

            List<Plane> planes = new List<Plane>();
            planes.Add(new Plane(o - vZ * rad, -vZ));
            Plane p1 = new Plane(o + midVector, midVector);
            planes.Add(p1);

            // Plane is a value type, so each Add stores a copy. Rotating p1 by a further 120°
            // about Z afterwards moves only the next side plane, giving three evenly spaced sides.
            p1.Rotate(Math.PI * 2 / 3, vZ, o);
            planes.Add(p1);

            p1.Rotate(Math.PI * 2 / 3, vZ, o);
            planes.Add(p1);


            // The cell is accepted only if the returned Brep is non-null, valid and solid.
            AA_Breps.PolyhedronCell_Optimized(plane.Origin, planes, tolerance, false, out platonic);

            if (platonic != null && platonic.IsValid && platonic.IsSolid)
                return true;
            else
                {
                platonic = null;
                return false;
                }
            }
        #endregion


        #region Math approach
        /// <summary>
        /// Puts the apex radius above the origin along Z and a triangular base on a plane radius/3
        /// below it. It then joins one planar triangle per base edge plus the base into one closed
        /// Brep. With radius 3 the apex is at Z 3, the base plane at Z −1, and the polygon size
        /// passed on is 3 × 1.632993161855452 ≈ 4.899.
        /// </summary>
        public static bool Tetrahedron_Math(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //INPUT
            //1) Plane (localPlane):
            //           classic C# plane. Will define the orientation, and XY plane of the platonic solid as it is constructed
            //2) Radius:
            //           measures distance from the outermost points (vertices) to the centre of the shape
            //           if the polyhedron is regular, that is the desired value
            //           The value can be altered and will provide a result according to the constructor type value
            //3) Tolerance: set and passed on from Rhino's tolerance parameters. 

            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;


            //construct main vertex
            Point3d mainVertex = plane.Origin + plane.ZAxis * radius;

            Plane p = new Plane(plane.Origin - plane.ZAxis * radius / 3.0, plane.XAxis, plane.YAxis);
            double baseRadius = radius * 1.632993161855452;
            bool polygon = AA_Curves.ConstructRegularPolygon(p, 3, 2, baseRadius, true, out Polyline poly);
            if (!polygon)
                return false;


            List<Brep> breps = new List<Brep>();
            // One side face is made per polyline segment, reading poly[i + 1]. The count therefore
            // relies on the polyline repeating its first point at the end: four points give three
            // sides.
            for (int i = 0; i < poly.Count - 1; i++)
                {
                breps.Add(AA_Breps.PlanarBrepFromThreePts(mainVertex, poly[i], poly[i + 1], tolerance));
                }
            // The base corners are listed in reverse order to the side faces' base edges, so its
            // winding runs opposite to theirs.
            breps.Add(AA_Breps.PlanarBrepFromThreePts(poly[0], poly[2], poly[1], tolerance));

            //join breps
            Brep[] brep = Brep.JoinBreps(breps, tolerance);
            // More than one piece means some faces did not meet within tolerance, and the result
            // is rejected.
            if (brep == null || (brep.Length != 1))
                {
                platonic = null;
                return false;
                }

            //test if its a closed solid, and return results
            if (brep[0].IsValid && brep[0].IsSolid)
                {
                platonic = new Brep();
                platonic = brep[0];
                return true;
                }

            else
                {
                platonic = null;
                return false;
                }


            }
        #endregion



        /// <summary>
        /// Takes fixed coordinates for a tetrahedron whose apex lies 1000 units up the world Z
        /// axis. It scales them by radius/1000 and maps them from WorldXY onto plane. For radius 2
        /// the scale is 0.002, so A ends 2 units along plane's Z axis from its origin.
        /// </summary>
        public static bool Tetrahedron_HardCodedVertices(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;

            //HARDCODED VERTEX COORDINATES
            Point3d A = new Point3d(0, 0, 1000);
            Point3d B = new Point3d(-816.4965809277, -471.4045207910, -333.3333333333);
            Point3d C = new Point3d(0, 942.8090415821, -333.3333333333);
            Point3d D = new Point3d(816.4965809277, -471.4045207910, -333.3333333333);


            // Scaling is applied about the world origin before the plane transform. Done after it,
            // the plane origin's position would be scaled too.
            double scale = radius * 0.001;
            A *= scale;
            B *= scale;
            C *= scale;
            D *= scale;


            //PLANE TO PLANE
            //Transformation of hardcoded coordinates + scale
            Transform t = new Transform();
            //PlaneToPlane
            t = Transform.PlaneToPlane(Plane.WorldXY, plane);
            A.Transform(t);
            B.Transform(t);
            C.Transform(t);
            D.Transform(t);


            //construct breps
            List<Brep> breps = new List<Brep>();
            // The four triangles share every edge, and each shared edge runs in opposite
            // directions in its two faces. For example, A→B appears in ABC and B→A in ADB.
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, B, C, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, C, D, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, D, B, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(B, D, C, tolerance));


            //join breps
            Brep[] brep = Brep.JoinBreps(breps, tolerance);
            if (brep == null || !(brep.Length == 1) || !(brep[0].IsValid))
                return false;


            //test if its a closed solid, and return results
            platonic = new Brep();
            // The caller receives this duplicate of the single joined piece, but only after it
            // passes the solidity test.
            platonic = (brep[0]).DuplicateBrep();
            if (platonic != null && platonic.IsValid && platonic.IsSolid)
                return true;
            else
                {
                platonic = null;
                return false;
                }
            }

        /// <summary>
        /// Inner radius is a third of the outer radius, and edge length is the outer radius divided
        /// by 0.75·√(2/3). For radius 3 this gives inner 1 and edge ≈ 4.899.
        /// </summary>
        private void Tetrahedron_ValuesFromRadius(double radius, out double innerRadius, out double edgeLength)
            {
            innerRadius = radius / 3;
            edgeLength = radius / (0.75 * Math.Sqrt(2.0 / 3.0));
            }
        /// <summary>
        /// Inverse of the radius conversion: inner 1 gives radius 3 and edge 1 / (0.25·√(2/3)) ≈
        /// 4.899, matching the values above.
        /// </summary>
        private void Tetrahedron_ValuesFromInnerRadius(double innerRad, out double radius, out double edgeLength)
            {
            radius = innerRad * 3;
            edgeLength = innerRad / (0.25 * Math.Sqrt(2.0 / 3.0));
            }
        /// <summary>
        /// Edge 4.899 gives outer ≈ 3 and inner ≈ 1, so all three converters agree with one
        /// another.
        /// </summary>
        private void Tetrahedron_ValuesFromEdgeLength(double edgeLength, out double outerRadius, out double innerRadius)
            {
            outerRadius = edgeLength * 0.75 * Math.Sqrt(2.0 / 3.0);
            innerRadius = edgeLength * 0.25 * Math.Sqrt(2.0 / 3.0);
            }

        #region Wireframe
        /// <summary>
        /// Builds the same apex and base as Tetrahedron_Math but returns points and closed
        /// polylines instead of a Brep. vertices hold the apex, then the base corners. faces and
        /// faceCenters hold the base first, then one entry per side, so index k matches across
        /// both. All outputs stay null when the plane is invalid, radius or tolerance tests as NaN,
        /// or the base polygon fails.
        /// </summary>
        public static bool Tetrahedron_Wire(Plane plane, double radius, double tolerance, out Point3dList vertices, out List<Polyline> faces, out Point3dList faceCenters)
            {
            vertices = null;
            faces = null;
            faceCenters = null;

            AA_Numbers.TestNumberNaN(radius, out bool isRadiusNaN);
            AA_Numbers.TestNumberNaN(tolerance, out bool isToleranceNaN);

            // The single | evaluates all three operands; they are already computed, so the result
            // equals that of ||.
            if ((plane == Plane.Unset || !plane.IsValid) | isRadiusNaN | isToleranceNaN)
                return false;

            //construct main vertex
            Point3d mainVertex = plane.Origin + plane.ZAxis * radius;

            Plane basePlane = new Plane(plane.Origin - plane.ZAxis * radius / 3.0, plane.XAxis, plane.YAxis);
            double baseRadius = radius * 1.632993161855452;
            bool polygon = AA_Curves.ConstructRegularPolygon(basePlane, 3, 2, baseRadius, true, out Polyline poly);

            if (!polygon)
                return false;


            //vertices
            vertices = new Point3dList();
            faces = new List<Polyline>();
            faceCenters = new Point3dList();
            vertices.Add(mainVertex);
            faces.Add(new Polyline(poly));
            // The base centre comes from AA_Points.AveragePoint on a copy of the polyline, while
            // side centres below are the plain mean of their three corners.
            AA_Points.AveragePoint(poly.Duplicate(), out Point3d target);
            faceCenters.Add(target);
            for (int i = 0; i < poly.Count - 1; i++)
                {
                vertices.Add(poly[i]);
                Polyline faceTriangle = new Polyline();
                faceTriangle.Add(mainVertex);
                faceTriangle.Add(poly[i]);
                faceTriangle.Add(poly[i + 1]);
                faceTriangle.Add(mainVertex);
                faces.Add(new Polyline(faceTriangle));

                Point3d averagePoint = (mainVertex + poly[i] + poly[i + 1]) / 3;
                faceCenters.Add(averagePoint);
                }


            return true;
            }

        #endregion
        #endregion


        #region Hexahedron

        #region Difference approach
        /// <summary>
        /// Six planes at ±radius/√3 along the plane's axes, normals pointing outward, bound a cube
        /// whose corners lie radius from the origin. For radius √3 the faces sit at ±1 and the edge
        /// is 2.
        /// </summary>
        public static bool Hexahedron_SolidDifference(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //read the input guides
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;


            platonic = new Brep();
            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis;
            Vector3d vY = plane.YAxis;
            Vector3d vZ = plane.ZAxis;
            double rad = radius / Math.Sqrt(3);

            List<Plane> planes = new List<Plane>();
            planes.Add(new Plane(o + vX * rad, vX));
            planes.Add(new Plane(o - vX * rad, -vX));

            planes.Add(new Plane(o + vY * rad, vY));
            planes.Add(new Plane(o - vY * rad, -vY));

            planes.Add(new Plane(o + vZ * rad, vZ));
            planes.Add(new Plane(o - vZ * rad, -vZ));


            AA_Breps.PolyhedronCell_Optimized(plane.Origin, planes, tolerance, false, out platonic);

            if (platonic != null && platonic.IsValid && platonic.IsSolid)
                return true;
            else
                {
                platonic = null;
                return false;
                }
            }
        #endregion

        #region Math approach
        /// <summary>
        /// Builds the eight corners as origin ± each axis scaled by radius/√3. Each corner is then
        /// √3 · radius/√3 = radius from the origin, and six planar quads are joined.
        /// </summary>
        public static bool Hexahedron_Math(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //read the input guides
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;

            platonic = new Brep();

            //Geometric base calculations
            Point3d o = plane.Origin;
            double baseValue = radius / Math.Sqrt(3);
            Vector3d vX = plane.XAxis * baseValue;
            Vector3d vY = plane.YAxis * baseValue;
            Vector3d vZ = plane.ZAxis * baseValue;

            //box points A-H
            Point3d A = o + vX + vY - vZ;
            Point3d B = o + vX + vY + vZ;
            Point3d C = o - vX + vY - vZ;
            Point3d D = o - vX + vY + vZ;

            Point3d E = o - vX - vY - vZ;
            Point3d F = o - vX - vY + vZ;
            Point3d G = o + vX - vY - vZ;
            Point3d H = o + vX - vY + vZ;



            //Box faces
            List<Brep> breps = new List<Brep>();
            // These four quads are the +X, +Y, −X and −Y sides in turn. The next two close the −Z
            // face (A, C, E, G) and the +Z face (B, D, F, H).
            breps.Add(AA_Breps.PlanarBrepFromFourPts(A, B, H, G, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(A, C, D, B, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(C, E, F, D, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(E, G, H, F, tolerance));


            breps.Add(AA_Breps.PlanarBrepFromFourPts(A, C, E, G, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(B, D, F, H, tolerance));


            //join breps
            Brep[] brep = Brep.JoinBreps(breps, tolerance);
            // Any result other than one joined piece is rejected.
            if (brep.Length != 1)
                {
                platonic = null;
                return false;
                }


            //test if its a closed solid, and return results
            if (brep[0].IsValid && brep[0].IsSolid)
                {
                platonic = brep[0];
                return true;
                }
            else
                {
                platonic = null;
                return false;
                }
            }
        #endregion

        /// <summary>
        /// Places cube corners at (±value, ±value, ±value), scales them by radius and maps them
        /// from WorldXY onto plane. Each corner's distance from the origin is √(3 · 0.57735²) ≈ 1
        /// before scaling, so it is radius afterwards.
        /// </summary>
        public static bool Hexahedron_HardCodedVertices(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;


            //base value, as coordinate of vertices for a cube at lenght 1 radius 
            double value = 0.577350269189626;

            //HARDCODED VERTEX COORDINATES
            Point3d A = new Point3d(value, -value, value);
            Point3d B = new Point3d(value, value, value);
            Point3d C = new Point3d(-value, value, value);
            Point3d D = new Point3d(-value, -value, value);

            Point3d E = new Point3d(value, -value, -value);
            Point3d F = new Point3d(value, value, -value);
            Point3d G = new Point3d(-value, value, -value);
            Point3d H = new Point3d(-value, -value, -value);


            double scale = radius;
            A *= scale;
            B *= scale;
            C *= scale;
            D *= scale;
            E *= scale;
            F *= scale;
            G *= scale;
            H *= scale;


            //PLANE TO PLANE
            //Transformation of hardcoded coordinates + scale
            Transform t = new Transform();
            //PlaneToPlane
            t = Transform.PlaneToPlane(Plane.WorldXY, plane);
            A.Transform(t);
            B.Transform(t);
            C.Transform(t);
            D.Transform(t);
            E.Transform(t);
            F.Transform(t);
            G.Transform(t);
            H.Transform(t);


            //construct breps
            List<Brep> breps = new List<Brep>();
            // ABCD closes the +Z side and EHGF the −Z side, listed so its winding is opposite. The
            // four quads between them use one top edge and one bottom edge each.
            breps.Add(AA_Breps.PlanarBrepFromFourPts(A, B, C, D, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(A, E, F, B, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(B, F, G, C, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(C, G, H, D, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(D, H, E, A, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromFourPts(E, H, G, F, tolerance));

            //join breps
            Brep[] brep = Brep.JoinBreps(breps, tolerance);
            if (brep == null || !(brep.Length == 1) || !(brep[0].IsValid))
                return false;

            //test if its a closed solid, and return results
            platonic = new Brep();
            platonic = (brep[0]).DuplicateBrep();
            if (platonic != null && platonic.IsValid && platonic.IsSolid)
                return true;
            else
                {
                platonic = null;
                return false;
                }
            }

        /// <summary>
        /// edge = 2r/√3 and inner = edge/2; radius √3 gives edge 2 and inner 1.
        /// </summary>
        private void Hexahedron_ValuesFromRadius(double radius, out double innerRadius, out double edgeLength)
            {
            edgeLength = (radius * 2) / Math.Sqrt(3);
            innerRadius = edgeLength * 0.5;
            }
        /// <summary>
        /// Inner 1 gives edge 2 and radius √3, the inverse of the conversion above.
        /// </summary>
        private void Hexahedron_ValuesFromInnerRadius(double innerRad, out double radius, out double edgeLength)
            {
            edgeLength = 2 * innerRad;
            radius = innerRad * Math.Sqrt(3);
            }
        /// <summary>
        /// Edge 2 gives outer √3 and inner 1.
        /// </summary>
        private void Hexahedron_ValuesFromEdgeLength(double edgeLength, out double outerRadius, out double innerRadius)
            {
            outerRadius = 0.5 * edgeLength * Math.Sqrt(3);
            innerRadius = edgeLength * 0.5;
            }

        #region Wireframe
        /// <summary>
        /// Builds top and bottom squares on planes ±baseRadius/2 along Z and connects them with
        /// four side quads. faces and faceCenters hold top, the four sides, then bottom, six each.
        /// vertices hold the four top corners, then the four bottom ones.
        /// </summary>
        public static bool Hexahedron_Wire(Plane plane, double radius, double tolerance, out Point3dList vertices, out List<Polyline> faces, out Point3dList faceCenters)
            {
            vertices = null;
            faces = null;
            faceCenters = null;

            AA_Numbers.TestNumberNaN(radius, out bool isRadiusNaN);
            AA_Numbers.TestNumberNaN(tolerance, out bool isToleranceNaN);

            if ((plane == Plane.Unset || !plane.IsValid) | isRadiusNaN | isToleranceNaN)
                return false;

            //base values 

            double baseRadius = radius * 1.1547005383792515;

            // The polygon planes use the diagonals XAxis+YAxis and YAxis−XAxis as axes, which
            // turns both squares 45° about Z relative to plane.
            Vector3d vX = plane.XAxis + plane.YAxis;
            vX.Unitize();
            Vector3d vY = plane.YAxis - plane.XAxis;
            vY.Unitize();


            Plane basePlaneTop = new Plane(plane.Origin + plane.ZAxis * (baseRadius * 0.5), vX, vY);
            Plane basePlaneBack = new Plane(plane.Origin - plane.ZAxis * (baseRadius * 0.5), vX, vY);

            bool polygonTop = AA_Curves.ConstructRegularPolygon(basePlaneTop, 4, 2, baseRadius, true, out Polyline polyTop);
            if (!polygonTop)
                return false;
            bool polygonBottom = AA_Curves.ConstructRegularPolygon(basePlaneBack, 4, 2, baseRadius, true, out Polyline polyBack);
            if (!polygonBottom)
                return false;



            //faces and face centers
            vertices = new Point3dList();
            faces = new List<Polyline>();
            faceCenters = new Point3dList();

            faces.Add(polyTop.Duplicate());
            faceCenters.Add(AA_Points.AveragePoint(polyTop));

            for (int i = 0; i < 4; i++)
                {
                // Index i + 1 is read up to 4, so both squares must be closed polylines of five
                // points. Each quad is closed by repeating polyTop[i].
                Polyline quad = new Polyline(new Point3dList(new Point3d[] { polyTop[i], polyTop[i + 1], polyBack[i + 1], polyBack[i], polyTop[i] }));
                faces.Add(quad);
                faceCenters.Add(AA_Points.AveragePoint(quad));
                }

            // Reversing the bottom square flips its winding relative to the top before it is
            // added. This happens before the vertex loop, so the last four vertices follow the
            // reversed order.
            polyBack.Reverse();
            faces.Add(polyBack);
            faceCenters.Add(AA_Points.AveragePoint(polyBack));

            //vertices
            for (int i = 0; i < 4; i++)
                vertices.Add(polyTop[i]);
            for (int i = 0; i < 4; i++)
                vertices.Add(polyBack[i]);


            return true;
            }

        #endregion
        #endregion


        #region Octahedron

        #region Difference approach
        /// <summary>
        /// Uses the eight corners of a 2×2×2 box on plane only as directions. Each unit direction
        /// from the origin to a corner, scaled to radius·√3/3, gives a face plane's point and
        /// normal. For radius 3 every plane sits √3 ≈ 1.732 from the centre.
        /// </summary>
        public static bool Octahedron_SolidDifference(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //read the input guides
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;

            //construct main values
            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis;
            Vector3d vY = plane.YAxis;
            Vector3d vZ = plane.ZAxis;
            double rad = radius * (Math.Sqrt(3) / 3);

            //create the planes
            Interval intA = new Interval(-1, 1);
            Box box = new Box(plane, intA, intA, intA);
            Brep bp = box.ToBrep();
            BrepVertexList brepVertices = bp.Vertices;

            List<Plane> planes = new List<Plane>();
            for (int i = 0; i < brepVertices.Count; i++)
                {
                Vector3d nodeVector = new Vector3d(brepVertices[i].Location - o);
                nodeVector.Unitize();
                nodeVector *= rad;
                planes.Add(new Plane(o + nodeVector, nodeVector));
                }


            //construct the planar, difference brep and return results
            AA_Breps.PolyhedronCell_Optimized(plane.Origin, planes, tolerance, false, out platonic);

            if (platonic != null && platonic.IsValid && platonic.IsSolid)
                return true;
            else
                {
                platonic = null;
                return false;
                }
            }

        #endregion


        #region Math approach
        /// <summary>
        /// Puts six vertices at radius along ±X, ±Y and ±Z of plane. It joins eight triangles, four
        /// around the top vertex A and four around the bottom vertex F, both using the ring B, C,
        /// D, E.
        /// </summary>
        public static bool Octahedron_Math(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //read the input guides
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;


            //deconstruct the main values
            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis * radius;
            Vector3d vY = plane.YAxis * radius;
            Vector3d vZ = plane.ZAxis * radius;

            //construct main vertex
            Point3d A = o + vZ;
            Point3d B = o + vX;
            Point3d C = o + vY;
            Point3d D = o - vX;
            Point3d E = o - vY;
            Point3d F = o - vZ;


            //octa faces 
            List<Brep> breps = new List<Brep>();
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, B, C, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, C, D, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, D, E, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(A, E, B, tolerance));

            breps.Add(AA_Breps.PlanarBrepFromThreePts(F, B, C, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(F, C, D, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(F, D, E, tolerance));
            breps.Add(AA_Breps.PlanarBrepFromThreePts(F, E, B, tolerance));


            //join breps
            Brep[] brep = Brep.JoinBreps(breps, tolerance);
            if (brep.Length != 1)
                {
                platonic = null;
                return false;
                }


            //test if its a closed solid, and return results
            if (brep[0].IsValid && brep[0].IsSolid)
                {
                platonic = brep[0];
                return true;
                }
            else
                {
                platonic = null;
                return false;
                }
            }
        #endregion


        /// <summary>
        /// edge = 2r/√2 = r√2 and inner = r√6/(3√2) = r/√3; radius 1 gives edge ≈ 1.414 and inner ≈
        /// 0.577.
        /// </summary>
        private void Octahedron_ValuesFromRadius(double radius, out double innerRadius, out double edgeLength)
            {
            edgeLength = (radius * 2) / Math.Sqrt(2);
            innerRadius = (radius * Math.Sqrt(6)) / (3 * Math.Sqrt(2));
            }
        /// <summary>
        /// Inner 0.577 gives edge 6·0.577/√6 ≈ 1.414 and radius ≈ 1.
        /// </summary>
        private void Octahedron_ValuesFromInnerRadius(double innerRad, out double radius, out double edgeLength)
            {
            edgeLength = (6 * innerRad) / Math.Sqrt(6);
            radius = (innerRad * 3 * Math.Sqrt(2)) / (Math.Sqrt(6));
            }
        /// <summary>
        /// Edge 1.414 gives outer 1 and inner ≈ 0.577.
        /// </summary>
        private void Octahedron_ValuesFromEdgeLength(double edgeLength, out double outerRadius, out double innerRadius)
            {
            outerRadius = 0.5 * edgeLength * Math.Sqrt(2);
            innerRadius = (edgeLength * Math.Sqrt(6)) / 6;
            }

        #region Wireframe
        /// <summary>
        /// Uses the same six vertices as Octahedron_Math. faces alternate a top and a bottom
        /// triangle per ring segment, eight in all, with faceCenters in the same order. vertices
        /// hold the top vertex, the four ring points and the bottom vertex.
        /// </summary>
        public static bool Octahedron_Wire(Plane plane, double radius, double tolerance, out Point3dList vertices, out List<Polyline> faces, out Point3dList faceCenters)
            {
            vertices = null;
            faces = null;
            faceCenters = null;

            AA_Numbers.TestNumberNaN(radius, out bool isRadiusNaN);
            AA_Numbers.TestNumberNaN(tolerance, out bool isToleranceNaN);

            if ((plane == Plane.Unset || !plane.IsValid) | isRadiusNaN | isToleranceNaN)
                return false;

            //deconstruct the main values
            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis * radius;
            Vector3d vY = plane.YAxis * radius;
            Vector3d vZ = plane.ZAxis * radius;

            //construct main vertex
            Point3d A = o + vZ;
            Point3d B = o - vZ;

            //construct the closed list of the middle vertices
            Point3dList pList = new Point3dList();
            pList.Add(o + vX);
            pList.Add(o + vY);
            pList.Add(o - vX);
            pList.Add(o - vY);
            // Repeating the first ring point lets the loop read pList[i + 1] for i = 3 without
            // wrapping the index.
            pList.Add(o + vX);



            vertices = new Point3dList();
            faces = new List<Polyline>();
            faceCenters = new Point3dList();

            for (int i = 0; i < 4; i++)
                {
                Polyline facePolyA = new Polyline();
                facePolyA.Add(A);
                facePolyA.Add(pList[i]);
                facePolyA.Add(pList[i + 1]);
                facePolyA.Add(A);
                faces.Add(facePolyA);

                // The bottom triangle takes the ring segment in reverse order to the top triangle
                // that shares it.
                Polyline facePolyB = new Polyline();
                facePolyB.Add(B);
                facePolyB.Add(pList[i + 1]);
                facePolyB.Add(pList[i]);
                facePolyB.Add(B);
                faces.Add(facePolyB);

                faceCenters.Add(AA_Points.AveragePoint(facePolyA));
                faceCenters.Add(AA_Points.AveragePoint(facePolyB));
                }

            vertices.Add(A);
            for (int i = 0; i < 4; i++)
                vertices.Add(pList[i]);
            vertices.Add(B);


            return true;
            }

        #endregion

        #endregion


        #region Dodecahedron

        #region Difference approach
        /// <summary>
        /// Bounds a dodecahedron by twelve planes, each radius · 0.7946544722917661 from the
        /// origin. That is the same factor Dodecahedron_ValuesFromRadius uses for the inner radius.
        /// AA_Breps.PolyhedronCell_Optimized builds the cell from them. Tolerance below 0.00001 is
        /// raised to that floor first.
        /// </summary>
        public static bool Dodecahedron(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //The faces are cut by planes: one pair along the plane normal,
            //and five pairs rotated around it in steps of 72 degrees

            //read the input guides

            if (tolerance < 0.00001)
                tolerance = 0.00001;

            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;


            platonic = new Brep();

            //ratio of inner radius to outer radius
            double cosVal = 0.7946544722917661;
            double edgeLength = radius * cosVal;
            double inner = 0.46364769714100496;

            //construct the planes first
            List<Vector3d> vector3Ds = new List<Vector3d>();
            vector3Ds.Add(plane.ZAxis);
            // The five side directions start from XAxis tilted by 0.46364769714100496 radians
            // about YAxis. Each one is turned a further 72° about ZAxis, and with ZAxis this gives
            // six directions.
            Line refLine = new Line(plane.Origin, plane.Origin + plane.XAxis);
            refLine.Transform(Transform.Rotation(inner, plane.YAxis, plane.Origin));
            Transform shiftTransform = Transform.Rotation(2.0 * Math.PI / 5.0, plane.ZAxis, plane.Origin);
            for (int i = 0; i < 5; i++)
                {
                Vector3d vec = refLine.Direction;
                vec.Unitize();
                vector3Ds.Add(vec);
                refLine.Transform(shiftTransform);
                }

            List<Plane> planes = new List<Plane>();
            foreach (var vec in vector3Ds)
                {
                // Each direction yields two opposite planes at the same offset, so six directions
                // give the twelve faces.
                planes.Add(new Plane(plane.Origin + (vec * edgeLength), vec));
                planes.Add(new Plane(plane.Origin - (vec * edgeLength), new Vector3d(vec * -1)));
                }

            AA_Breps.PolyhedronCell_Optimized(plane.Origin, planes, tolerance, false, out platonic);

            // platonic is not set to null on this path, so callers must rely on the return value.
            if (platonic != null && platonic.IsValid && platonic.IsSolid)
                return true;
            else
                return false;
            }

        #endregion

        /// <summary>
        /// Uses fixed ratios whose factors are reciprocals of the matching ones in the other two
        /// converters. For example, 0.7136441795461799 × 1.4012585384440734 ≈ 1, so a round trip
        /// returns the start value. Radius 1 gives edge ≈ 0.714 and inner ≈ 0.795.
        /// </summary>
        private void Dodecahedron_ValuesFromRadius(double radius, out double innerRadius, out double edgeLength)
            {
            edgeLength = radius * 0.7136441795461799;
            innerRadius = radius * 0.7946544722917661;
            }
        /// <summary>
        /// 0.7946544722917661 × 1.258408572364819 ≈ 1 and 0.8980559531591708 × 1.1135163644116068 ≈
        /// 1 tie this converter to the other two.
        /// </summary>
        private void Dodecahedron_ValuesFromInnerRadius(double innerRad, out double radius, out double edgeLength)
            {
            edgeLength = innerRad * 0.8980559531591708;
            radius = innerRad * 1.258408572364819;

            }
        /// <summary>
        /// Edge 1 gives outer ≈ 1.401 and inner ≈ 1.114.
        /// </summary>
        private void Dodecahedron_ValuesFromEdgeLength(double edgeLength, out double outerRadius, out double innerRadius)
            {
            outerRadius = edgeLength * 1.4012585384440734;
            innerRadius = edgeLength * 1.1135163644116068;
            }
        #endregion


        #region Icosahedron
        /// <summary>
        /// Places poles A and F at ±radius along Z. Two rings of five vertices come from a
        /// ten-sided polygon of radius radiusIcosa on plane, with even corners lifted and odd ones
        /// lowered by radiusIcosa/2. Each ring edge forms one triangle with its pole and one with
        /// the nearest point of the other ring, twenty in all.
        /// </summary>
        public static bool Icosahedron(out Brep platonic, Plane plane, double radius, double tolerance)
            {
            //read the input guides
            platonic = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;

            platonic = new Brep();

            //deconstruct the plane 
            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis;
            Vector3d vY = plane.YAxis;
            Vector3d vZ = plane.ZAxis;


            //construct main node points
            Point3d A = o + (vZ * radius);
            Point3d F = o - (vZ * radius);
            // C lies on the Z axis 2·radius/5 above F, and D one radius along X from it. The line
            // C–D therefore crosses the sphere at two points mirrored about the axis.
            Point3d C = F + (vZ * ((2 * radius) / 5));
            Point3d D = C + (vX * radius);

            //adjust distance vector C D, as center plus difference
            Point3d E1;
            Point3d E2;
            // Both intersections are equally far from F, because F–C runs along Z and C–E along X.
            // For radius 1, C is 0.6 below the centre, C–E is √(1 − 0.36) = 0.8, and F–E is √(0.16
            // + 0.64) ≈ 0.894.
            Rhino.Geometry.Intersect.Intersection.LineSphere(new Line(C, D), new Sphere(plane, radius), out E1, out E2);

            //base radius of Icosahedron, as distance from point F to the intersection point E1
            double radiusIcosa = F.DistanceTo(E1);

            // For radius 1, radiusIcosa² is 0.8 and each ring point is offset by radiusIcosa/2 in
            // Z. Its distance from the centre is √(0.8 + 0.2) = 1, so every vertex lies on the
            // outer sphere. Only the first ten polygon points are read.
            Polyline inscribedPolygon = Polyline.CreateInscribedPolygon(new Circle(plane, radiusIcosa), 10);
            Point3dList ptsAB = new Point3dList();
            Point3dList ptsCD = new Point3dList();
            for (int i = 0; i < 10; i++)
                {
                if (i % 2 == 0)
                    ptsAB.Add(new Point3d(inscribedPolygon[i] + (vZ * (radiusIcosa / 2))));
                else
                    ptsCD.Add(new Point3d(inscribedPolygon[i] - (vZ * (radiusIcosa / 2))));
                }

            //use curve ends to crate brep
            List<Brep> breps = new List<Brep>();
            for (int i = 0; i < ptsAB.Count; i++)
                {
                // (i + 1) % 5 wraps the five-point ring, so the fifth edge joins the last point
                // back to the first.
                Brep br = AA_Breps.PlanarBrepFromThreePts(A, ptsAB[i], ptsAB[(i + 1) % 5], tolerance);
                breps.Add(br);

                Point3d mid = (ptsAB[i] + ptsAB[(i + 1) % 5]) / 2;
                // The lower-ring point nearest this edge's midpoint becomes the third corner of
                // the triangle below the edge.
                Point3d closest = ptsCD[ptsCD.ClosestIndex(mid)];

                Brep br1 = AA_Breps.PlanarBrepFromThreePts(closest, ptsAB[i], ptsAB[(i + 1) % 5], tolerance);
                breps.Add(br1);
                }
            for (int i = 0; i < ptsCD.Count; i++)
                {
                Brep br = AA_Breps.PlanarBrepFromThreePts(F, ptsCD[i], ptsCD[(i + 1) % 5], tolerance);
                breps.Add(br);

                Point3d mid = (ptsCD[i] + ptsCD[(i + 1) % 5]) / 2;
                Point3d closest = ptsAB[ptsAB.ClosestIndex(mid)];

                Brep br1 = AA_Breps.PlanarBrepFromThreePts(closest, ptsCD[i], ptsCD[(i + 1) % 5], tolerance);
                breps.Add(br1);
                }

            //join breps
            Brep[] brep = Brep.JoinBreps(breps, tolerance);

            // A single valid piece is accepted here; solidity is left to the constructor's IsSolid
            // test.
            if (brep.Length == 1 && (brep[0].IsValid))
                {
                platonic = brep[0];
                return true;
                }
            else
                {
                platonic = null;
                return false;
                }
            }

        /// <summary>
        /// Uses the same inner ratio 0.7946544722917661 as the dodecahedron; radius 1 gives edge ≈
        /// 1.051 and inner ≈ 0.795.
        /// </summary>
        private void Icosahedron_ValuesFromRadius(double radius, out double innerRadius, out double edgeLength)
            {
            edgeLength = radius * 1.0514622242382672;
            innerRadius = radius * 0.7946544722917661;
            }
        /// <summary>
        /// These factors are reciprocals of the others: 1.323169076499215 × 0.7557613140761708 ≈ 1
        /// and 1.258408572364819 × 0.7946544722917661 ≈ 1.
        /// </summary>
        private void Icosahedron_ValuesFromInnerRadius(double innerRad, out double radius, out double edgeLength)
            {
            edgeLength = innerRad * 1.323169076499215;
            radius = innerRad * 1.258408572364819;
            }
        /// <summary>
        /// Edge 1 gives outer ≈ 0.951 and inner ≈ 0.756; 0.9510565162951535 × 1.0514622242382672 ≈
        /// 1 ties this to the radius converter.
        /// </summary>
        private void Icosahedron_ValuesFromEdgeLength(double edgeLength, out double outerRadius, out double innerRadius)
            {
            outerRadius = edgeLength * 0.9510565162951535;
            innerRadius = edgeLength * 0.7557613140761708;
            }

        #region Wireframe
        /// <summary>
        /// Computes the same poles and rings as Icosahedron. vertices hold A, the five upper ring
        /// points, the five lower ring points and F, twelve in all. faces and faceCenters alternate
        /// pole triangles and band triangles, upper ring first.
        /// </summary>
        public static bool Icosahedron_Wire(Plane plane, double radius, double tolerance, out Point3dList vertices, out List<Polyline> faces, out Point3dList faceCenters)
            {
            vertices = null;
            faces = null;
            faceCenters = null;
            if (plane == Plane.Unset || !plane.IsValid)
                return false;

            Point3d o = plane.Origin;
            Vector3d vX = plane.XAxis;
            Vector3d vY = plane.YAxis;
            Vector3d vZ = plane.ZAxis;

            //construct main node points
            Point3d A = o + (vZ * radius);
            Point3d F = o - (vZ * radius);
            Point3d C = F + (vZ * ((2 * radius) / 5));
            Point3d D = C + (vX * radius);

            //adjust distance vector C D, as center plus difference
            Point3d E1;
            Point3d E2;
            Rhino.Geometry.Intersect.Intersection.LineSphere(new Line(C, D), new Sphere(plane, radius), out E1, out E2);

            //Wireframe approach 
            //base radius of Icosahedron, as distance from point F to the intersection point E1
            double radiusIcosa = F.DistanceTo(E1);

            //construct the planar base
            Polyline inscribedPolygon = Polyline.CreateInscribedPolygon(new Circle(plane, radiusIcosa), 10);


            //construct the upper and lower rings of vertices
            Point3dList ptsAB = new Point3dList();
            Point3dList ptsCD = new Point3dList();
            for (int i = 0; i < 10; i++)
                {
                if (i % 2 == 0)
                    ptsAB.Add(new Point3d(inscribedPolygon[i] + (vZ * (radiusIcosa / 2))));
                else
                    ptsCD.Add(new Point3d(inscribedPolygon[i] - (vZ * (radiusIcosa / 2))));
                }

            //vertices
            vertices = new Point3dList();
            vertices.Add(A);
            foreach (var v in ptsAB)
                vertices.Add(v);
            foreach (var v in ptsCD)
                vertices.Add(v);
            vertices.Add(F);


            faces = new List<Polyline>();
            faceCenters = new Point3dList();
            for (int i = 0; i < ptsAB.Count; i++)
                {
                Polyline faceA = new Polyline();
                faceA.Add(A);
                faceA.Add(ptsAB[i]);
                faceA.Add(ptsAB[(i + 1) % 5]);
                faceA.Add(A);
                faces.Add(faceA);
                faceCenters.Add(AA_Points.AveragePoint(faceA));

                Point3d mid = (ptsAB[i] + ptsAB[(i + 1) % 5]) / 2;
                Point3d closest = ptsCD[ptsCD.ClosestIndex(mid)];

                Polyline faceB = new Polyline();
                faceB.Add(closest);
                faceB.Add(ptsAB[i]);
                faceB.Add(ptsAB[(i + 1) % 5]);
                faceB.Add(closest);
                faces.Add(faceB);
                faceCenters.Add(AA_Points.AveragePoint(faceB));
                }
            for (int i = 0; i < ptsCD.Count; i++)
                {
                Polyline faceC = new Polyline();
                faceC.Add(F);
                faceC.Add(ptsCD[i]);
                faceC.Add(ptsCD[(i + 1) % 5]);
                faceC.Add(F);
                faces.Add(faceC);
                faceCenters.Add(AA_Points.AveragePoint(faceC));

                Point3d mid = (ptsCD[i] + ptsCD[(i + 1) % 5]) / 2;
                Point3d closest = ptsAB[ptsAB.ClosestIndex(mid)];

                Polyline faceD = new Polyline();
                faceD.Add(closest);
                faceD.Add(ptsCD[i]);
                faceD.Add(ptsCD[(i + 1) % 5]);
                faceD.Add(closest);
                faces.Add(faceD);
                faceCenters.Add(AA_Points.AveragePoint(faceD));
                }

            // Success needs exactly 20 faces with a centre for each. Each loop adds two faces per
            // ring point, so five plus five ring points give the expected 20.
            if (faceCenters.Count == 20 && faceCenters.Count == faces.Count)
                return true;

            else
                return false;
            }

        #endregion
        #endregion
        }
    }
