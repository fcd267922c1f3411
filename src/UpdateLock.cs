/*
 * Locks or unlocks one object of the active Rhino document, chosen by GUID. SolveInstance reads
 * the inputs and returns with a remark for an empty ID, an ID with no object or an invalid object.
 * It acts only while Update is true. The Lock input chooses between the document table's Lock and
 * Unlock calls, and the object is committed afterwards.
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
    public class UpdateLock : GH_Component
    {

        public UpdateLock() : base("Update Lock", "Update Lock", "Lock or Unlock RhinoObject", GraphicStatics3D.Universal.Plugin(), GraphicStatics3D.Universal.SubC_U7_Rhino()) { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Update", "U", "Update", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("GUID", "ID", "Geometry ID (GUID - Globally Unique Identifier)", GH_ParamAccess.item);
            // Lock defaults to true, so leaving it unconnected locks the object once Update is
            // switched on.
            pManager.AddBooleanParameter("Lock", "Lc", "Lock or Unlock RhinoObject", GH_ParamAccess.item, true);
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
            bool locked = true;
            DA.GetData(2, ref locked);

            var doc = Rhino.RhinoDoc.ActiveDoc;

            // Validation runs before Update is checked, so these remarks appear even while Update
            // is false.
            if (id == Guid.Empty) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No ID"); return; }

            var obj = doc.Objects.FindId(id);
            if (obj is null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Algorithm couldn't find RhinoObject. Check ID."); Message = "Error"; return; }

            if (!obj.IsValid) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "RhinoObject is invalid"); Message = "Error"; return; }

            if (reset)
            {
                // Locking and unlocking go through doc.Objects rather than through the object
                // itself; the same object is then committed in either branch.
                if (locked)
                {
                    doc.Objects.Lock(obj, true);
                    obj.CommitChanges();
                }
                else
                {
                    doc.Objects.Unlock(obj, true);
                    obj.CommitChanges();
                }
            }
        }
        protected override System.Drawing.Bitmap Icon => GraphicStatics3D.Properties.Resources._4g_3_UpdateLock;
        public override Guid ComponentGuid => new Guid("5896E144-8FE8-453E-ACA6-6B5DDDEA726C");
    }
}
