/*
 * Grasshopper component that lists the block instances of the active Rhino document and unpacks
 * each one: its definition and instance names, id, visibility, user strings, placement plane,
 * bounding box, and the geometry inside with each object's name, type, colour and layer.
 * SolveInstance reads the inputs, reduces the requested type names to a fixed set, and stops with
 * "Stopped" until Run is true. Instances come from AA_Document.ExtractGeometry_Blocks, filtered by
 * definition name and layer. Each instance i fills branch {i} of every output tree, and its
 * contents come from AA_Document.ExtractData_Block, converted through
 * AA_Document.ConvertFromRhinoToGH.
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
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class SearchBlocks : GH_Component
    {
        public SearchBlocks() : base("Search Blocks", "S. Blocks", "Search for the geometry in the the blocks", Universal.Plugin(), Universal.SubC_U7_Rhino()) { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Run", "R", "Run", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Names", "N", "Names of the block definitions (in BlockManager)." +
                "This is OPTIONAL! If there is no input, all blocks will be loaded.", GH_ParamAccess.list);
            pManager.AddTextParameter("Layers", "L", "Filter only blocks within given layers." +
                "This is OPTIONAL!", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Path", "P", "Search for the layer in the full path", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Types", "T", "Extract only geometry that match to the given types." +
                "This is OPTIONAL! Available: Point, Curve, Circle, Arc, Line, Surface, Brep, Mesh or SubD", GH_ParamAccess.list);

            // These indices follow the registration order above, so moving an Add call means
            // renumbering them. Only Run must be supplied.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Definition", "bD", "Name of the block definition (in BlockManager)", GH_ParamAccess.tree);
            pManager.AddTextParameter("Instance", "bI", "Name of the block instance (in Properties)", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Geometry", "Geo", "Geometry of the each object in the block", GH_ParamAccess.tree);
            pManager.AddTextParameter("Names", "gN", "Name of the each object in the block", GH_ParamAccess.tree);
            pManager.AddTextParameter("Types", "gT", "Type of the each object in the block", GH_ParamAccess.tree);
            pManager.AddColourParameter("Colours", "gC", "Colour of the each object in the block", GH_ParamAccess.tree);
            pManager.AddTextParameter("Layers", "gL", "Layer of the each object in the block", GH_ParamAccess.tree);
            pManager.AddTextParameter("Path", "gP", "Layer Path of the each object in the block", GH_ParamAccess.tree);
            // Plane through B. U. Values are declared as lists, but SolveInstance sets them as
            // trees with one branch per instance.
            pManager.AddPlaneParameter("Plane", "bP", "Local plane of the block", GH_ParamAccess.list);
            pManager.AddBoxParameter("BBox", "bB", "Bounding box of the block", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Visibility", "bV", "Visibility of the object", GH_ParamAccess.list);
            pManager.AddTextParameter("B. U. Keys", "uK", "Keys in User Strings attached to this block", GH_ParamAccess.list);
            pManager.AddTextParameter("B. U. Values", "uV", "Values in User Strings attached to this block", GH_ParamAccess.list);
            pManager.AddTextParameter("Block ID", "bID", "Block Id (Guid)", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Preparation & check inputs
            RhinoDoc rhinoDoc = RhinoDoc.ActiveDoc;

            // Get data
            bool run = false;                       DA.GetData(0, ref run);
            List<string> definitionNames = new();   DA.GetDataList(1, definitionNames);
            List<string> layerNames = new();        DA.GetDataList(2, layerNames);
            bool layerPath = false;                 DA.GetData(3, ref layerPath);
            List<string> geometryTypes = new();     DA.GetDataList(4, geometryTypes);

            // Check the data
            Message = string.Empty;
            // Guarantees non-null lists for the calls below.
            if (definitionNames == null) { definitionNames = new List<string>(); }
            if (layerNames == null) { layerNames = new List<string>(); }
            if (geometryTypes == null) { geometryTypes = new List<string>(); }

            // Simplify the inputs
            if (geometryTypes.Count > 0)
            {
                // Slots 0-8 stand for Point, Curve, Circle, Arc, Line, Surface, Brep, Mesh and
                // SubD. Matching ignores case, repeats collapse, "curve" also marks Circle, Arc
                // and Line, and unknown words are dropped. Example: {"LINE", "curve", "Mesh",
                // "box"} becomes {Curve, Circle, Arc, Line, Mesh}. If every word is unknown, the
                // list ends up empty and the type filter below is skipped.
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

            // Every output is keyed by instance index, so all trees share branch {i} for instance
            // i.
            var dNames = new DataTree<string>();
            var iNames = new DataTree<string>();
            var geometry = new DataTree<IGH_GeometricGoo>();
            var gNames = new DataTree<string>();
            var gTypes = new DataTree<string>();
            var gColours = new DataTree<Color>();
            var gLayers = new DataTree<string>();
            var gPaths = new DataTree<string>();
            var iPlane = new DataTree<Plane>();
            var iBox = new DataTree<Box>();
            var iVisibility = new DataTree<bool>();
            var uKeys = new DataTree<string>();
            var uVals = new DataTree<string>();
            var iID = new DataTree<string>();

            // Search the block instances
            bool success00 = AA_Document.ExtractGeometry_Blocks(rhinoDoc, definitionNames, layerNames, layerPath, 0, out List<InstanceObject> instances);

            // When the instance search reports failure, the component stops with an error and sets
            // no outputs.
            if (!success00)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Algorithm couldn't find InstanceObjects. Check input parameters.");
                Message = "Error";
                return;
            }

            for (int i = 0; i < instances.Count; i++)
            {
                var iO = instances[i];

                // The branch index equals the position in instances, which keeps the per-instance
                // lists and the per-object trees lined up.
                var path = new GH_Path(i);
                dNames.Add(iO.InstanceDefinition.Name, path);
                iNames.Add(iO.Name, path);
                iID.Add(iO.Id.ToString(), path);
                iVisibility.Add(iO.Attributes.Visible, path);

                // Extract the data
                bool success01 = AA_Document.ExtractData_Block(iO, out var rhinoObjects, out var attributes, out _, out _, out _);
                // A failure on any one instance ends the whole solve, so data gathered for earlier
                // instances is not output either.
                if (!success01)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error while extracting the geometry");
                    Message = "Error"; return;
                }
                else
                {
                    // rhinoObjects and attributes are read in parallel: the attribute at r belongs
                    // to the object at r.
                    for (int r = 0; r < rhinoObjects.Count; r++)
                    {
                        var o = rhinoObjects[r];
                        var attr = attributes[r];

                        var cvrt = AA_Document.ConvertFromRhinoToGH(o);
                        // Objects that do not convert to valid Grasshopper geometry are skipped
                        // and leave no entry in any per-object tree.
                        if (cvrt == null || !cvrt.IsValid) { continue; }

                        if (geometryTypes.Count > 0)
                        {
                            int countTypes = 0;
                            // The converted goo's TypeName is compared case-insensitively with the
                            // normalized list, so an object passes only if its type name equals
                            // one of those names.
                            foreach (var tp in geometryTypes) if (cvrt.TypeName.ToLower() == tp.ToLower()) countTypes++;
                            if (countTypes < 1) { continue; }
                        }

                        geometry.Add(cvrt, path);
                        gNames.Add(o.Name, path);
                        gTypes.Add(cvrt.TypeName, path);
                        gColours.Add(attr.ObjectColor, path);
                        // An empty string is added when the layer index finds no valid layer, so
                        // gLayers and gPaths keep one entry per geometry item.
                        var layer = rhinoDoc.Layers.FindIndex(attr.LayerIndex);
                        if (layer != null && layer.IsValid)
                        {
                            gLayers.Add(layer.Name, path);
                            gPaths.Add(layer.FullPath, path);
                        }
                        else { gLayers.Add("", path); gPaths.Add("", path); }
                    }
                }

                // Keys and values are added pair by pair at the same index, so uK[j] and uV[j]
                // belong together.
                if (iO.Attributes.UserStringCount > 0)
                {
                    var userStrings = iO.Attributes.GetUserStrings();
                    for (int j = 0; j < userStrings.Count; j++)
                    {
                        uKeys.Add(userStrings.GetKey(j), path);
                        uVals.Add(userStrings.Get(j), path);
                    }
                }
                else
                {
                    // Adding an empty list still creates branch {i}, so instances without user
                    // strings keep their place in the key and value trees.
                    var uLst = new List<string>(0);
                    uKeys.AddRange(uLst, path);
                    uVals.AddRange(uLst, path);
                }

                // Get the plane and bounding box
                var pl = Plane.WorldXY;
                // WorldXY moved by the instance transform gives the block's local plane.
                // Plane.Unset is output when the result is invalid.
                pl.Transform(iO.InstanceXform);
                if (pl.IsValid) iPlane.Add(pl, path); else iPlane.Add(Plane.Unset, path);

                // The bounding box is measured in that local plane, so it follows the instance's
                // rotation. Box.Unset is added when it is invalid, keeping one box per instance.
                iO.Geometry.GetBoundingBox(pl, out var bbox);
                if (bbox.IsValid) iBox.Add(bbox, path); else iBox.Add(Box.Unset, path);
            }

            // Output
            DA.SetDataTree(0, dNames);
            // Output indices follow the order in RegisterOutputParams.
            DA.SetDataTree(1, iNames);
            DA.SetDataTree(2, geometry);
            DA.SetDataTree(3, gNames);
            DA.SetDataTree(4, gTypes);
            DA.SetDataTree(5, gColours);
            DA.SetDataTree(6, gLayers);
            DA.SetDataTree(7, gPaths);
            DA.SetDataTree(8, iPlane);
            DA.SetDataTree(9, iBox);
            DA.SetDataTree(10, iVisibility);
            DA.SetDataTree(11, uKeys);
            DA.SetDataTree(12, uVals);
            DA.SetDataTree(13, iID);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources._4g_4_SearchBlocks;
        /// <summary>
        /// This Guid identifies the component in saved definitions, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3D0FACFA-1BDF-4246-93A1-06B3C4D14CD1");
    }
}
