using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using System.Drawing;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using RH = Rhino.RhinoDoc;

namespace GraphicStatics3D
{
    /*Code references:
    //https://discourse.mcneel.com/t/problem-with-rhino-makering/142054
    //https://developer.rhino3d.com/api/NET/html/M_Rhino_Geometry_BoundingBox_MakeRing
    //check if text is legit = https://developer.rhino3d.com/api/RhinoCommon/html/P_Rhino_DocObjects_Layer_Name.htm
    */
    public class BakeObject : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public constructor without any arguments.
        /// Category represents the Tab in which the component will appear, Subcategory the panel.
        /// </summary>
        public BakeObject()
          : base("Bake Object", "Bake Object", "Bake Object (Point / Curve, Circle, Arc, Line, Rectangle / Surface, Brep, Box / Mesh, SubD)",
                Universal.Plugin(),
                Universal.SubC_U7_Rhino())
        {
        }

        // Display information for ResourceX
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter(Y.Text("Bake"), "Bake", Y.Text("Bake when true"), GH_ParamAccess.item, false);
            pManager.AddGeometryParameter(Y.Text("Objects"), "Obj", Y.Text("Object to bake"), GH_ParamAccess.list);
            pManager.AddTextParameter(Y.Text("Object name"), "O.Name", Y.Text("Object name (Optional)"), GH_ParamAccess.list);
            pManager.AddColourParameter(Y.Text("Object colour"), "O.Col", Y.Text("Object colour (Optional)"), GH_ParamAccess.list);
            pManager.AddTextParameter(Y.Text("Layer name"), "L.Name", Y.Text("Layer name (Optional)"), GH_ParamAccess.item);
            pManager.AddColourParameter(Y.Text("Layer colour"), "L.Col", Y.Text("Layer colour (Optional)"), GH_ParamAccess.item, Color.Black);
            pManager.AddTextParameter(Y.Text("Parent layer name"), "P.Name", Y.Text("Parent layer name (Optional)"), GH_ParamAccess.item);
            pManager.AddColourParameter(Y.Text("Parent layer colour"), "P.Col", Y.Text("Parent layer colour (Optional)"), GH_ParamAccess.item, Color.Black);
            
            pManager[0].Optional = true;//Boolean
            pManager[1].Optional = true;//Objects
            pManager[2].Optional = true;//Object name(s)
            pManager[3].Optional = true;//Object colour(s)
            pManager[4].Optional = true;//Layer name
            pManager[5].Optional = true;//Layer Colour
            pManager[6].Optional = true;//parent Layer name
            pManager[7].Optional = true;//parent Layer colour

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // work in active doc
            Rhino.RhinoDoc doc = RhinoDoc.ActiveDoc;
            // Nothing is written to the document unless this is true; without it the solve only
            // pads the lists.
            bool inAdd = false;
            DA.GetData<Boolean>(0, ref inAdd);

            List<IGH_GeometricGoo> inputObjects = new List<IGH_GeometricGoo>();
            DA.GetDataList(1, inputObjects);

            List<string> inObjectName = new List<string>();
            DA.GetDataList(2, inObjectName);

            List<Color> inObjectColour = new List<Color>();
            DA.GetDataList(3, inObjectColour);

            string inLayerName = "";
            DA.GetData<String>(4, ref inLayerName);

            Color inLayerColour = new Color();
            DA.GetData<Color>(5, ref inLayerColour);

            string inParentLayerName = "";
            DA.GetData<String>(6, ref inParentLayerName);

            Color inParentLayerColour = new Color();
            DA.GetData<Color>(7, ref inParentLayerColour);
            
            
            bool oColors_present = false;
            if (inObjectColour.Count > 0) oColors_present = true;

            bool layerName_present = false;
            // Whitespace-only names count as absent, so they never reach layer creation.
            if (!string.IsNullOrEmpty(inLayerName) && !string.IsNullOrWhiteSpace(inLayerName)) layerName_present = true;
             
            bool pLayerName_present = false;
            if (!string.IsNullOrEmpty(inParentLayerName) && !string.IsNullOrWhiteSpace(inParentLayerName)) pLayerName_present = true;
            
            bool layerColour_present = false;
            // This only checks that the colour is not empty, so a connected black colour still
            // counts as present.
            if (!inLayerColour.IsEmpty) layerColour_present = true;
            
