/*
 * Bakes a list of Grasshopper geometry into the active Rhino document as separate objects whenever
 * the Bake toggle is true. It reads the objects, optional per-object attributes and an optional
 * parent layer path, then pads the attributes so every object has one. After resolving the parent
 * layer, it bakes each object through AA_Document, using either its own attributes or default ones
 * placed on the parent layer. No outputs are set and no baked ids are kept.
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
    public class BakeObjects2 : GH_Component
    {
        ///<summary> Component for Object (Geometry) baking. </summary>
        public BakeObjects2()
          : base("Bake Object V2", "Bake Object V2",
              "Bake Object (Point / Curve, Circle, Arc, Line, Rectangle / Surface, Brep, Box / Mesh, SubD)",
              Universal.Plugin(), Universal.SubC_U7_Rhino())
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Input order fixes the indices read in SolveInstance and the two Optional flags:
        /// attributes at 2 and layer path at 3.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Bake", "Bake", "Bake when true", GH_ParamAccess.item, false);
            pManager.AddGeometryParameter("Objects", "Obj", "Objects to bake", GH_ParamAccess.list);
            pManager.AddGenericParameter("Attributes", "OA", "Object Attributes (Optional)", GH_ParamAccess.list);
            pManager.AddTextParameter("Parent Layer Path", "Path", "Parent Layer Path (Optional). Layers should be separated with '::' in a string.", GH_ParamAccess.item);

            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }
        /// <summary>
        /// There is no check for existing objects, so every solution that runs with Bake true
        /// writes another copy of all objects into the document.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get document
            Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

            //Input variables
            bool bakeRun = false;
            DA.GetData(0, ref bakeRun);

            List<IGH_GeometricGoo> objs = new List<IGH_GeometricGoo>();
            DA.GetDataList(1, objs);

            List<CustomObjectAttributes> attrs = new List<CustomObjectAttributes>();
            DA.GetDataList(2, attrs);

            string parentLayerPath = "";
            DA.GetData(3, ref parentLayerPath);

            //MAIN
            if (bakeRun)
            {
                // This is decided before padding, so it only reflects whether any attributes were
                // connected.
                bool useAttributes = attrs.Count > 0;

                //input attributes to objects
                if (attrs.Count > 0 && attrs.Count < objs.Count)
                {
                    // The last attribute is repeated until the list matches the object count. For
                    // example, 1 attribute and 3 objects give a0, a0, a0.
                    for (int i = attrs.Count; i < objs.Count; i++)
                    {
                        attrs.Add(attrs[attrs.Count - 1]);
                    }
                }

                Rhino.DocObjects.Layer parentLayer;
                if (string.IsNullOrEmpty(parentLayerPath))
                {
                    parentLayer = rhinoDoc.Layers.CurrentLayer;
                }
                else
                {
                    // If RecreateLayerPath reports failure, the current layer is used. On success,
                    // the last layer in the returned list becomes the parent.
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

                //bake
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
                        Rhino.DocObjects.ObjectAttributes oAttr = AA_Document.CreateObjectAttributes(rhinoDoc, layer, attr.ObjectName, attr.ObjectColour, attr.PlotColour, attr.ColourSource, attr.LinetypeIndex, attr.MaterialIndex, attr.PlotWeight, attr.UserKeys, attr.UserValues);
                        // The return value is not read, so the loop moves on to the next object
                        // either way.
                        AA_Document.Bake_Geometry(objs[i], oAttr, rhinoDoc);
                    }
                    else
                    {
                        // Default attributes with only the layer index set put the object on the
                        // parent layer.
                        Rhino.DocObjects.ObjectAttributes oAttr = AA_Document.CreateObjectAttributes();
                        oAttr.LayerIndex = parentLayer.Index;
                        AA_Document.Bake_Geometry(objs[i], oAttr, rhinoDoc);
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
                return GraphicStatics3D.Properties.Resources._4g_1_BakeGeometry2;
            }
        }

        //set component guid
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved instances of the component by this id, so it must stay
            // fixed.
            get { return new Guid("f0b11593-5237-47a0-a52d-cc9e59472703"); }
        }
    }
}
