/*
 * Adds a transformed copy of one object from the active Rhino document and leaves the source where
 * it was. The ID, the object and the transform are checked first, and nothing is added unless
 * Update is true. Block instances and other objects then take different paths: an instance is
 * added again with a combined placement transform, while any other object is duplicated and the
 * copy's geometry is transformed. Each solution with Update true adds one more object.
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
    public class UpdateTransformation : GH_Component
    {

        public UpdateTransformation() : base("Update Transformation", "Update Xform", "Update RhinoObject Transformation. This will create a COPY of the RhinoObject!", GraphicStatics3D.Universal.Plugin(), GraphicStatics3D.Universal.SubC_U7_Rhino()) { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Update", "U", "Update", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("GUID", "ID", "Geometry ID (GUID - Globally Unique Identifier)", GH_ParamAccess.item);
            pManager.AddTransformParameter("Transform", "X", "Transformation", GH_ParamAccess.item);
            // All three inputs are optional; without a transform the identity is used, so an
            // update then produces a copy that has not moved.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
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
            var transformation = Transform.Identity;
            DA.GetData(2, ref transformation);

            var doc = Rhino.RhinoDoc.ActiveDoc;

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

            // The transform is checked before Update, so an invalid matrix is reported even when
            // nothing would be changed.
            if (!transformation.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Transformation is invalid");
                Message = "Error";
                return;
            }

            if (reset)
            {
                // Block instances take their own path: instead of transforming geometry, a new
                // instance of the same definition is added.
                if (obj.ObjectType == ObjectType.InstanceReference)
                {
                    var instobj = obj as InstanceObject;
                    if (instobj == null || !instobj.IsValid) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Algorithm couldn't convert InstanceObject."); Message = "Error"; return; }

                    // The new transform is applied after the instance's existing placement. For
                    // example, an instance placed by a move of (10,0,0), combined with a move of
                    // (0,0,5), lands at (10,0,5). The new instance reuses the source's attributes.
                    var newxform = Transform.Multiply(transformation, instobj.InstanceXform);
                    var newid = doc.Objects.AddInstanceObject(instobj.InstanceDefinition.Index, newxform, instobj.Attributes);
                }
                else
                {
                    // For other objects, the duplicate is looked up again by its new ID so that
                    // its geometry can be transformed and committed; the source keeps its
                    // geometry.
                    var newid = doc.Objects.Duplicate(obj);
                    var newobj = doc.Objects.FindId(newid);
                    if (newobj is null || !obj.IsValid) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Algorithm couldn't duplicate RhinoObject."); Message = "Error"; return; }

                    newobj.Geometry.Transform(transformation);
                    newobj.CommitChanges();
                }


            }
        }
        protected override System.Drawing.Bitmap Icon => GraphicStatics3D.Properties.Resources._4g_3_UpdateTransformation;
        public override Guid ComponentGuid => new Guid("2C251F44-4A81-4E89-AF94-4ED1C3004F91");
    }
}
