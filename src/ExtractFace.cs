/*
 * Reads one face of the force diagram out of a GS3D object. Its brep, index, centroid, normal,
 * area, type label and neighbouring polyhedron indices go to seven outputs. SolveInstance scans
 * for the face whose Index equals the integer input and copies its data into locals. When no face
 * matches, the else branch substitutes a null brep and placeholder values. The GS3D object is only
 * read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GraphicStatics3D
{
	public class ExtractFace : GH_Component
	{
        GS3D threeDGS;

        public ExtractFace() : base("Extract Face", "E. Face", "This component will extract all the underlying data of a single Face", Universal.Plugin(), Universal.SubC_PostProcessor())
        {
        }
     
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Face Index", "i", "Face Index", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Face as brep", "Face", "Face as brep", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Face index", "Index", "Index of a face in 3DGS data", GH_ParamAccess.item);
            pManager.AddPointParameter("Centroid", "Pt", "Centroid of a face", GH_ParamAccess.item);
            pManager.AddVectorParameter("Normal", "Vec", "Face's normal vector", GH_ParamAccess.item);
            pManager.AddNumberParameter("Face area", "Area", "Face area", GH_ParamAccess.item);
            pManager.AddTextParameter("Face Type", "Type", "Face type: internal or external", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Neighboring polyhedra (i)", "N-poly(i)", "Indices of neighboring polyhedra in 3DGS data", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int ind = 0;
            DA.GetData(1, ref ind);

            // The null-conditional read leaves L_faces null when threeDGS is null, and the check
            // below returns before that null list is used.
            List<Face> L_faces = threeDGS?.ForceDiagram.Faces;
            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }

            Face f = new Face();
            // A match stops the loop with f set to it, and each miss sets f to null, so a
            // non-empty list with no match leaves f null. The input is compared against
            // Face.Index, not used as a list position.
            foreach (var face in L_faces)
            {
                if (face.Index == ind)
                {
                    f = face;
                    break;
                }
                else f = null;
            }

            Brep b = new Brep();
            int i  = -1;
            Point3d c = Point3d.Unset;
            Vector3d n = Vector3d.Unset;
            double area = double.NaN;
            string typ = "unset";
            List<int> L_iPoly = new List<int>();

            if(f != null)
            {
                b = f.Brep;
                i = f.Index;
                c = f.Centroid;
                n = f.Normal;
                area = f.Area;
                // The label stays 'unset' for a FaceType other than Outer or Inner.
                if (f.Type == Enumerations.FaceType.Outer) typ = "external";
                else if (f.Type == Enumerations.FaceType.Inner) typ = "internal";

                // Only the indices of the connected polyhedra are returned, in the face's
                // connectivity order.
                for (int j = 0; j < f.Connectivity_Polyhedra.Count; j++)
                {
                    int jj = f.Connectivity_Polyhedra[j].Index;
                    L_iPoly.Add(jj);
                }
            }
            else
            {
                // When no face matched, a null brep is written, and the type text is empty rather
                // than 'unset'.
                b = null;
                i = -1;
                c = Point3d.Unset;
                n = Vector3d.Unset;
                area = double.NaN;
                typ = "";
                L_iPoly.Clear();
            }

            // All seven outputs are written on every solve that passes the null check.
            DA.SetData(0, b);
            DA.SetData(1, i);
            DA.SetData(2, c);
            DA.SetData(3, n);
            DA.SetData(4, area);
            DA.SetData(5, typ);
            DA.SetDataList(6, L_iPoly);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._3_1_ExtractFace;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("f4ee2de8-4fb9-4c10-9f1c-314ebe7a46f5"); }
        }
    }
}
