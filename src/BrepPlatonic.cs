/*
 * Builds one of the five Platonic solids on a plane, sized by outer radius, inner radius or edge
 * length, and outputs its name, Brep, mesh and the three measures. Clamped integers pick the
 * AA_Platonic type and sizing method. One AA_Platonic instance supplies every output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System;

namespace GraphicStatics3D
{
    public class BrepPlatonic : GH_Component
    {
        public BrepPlatonic() : base("Platonic Solid", "Platonic", "Platonic solid; Index: 0-Tetrahedron(4); 1-Cube(6); 2-Octahedron(8); 3-Dodecahedron(12); 4-Icosahedron(20);", Universal.Plugin(), Universal.SubC_U4_Surface()) { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// SolveInstance reads inputs by position, so this order must stay fixed.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "pl", "Plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddIntegerParameter("Type", "tp", "Index: 0-Tetrahedron(4); 1-Cube(6); 2-Octahedron(8); 3-Dodecahedron(12); 4-Icosahedron(20);", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Method", "M", "Method ('Value' equals to): 0-Outer Radius, 1-Inner Radius, 2-Edge Length;", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Value", "v", "Value", GH_ParamAccess.item, 10);
        }
        /// <summary>
        /// Outputs are set by index 0 to 5 in this order.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of the selected Archimedean solid", GH_ParamAccess.item);
            pManager.AddBrepParameter("Brep", "B", "Platonic solid as a brep", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Platonic solid as a mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius Outer", "ro", "Radius Outer", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius Inner", "ri", "Radius Inner", GH_ParamAccess.item);
            pManager.AddNumberParameter("Edge Length", "e", "Edge Length", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double tolerance = 0.000001;
            Plane plane = Plane.WorldXY; _ = DA.GetData(0, ref plane);
            // Values above 4 are capped at 4 (Icosahedron), but negatives are only made positive.
            // So -7 becomes 7 and falls to the Tetrahedron default below.
            int ind = 0; _ = DA.GetData(1, ref ind); if (ind < 0) { ind = Math.Abs(ind); } else { if (ind > 4) { ind = 4; } }
            // Same pattern for the method: 9 becomes 2, while -4 becomes 4 and falls to the
            // outer-radius default.
            int met = 0; _ = DA.GetData(2, ref met); if (met < 0) { met = Math.Abs(met); } else { if (met > 2) { met = 2; } }
            // Zero or a tiny positive value is raised to 0.00001, and negatives are taken by
            // magnitude.
            double val = 10; _ = DA.GetData(3, ref val); if (val < 0) { val = Math.Abs(val); } else { if (val < tolerance * 10) val = tolerance * 10; }
            AA_Platonic.PlatonicType platonicType;
            // Index 1 maps to Hexahedron, the cube in the description, so the Name output reads
            // "Hexahedron".
            if (ind == 0) { platonicType = AA_Platonic.PlatonicType.Tetrahedron; }
            else if (ind == 1) { platonicType = AA_Platonic.PlatonicType.Hexahedron; }
            else if (ind == 2) { platonicType = AA_Platonic.PlatonicType.Octahedron; }
            else if (ind == 3) { platonicType = AA_Platonic.PlatonicType.Dodecahedron; }
            else if (ind == 4) { platonicType = AA_Platonic.PlatonicType.Icosahedron; }
            else { platonicType = AA_Platonic.PlatonicType.Tetrahedron; }
            AA_Platonic.ConstructorType conType;
            if (met == 0) { conType = AA_Platonic.ConstructorType.OuterRaius; }
            else if (met == 1) { conType = AA_Platonic.ConstructorType.InnerRadius; }
            else if (met == 2) { conType = AA_Platonic.ConstructorType.EdgeLength; }
            else { conType = AA_Platonic.ConstructorType.OuterRaius; }
            // All outputs below come from this single instance.
            AA_Platonic platonic = new AA_Platonic(platonicType, plane, conType, val, tolerance);
            GH_String ghsName = new GH_String(platonicType.ToString());
            GH_Brep ghBrep = new GH_Brep(platonic.Brep);
            GH_Mesh ghMesh = new GH_Mesh(platonic.Mesh);
            GH_Number ghnRadOut = new GH_Number(platonic.RadiusOuter);
            GH_Number ghnRadIn = new GH_Number(platonic.RadiusInner);
            GH_Number ghnEdgeLen = new GH_Number(platonic.EdgeLength);
            DA.SetData(0, ghsName);
            DA.SetData(1, ghBrep);
            DA.SetData(2, ghMesh);
            DA.SetData(3, ghnRadOut);
            DA.SetData(4, ghnRadIn);
            DA.SetData(5, ghnEdgeLen);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._4d_4_Brep_Platonic; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("9711f71d-f10a-4483-8335-3913c10b8a35"); }
        }
    }
}
