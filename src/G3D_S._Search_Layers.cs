/*
 * Grasshopper component that collects geometry from named layers of the active Rhino document,
 * optionally with their sublayers and the contents of block instances on them. Each item is output
 * with its name, type, colour, layer name, layer path, visibility and id. SolveInstance requires
 * Run and at least one layer name, reduces the requested type names to a fixed set, then gives
 * each input layer name its own branch {i}. Within a branch, loose objects on each matched layer
 * are added first and block contents second, both filtered by object name and type. AA_Document
 * handles layer lookup, block extraction and conversion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;

namespace GraphicStatics3D
{
    public class Search_Layers : GH_Component
    {
        public Search_Layers() : base("Search Layers", "S. Layers", "Search for the geometry in the the layers", Universal.Plugin(), Universal.SubC_U7_Rhino()) { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Run", "R", "Run", GH_ParamAccess.item, false);
            // Though flagged optional below, at least one layer name is required once Run is true.
            pManager.AddTextParameter("Layers", "L", "Filter only geometry within given layers.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Path", "P", "Extract the geometry from the sublayers in the path", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Names", "N", "Names of the objects." +
                "This is OPTIONAL! If there is no input, all geometry will be loaded.", GH_ParamAccess.list);
            pManager.AddTextParameter("Types", "T", "Filter only geometry that match to the given types." +
                "This is OPTIONAL! Use: Point, Curve, Circle, Arc, Line, Surface, Brep, Mesh or SubD", GH_ParamAccess.list);
            // Blocks defaults to true, so block contents are included unless it is switched off.
            pManager.AddBooleanParameter("Blocks", "B", "Include blocks and extract their geometry", GH_ParamAccess.item, true);

            // These indices follow the registration order; Run and Blocks are the two inputs left
            // required.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "Geo", "Geometry", GH_ParamAccess.list);
            pManager.AddTextParameter("Names", "gN", "Names", GH_ParamAccess.list);
            pManager.AddTextParameter("Types", "gT", "Types", GH_ParamAccess.list);
            pManager.AddColourParameter("Colours", "gC", "Colours", GH_ParamAccess.list);
            pManager.AddTextParameter("Layers", "gL", "Layers", GH_ParamAccess.list);
            pManager.AddTextParameter("Path", "gP", "Layer Paths", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Visibility", "gV", "Visibility of the object", GH_ParamAccess.list);
            pManager.AddTextParameter("Guid", "gID", "Object Id", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Preparation & check inputs
            RhinoDoc rhinoDoc = RhinoDoc.ActiveDoc;

            // Get data
            bool run = false;                       DA.GetData(0, ref run);
            List<string> layerNames = new();        DA.GetDataList(1, layerNames);
            bool layerPath = false;                 DA.GetData(2, ref layerPath);
            List<string> geometryNames = new();     DA.GetDataList(3, geometryNames);
            List<string> geometryTypes = new();     DA.GetDataList(4, geometryTypes);
            bool includeBlocks = false;             DA.GetData(5, ref includeBlocks);

            // Check the data
            Message = string.Empty;
            // The layer check runs only when Run is true, so an idle component with no layers
            // shows "Stopped" rather than an error.
            if (run)
            {
                if (layerNames == null || layerNames.Count < 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There are no input layers");
                    Message = "Error";
                    return;
                }
            }
            if (geometryNames == null) { geometryNames = new List<string>(); }
            if (geometryTypes == null) { geometryTypes = new List<string>(); }

            // Simplify the inputs
            if (geometryTypes.Count > 0)
            {
                // Same type normalization as in SearchBlocks: case is ignored, repeats collapse,
                // "curve" also adds Circle, Arc and Line, and unknown words are dropped. An
                // all-unknown input leaves the list empty and turns the type filter off.
                int[] countGeoNames = new int[9];
                foreach (var nameG in geometryTypes)
                {
                    if (nameG.ToLower() == "point") { countGeoNames[0]++; }
                    else if (nameG.ToLower() == "curve") { countGeoNames[1]++; countGeoNames[2]++; countGeoNames[3]++; countGeoNames[4]++; }
                    else if (nameG.ToLower() == "circle") { countGeoNames[2]++; }
                    else if (nameG.ToLower() == "arc") { countGeoNames[3]++; }
                    else if (nameG.ToLower() == "line") { countGeoNames[4]++; }
                    else if (nameG.ToLower() == "surface") { countGeoNames[5]++; }
                    else if (nameG.ToLower() == "brep") { countGeoNames[6]++; }
                    else if (nameG.ToLower() == "mesh") { countGeoNames[7]++; }
                    else if (nameG.ToLower() == "subd") { countGeoNames[8]++; }
                }

                geometryTypes.Clear();

                if (countGeoNames[0] > 0) { geometryTypes.Add("Point"); }
                if (countGeoNames[1] > 0) { geometryTypes.Add("Curve"); }
                if (countGeoNames[2] > 0) { geometryTypes.Add("Circle"); }
                if (countGeoNames[3] > 0) { geometryTypes.Add("Arc"); }
                if (countGeoNames[4] > 0) { geometryTypes.Add("Line"); }
                if (countGeoNames[5] > 0) { geometryTypes.Add("Surface"); }
                if (countGeoNames[6] > 0) { geometryTypes.Add("Brep"); }
                if (countGeoNames[7] > 0) { geometryTypes.Add("Mesh"); }
                if (countGeoNames[8] > 0) { geometryTypes.Add("SubD"); }
            }

            // Solve instance
            if (!run) { Message = "Stopped"; return; }

            var geometry = new DataTree<IGH_GeometricGoo>();
            var gNames = new DataTree<string>();
            var gTypes = new DataTree<string>();
            var gColours = new DataTree<Color>();
            var gLayers = new DataTree<string>();
            var gPaths = new DataTree<string>();
            var gVisibility = new DataTree<bool>();
            var gID = new DataTree<string>();

            // Search the geometry in layers
            for (int i = 0; i < layerNames.Count; i++)
            {
                // Branch i belongs to the i-th layer name, so a repeated layer name yields a
                // second branch with the same content.
                var path = new GH_Path(i);

                // Filter layers with their name
                bool success00 = AA_Document.FindLayers_ByName(rhinoDoc, layerNames[i], out List<Layer> layersInput);

                // If there are no objects, return null
                if (!success00 || layersInput == null || layersInput.Count < 1)
                {
                    // An unmatched layer name still gets an empty branch in every output, so
                    // branch indices keep lining up with the input names.
                    geometry.AddRange(new List<IGH_GeometricGoo>(), path);
                    gNames.AddRange(new List<string>(), path);
                    gTypes.AddRange(new List<string>(), path);
                    gColours.AddRange(new List<Color>(), path);
                    gLayers.AddRange(new List<string>(), path);
                    gPaths.AddRange(new List<string>(), path);
                    gVisibility.AddRange(new List<bool>(), path);
                    gID.AddRange(new List<string>(), path);
                    continue;
                }

                // If the subfolders included, get the full list at first
                List<Layer> layersAll = new List<Layer>();
                // With Path on, each matched layer is followed by the children that
                // FindLayers_Children reports. With it off, only the matched layers are searched.
                if (layerPath)
                {
                    foreach (var layer in layersInput)
                    {
                        layersAll.Add(layer);
                        bool success01 = AA_Document.FindLayers_Children(rhinoDoc, layer, true, out List<Layer> chidren);
                        if (success01 && chidren.Count > 0) { layersAll.AddRange(chidren); }
                    }
                }
                else
                {
                    layersAll.AddRange(layersInput);
                }

                // Get the objects in the layers
                foreach (var layerS in layersAll)
                {
                    // Layers with no objects are skipped.
                    var rhinoObjectsAll = rhinoDoc.Objects.FindByLayer(layerS);
                    if (rhinoObjectsAll == null || rhinoObjectsAll.Length < 1) { continue; }

                    foreach (var rO in rhinoObjectsAll)
                    {
                        // Block instances are left to the second pass below, which runs only when
                        // Blocks is on.
                        if (rO.ObjectType == Rhino.DocObjects.ObjectType.InstanceReference) { continue; }

                        if (geometryNames.Count > 0)
                        {
                            int countNames = 0;
                            // Names must match exactly, including case, because plain string
                            // equality is used.
                            foreach (var nm in geometryNames) if (rO.Name == nm) countNames++;
                            if (countNames < 1) { continue; }
                        }

                        var cvrt = AA_Document.ConvertFromRhinoToGH(rO);
                        if (cvrt == null || !cvrt.IsValid) { continue; }

                        if (geometryTypes.Count > 0)
                        {
                            int countTypes = 0;
                            foreach (var tp in geometryTypes) if (cvrt.TypeName.ToLower() == tp.ToLower()) countTypes++;
                            if (countTypes < 1) { continue; }
                        }

                        geometry.Add(cvrt, path);
                        gNames.Add(rO.Name, path);
                        gTypes.Add(cvrt.TypeName, path);
                        // Loose objects report DrawColor, the colour as displayed in the document,
                        // while block contents below report their stored ObjectColor.
                        gColours.Add(rO.Attributes.DrawColor(rhinoDoc), path);
                        gVisibility.Add(rO.Attributes.Visible, path);
                        gID.Add(rO.Id.ToString(), path);
                        var layer = rhinoDoc.Layers.FindIndex(rO.Attributes.LayerIndex);
                        if (layer != null && layer.IsValid)
                        {
                            gLayers.Add(layer.Name, path);
                            gPaths.Add(layer.FullPath, path);
                        }
                        else { gLayers.Add("", path); gPaths.Add("", path); }
                    }

                    // Include blocks
                    if (includeBlocks)
                    {
                        // This second pass over the same object array places block contents after
                        // all loose objects of this layer.
                        foreach (var rO in rhinoObjectsAll)
                        {
                            if (rO.ObjectType != Rhino.DocObjects.ObjectType.InstanceReference) { continue; }

                            if (geometryNames.Count > 0)
                            {
                                int countNames = 0;
                                // The name filter here tests the instance's own name, not the
                                // names of the objects inside it.
                                foreach (var nm in geometryNames) if (rO.Name == nm) countNames++;
                                if (countNames < 1) { continue; }
                            }

                            // Objects typed as instance references that do not cast to a valid
                            // InstanceObject are skipped. So are blocks whose extraction fails or
                            // yields no objects.
                            var instanceObject = rO as InstanceObject;
                            if (instanceObject == null || !instanceObject.IsValid) { continue; }
                            bool success = AA_Document.ExtractData_Block(instanceObject, out List<Rhino.DocObjects.RhinoObject> objs, out List<ObjectAttributes> attributes, out _, out _, out _);
                            if (!success || objs.Count < 1) { continue; }

                            for (int r = 0; r < objs.Count; r++)
                            {
                                var o = objs[r];
                                // objs and attributes are paired by index; name, colour,
                                // visibility and layer all come from the attribute at r.
                                var attr = attributes[r];

                                var cvrt = AA_Document.ConvertFromRhinoToGH(o);
                                if (cvrt == null || !cvrt.IsValid) { continue; }

                                if (geometryTypes.Count > 0)
                                {
                                    int countTypes = 0;
                                    foreach (var tp in geometryTypes) if (cvrt.TypeName.ToLower() == tp.ToLower()) countTypes++;
                                    if (countTypes < 1) { continue; }
                                }

                                geometry.Add(cvrt, path);
                                gNames.Add(attr.Name, path);
                                gTypes.Add(cvrt.TypeName, path);
                                gColours.Add(attr.ObjectColor, path);
                                gVisibility.Add(attr.Visible, path);
                                // Every item from one block carries the instance's id rather than
                                // an id of its own, so several rows can share a Guid.
                                gID.Add(rO.Id.ToString(), path);
                                var layer = rhinoDoc.Layers.FindIndex(attr.LayerIndex);
                                if (layer != null && layer.IsValid)
                                {
                                    gLayers.Add(layer.Name, path);
                                    gPaths.Add(layer.FullPath, path);
                                }
                                else { gLayers.Add("", path); gPaths.Add("", path); }
                            }
                        }
                    }
                }
            }

            // Output
            DA.SetDataTree(0, geometry);
            // Output indices follow the order in RegisterOutputParams.
            DA.SetDataTree(1, gNames);
            DA.SetDataTree(2, gTypes);
            DA.SetDataTree(3, gColours);
            DA.SetDataTree(4, gLayers);
            DA.SetDataTree(5, gPaths);
            DA.SetDataTree(6, gVisibility);
            DA.SetDataTree(7, gID);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources._4g_4_SearchLayers;
        /// <summary>
        /// This Guid identifies the component in saved definitions, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("66E69EA1-2541-4A6F-8896-EE49CCC8FA64");
    }
}
