/*
 * Grasshopper component that builds a polyhedral cell around an origin point from a list of lines
 * and returns it as a brep and a mesh. Each line contributes only its direction. SolveInstance
 * turns that direction into a plane placed sc units from the origin along it, with its normal
 * along it. It then passes the origin and all the planes to AA_Breps.PolyhedronCell_Optimized and
 * derives the mesh from the resulting brep.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    public class CustomPolyhedron : GH_Component
    {
        public CustomPolyhedron() : base("Custom Polyhedron Solid",
          "C. Poly", "Generates a custom polyhedron out of edges (useful for inverse method)." ,
          Universal.Plugin(), Universal.SubC_U4_Surface())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            var defOrigin = Rhino.Geometry.Plane.WorldXY.Origin;
            pManager.AddPointParameter("Origin point", "Pt", "Origin point", GH_ParamAccess.item, defOrigin);

            // Only each line's direction is used; its position and length do not change the
            // result.
            pManager.AddLineParameter("Edges", "ln", "Edges as list of lines", GH_ParamAccess.list);

            pManager.AddNumberParameter("Scale factor", "sc", "Scale factor", GH_ParamAccess.item, 10.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Brep", "B", "Generated polyhedron as a brep", GH_ParamAccess.list);
            pManager.AddMeshParameter("Mesh", "M", "Generated polyhedron as a mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // INPUT
            Rhino.Geometry.Point3d ptOrigin = new(0,0,0);
            DA.GetData(0, ref ptOrigin);

            List<Rhino.Geometry.Line> edges = new();
            DA.GetDataList(1, edges);
            
            double sc = 10;
            DA.GetData(2, ref sc);

            // tolerance
            double tolerance = GlobalParameters.GetTestDistanceTolerance();

            // sc
            if (sc < 0) sc = Math.Abs(sc);
            // The scale is made positive and at least ten times the tolerance, so sc = 0 or a tiny
            // value still places every plane a measurable distance from the origin.
            if (sc < tolerance * 10) sc = tolerance * 10;

            // create planes
            List<Rhino.Geometry.Plane> planes = new();
            foreach (var edge in edges)
            {
                Rhino.Geometry.Vector3d vec = edge.Direction;
                // Unitizing puts every plane exactly sc from the origin, whatever the length of
                // its line.
                vec.Unitize();

                // Example: origin (1,1,1), an edge from (0,0,0) to (0,0,4) and sc = 10 give the
                // unit vector (0,0,1) and a plane through (1,1,11) whose normal points along +Z.
                Rhino.Geometry.Plane plane = new(ptOrigin + (vec * sc), vec);

                planes.Add(plane);
            }

            // ---------

            var success = AA_Breps.PolyhedronCell_Optimized(ptOrigin, 
                planes, 
                tolerance, false, out Rhino.Geometry.Brep brep);
            // A false result turns the brep into null, which still flows to the mesh conversion
            // and both outputs.
            if (!success) brep = null;

            var success2 = AA_Meshes.PolyhedronToMesh(brep, true, tolerance, tolerance * 20, out Rhino.Geometry.Mesh mesh);
            if (!success2) mesh = null;

            DA.SetData(0, new Grasshopper.Kernel.Types.GH_Brep(brep));
            DA.SetData(1, new Grasshopper.Kernel.Types.GH_Mesh(mesh));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources._4d_4_Brep_Polyhedron;

        public override Guid ComponentGuid => new Guid("fe07c67c-8b75-4d7b-afc3-3299a0682769");
    }
}
