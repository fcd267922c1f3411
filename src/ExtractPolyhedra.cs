/*
 * Reads the force-diagram polyhedra from a GS3D input and selects some of them by mode: all,
 * outer, inner, or a list of polyhedron indices. It outputs four parallel lists with each selected
 * polyhedron's brep, index, centroid and type text. Selection fills _polyhedra first, and a single
 * loop then adds one item per entry to every list, so outputs stay aligned by position. In index
 * mode, an unmatched index keeps a null slot that turns into placeholder values, so output i still
 * matches the i-th requested index.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtractPolyhedra : GH_Component
    {
        /// <summary>
        /// Assigned from input 0 on each solve and checked for null right after reading.
        /// </summary>
        GS3D threeDGS;
        public ExtractPolyhedra() : base("Extract Polyhedra", "E. Polyhedra", "This component will extract all the underlying data of multiple Polyhedra", Universal.Plugin(), Universal.SubC_PostProcessor())
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data from solver", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Extract method", "M", "Extract method: [0] all polyhedra, [1] external polyhedra, [2] internal polyhedra, [3] by indices", GH_ParamAccess.item, 0);
            // Used only in mode 3. The default 0 means index mode without wired indices looks up
            // polyhedron 0.
            pManager.AddIntegerParameter("Polyhedra indices", "i", "Polyhedra indices: has affect only when 'Extract method (M)' is set to 3", GH_ParamAccess.list, 0);

            pManager[2].Optional = true;


        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Polyhedron as brep", "Poly", "Polyhedron as brep", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Polyhedron index", "Index", "Index of a Polyhedron in 3DGS data", GH_ParamAccess.list);
            pManager.AddPointParameter("Centroid", "Pt", "Centroid of a Polyhedron", GH_ParamAccess.list);
            pManager.AddTextParameter("Polyhedron Type", "Type", "Polyhedron type: internal or external", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int dA = 0;
            DA.GetData(1, ref dA);
            List<int> dI = new List<int>();
            DA.GetDataList(2, dI);

            if (threeDGS == null)
            {
                // Returning here leaves all four outputs empty, with only a Blank-level message.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }

            List<Polyhedron> polyhedra = threeDGS.ForceDiagram.Polyhedra;

            // Normalises the mode into the range 0 to 3. Negative values are mirrored first, then
            // capped. For example, -3 becomes 3 and 4 becomes 3.
            if (dA < 0)
                dA = Math.Abs(dA);
            if (dA > 3)
                dA = 3;

            List<Brep> brep = new List<Brep>();
            List<int> indices = new List<int>();
            Point3dList centroids = new Point3dList();
            List<string> Type = new List<string>();

            List<Polyhedron> _polyhedra = new List<Polyhedron>();
            if (dA == 0)
            {
                _polyhedra.AddRange(polyhedra);
            }
            else if (dA == 1)
            {
                // Only polyhedra whose Type is Outer are kept. Polyhedra of any other type are
                // left out of both mode 1 and mode 2.
                foreach (Polyhedron p in polyhedra)
                    if (p.Type == Enumerations.PolyhedronType.Outer)
                        _polyhedra.Add(p);
            }
            else if (dA == 2)
            {
                foreach (Polyhedron p in polyhedra)
                    if (p.Type == Enumerations.PolyhedronType.Inner)
                        _polyhedra.Add(p);
            }
            else if (dA == 3)
            {
                // Each requested index scans the whole polyhedron list, and the first polyhedron
                // whose Index matches is taken. Order and duplicates are kept. For example, [1, 8]
                // with no polyhedron 8 gives [polyhedron 1, null].
                foreach (int dd in dI)
                {
                    bool isvalid = false;
                    foreach (Polyhedron p1 in polyhedra)
                        if (p1.Index == dd)
                        {
                            _polyhedra.Add(p1);
                            isvalid = true;
                            break;
                        }
                    if (!isvalid)
                        _polyhedra.Add(null);
                }
            }

            foreach (Polyhedron poly_ in _polyhedra)
            {
                // A missing entry adds a null brep, index -1, an unset centroid and an empty type
                // string to the four lists.
                if (poly_ == null)
                {
                    brep.Add(null);
                    indices.Add(-1);
                    centroids.Add(Point3d.Unset);
                    Type.Add("");
                }
                else
                {
                    brep.Add(poly_.Brep);
                    indices.Add(poly_.Index);
                    centroids.Add(poly_.Centroid);
                    // "unset" marks a polyhedron whose type is neither Outer nor Inner. This
                    // differs from the empty string used for a missing polyhedron.
                    string type = "unset";
                    if (poly_.Type == Enumerations.PolyhedronType.Outer)
                        type = "external";
                    else if (poly_.Type == Enumerations.PolyhedronType.Inner)
                        type = "internal";
                    Type.Add(type);
                }
            }




            // Outputs are written in registration order, each with one entry per element of
            // _polyhedra.
            DA.SetDataList(0, brep);
            DA.SetDataList(1, indices);
            DA.SetDataList(2, centroids);
            DA.SetDataList(3, Type);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._3_1_ExtractPolyhedra; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("79a4dc87-731a-4646-ba3c-73a20bc47df6"); }
        }
    }
}
