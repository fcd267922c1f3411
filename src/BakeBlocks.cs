/*
 * Bakes a list of Grasshopper geometry into the active Rhino document, groups the baked objects
 * into a new named block definition and places instances of it at one or more planes.
 * SolveInstance reads all eleven inputs and stops with an error when a definition with the given
 * name already exists. Otherwise it resolves a parent layer and bakes each object with its own
 * attributes or with plain defaults, then looks the baked ids up again as Rhino objects. Only
 * those objects feed the block definition, and only a valid definition is then placed using the
 * optional block attributes. The layer, attribute, bake, define and place steps are handled by
 * helpers on AA_Document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;

namespace GraphicStatics3D
{
    /// <summary> Compoenent for geometry baking in Rhino document </summary>
    public class BakeBlocks : GH_Component
    {
        ///<summary> Component for Object (Geometry) baking. </summary>
        public BakeBlocks()
          : base("Bake Blocks", "Bake Blocks",
              "Bake Blocks (Point / Curve, Circle, Arc, Line, Rectangle / Surface, Brep, Box / Mesh, SubD)",
              Universal.Plugin(), Universal.SubC_U7_Rhino())
        { }
        /// <summary>
        /// Secondary exposure puts this component in the second group of its subcategory, below
        /// primary components such as Bake Object V2.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registration order fixes the indices SolveInstance reads, from 0 for the bake toggle to
        /// 10 for the url tag, and the indices used by the Optional flags below. Inserting or
        /// reordering a parameter means updating both places.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The toggle defaults to false, so nothing is written to the document until it is set
            // to true.
            pManager.AddBooleanParameter("Bake", "Bake", "Bake when true", GH_ParamAccess.item, false);
            // The name serves both as the key for the duplicate check and as the name of the new
            // definition.
            pManager.AddTextParameter("Block Name", "Name", "Block Name (if Name already exists in BlockManager, this block will be ignored)", GH_ParamAccess.item);
            // With list access, every item becomes one object inside the same block.
            pManager.AddGeometryParameter("Block Objects", "Obj", "Objects in the block", GH_ParamAccess.list);
            // Items are read as CustomObjectAttributes. When there are fewer attributes than
            // objects, the last attribute is reused for the remaining objects.
            pManager.AddGenericParameter("Object Attributes", "OA", "Object Attributes (Optional)", GH_ParamAccess.list);
            // The base plane is passed to both DefineBlock and PlaceBlock.
            pManager.AddPlaneParameter("Block Base Plane", "base", "Block Base Plane", GH_ParamAccess.item, Plane.WorldXY);
            // This defaults to a single WorldXY plane, and the whole list goes to PlaceBlock in
            // one call.
            pManager.AddPlaneParameter("Block Position", "pos", "Block's position and orientation defined with plane", GH_ParamAccess.list, Plane.WorldXY);
            pManager.AddGenericParameter("Block Attributes", "BA", "Block Attributes (Optional)", GH_ParamAccess.item);
            pManager.AddTextParameter("Parent Layer Path", "Path", "Parent Layer Path (Optional). Layers should be separated with '::' in a string.", GH_ParamAccess.item);
            pManager.AddTextParameter("Description", "text", "Description of the block (Optional)", GH_ParamAccess.item);
            pManager.AddTextParameter("Url", "url", "Url link for the block (Optional)", GH_ParamAccess.item);
            pManager.AddTextParameter("Url Tag", "urlT", "Url tag for the block (Optional)", GH_ParamAccess.item);

            // Object attributes, block attributes, layer path, description, url and url tag may be
            // left unconnected.
            pManager[3].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
            pManager[8].Optional = true;
            pManager[9].Optional = true;
            pManager[10].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }
        /// <summary>
        /// All inputs are read before any check, so the duplicate-name error below is raised
        /// whether or not Bake is true.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get document
            Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

            //Input variables
            bool bakeRun = false;
            DA.GetData(0, ref bakeRun);

            string blockName = "";
            DA.GetData(1, ref blockName);

            List<IGH_GeometricGoo> objs = new List<IGH_GeometricGoo>();
            DA.GetDataList(2, objs);

            // This list stays empty when input 3 is unconnected, which switches the bake loop to
            // default attributes.
            List<CustomObjectAttributes> attrs = new List<CustomObjectAttributes>();
            DA.GetDataList(3, attrs);

            Plane blockBase = Plane.WorldXY;
            DA.GetData(4, ref blockBase);

            List<Plane> blockPos = new List<Plane>();
            DA.GetDataList(5, blockPos);

            CustomObjectAttributes blockAttr = new CustomObjectAttributes();
            DA.GetData(6, ref blockAttr);

            string parentLayerPath = "";
            DA.GetData(7, ref parentLayerPath);

            string blockDesc = "";
            DA.GetData(8, ref blockDesc);

            string blockUrl = "";
            DA.GetData(9, ref blockUrl);

            string blockUrlTag = "";
            DA.GetData(10, ref blockUrlTag);

            //MAIN
            if (rhinoDoc.InstanceDefinitions.Find(blockName) != null)
            {
                // The error is raised on every solution while the name exists, including right
                // after this component's own bake. As a result, this component never adds a second
                // definition with the same name.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"'{blockName}' block name already exists. New block will not be created.");
            }
            else
            {
                //Proceed with bake
                if (bakeRun == false) return;

                //set parent layer
                Rhino.DocObjects.Layer parentLayer;
                // An empty path keeps the objects on the document's current layer.
                if (string.IsNullOrEmpty(parentLayerPath))
                {
                    parentLayer = rhinoDoc.Layers.CurrentLayer;
                }
                else
                {
                    // Black is the colour handed to RecreateLayerPath for the path. If it reports
                    // failure, the current layer is used; otherwise the last entry of the returned
                    // list becomes the parent.
                    bool created = AA_Document.RecreateLayerPath(parentLayerPath, System.Drawing.Color.Black, true, false, rhinoDoc, out var layers);
                    if (!created)
                    {
                        parentLayer = rhinoDoc.Layers.CurrentLayer;
                    }
                    else
                    {
                        parentLayer = layers[layers.Count - 1];
                    }
                }

                //input attributes to objects
                bool useAttributes = attrs != null && attrs.Count > 0;
                // The attribute list is padded by repeating its last entry, so attrs[i] exists for
                // every object. For example, 2 attributes and 5 objects give a0, a1, a1, a1, a1.
                // Attributes beyond the object count are never reached by the loop.
                if (attrs.Count > 0 && attrs.Count < objs.Count)
                {
                    for (int i = attrs.Count; i < objs.Count; i++)
                    {
                        attrs.Add(attrs[attrs.Count - 1]);
                    }
                }

                //bake
                List<Guid> gIds = new List<Guid>();
                // Objects are baked one at a time. A failed bake or an empty id is skipped, so
                // gIds can be shorter than objs and lose the index link to it.
                for (int i = 0; i < objs.Count; i++)
                {
                    if (useAttributes)
                    {
                        CustomObjectAttributes attr = attrs[i];
                        Rhino.DocObjects.Layer layer;
                        // A non-empty layer name is resolved by CreateOrSetLayer beneath
                        // parentLayer, using the attribute's layer colour.
                        if (!string.IsNullOrEmpty(attr.LayerName))
                        {
                            layer = AA_Document.CreateOrSetLayer(attr.LayerName, attr.LayerColour, parentLayer, true, true, false, rhinoDoc);
                        }
                        else
                        {
                            layer = parentLayer; //when layer name in CustomObjectAttributes is null or empty we don't need to create new layer, we use the parent layer
                        }
                        // The remaining CustomObjectAttributes fields, including the parallel
                        // UserKeys and UserValues lists, go into a Rhino ObjectAttributes tied to
                        // the chosen layer.
                        Rhino.DocObjects.ObjectAttributes oAttr = AA_Document.CreateObjectAttributes(rhinoDoc, layer, attr.ObjectName, attr.ObjectColour, attr.PlotColour, attr.ColourSource, attr.LinetypeIndex, attr.MaterialIndex, attr.PlotWeight, attr.UserKeys, attr.UserValues);
                        bool baked = AA_Document.Bake_Geometry(objs[i], oAttr, rhinoDoc, out Guid outId);
                        if (baked && outId != Guid.Empty)
                        {
                            gIds.Add(outId);
                        }
                    }
                    else
                    {
                        // Without attributes, each object gets default ObjectAttributes with only
                        // the layer index set to the parent layer.
                        Rhino.DocObjects.ObjectAttributes oAttr = AA_Document.CreateObjectAttributes();
                        oAttr.LayerIndex = parentLayer.Index;
                        bool baked = AA_Document.Bake_Geometry(objs[i], oAttr, rhinoDoc, out Guid outId);
                        if (baked && outId != Guid.Empty)
                        {
                            gIds.Add(outId);
                        }
                    }
                }

                //collect RhinoObjects for nested Block definitions
                List<Rhino.DocObjects.RhinoObject> rhinoObjects = new List<Rhino.DocObjects.RhinoObject>();
                // Each baked id is looked up again in the document and kept only if it resolves to
                // a valid RhinoObject, because DefineBlock takes objects rather than ids.
                for (int i = 0; i < gIds.Count; i++)
                {
                    Rhino.DocObjects.RhinoObject rObj = rhinoDoc.Objects.FindId(gIds[i]);
                    if (rObj != null && rObj.IsValid) rhinoObjects.Add(rObj);
                }

                //if baking geometry failed for all items
                if (rhinoObjects.Count < 1)
                {
                    // If no object survived, the method ends without defining or placing a block.
                    // Any objects that were baked stay in the document.
                    return;
                }

                //define Block
                bool blockBaked = AA_Document.DefineBlock(rhinoDoc, blockName, rhinoObjects, blockBase, blockDesc, blockUrl, blockUrlTag, false, true, out var blockInstanceDef);

                //place Block
                if (blockBaked && blockInstanceDef != null && blockInstanceDef.IsValid)
                {
                    //create block attrs
                    Rhino.DocObjects.ObjectAttributes oAttr;
                    // Block attributes follow the same layer rule as the per-object attributes.
                    // Either way, the result is passed to PlaceBlock together with the base plane
                    // and the full position list.
                    if (blockAttr != null)
                    {
                        Rhino.DocObjects.Layer layer;
                        if (!string.IsNullOrEmpty(blockAttr.LayerName))
                        {
                            layer = AA_Document.CreateOrSetLayer(blockAttr.LayerName, blockAttr.LayerColour, parentLayer, true, true, false, rhinoDoc);
                        }
                        else
                        {
                            //when layer name in CustomObjectAttributes is null or empty we don't need to create new layer, we use the parent layer
                            layer = parentLayer;
                        }
                        oAttr = AA_Document.CreateObjectAttributes(rhinoDoc, layer, blockAttr.ObjectName, blockAttr.ObjectColour, blockAttr.PlotColour,
                            blockAttr.ColourSource, blockAttr.LinetypeIndex, blockAttr.MaterialIndex, blockAttr.PlotWeight, blockAttr.UserKeys, blockAttr.UserValues);
                    }
                    else
                    {
                        oAttr = AA_Document.CreateObjectAttributes();
                    }

                    //place block instance
                    AA_Document.PlaceBlock(rhinoDoc, blockInstanceDef, oAttr, blockBase, blockPos, false, out var placedIds);
                }
            }
        }

        //set icon
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // The icon bitmap comes from the plugin's embedded resources.
                return GraphicStatics3D.Properties.Resources._4g_2_BakeBlocks;
            }
        }

        //set component guid
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved instances of the component by this id, so it must stay
            // fixed.
            get { return new Guid("29e4fbe7-51b3-485f-b0d9-762c5b9ebf5b"); }
        }
    }
}
