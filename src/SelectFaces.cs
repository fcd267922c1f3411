/*
 * Grasshopper component that builds a SubDiv from the input face breps and picks a subset of its
 * faces by one of six methods. The chosen faces and indices come from the SubDiv helper methods. A
 * boolean pattern, one entry per SubDiv face, then flags the picked positions, so all three
 * outputs are indexed against subdiv.Faces.
 */
using System;
using System.Collections.Generic;



// Rhino
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Collections;
using Rhino.Display;
using Rhino.Commands;
using Rhino.UI;
using Rhino;

// Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

// special
using GraphicStatics3D.Properties;

namespace GraphicStatics3D
{
    public class SelectFaces : GH_Component
    {

        public SelectFaces() : base("Select Faces / Edges", "Sel Faces",
            "This component returns the indices of the selected Faces (or Edges in the Form Fiagram)",
            Universal.Plugin(), Universal.SubC_PreProcessor()) { }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Faces", "B", "Faces as list of breps", GH_ParamAccess.list);
            // Codes 0 to 5 match the if-chain in SolveInstance; out-of-range codes are folded back
            // into that range there rather than rejected.
            pManager.AddIntegerParameter("Extract method", "M", "Extract method: [0] all, [1] external, [2] internal, [3] by indices, [4] parallel to plane(s), [5] above plane(s)", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Face indices", "i", "Face indices: has affect only when 'Extract method (M)' is set to 3", GH_ParamAccess.list, 0);
            // Indices and planes are optional because only methods 3, 4 and 5 read them; the
            // indices input falls back to a single 0.
            pManager[2].Optional = true;
            pManager.AddPlaneParameter("Planes", "pl", "Test Planes: has affect only when 'Extract method (M)' is set to 4 or 5", GH_ParamAccess.list);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Faces", "B", "Faces as list of breps", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Face index", "i", "Index of a Polyhedra", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Patern", "P", "Patern for selected items: True or False", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Brep> faces = new List<Brep>();
            DA.GetDataList(0, faces);

            int extractOption = 0;
            DA.GetData(1, ref extractOption);

            List<int> inputFaceIndices = new List<int>();
            DA.GetDataList(2, inputFaceIndices);

            List<Plane> inputTestPlanes = new List<Plane>();
            DA.GetDataList(3, inputTestPlanes);

            bool dev = false;
            double testTolerance = GlobalParameters.GetTestDistanceTolerance();
            
            // Negative codes are mirrored and large ones capped, e.g. -2 becomes 2 (internal) and
            // 9 becomes 5 (above planes), so one branch below always runs.
            if (extractOption < 0) extractOption = Math.Abs(extractOption);
            if (extractOption > 5) extractOption = 5;


            List<Brep> selectedFaces = new List<Brep>();
            List<int> selectedFaceIndices = new List<int>();
            List<bool> patern = new List<bool>();

            // Every selection method works on this SubDiv, so each index produced below refers to
            // a position in subdiv.Faces.
            SubDiv subdiv = new SubDiv(faces, testTolerance, dev);

            if (extractOption == 0)
            {
                for (int i = 0; i < subdiv.Faces.Count; i++)
                {
                    selectedFaces.Add(subdiv.Faces[i].Brep);
                    selectedFaceIndices.Add(i);
                }
            }
            else if (extractOption == 1)
            {
                SubDiv.GetExternalFaceIndices(subdiv, out selectedFaceIndices, out selectedFaces);
            }
            else if (extractOption == 2)
            {
                SubDiv.GetInternalFaceIndices(subdiv, out selectedFaceIndices, out selectedFaces);
            }
            else if (extractOption == 3)
            {
                // Method 3 forwards the user indices; methods 4 and 5 get the plane list, which is
                // empty when nothing is connected.
                SubDiv.GetFacesByIndices(subdiv, inputFaceIndices, out selectedFaceIndices, out selectedFaces);
            }
            else if (extractOption == 4)
            {
                SubDiv.GetFacesParallelToPlanes(subdiv, inputTestPlanes, out selectedFaceIndices, out selectedFaces);
            }
            else if (extractOption == 5)
            {
                SubDiv.GetFacesAbovePlanes(subdiv, inputTestPlanes, out selectedFaceIndices, out selectedFaces);
            }

            // indicate the indices with bool
            int counter = 0;
            // Walks all SubDiv positions while a cursor steps through selectedFaceIndices, so it
            // relies on those indices being ascending. Example with 5 faces and selection [1, 3]:
            // i=1 and i=3 match and the rest do not, giving F,T,F,T,F.
            for (int i = 0; i < subdiv.Faces.Count; i++)
            {
                // The count check keeps an empty selection from being indexed, so every entry
                // becomes false.
                if (counter < selectedFaceIndices.Count && i == selectedFaceIndices[counter])
                {
                    patern.Add(true);
                    counter++;
                    // After the last match the cursor stays on the last selected index; later
                    // positions are larger, so they no longer match and get false.
                    if (counter > selectedFaceIndices.Count - 1)
                        counter = selectedFaceIndices.Count - 1;
                    continue;
                }
                patern.Add(false);
            }

            DA.SetDataList(0, selectedFaces);
            DA.SetDataList(1, selectedFaceIndices);
            DA.SetDataList(2, patern);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Resources._1_1_SelectFaces; }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies this component in saved files by this GUID, so it must stay
            // unchanged.
            get { return new Guid("aa3b344e-7302-4e6f-ae04-064288692dcf"); }
        }
    }
}
