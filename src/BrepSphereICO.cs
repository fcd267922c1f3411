/*
 * Grasshopper component that builds an icosphere solid on a plane from a radius and a subdivision
 * level. It outputs the solid as a brep and a mesh, together with its face count and the range of
 * its edge lengths. SolveInstance clamps the radius and level and asks AA_Breps.SphereICO for the
 * brep. It derives the mesh from that brep with AA_Meshes.PolyhedronToMesh, then measures the
 * brep's faces and edges for the last two outputs.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicStatics3D
{
    public class BrepSphereICO : GH_Component
    {
        public BrepSphereICO() : base("Sphere ICO Solid",
          "Sphere ICO", "Constructs a icospherical solid. Use subdivision to refine the geometry.",
          Universal.Plugin(), Universal.SubC_U4_Surface())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "pl", "Plane", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            pManager.AddNumberParameter("Radius", "r", "Radius", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Subdivision", "N", "Subdivision level: 0-4", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Sphere ICO as a brep", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Sphere ICO as a mesh", GH_ParamAccess.item);
            // This output receives the brep's face count, not a number of sides per face.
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
            // The radius is made positive and never zero: -3 becomes 3, and 0 becomes ten times
            // the tolerance, so the solid does not collapse to a point.
            if (r < 0) r = Math.Abs(r);
            if (r == 0) r = tolerance * 10;

            int N = 1;
            DA.GetData(2, ref N);
            // The level is kept within 0 to 4: -2 becomes 2, and 7 or -7 are capped at 4, matching
            // the range stated on the input.
            if (N < 0) N = Math.Abs(N);
            if (N > 4) N = 4;

            // BREP
            bool success;
            Rhino.Geometry.Brep brep;
            success = AA_Breps.SphereICO(out brep, basePlane, r, N, tolerance);
            // A false result replaces the returned brep with null, which is then passed on to the
            // mesh conversion.
            if (!success) brep = null;

            // MESH
            bool success2;
            Rhino.Geometry.Mesh mesh;
            success2 = AA_Meshes.PolyhedronToMesh(brep, true, tolerance, tolerance * 20, out mesh);
            if (!success2) mesh = null;

            // ff is the brep's face count, the value sent to the "Number of sides" output.
            int ff = brep.Faces.Count;
            List<double> domainMinMax = new List<double>();
            // Each edge length is collected so the output interval can run from the shortest edge
            // to the longest; edges measuring 0.5, 0.55 and 0.6 give the interval 0.5 to 0.6.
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

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_4_Brep_SphereICO;

        public override Guid ComponentGuid => new Guid("64d3dc3e-4227-4946-8db4-78d997f124e2");
    }
}
