/*
 * Builds a prism with N base sides of a given edge length over a height domain. AA_Breps.Prism
 * produces the Brep and base radius, and AA_Meshes converts that Brep to a mesh. Brep, mesh and
 * radius are output by index.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;

namespace GraphicStatics3D
{
    public class BrepPrism : GH_Component
    {
        public BrepPrism() : base("Prism Solid", "Prism", "Prism Solid generated as brep and mesh geometry", Universal.Plugin(), Universal.SubC_U4_Surface()) { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "pl", "Plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddIntegerParameter("Sides", "N", "Number of sides", GH_ParamAccess.item, 5);
            pManager.AddNumberParameter("Edge length", "a", "Base edge length", GH_ParamAccess.item, 1.0);
            Interval height = new Interval(-1, 1); pManager.AddIntervalParameter("Height", "H", "Height in form of domain", GH_ParamAccess.item, height);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Prism as brep", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Prism as mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "r", "Base radius", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The tolerance comes from the shared global settings, unlike the fixed values in the
            // solid components.
            double tolerance = GlobalParameters.GetTestDistanceTolerance();
            Plane plane = Plane.WorldXY; _ = DA.GetData(0, ref plane);
            // Fewer than three sides cannot close a base, so -2 becomes 2 and then 3.
            int edges = 5; _ = DA.GetData(1, ref edges); if (edges < 0) { edges = Math.Abs(edges); }; if (edges < 3) { edges = 3; };
            // A zero edge length becomes ten times the tolerance; negatives are taken by
            // magnitude.
            double edgeLength = 1.0; _ = DA.GetData(2, ref edgeLength); if (edgeLength < 0) { edgeLength = Math.Abs(edgeLength); } else if (edgeLength == 0) { edgeLength = tolerance * 10.0; };
            Interval height = new Interval(-1, 1); _ = DA.GetData(3, ref height);
            // A failed build sets the Brep to null, and that null is passed to the mesh step. The
            // radius is still output from the out value.
            bool success01 = AA_Breps.Prism(out Brep prismBrep, out double radiusPrism, plane, edges, edgeLength, height, tolerance); if (!success01) prismBrep = null;
            // A failed conversion sets the mesh to null, so the Brep and mesh outputs can both
            // carry null.
            bool success02 = AA_Meshes.PolyhedronToMesh(prismBrep, true, tolerance, tolerance * 20.0, out Mesh mesh); if (!success02) mesh = null;
            DA.SetData(0, new GH_Brep(prismBrep));
            DA.SetData(1, new GH_Mesh(mesh));
            DA.SetData(2, new GH_Number(radiusPrism));
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._4d_4_Brep_Prism; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("77774069-2a67-4958-afdb-d735735528d7"); }
        }
    }
}
