/*
 * Grasshopper component that builds a sphere-like polyhedral solid on a plane, with faces laid out
 * by a U count and a V count. It outputs the solid as a brep and a mesh, together with its face
 * count and the range of its edge lengths. SolveInstance clamps the radius and both counts and
 * asks AA_Breps.SphereUV for the brep. It derives the mesh from that brep with
 * AA_Meshes.PolyhedronToMesh, then measures the brep's faces and edges.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    public class BrepSphereUV : GH_Component
    {
        public BrepSphereUV() : base("Sphere UV Solid",
          "Sphere UV", "Polyhedron Solid with faces divided alongside U and V direction",
          Universal.Plugin(), Universal.SubC_U4_Surface())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "pl", "Plane", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            pManager.AddNumberParameter("Radius", "r", "Radius", GH_ParamAccess.item, 1.0);
            // The registered defaults of 8 are what an unconnected U or V input supplies; the 10
            // assigned in SolveInstance is only kept if GetData fetches nothing.
            pManager.AddIntegerParameter("U", "U", "U integer", GH_ParamAccess.item, 8);
            pManager.AddIntegerParameter("V", "V", "V integer", GH_ParamAccess.item, 8);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Sphere UV as a brep", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Sphere UV as a mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of sides", "n", "Number of sides", GH_ParamAccess.item);
            pManager.AddIntervalParameter("Edge lengths", "a", "Edge lengths as domain (min to max)", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // TOLERANCE
            double tolerance = GlobalParameters.GetTestDistanceTolerance();

            // PARAMETERS
            Rhino.Geometry.Plane basePlane = Rhino.Geometry.Plane.WorldXY;
            DA.GetData(0, ref basePlane);

            double r = 1.0;
            DA.GetData(1, ref r);
            // As in the icosphere component, a negative radius is mirrored and zero is replaced by
            // ten times the tolerance.
            if (r < 0) r = Math.Abs(r);
            if (r == 0) r = tolerance * 10;

            int U_res = 10;
            DA.GetData(2, ref U_res);
            // U is mirrored, then capped at 100 and raised to at least 3: -150 gives 100, 1 gives
            // 3, and 12 stays 12.
            if (U_res < 0) U_res = Math.Abs(U_res);
            if (U_res > 100) U_res = 100;
            if (U_res < 3) U_res = 3;

            int V_res = 10;
            DA.GetData(3, ref V_res);
            // V goes through the same steps with a floor of 2 instead of 3, so V = 0 becomes 2
            // while U = 0 would become 3.
            if (V_res < 0) V_res = Math.Abs(V_res);
            if (V_res > 100) V_res = 100;
            if (V_res < 2) V_res = 2;

            // BREP
            bool success;
            Rhino.Geometry.Brep brep;
            // U_res and V_res are passed in this order after the plane and radius; the face layout
            // is decided inside AA_Breps.SphereUV.
            success = AA_Breps.SphereUV(out brep, basePlane, r, U_res, V_res, tolerance);
            // A false result replaces the brep with null before the mesh conversion.
            if (!success) brep = null;

            // MESH
            bool success2;
            Rhino.Geometry.Mesh mesh;
            // The mesh is derived from the brep with the tolerance and twenty times the tolerance.
            success2 = AA_Meshes.PolyhedronToMesh(brep, true, tolerance, tolerance * 20, out mesh);
            if (!success2) mesh = null;

            // The face count goes to the "Number of sides" output, and the edge lengths give the
            // interval from shortest to longest edge.
            int ff = brep.Faces.Count;
            List<double> domainMinMax = new List<double>();
            foreach (Rhino.Geometry.BrepEdge curveBrep in brep.Edges)
            {
                domainMinMax.Add(curveBrep.GetLength());
            }
            Rhino.Geometry.Interval edgeDomain = new Rhino.Geometry.Interval(domainMinMax.Min(), domainMinMax.Max());

            DA.SetData(0, new Grasshopper.Kernel.Types.GH_Brep(brep));
            DA.SetData(1, new Grasshopper.Kernel.Types.GH_Mesh(mesh));
            DA.SetData(2, new Grasshopper.Kernel.Types.GH_Number(ff));
            DA.SetData(3, new Grasshopper.Kernel.Types.GH_Interval(edgeDomain));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_4_Brep_Sphere;

        public override Guid ComponentGuid => new Guid("63432e69-a14b-429b-b611-75f4474ab44f");
    }
}
