/*
 * Reads the force-diagram faces from a GS3D input and selects some of them by mode: all, outer,
 * inner, or a list of face indices. It then outputs six parallel lists about each selected face.
 * Selection first fills _faces, and a single loop then adds exactly one item per entry to every
 * output list, so all outputs stay aligned by position. In index mode, an index that matches no
 * face keeps a null slot. That slot produces placeholder values, so output position i still
 * matches the i-th requested index.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtractFaces : GH_Component
    {
        /// <summary>
        /// Assigned from input 0 on each solve. The null check after reading decides whether any
        /// output is produced.
        /// </summary>
        GS3D threeDGS;
        public ExtractFaces() : base("Extract Faces", "E. Faces", "This component will extract all the underlying data of multiple Faces", Universal.Plugin(), Universal.SubC_PostProcessor())
        {

        }


        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data updated", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Extract method", "M", "Extract method: [0] all faces, [1] external faces, [2] internal faces, [3] by indices", GH_ParamAccess.item, 0);
            // Read on every solve but used only when the mode is 3. The default 0 means index mode
            // without wired indices looks up face 0.
            pManager.AddIntegerParameter("Face indices", "i", "Face indices: has affect only when 'Extract method (M)' is set to 3", GH_ParamAccess.list, 0);

            pManager[2].Optional = true;


        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Face as brep", "Face", "Face as brep", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Face index", "Index", "Index of a face in 3DGS data", GH_ParamAccess.list);
            pManager.AddPointParameter("Centroid", "Pt", "Centroid of a face", GH_ParamAccess.list);
            pManager.AddVectorParameter("Normal", "Vec", "Face's normal vector", GH_ParamAccess.list);
            pManager.AddNumberParameter("Face area", "Area", "Face area", GH_ParamAccess.list);
            pManager.AddTextParameter("Face Type", "Type", "Face type: internal or external", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int dA = 0;
            DA.GetData(1, ref dA);
            List<int> dI = new List<int>();
            DA.GetDataList(2, dI);

            // Returning here leaves every output empty, with only a Blank-level message.
            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }

            List<Face> faces = threeDGS.ForceDiagram.Faces;

            // Normalises the mode into the range 0 to 3. Negative values are mirrored first, then
            // anything above 3 becomes 3. For example, -2 becomes 2 (internal), 7 becomes 3, and
            // -5 becomes 5 and then 3.
            if (dA < 0)
                dA = Math.Abs(dA);
            if (dA > 3)
                dA = 3;

            List<Brep> brep = new List<Brep>();
            List<int> indices = new List<int>();
            Point3dList centroids = new Point3dList();
            List<Vector3d> normals = new List<Vector3d>();
            List<double> areas = new List<double>();
            List<string> Type = new List<string>();

            List<Face> _faces = new List<Face>();
            if (dA == 0)
            {
                _faces.AddRange(faces);
            }
            else if (dA == 1)
            {
                // Only faces whose Type is Outer are kept. A face of any other type is left out of
                // both mode 1 and mode 2.
                foreach (Face f in faces)
                    if (f.Type == Enumerations.FaceType.Outer)
                        _faces.Add(f);
            }
            else if (dA == 2)
            {
                foreach (Face f in faces)
                    if (f.Type == Enumerations.FaceType.Inner)
                        _faces.Add(f);
            }
            else if (dA == 3)
            {
                // Each requested index scans the whole face list, and the first face whose Index
                // matches is taken. Order and duplicates of the request are kept. For example, [4,
                // 99, 4] with no face 99 gives [face 4, null, face 4].
                foreach (int dd in dI)
                {
                    bool isvalid = false;
                    foreach (Face f1 in faces)
                        if (f1.Index == dd)
                        {
                            _faces.Add(f1);
                            isvalid = true;
                            break;
                        }
                    if (!isvalid)
                        _faces.Add(null);
                }
            }

            foreach (Face f in _faces)
            {
                // A null slot adds a placeholder to all six lists. These are a null brep, index
                // -1, unset point and vector, NaN area and an empty string.
                if (f == null)
                {
                    brep.Add(null);
                    indices.Add(-1);
                    centroids.Add(Point3d.Unset);
                    normals.Add(Vector3d.Unset);
                    areas.Add(double.NaN);
                    Type.Add("");
                }
                else
                {
                    brep.Add(f.Brep);
                    indices.Add(f.Index);
                    centroids.Add(f.Centroid);
                    normals.Add(f.Normal);
                    areas.Add(f.Area);
                    // "unset" marks a face whose type is neither Outer nor Inner. This differs
                    // from the empty string used for a missing face.
                    string type = "unset";
                    if (f.Type == Enumerations.FaceType.Outer)
                        type = "external";
                    else if (f.Type == Enumerations.FaceType.Inner)
                        type = "internal";
                    Type.Add(type);
                }
            }

            // Outputs are written in the order they were registered. Every list has one entry per
            // element of _faces.
            DA.SetDataList(0, brep);
            DA.SetDataList(1, indices);
            DA.SetDataList(2, centroids);
            DA.SetDataList(3, normals);
            DA.SetDataList(4, areas);
            DA.SetDataList(5, Type);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._3_1_ExtractFaces; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("107af374-643c-459e-8a82-7ea578bfb306"); }
        }
    }
}
