/*
 * Shows or hides one object of the active Rhino document, chosen by GUID, by writing its Visible
 * attribute. SolveInstance reads the three inputs and returns with a remark for an empty ID, an
 * unknown ID or an invalid object. It writes only while Update is true.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System.Drawing;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

namespace GraphicStatics3D
{
    public class UpdateVisibility : GH_Component
    {

        public UpdateVisibility() : base("Update Visibility", "Update Vis", "Update RhinoObject visibility", GraphicStatics3D.Universal.Plugin(), GraphicStatics3D.Universal.SubC_U7_Rhino()) { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Update", "U", "Update", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("GUID", "ID", "Geometry ID (GUID - Globally Unique Identifier)", GH_ParamAccess.item);
            // Visibility defaults to true, so with this input unconnected an update shows the
            // object.
            pManager.AddBooleanParameter("Visibility", "Vis", "Visibility", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool reset = false;
            DA.GetData(0, ref reset);
            Guid id = Guid.Empty;
            DA.GetData(1, ref id);
            bool visible = true;
            DA.GetData(2, ref visible);

            var doc = Rhino.RhinoDoc.ActiveDoc;

            // These checks run whether or not Update is on, so a wrong ID is reported even before
            // any change is requested.
            if (id == Guid.Empty)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No ID");
                return;
            }

            var obj = doc.Objects.FindId(id);
            if (obj is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Algorithm couldn't find RhinoObject. Check ID.");
                Message = "Error";
                return;
            }

            if (!obj.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "RhinoObject is invalid");
                Message = "Error";
                return;
            }

            if (reset)
            {
                // The new value is set on the object's attributes, and CommitChanges below writes
                // those attributes back to the document.
                obj.Attributes.Visible = visible;
                obj.CommitChanges();
            }
        }
        protected override System.Drawing.Bitmap Icon => GraphicStatics3D.Properties.Resources._4g_3_UpdateVisibility;
        public override Guid ComponentGuid => new Guid("92A5815A-AE64-403D-85A9-89AC1F068C36");
    }
}
