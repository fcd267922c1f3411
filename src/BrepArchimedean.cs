/*
 * Builds one of thirteen Archimedean solids on a plane, sized by outer radius, inner radius or
 * edge length, and outputs its name, Brep, mesh and all three measures. The type and method
 * integers are clamped and mapped to AA_Archimedean enum values. A single AA_Archimedean instance
 * then supplies every output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System;

namespace GraphicStatics3D
{
    public class BrepArchimedean : GH_Component
    {
        public BrepArchimedean() : base("Archimedean Solid", "Archimedean", "Archimedean solid; Indices: 0 To 12", Universal.Plugin(), Universal.SubC_U4_Surface()) { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// SolveInstance reads inputs by position, so their order here must not change.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "pl", "Plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddIntegerParameter("Type", "tp", "Indices: 0 To 12", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Method", "M", "Method ('Value' equals to): 0-Outer Radius, 1-Inner Radius, 2-Edge Length;", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Value", "v", "Value", GH_ParamAccess.item, 10);
        }
        /// <summary>
        /// Outputs are set by index 0 to 5, so this order must match SolveInstance.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of the selected Archimedean solid", GH_ParamAccess.item);
            pManager.AddBrepParameter("Brep", "B", "Archimedean solid as a brep", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Archimedean solid as a mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius Outer", "ro", "Radius Outer", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius Inner", "ri", "Radius Inner", GH_ParamAccess.item);
            pManager.AddNumberParameter("Edge Length", "e", "Edge Length", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double tolerance = 0.000001;
            Plane plane = Plane.WorldXY; _ = DA.GetData(0, ref plane);
            // Values above 12 are capped at 12 (Snub_Dodecahedron), but negatives are only made
            // positive. So -20 becomes 20, which no branch below matches, and it falls through to
            // Truncated_Tetrahedron.
            int ind = 0; _ = DA.GetData(1, ref ind); if (ind < 0) { ind = Math.Abs(ind); } else { if (ind > 12) { ind = 12; } }
            // The method follows the same pattern: 7 is capped to 2, while -5 becomes 5 and falls
            // through to the outer-radius default.
            int met = 0; _ = DA.GetData(2, ref met); if (met < 0) { met = Math.Abs(met); } else { if (met > 2) { met = 2; } }
            // Zero or a tiny positive value is raised to ten times the tolerance, 0.00001, so the
            // solid is never built at zero size. Negatives are taken by magnitude.
            double val = 10; _ = DA.GetData(3, ref val); if (val < 0) { val = Math.Abs(val); } else { if (val < tolerance * 10) val = tolerance * 10; }
            AA_Archimedean.ArchimedeanType archimedeanType;
            // Index order follows the component description, from 0 for Truncated_Tetrahedron up
            // to 12 for Snub_Dodecahedron.
            if (ind == 0) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Tetrahedron; }
            else if (ind == 1) { archimedeanType = AA_Archimedean.ArchimedeanType.Cuboctahedron; }
            else if (ind == 2) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Cube; }
            else if (ind == 3) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Octahedron; }
            else if (ind == 4) { archimedeanType = AA_Archimedean.ArchimedeanType.Rhombicuboctahedron; }
            else if (ind == 5) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Cuboctahedron; }
            else if (ind == 6) { archimedeanType = AA_Archimedean.ArchimedeanType.Snub_Cube; }
            else if (ind == 7) { archimedeanType = AA_Archimedean.ArchimedeanType.Icosidodecahedron; }
            else if (ind == 8) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Dodecahedron; }
            else if (ind == 9) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Icosahedron; }
            else if (ind == 10) { archimedeanType = AA_Archimedean.ArchimedeanType.Rhombicosidodecahedron; }
            else if (ind == 11) { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Icosidodecahedron; }
            else if (ind == 12) { archimedeanType = AA_Archimedean.ArchimedeanType.Snub_Dodecahedron; }
            else { archimedeanType = AA_Archimedean.ArchimedeanType.Truncated_Tetrahedron; }
            AA_Archimedean.ConstructorType conType;
            // 0 reads Value as outer radius, 1 as inner radius and 2 as edge length. The enum
            // member spelled OuterRaius is used as declared.
            if (met == 0) { conType = AA_Archimedean.ConstructorType.OuterRaius; }
            else if (met == 1) { conType = AA_Archimedean.ConstructorType.InnerRadius; }
            else if (met == 2) { conType = AA_Archimedean.ConstructorType.EdgeLength; }
            else { conType = AA_Archimedean.ConstructorType.OuterRaius; }
            // The solid is built once here, and the Brep, mesh and three measures are all read
            // from this instance, whichever measure was supplied.
            AA_Archimedean archimedean = new AA_Archimedean(archimedeanType, plane, conType, val, tolerance);
            // The name output is the enum member's name, so index 2 gives "Truncated_Cube".
            GH_String ghsName = new GH_String(archimedeanType.ToString());
            GH_Brep ghBrep = new GH_Brep(archimedean.Brep);
            GH_Mesh ghMesh = new GH_Mesh(archimedean.Mesh);
            GH_Number ghnRadOut = new GH_Number(archimedean.RadiusOuter);
            GH_Number ghnRadIn = new GH_Number(archimedean.RadiusInner);
            GH_Number ghnEdgeLen = new GH_Number(archimedean.EdgeLength);
            DA.SetData(0, ghsName);
            DA.SetData(1, ghBrep);
            DA.SetData(2, ghMesh);
            DA.SetData(3, ghnRadOut);
            DA.SetData(4, ghnRadIn);
            DA.SetData(5, ghnEdgeLen);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._4d_4_Brep_Archimedean; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("74f23edf-e675-47aa-bd37-c375a6991c7c"); }
        }
    }
}
