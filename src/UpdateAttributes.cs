/*
 * Writes a chosen set of attributes onto one object in the active Rhino document, identified by
 * its GUID. SolveInstance reads the inputs and returns with a remark when the ID is empty, names
 * no object or names an invalid object. It then warns about mismatched user keys and values or an
 * unusable layer name, without stopping. It changes the document only while Update is true, and
 * when Copy is also true it duplicates the object first so that the copy receives the attributes
 * and the original keeps its own. Each attribute is written only when its input holds a usable
 * value, and each change is committed on its own.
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
    public class UpdateAttributes : GH_Component
    {

        public UpdateAttributes() : base("Update Attributes", "Update OA", "Update RhinoObject Attributes", GraphicStatics3D.Universal.Plugin(), GraphicStatics3D.Universal.SubC_U7_Rhino()) { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Update defaults to false, so placing the component on the canvas changes nothing;
            // the document is edited only on solutions where this input is true.
            pManager.AddBooleanParameter("Update", "U", "Update", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("GUID", "ID", "Geometry ID (GUID - Globally Unique Identifier)", GH_ParamAccess.item);
            pManager.AddGenericParameter("Attributes", "OA", "Object Attributes", GH_ParamAccess.item);
            // When Copy is true, every solution with Update true makes another duplicate, so
            // keeping Update on adds a new copy each time the component recomputes.
            pManager.AddBooleanParameter("Copy", "C", "Create a copy", GH_ParamAccess.item, false);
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
            // The three colours are set to Color.Empty before input 2 is read, so if no attributes
            // arrive the colour steps below see empty colours and skip them.
            var atts = new CustomObjectAttributes();
            atts.LayerColour = Color.Empty;
            atts.ObjectColour = Color.Empty;
            atts.PlotColour = Color.Empty;
            DA.GetData(2, ref atts);
            bool replace = false;
            DA.GetData(3, ref replace);

            var doc = Rhino.RhinoDoc.ActiveDoc;

            if (id == Guid.Empty) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No ID"); return; }

            var obj = doc.Objects.FindId(id);
            if (obj is null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Algorithm couldn't find RhinoObject. Check ID."); Message = "Error"; return; }

            if (!obj.IsValid) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "RhinoObject is invalid"); Message = "Error"; return; }

            else Message = string.Empty;

            // These checks only report. Mismatched keys and values are skipped later, and the
            // layer name is tested again before use, so nothing here stops the update.
            if (atts.UserKeys.Count > 0)
            {
                if (atts.UserKeys.Count != atts.UserValues.Count)
                { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Not equal amount of keys and values"); Message = "Warning"; }
            }
            if (!string.IsNullOrEmpty(atts.LayerName) && !string.IsNullOrWhiteSpace(atts.LayerName))
            {
                if (!ModelComponent.IsValidComponentName(atts.LayerName))
                { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Layer name is invalid"); Message = "Warning"; }
                var layer = doc.Layers.FindName(atts.LayerName);
                if (layer == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Layer doesn't exist"); Message = "Warning"; }
            }

            if (reset)
            {
                if (replace)
                {
                    // The duplicate replaces obj, so every attribute step below edits the copy and
                    // leaves the source object as it was.
                    var newid = doc.Objects.Duplicate(obj);
                    var newobj = doc.Objects.FindId(newid);
                    if (newobj is null || !obj.IsValid) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Algorithm couldn't duplicate RhinoObject."); Message = "Error"; return; }
                    obj = newobj;
                }

                // The layer tests are repeated here so that a missing or invalid layer leaves the
                // current layer index unchanged.
                if (!string.IsNullOrEmpty(atts.LayerName) && !string.IsNullOrWhiteSpace(atts.LayerName) && ModelComponent.IsValidComponentName(atts.LayerName))
                {
                    var layer = doc.Layers.FindName(atts.LayerName);
                    if (layer != null && layer.IsValid)
                    {
                        obj.Attributes.LayerIndex = layer.Index;
                        obj.CommitChanges();
                    }
                }

                if (!string.IsNullOrEmpty(atts.ObjectName) && !string.IsNullOrWhiteSpace(atts.ObjectName))
                {
                    // The object name and its attributes' name both get the same value before the
                    // commit.
                    obj.Name = atts.ObjectName;
                    obj.Attributes.Name = atts.ObjectName;
                    obj.CommitChanges();
                }

                // Color.Empty stands for no colour given, so only a supplied colour overwrites the
                // existing one.
                if (!atts.ObjectColour.IsEmpty)
                {
                    obj.Attributes.ObjectColor = atts.ObjectColour;
                    obj.CommitChanges();
                }
                if (!atts.PlotColour.IsEmpty)
                {
                    obj.Attributes.PlotColor = atts.PlotColour;
                    obj.CommitChanges();
                }
                // ColourSource maps 0 to layer, 1 to object, 2 to material and 3 to parent; for
                // example, 1 makes the object show the ObjectColor written above. A value above 3
                // changes nothing but still commits.
                if (atts.ColourSource > -1)
                {
                    if (atts.ColourSource == 0) obj.Attributes.ColorSource = ObjectColorSource.ColorFromLayer;
                    else if (atts.ColourSource == 1) obj.Attributes.ColorSource = ObjectColorSource.ColorFromObject;
                    else if (atts.ColourSource == 2) obj.Attributes.ColorSource = ObjectColorSource.ColorFromMaterial;
                    else if (atts.ColourSource == 3) obj.Attributes.ColorSource = ObjectColorSource.ColorFromParent;
                    obj.CommitChanges();
                }

                // Index values of -1 or below count as not set, so only zero or positive indices
                // are written; plot weight below works the same way with a threshold of -1.0.
                if (atts.LinetypeIndex > -1)
                {
                    obj.Attributes.LinetypeIndex = atts.LinetypeIndex;
                    obj.CommitChanges();
                }

                if (atts.MaterialIndex > -1)
                {
                    obj.Attributes.MaterialIndex = atts.MaterialIndex;
                    obj.CommitChanges();
                }

                if (atts.PlotWeight > -1.0)
                {
                    obj.Attributes.PlotWeight = atts.PlotWeight;
                    obj.CommitChanges();
                }

                // User strings are written only when there is one value per key. Keys and values
                // are paired by position, so UserKeys[0] gets UserValues[0], and each pair is
                // committed as it is set.
                if (atts.UserKeys.Count > 0 && atts.UserKeys.Count == atts.UserValues.Count)
                {
                    for (int l = 0; l < atts.UserKeys.Count; l++)
                    {
                        string key = atts.UserKeys[l];
                        string value = atts.UserValues[l];
                        bool added = obj.Attributes.SetUserString(key, value);
                        obj.CommitChanges();
                    }
                }
            }
        }
        protected override System.Drawing.Bitmap Icon => GraphicStatics3D.Properties.Resources._4g_3_UpdateAttributes;
        public override Guid ComponentGuid => new Guid("1D98ED8F-0857-4178-AE95-A5E7AF01D898");
    }
}