            bool pLayerColour_present = false;
            if (!inParentLayerColour.IsEmpty) pLayerColour_present = true;



            // prepare object inputs for processing 
            if (inObjectName.Count < 1) inObjectName.Add("");
            // This loop and the colour loop below only change a local copy, so the lists
            // themselves are left as they are.
            for (int i = 0; i < inObjectName.Count; i++)
            {
                string sName = inObjectName[i];
                if (string.IsNullOrEmpty(sName)) sName = "";
            }

            if (inObjectColour.Count < 1) inObjectColour.Add(Color.Black);
            for (int i = 0; i < inObjectColour.Count; i++)
            {
                Color sName = inObjectColour[i];
                if (sName.IsEmpty) sName = Color.Black;
            }

            // we only add or subtract one to missing oName and oColor coming from grashopper
            // oName/ oColor will only return one if nothing was passed along to the component
            if (inObjectName.Count > 0 && inObjectName.Count < inputObjects.Count)
            {
                var i = inObjectName.Count - 1;
                var sName = inObjectName[i];
                for (var j = inObjectName.Count; j < inputObjects.Count; j++)
                {
                    inObjectName.Add(sName);
                }
            }

            // Same padding for colours, so inObjectColour[i] never goes out of range while baking.
            if (inObjectColour.Count > 0 && inObjectColour.Count < inputObjects.Count)
            {
                var i = inObjectColour.Count - 1;
                var sColor = inObjectColour[i];
                for (var j = inObjectColour.Count; j < inputObjects.Count; j++)
                {
                    inObjectColour.Add(sColor);
                }
            }

            if (inAdd == true)
            {
                int objectsAdded = 0;
                // something to add
                Rhino.DocObjects.Layer lparent = new Rhino.DocObjects.Layer();
                bool visibility = true;
                bool locked = false;

                // let's assign some default colors and visibilities to the parent and child layers
                if(layerColour_present == false ) inLayerColour = Color.Black;
                if(pLayerColour_present == false) inParentLayerColour = Color.Black;

                // Rhino does not handle null values as flawlessly as grasshopper
                if (layerName_present == false && pLayerName_present == false)
                {
                    // if all strings are empty
                    // set the current layer
                    lparent = RH.ActiveDoc.Layers.CurrentLayer;
                }
                else if (layerName_present == false && pLayerName_present == true)
                {
                    // we only have a parent assigned
                    // does layer already exist ? create new if needed
                    lparent = AA_Document.CreateOrSetLayer(inParentLayerName, inParentLayerColour, visibility, locked, RhinoDoc.ActiveDoc);
                }
                else if (layerName_present == true && pLayerName_present == false)
                {
                    // we only have a child assigned
                    // does layer already exist ? create new if needed
                    lparent = AA_Document.CreateOrSetLayer(inLayerName, inLayerColour, visibility, locked, RhinoDoc.ActiveDoc);
                }
                else if (layerName_present == true && pLayerName_present == true)
                {
                    // create or retrieve the layer 
                    var parentLayer = AA_Document.CreateOrSetLayer(inParentLayerName, inParentLayerColour, visibility, locked, RhinoDoc.ActiveDoc);
                    // set the parent Layer and push parent index
                    lparent = AA_Document.CreateOrSetLayer(inLayerName, inLayerColour, parentLayer, true, visibility, locked, RhinoDoc.ActiveDoc);
                }

                for (var i = 0; i < inputObjects.Count; i++)
                {
                    int plottable;
                    // Each object takes its name from the padded list at the same index and starts
                    // with the layer's colour.
                    var atts = AA_Document.CreateObjectAttributes(inObjectName[i], lparent, lparent.Color);

                    // assign colors
                    if (oColors_present) atts.ColorSource = ObjectColorSource.ColorFromObject;
                    else atts.ColorSource = ObjectColorSource.ColorFromLayer;

                    atts.ObjectColor = inObjectColour[i];

                    // Baking happens again on every solve while Bake is true, so recomputing adds
                    // duplicates.
                    AA_Document.Bake_Geometry(inputObjects[i], atts, RhinoDoc.ActiveDoc, out plottable);

                    objectsAdded += plottable;
                }
            }
        }
  
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4g_1_BakeGeometry;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("251b67b4-832a-4e4d-8dd5-1768e90fdaab"); }
        }
    }
}
