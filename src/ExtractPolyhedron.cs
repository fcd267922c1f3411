/*
 * Looks up one force-diagram polyhedron by its Index field. It outputs its brep, index, centroid
 * and type text, plus the indices of the polyhedra and faces it is connected to. The lookup leaves
 * either the matching polyhedron or null. A found polyhedron fills the outputs from its own
 * fields. Null switches every output to a placeholder, so a missing polyhedron can be told apart
 * from one whose type is unrecognised.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtractPolyhedron : GH_Component
    {
        /// <summary>
        /// Assigned from input 0 on each solve and checked for null right after reading.
        /// </summary>
        GS3D threeDGS;
        public ExtractPolyhedron() : base("Extract Polyhedron", "E. Polyhedron", "This component will extract all the underlying data of a single Polyhedron", Universal.Plugin(), Universal.SubC_PostProcessor())
        {

        }


        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Polyhedron Index", "i", "Polyhedron Index", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Polyhedron as brep", "Poly", "Polyhedron as brep", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Polyhedron index", "Index", "Index of a Polyhedron in 3DGS data", GH_ParamAccess.item);
            pManager.AddPointParameter("Centroid", "Pt", "Centroid of a Polyhedron", GH_ParamAccess.item);
            pManager.AddTextParameter("Polyhedron Type", "Type", "Polyhedron type: internal or external", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Neighboring polyhedra (i)", "N-poly(i)", "Indices of neighboring polyhedra in 3DGS data", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Neighboring faces (i)", "N-face(i)", "Indices of neighboring faces in 3DGS data", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int iN = 0;
            DA.GetData(1, ref iN);

            // Returning here leaves all six outputs empty, with only a Blank-level message.
            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }

            List<Polyhedron> polyhedra = threeDGS.ForceDiagram.Polyhedra;

            // If the polyhedron list is empty, the loop below never runs. This empty instance then
            // remains and goes through the non-null branch.
            Polyhedron polyhedron = new Polyhedron();

            // Each non-matching polyhedron sets the result to null, and the first match stops the
            // loop. For example, with indices [0, 1, 2], iN = 2 gives the third polyhedron and iN
            // = 7 gives null.
            foreach (Polyhedron n in polyhedra)
            {
                if (n.Index == iN)
                {
                    polyhedron = n;
                    break;
                }
                else
                    polyhedron = null;
            }

            // Defaults for a found polyhedron. The type stays "unset" when it is neither Outer nor
            // Inner.
            Brep _Brep = new Brep();
            int index = -1;
            Point3d centroid = Point3d.Unset;
            string type = "unset";
            List<int> neighbor_polyhedra_index = new List<int>();
            List<int> neighbor_faces_index = new List<int>();
            if (polyhedron != null)
            {
                _Brep = polyhedron.Brep;
                index = polyhedron.Index;
                centroid = polyhedron.Centroid;
                if (polyhedron.Type == Enumerations.PolyhedronType.Outer)
                    type = "external";
                else if (polyhedron.Type == Enumerations.PolyhedronType.Inner)
                    type = "internal";

                // Collects the Index of each connected polyhedron in the order of
                // Connectivity_Polyhedra. The face loop below does the same for
                // Connectivity_Faces.
                for (int i = 0; i < polyhedron.Connectivity_Polyhedra.Count; i++)
                {
                    int ind = polyhedron.Connectivity_Polyhedra[i].Index;
                    neighbor_polyhedra_index.Add(ind);
                }

                for (int i = 0; i < polyhedron.Connectivity_Faces.Count; i++)
                {
                    int ind = polyhedron.Connectivity_Faces[i].Index;
                    neighbor_faces_index.Add(ind);
                }

            }
            else
            {
                // Overrides the defaults for a missing polyhedron. The brep becomes null instead
                // of an empty Brep, and the type becomes "" instead of "unset".
                _Brep = null;
                index = -1;
                centroid = Point3d.Unset;
                type = "";
                neighbor_polyhedra_index.Clear();
                neighbor_faces_index.Clear();
            }


            // Outputs are written in registration order. The two neighbour outputs are lists, and
            // the others are single items.
            DA.SetData(0, _Brep);
            DA.SetData(1, index);
            DA.SetData(2, centroid);
            DA.SetData(3, type);
            DA.SetDataList(4, neighbor_polyhedra_index);
            DA.SetDataList(5, neighbor_faces_index);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._3_1_ExtractPolyhedron; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("d1cc61b9-ce0f-4bed-afb1-a9e15aeb92fb"); }
        }
    }
}
