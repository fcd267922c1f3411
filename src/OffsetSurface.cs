/*
 * Offsets a surface by one or more distances, with an option to produce solid breps. The input
 * arrives as a GH_Surface, whose value is a brep. Its first face is handed to
 * AA_Breps.OffsetBrepFace together with the whole distance list and a 1e-6 tolerance. The returned
 * breps become the list output, or a warning appears if none come back.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GraphicStatics3D
{
    public class OffsetSurface : GH_Component
    {
        public OffsetSurface() : base("Offset Surface", "Offset Srf",
            "Offset Surface. Use multiple values for continuous offsets", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "S", "Surface", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distances", "d", "Distances", GH_ParamAccess.list, 1.0);
            pManager.AddBooleanParameter("Solid", "X", "Create solid breps", GH_ParamAccess.item, false);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Placeholder instance; GetData replaces it when a surface arrives.
            GH_Surface IN_Surface = new GH_Surface();
            DA.GetData(0, ref IN_Surface);

            // Filled with every supplied distance. When nothing is connected, it gets the
            // registered default of a single 1.0.
            List<double> IN_Offset = new List<double>();
            DA.GetDataList(1, IN_Offset);

            bool IN_Solid = false;
            DA.GetData(2, ref IN_Solid);

            // GH_Surface.Value is a Brep, so only its first face is offset. Any other faces are
            // ignored.
            BrepFace m_face = IN_Surface.Value.Faces[0];

            // All distances go to one call, along with the solid flag and a 1e-6 tolerance.
            var success = AA_Breps.OffsetBrepFace(m_face, IN_Offset, IN_Solid, 1e-06, out var OUT_Breps);
            // No output is set unless the flag is true and at least one brep is returned.
            if (!success || OUT_Breps is null || OUT_Breps.Count < 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to perfrom operation. Check input parameters.");
            else
                DA.SetDataList(0, OUT_Breps);
        }
        protected override Bitmap Icon => Properties.Resources._4d_1_OffsetSurface;
        public override Guid ComponentGuid => new Guid("CDA5AD2A-1692-46F1-8F63-0EF2EC3BFD20");
    }
}
