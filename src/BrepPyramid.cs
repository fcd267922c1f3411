/*
 * Grasshopper component that builds an n-sided pyramid solid from a base plane, a base edge
 * length, an optional top edge length and a height vector, and returns it as a brep, a mesh and
 * two radii. SolveInstance reads and clamps the inputs and hands them to AA_Breps.Pyramid. It then
 * converts the resulting brep with AA_Meshes.PolyhedronToMesh, so the mesh depends on the brep
 * step. A failed step sets its geometry to null instead of stopping the solve.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using System;

namespace GraphicStatics3D
{
    public class BrepPyramid : GH_Component
    {
        public BrepPyramid() : base("Pyramid Solid",
          "Pyramid", "Pyramid Solid generated as brep and mesh geometry",
          Universal.Plugin(), Universal.SubC_U4_Surface())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "pl", "Base plane", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            pManager.AddIntegerParameter("Sides", "N", "Number of sides", GH_ParamAccess.item, 5);
            pManager.AddNumberParameter("Base edge length", "a", "Base edge length", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Top edge length", "b", "Base edge length (optional)", GH_ParamAccess.item, 0.0);

            // Index 3 is the top edge length, the fourth parameter registered; Height is added
            // afterwards and becomes index 4, the index SolveInstance reads for the height vector.
            pManager[3].Optional = true;
            var defHeight = new Rhino.Geometry.Vector3d(0, 0, 1);

            pManager.AddVectorParameter("Height", "H", "Height as a vector", GH_ParamAccess.item, defHeight);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Pyramid as brep", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Pyramid as mesh", GH_ParamAccess.item);
            // r1 and r2 come back from AA_Breps.Pyramid through out parameters, so they are set on
            // these outputs even when the brep step reports failure.
            pManager.AddNumberParameter("Radius Base", "r1", "Base radius", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius Top", "r2", "Top radius", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // TOLERANCE
            double tolerance = GlobalParameters.GetTestDistanceTolerance();

            // PARAMETERS

            Rhino.Geometry.Plane basePlane = Rhino.Geometry.Plane.WorldXY;
            DA.GetData(0, ref basePlane);

            int n = 5;
            DA.GetData(1, ref n);
            // Negative side counts are mirrored before the lower bound is applied: -7 becomes 7,
            // while -2 becomes 2 and is then raised to 3.
            if (n < 0) n = Math.Abs(n);
            if (n < 3) n = 3;

            double a = 1.0;
            DA.GetData(2, ref a);
            // Lengths are taken as magnitudes, so a = -2 builds the same solid as a = 2; a zero
            // length is left as it is.
            if (a < 0) a = Math.Abs(a);

            double b = 0;
            DA.GetData(3, ref b);
            if (b < 0) b = Math.Abs(b);

            var height = new Rhino.Geometry.Vector3d(0, 0, 1);
            DA.GetData(4, ref height);

            // BREP
            bool success;
            Rhino.Geometry.Brep brep;
            double r1;
            double r2;
            success = AA_Breps.Pyramid(out brep, out r1, out r2, basePlane, height, n, a, b, tolerance);

            // A false result discards whatever brep came back, so downstream gets null instead of
            // a partial solid; that null brep is still handed to the mesh conversion below.
            if (!success) brep = null;

            // MESH
            bool success2;
            Rhino.Geometry.Mesh mesh;
            // The mesh is derived from the brep, not built on its own; the third and fourth
            // arguments are the tolerance and twenty times the tolerance.
            success2 = AA_Meshes.PolyhedronToMesh(brep, true, tolerance, tolerance * 20, out mesh);

            if (!success2) mesh = null;

            // Null geometry is wrapped and set like any other result instead of being skipped.
            DA.SetData(0, new Grasshopper.Kernel.Types.GH_Brep(brep));
            DA.SetData(1, new Grasshopper.Kernel.Types.GH_Mesh(mesh));
            DA.SetData(2, new Grasshopper.Kernel.Types.GH_Number(r1));
            DA.SetData(3, new Grasshopper.Kernel.Types.GH_Number(r2));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_4_Brep_Pyramid;

        public override Guid ComponentGuid => new Guid("c5476528-fc97-43a6-8f89-0adebff762cf");
    }
}
