/*
 * Reads the attributes of one object in the active Rhino document, identified by the GUID on the
 * single input, and writes them to fourteen outputs. SolveInstance first looks the object up; if
 * it is missing or invalid, it reports a warning and sets the message to Error. Otherwise it
 * gathers the name, annotation text, layer name and full path, type, visibility, colours, colour
 * source, linetype, material, plot weight and user strings. The colour source becomes an integer
 * code and the user strings become two parallel lists. Each value is written to the output whose
 * index matches its registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;

namespace GraphicStatics3D
{
    /// <summary> Read Attributes Component </summary>
    public class ReadAttributes : GH_Component
    {
        /// <summary> Component to read Object Attributes  </summary>
        public ReadAttributes()
          : base("Read Object Attributes", "Read Attributes", "Read Object Attributes. Use this component only for referenced geometry from Rhino document.",
              Universal.Plugin(), Universal.SubC_U7_Rhino())
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This is a generic input, which SolveInstance reads into a Guid that starts as
            // Guid.Empty.
            pManager.AddGenericParameter("GUID", "ID", "Geometry ID (GUID - Globally Unique Identifier)", GH_ParamAccess.item);
        }
        /// <summary>
        /// Output indices 0 to 13 here must match the SetData calls at the end of SolveInstance.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Object Name", "Name", "Object Name", GH_ParamAccess.item);
            pManager.AddTextParameter("Text Display", "Text", "Text display for annotation objects", GH_ParamAccess.item);
            pManager.AddTextParameter("Layer Name", "Layer", "Layer Name", GH_ParamAccess.item);
            pManager.AddTextParameter("Full Layer Path", "Path", "Full Layer Path. Layers are separated with '::'", GH_ParamAccess.item);
            pManager.AddTextParameter("Object Type", "type", "Object Type", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Object Visibility", "vis", "Object Visibility", GH_ParamAccess.item);
            pManager.AddColourParameter("Object Colour", "O.Col", "Object Colour", GH_ParamAccess.item);
            pManager.AddColourParameter("Plot Colour", "P.Col", "Plot Colour", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Colour Source", "source", "Colour Source: 0-Layer, 1-Object, 2-Material, 3-Parent", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Linetype Index", "ln", "Linetype Index", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Material Index", "mtl", "Material Index", GH_ParamAccess.item);
            pManager.AddNumberParameter("Plot Weight", "pw", "Plot weight in mm (x=0 default, x<0 don't plot)", GH_ParamAccess.item);
            pManager.AddTextParameter("User Keys", "u.key", "User Keys", GH_ParamAccess.list);
            pManager.AddTextParameter("User Values", "u.val", "User Values", GH_ParamAccess.list);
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

            //get rhino object
            Rhino.DocObjects.RhinoObject rhinoObject = Rhino.RhinoDoc.ActiveDoc.Objects.Find(id);
            // A missing or invalid object leaves every output unset and flags the component with a
            // warning and Error. The message is cleared before this check, so a later valid id
            // removes the flag.
            if (rhinoObject == null || !rhinoObject.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Pease input a valid 'Id' from Referenced Geometry");
                Message = "Error";
            }
            else
            {
                //get name
                string name = "";
                // A null or empty name becomes an empty string, so the name output never receives
                // null.
                if (!string.IsNullOrEmpty(rhinoObject.Name)) name = rhinoObject.Name;

                //get annotation display string
                string text = "";
                // Only annotation objects provide display text; for every other type the text
                // output is empty.
                if (rhinoObject.ObjectType == Rhino.DocObjects.ObjectType.Annotation)
                {
                    Rhino.DocObjects.AnnotationObjectBase dim = rhinoObject as Rhino.DocObjects.AnnotationObjectBase;
                    text = dim.DisplayText;
                }

                //get layer name
                string layer = rhinoDoc.Layers.FindIndex(rhinoObject.Attributes.LayerIndex).Name;
                // Both layer values come from the layer at the object's layer index. FullPath
                // joins the parent layer names with '::'.
                string layerPath = rhinoDoc.Layers.FindIndex(rhinoObject.Attributes.LayerIndex).FullPath;

                //get type
                string uType = rhinoObject.ObjectType.ToString();

                //get visibility
                bool vis = rhinoObject.Visible;

                //get object colour
                System.Drawing.Color objC = rhinoObject.Attributes.ObjectColor;
                System.Drawing.Color plotC = rhinoObject.Attributes.PlotColor;
                // The four ObjectColorSource values map to 0 to 3 as listed on the Colour Source
                // output, and 0 is also the starting value.
                int cSource = 0;
                if (rhinoObject.Attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromLayer) cSource = 0;
                else if (rhinoObject.Attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromObject) cSource = 1;
                else if (rhinoObject.Attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromMaterial) cSource = 2;
                else if (rhinoObject.Attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromParent) cSource = 3;

                //get linetype
                int lnIndex = rhinoObject.Attributes.LinetypeIndex;

                //get material
                int mtlIndex = rhinoObject.Attributes.MaterialIndex;

                //get plot weight
                double plotWeight = rhinoObject.Attributes.PlotWeight;

                //get uStrings
                System.Collections.Specialized.NameValueCollection uStrings = rhinoObject.Attributes.GetUserStrings();
                // Keys and values go into parallel lists, so entry i of one matches entry i of the
                // other. For example, user strings a=1 and b=2 give keys [a, b] and values [1, 2].
                List<string> uKeys = new List<string>();
                List<string> uValues = new List<string>();
                for (int i = 0; i < uStrings.Count; i++)
                {
                    uKeys.Add(uStrings.GetKey(i));
                    uValues.Add(uStrings.Get(i));
                }

                //output variables
                DA.SetData(0, new GH_String(name));
                // Each SetData index matches the output registered at the same position.
                DA.SetData(1, new GH_String(text));
                DA.SetData(2, new GH_String(layer));
                DA.SetData(3, new GH_String(layerPath));
                DA.SetData(4, new GH_String(uType));
                DA.SetData(5, new GH_Boolean(vis));
                DA.SetData(6, new GH_Colour(objC));
                DA.SetData(7, new GH_Colour(plotC));
                DA.SetData(8, new GH_Integer(cSource));
                DA.SetData(9, new GH_Integer(lnIndex));
                DA.SetData(10, new GH_Integer(mtlIndex));
                DA.SetData(11, new GH_Number(plotWeight));
                DA.SetDataList(12, uKeys);
                DA.SetDataList(13, uValues);
            }
        }

        //set icon
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // The icon bitmap comes from the plugin's embedded resources.
                return GraphicStatics3D.Properties.Resources._4g_1_ReadAttributes;
            }
        }
        //set component guid
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved instances of the component by this id, so it must stay
            // fixed.
            get { return new Guid("6eb44ccc-310c-4f9d-9980-0ef2feaa376f"); }
        }
    }
}
