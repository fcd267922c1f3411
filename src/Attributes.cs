/*
 * Turns up to eleven optional Grasshopper inputs into one CustomObjectAttributes value on the
 * single output, so other components can reuse one set of layer, naming, colour, plot and
 * user-text settings. SolveInstance reads each input into a local that keeps its starting value
 * when the input gives nothing, then passes all of them to the CustomObjectAttributes constructor.
 * It then checks the user keys the constructor kept against the raw input list. On a mismatch it
 * clears the user data, warns and returns without output. Otherwise it pads the user values with
 * empty strings until they match the keys.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using System.Drawing;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using Grasshopper.Kernel.Data;

namespace GraphicStatics3D
{
    /* Code references:
     //source:https://discourse.mcneel.com/t/use-grasshopper-to-set-color-and-name-of-geometry/29158
     //source:https://developer.rhino3d.com/api/windows/html/T_Rhino_DocObjects_ObjectAttributes.htm
     //source:https://developer.rhino3d.com/api/RhinoCommon/html/M_Rhino_RhinoDoc_AddLayer.htm
     //http://discourse.mcneel.com/t/assign-and-object-to-a-sublayer-with-rhino-python-script-and-grasshopper/45137/3
    */
    public class Attributes : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public constructor without any arguments.
        /// Category represents the Tab in which the component will appear, Subcategory the panel.
        /// </summary>
        public Attributes()
          : base("Attributes", "Attributes",
            "Create Object Attributes. All parameters are optional.",
              Universal.Plugin(), Universal.SubC_U7_Rhino())
        {
        }

        // Display information for ResourceX
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter(Y.Text("Layer name"), "L.Name", Y.Text("Layer name"), GH_ParamAccess.item);
            pManager.AddTextParameter(Y.Text("Object name"), "O.Name", Y.Text("Object name"), GH_ParamAccess.item);
            pManager.AddColourParameter(Y.Text("Layer colour"), "L.Col", Y.Text("Layer colour"), GH_ParamAccess.item, Color.Black);
            pManager.AddColourParameter(Y.Text("Object colour"), "O.Col", Y.Text("Object colour"), GH_ParamAccess.item, Color.Black);
            pManager.AddColourParameter(Y.Text("Plot colour"), "P.Col", Y.Text("Plot colour"), GH_ParamAccess.item, Color.Black);
            // The description gives the number-to-source mapping, and the default of 1 selects the
            // object colour when nothing is connected.
            pManager.AddIntegerParameter(Y.Text("Colour Source"), "source", Y.Text("Colour Source: 0-Layer, 1-Object, 2-Material, 3-Parent"), GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter(Y.Text("Linetype Index"), "ln", Y.Text("Linetype Index"), GH_ParamAccess.item);
            pManager.AddIntegerParameter(Y.Text("Material Index"), "mtl", Y.Text("Material Index"), GH_ParamAccess.item);
            // Per the description, 0 means the default weight and any negative number means the
            // object is not plotted.
            pManager.AddNumberParameter(Y.Text("Plot Weight"), "pw", Y.Text("Plot weight in mm (x=0 default, x<0 don't plot)"), GH_ParamAccess.item);
            pManager.AddTextParameter(Y.Text("User Keys"), "u.key", Y.Text("User Keys"), GH_ParamAccess.list);
            pManager.AddTextParameter(Y.Text("User Values"), "u.val", Y.Text("User Values"), GH_ParamAccess.list);

            // With every input optional the component still solves when nothing is connected, and
            // SolveInstance falls back to its local starting values.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
            pManager[8].Optional = true;
            pManager[9].Optional = true;
            pManager[10].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The output is generic, so it carries the CustomObjectAttributes instance as it is
            // and does not convert it to a Rhino type.
            pManager.AddGenericParameter("Attributes", "OA", "Object Attributes", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The return value of GetData is ignored, so an unconnected or empty input leaves this
            // empty string in place.
            string nameLayer = "";
            DA.GetData(0, ref nameLayer);

            String nameObject = "";
            DA.GetData(1, ref nameObject);

            Color colorLayer = Color.Black;
            DA.GetData(2, ref colorLayer);

            Color colorObject = Color.Empty;
            DA.GetData(3, ref colorObject);

            Color colorPlot= Color.Empty;
            DA.GetData(4, ref colorPlot);

            int colourSource = 0;
            DA.GetData(5, ref colourSource);

            int linetypeIndex = 0;
            DA.GetData(6, ref linetypeIndex);

            int materialIndex = 0;
            DA.GetData(7, ref materialIndex);

            double plotWeightMM = 0.0;
            DA.GetData(8, ref plotWeightMM);

            List<string> userKeys = new List<string>();
            DA.GetDataList(9, userKeys);

            List<string> userValues = new List<string>();
            DA.GetDataList(10, userValues);

            // The user key and value lists go in as read, and the checks below compare them with
            // what the new object holds.
            CustomObjectAttributes objectDate = new CustomObjectAttributes(nameLayer, nameObject, colorLayer, colorObject,colorPlot, colourSource,linetypeIndex,materialIndex,plotWeightMM,userKeys,userValues);

            // If the input had keys but the object holds a different number, the constructor
            // dropped some, for example four input keys with one blank leaves three.
            if (userKeys != null && userKeys.Count > 0 && userKeys.Count != objectDate.UserKeys.Count)
            {
                // something wrong on initial time read of the keys
                objectDate.UserKeys = null;
                // User keys and values are cleared together, so a partly rejected key list never
                // reaches the output.
                objectDate.UserValues = null;
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some userKeys were null or empty");
                // Returning before SetData leaves the output empty for this solve, even though the
                // other attributes were read.
                return;
            }

            if (objectDate.UserKeys != null && objectDate.UserKeys.Count > 0)
            {
                // Only the count is compared, so keys and values pair by position.
                if (objectDate.UserValues.Count != objectDate.UserKeys.Count)
                {
                    // we are missing some data in the user text
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Warning: Number of userKeys and number of userValues don't match");
                    // fill with empty entries
                    if (objectDate.UserValues.Count < objectDate.UserKeys.Count)
                    {
                        // For example, three keys and one value add two empty strings, giving
                        // three values. Extra values beyond the key count are left as they are,
                        // with only the remark raised.
                        for (var i = objectDate.UserValues.Count; i < objectDate.UserKeys.Count; i++)
                            objectDate.UserValues.Add("");
                    }
                }
            }

            DA.SetData(0, objectDate);
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources._4g_1_Attributes;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component by this fixed GUID in saved definitions, so it
            // must not change.
            get { return new Guid("734a8481-aaf7-4e06-a252-8dd76ed93c26"); }
        }
    }
}
