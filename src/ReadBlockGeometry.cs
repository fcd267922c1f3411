/*
 * Extracts the contents and placement of one block instance in the active Rhino document, given
 * its GUID. SolveInstance runs a chain of checks: empty id, object not found, invalid object,
 * object not an InstanceObject, and invalid instance. Each failure stops with a runtime message
 * and sets the component message to Error. On success, AA_Document.ExtractData_Block supplies the
 * contained objects, their attributes and the instance and definition names. Each object is
 * converted to Grasshopper geometry and, if valid, adds one entry to six aligned lists; the
 * instance's own plane, bounding box, visibility and user strings are then added and all thirteen
 * outputs are set together.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using Rhino.DocObjects;
using System.Collections.Specialized;

namespace GraphicStatics3D
{
    /// <summary> Read Attributes Component </summary>
    public class ReadBlockGeometry : GH_Component
    {
        /// <summary> Component to read Object Attributes  </summary>
        public ReadBlockGeometry()
          : base("Read Block Geometry", "Read Block", "Read all underlying geometry within a block",
              Universal.Plugin(), Universal.SubC_U7_Rhino())
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// This is a generic input read into a Guid that starts as Guid.Empty, which the first
        /// check treats as no id.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("GUID", "ID", "Block ID (GUID). Make sure to use only blocks!", GH_ParamAccess.item);
        }
        /// <summary>
        /// The per-object outputs, from geometry at 2 to layer path at 7, share one length and
        /// order. Definition, instance, plane, box and visibility hold one entry each, while the
        /// user-string lists hold one entry per string.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Definition", "bD", "Name of the block definition (in BlockManager)", GH_ParamAccess.list);
            pManager.AddTextParameter("Instance", "bI", "Name of the block instance (in Properties)", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Geometry", "Geo", "Geomtry of the each object in the block", GH_ParamAccess.list);
            pManager.AddTextParameter("Names", "gN", "Name of the each object in the block", GH_ParamAccess.list);
            pManager.AddTextParameter("Types", "gT", "Type of the each object in the block", GH_ParamAccess.list);
            pManager.AddColourParameter("Colours", "gC", "Colour of the each object in the block", GH_ParamAccess.list);
            pManager.AddTextParameter("Layers", "gL", "Layer of the each object in the block", GH_ParamAccess.list);
            pManager.AddTextParameter("Path", "gP", "Layer Path of the each object in the block", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Plane", "bP", "Local plane of the block", GH_ParamAccess.list);
            pManager.AddBoxParameter("BBox", "bB", "Bounding box of the block", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Visibility", "bV", "Visibility of the object", GH_ParamAccess.list);
            pManager.AddTextParameter("B. U. Keys", "uK", "Keys in User Strings attached to this block", GH_ParamAccess.list);
            pManager.AddTextParameter("B. U. Values", "uV", "Values in User Strings attached to this block", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //get document
            Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

            //Input variables
            Guid id = Guid.Empty;
            DA.GetData(0, ref id);

            //clear messages
            Message = string.Empty;

            //get rhino block instance
            if (id == Guid.Empty)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"No ID");
                Message = "Error";
            }
            else
            {
                // FindId returns null for an id that is not in the document, and that case is
                // reported separately from an invalid object.
                RhinoObject rhinoObject = rhinoDoc.Objects.FindId(id);
                if (rhinoObject == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Algorithm couldn't find RhinoObject. Check ID.");
                    Message = "Error";
                }
                else if (!rhinoObject.IsValid)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"RhinoObject is invalid");
                    Message = "Error";
                }
                else
                {
                    // The as-cast yields null for any object that is not a block instance, such as
                    // a curve id, so ids that are not blocks stop here.
                    Rhino.DocObjects.InstanceObject blockInstance = rhinoObject as Rhino.DocObjects.InstanceObject;
                    if (blockInstance == null)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Algorithm couldn't convert InstanceObject. Check ID.");
                        Message = "Error";
                    }
                    else if (!blockInstance.IsValid)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"InstanceObject is invalid");
                        Message = "Error";
                    }
                    else
                    {
                        //get data
                        bool worked1 = AA_Document.ExtractData_Block(blockInstance, out List<RhinoObject> rhinoObjects, out List<ObjectAttributes> objAttributes,
                                out List<string> uniqueBaseGuids, out string blockInstanceName, out string blockDefinitionName);
                        // ExtractData_Block reports failure through its return value, and its out
                        // values are not read in that case.
                        if (!worked1)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Error while extracting the geometry");
                            Message = "Error";
                        }
                        else
                        {
                            // Definition name, instance name and visibility are wrapped as
                            // one-element lists because their outputs use list access.
                            List<string> defNames = new List<string>(1) { blockDefinitionName };
                            List<string> iNames = new List<string>(1) { blockInstanceName };
                            List<bool> vis = new List<bool>(1) { blockInstance.Attributes.Visible };
                            List<string> uKeys = new List<string>();
                            List<string> uValues = new List<string>();
                            List<Plane> planes = new List<Plane>();
                            List<Box> bboxes = new List<Box>();

                            List<IGH_GeometricGoo> geometry = new List<IGH_GeometricGoo>();
                            List<string> gNames = new List<string>();
                            List<string> gTypes = new List<string>();
                            List<System.Drawing.Color> gColours = new List<System.Drawing.Color>();
                            List<string> gLayers = new List<string>();
                            List<string> gLayersPaths = new List<string>();
                            //foreach RhinoObject
                            for (int i = 0; i < rhinoObjects.Count; i++)
                            {
                                //get data
                                RhinoObject rhinoObj = rhinoObjects[i];
                                // Indexing requires objAttributes to hold at least as many entries
                                // as rhinoObjects, with entry i describing object i.
                                ObjectAttributes attr = objAttributes[i];

                                //convert object to Grasshopper object
                                IGH_GeometricGoo convertedGeo = AA_Document.ConvertFromRhinoToGH(rhinoObj);
                                //check if it's valid
                                if (convertedGeo != null && convertedGeo.IsValid)
                                {
                                    // Objects that fail conversion or are invalid add nothing to
                                    // any of the six per-object lists. Those lists therefore stay
                                    // aligned with each other but can be shorter than
                                    // rhinoObjects.
                                    geometry.Add(convertedGeo);
                                    gNames.Add(rhinoObj.Name);
                                    // The type comes from the converted Grasshopper goo's
                                    // TypeName, not from the Rhino object type.
                                    gTypes.Add(convertedGeo.TypeName);
                                    // This reports the attribute's ObjectColor even when the
                                    // object takes its display colour from its layer or another
                                    // source.
                                    gColours.Add(attr.ObjectColor);

                                    //Layer
                                    var layer = rhinoDoc.Layers.FindIndex(attr.LayerIndex);
                                    // A missing or invalid layer adds empty strings instead of
                                    // being skipped, which keeps both layer lists aligned with the
                                    // geometry.
                                    if (layer != null && layer.IsValid)
                                    {
                                        gLayers.Add(layer.Name);
                                        gLayersPaths.Add(layer.FullPath);
                                    }
                                    else
                                    {
                                        gLayers.Add("");
                                        gLayersPaths.Add("");
                                    }
                                }
                            }

                            //user attributes defined with Block
                            if (blockInstance.Attributes.UserStringCount > 0)
                            {
                                //get payload
                                NameValueCollection uStrings = blockInstance.Attributes.GetUserStrings();
                                // Keys and values stay parallel, with entry i of each taken from
                                // the same user string.
                                for (int i = 0; i < uStrings.Count; i++)
                                {
                                    uKeys.Add(uStrings.GetKey(i));
                                    uValues.Add(uStrings.Get(i));
                                }
                            }
                            else
                            {
                                // With no user strings, both lists stay empty and so do their
                                // outputs.
                                List<string> emptyList = new List<string>(0);
                                uKeys.AddRange(emptyList);
                                uValues.AddRange(emptyList);
                            }

                            //get data about instance
                            Plane plane = Plane.WorldXY;
                            // Transforming WorldXY by the instance transform gives the instance's
                            // local frame. For example, a transform that rotates 90 degrees about
                            // Z and then moves by (10,0,0) yields origin (10,0,0) with its X axis
                            // along world Y.
                            Transform instXform = blockInstance.InstanceXform;
                            plane.Transform(instXform);
                            // An invalid plane is output as Plane.Unset, so the plane output still
                            // has exactly one entry.
                            if (plane.IsValid) planes.Add(plane); else planes.Add(Plane.Unset);

                            //get bbox
                            BoundingBox bbox = blockInstance.Geometry.GetBoundingBox(plane, out Box bboxbox);
                            // The box is aligned to the instance plane. An invalid result becomes
                            // Box.Unset, again keeping exactly one entry.
                            if (bboxbox.IsValid) bboxes.Add(bboxbox); else bboxes.Add(Box.Unset);

                            //output data
                            DA.SetDataList(0, defNames);
                            // Outputs are set in registration order and only on this success path,
                            // so any earlier error leaves every output empty.
                            DA.SetDataList(1, iNames);
                            DA.SetDataList(2, geometry);
                            DA.SetDataList(3, gNames);
                            DA.SetDataList(4, gTypes);
                            DA.SetDataList(5, gColours);
                            DA.SetDataList(6, gLayers);
                            DA.SetDataList(7, gLayersPaths);
                            DA.SetDataList(8, planes);
                            DA.SetDataList(9, bboxes);
                            DA.SetDataList(10, vis);
                            DA.SetDataList(11, uKeys);
                            DA.SetDataList(12, uValues);
                        }
                    }
                }
            }
        }

        //set icon
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // The icon bitmap comes from the plugin's embedded resources.
                return GraphicStatics3D.Properties.Resources._4g_2_ReadBlock;
            }
        }
        //set component guid
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved instances of the component by this id, so it must stay
            // fixed.
            get { return new Guid("EA8A44A8-066F-4677-BBAA-ED2E85C63951"); }
        }
    }
}
