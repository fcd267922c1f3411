/*
 * Moves geometry and data between Grasshopper, Rhino objects and a Rhino document. It bakes
 * geometry with attributes, builds and finds layers and layer paths, and builds object attributes
 * with user strings. It also defines, places, finds and explodes block instances, and converts
 * document objects back into Grasshopper geometry. Every member is static and the class keeps no
 * fields, so each call acts only on the document and objects passed in. Layer paths flow through
 * RecreateLayerPath into both CreateOrSetLayer overloads, one level at a time; block extraction
 * goes from the instance finders through the layer filter in ExtractGeometry_Blocks and then into
 * ExtractData_Blocks. Most methods report failure by a false or null result rather than by
 * throwing, and several filter or extend the caller's lists in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

using Grasshopper.Kernel.Types;

namespace GraphicStatics3D
{
    #region Geometry

    public class AA_Document
    {
        #region methods - bake to rhino doc

        /// <summary>
        /// Picks the document add call from the object's ObjectType and casts its Geometry to the
        /// matching geometry class. It returns false only when the object or the attributes are
        /// null or invalid. Past that check it returns true even when nothing was added, and
        /// errorBakeCount, 0 or 1, tells whether the object was skipped. The id from the add call
        /// is not kept; the Guid overload returns it, but that overload takes Grasshopper geometry.
        /// </summary>
        public static bool Bake_Geometry(RhinoObject rhObj, ObjectAttributes objAtt, RhinoDoc doc, out int errorBakeCount)
        {
            // Set before the guard so the out value is defined on the early false return too.
            errorBakeCount = 0;

            // A null or invalid object or attribute set ends the call before anything is added,
            // with errorBakeCount still 0, so this failure shows only in the false return and not
            // in the count.
            if (rhObj == null || ((!rhObj.IsValid) || (objAtt == null)) || (!objAtt.IsValid)) return false;

            if (rhObj.ObjectType == ObjectType.Point)
            {
                // The as cast gives null instead of throwing when the geometry is not a point, and
                // that null is counted as one bake error instead of being added.
                Rhino.Geometry.Point tempPt = rhObj.Geometry as Rhino.Geometry.Point;
                if (tempPt != null && tempPt.IsValid)
                    doc.Objects.AddPoint(tempPt.Location, objAtt);
                else errorBakeCount++;
            }
            else if (rhObj.ObjectType == ObjectType.Curve)
            {
                Curve tempCurve = rhObj.Geometry as Curve;
                if (tempCurve != null && tempCurve.IsValid)
                    doc.Objects.AddCurve(tempCurve, objAtt);
                else errorBakeCount++;
            }
            else if (rhObj.ObjectType == ObjectType.Surface)
            {
                // A surface object's geometry is read as a Brep; if it does not cast to Brep it
                // counts as an error, the same as an invalid Brep.
                Brep tempSurface = rhObj.Geometry as Brep;
                if (tempSurface != null && tempSurface.IsValid)
                    doc.Objects.AddBrep(tempSurface, objAtt);
                else errorBakeCount++;
            }
            else if (rhObj.ObjectType == ObjectType.Brep)
            {
                Brep tempBrep = rhObj.Geometry as Brep;
                if (tempBrep != null && tempBrep.IsValid)
                    doc.Objects.AddBrep(tempBrep, objAtt);
                else errorBakeCount++;
            }
            else if (rhObj.ObjectType == ObjectType.Mesh)
            {
                Mesh tempMesh = rhObj.Geometry as Mesh;
                if (tempMesh != null && tempMesh.IsValid)
                    doc.Objects.AddMesh(tempMesh, objAtt);
                else errorBakeCount++;
            }
            else if (rhObj.ObjectType == ObjectType.SubD)
            {
                SubD tempSubD = rhObj.Geometry as SubD;
                if (tempSubD != null && tempSubD.IsValid)
                    doc.Objects.AddSubD(tempSubD, objAtt);
                else errorBakeCount++;
            }
            else if (rhObj.ObjectType == ObjectType.Extrusion)
            {
                // Extrusions are added as extrusions through their own table call, without being
                // turned into Breps first.
                Extrusion tempExtrusion = rhObj.Geometry as Extrusion;
                if (tempExtrusion != null && tempExtrusion.IsValid)
                    doc.Objects.AddExtrusion(tempExtrusion, objAtt);
                else errorBakeCount++;
            }
            else
            {
                // Any object type not handled above is counted as an error rather than rejected,
                // so the method still returns true for it.
                errorBakeCount++;
            }

            // Reached for every object that passed the guard; the add call's result is not read,
            // so true means only that the inputs passed the checks.
            return true;
        }

        /// <summary>
        /// Dispatches on the goo's TypeName string, then casts to the matching Grasshopper wrapper
        /// and adds its Value. Unlike the RhinoObject overload, a failed cast, an invalid value or
        /// an unknown type returns false at once, so true means one add call was made. Eleven type
        /// names are handled, and the string compare is exact and case-sensitive.
        /// </summary>
        public static bool Bake_Geometry(IGH_GeometricGoo ghGeo, ObjectAttributes objAtt, RhinoDoc doc)
        {
            if (ghGeo == null || ((!ghGeo.IsValid) || (objAtt == null)) || (!objAtt.IsValid)) return false;

            // TypeName picks the branch, but the as cast must also succeed; a goo whose TypeName
            // matches but whose class differs gets false.
            if (ghGeo.TypeName == "Point")
            {
                GH_Point tempPt = ghGeo as GH_Point;
                if (tempPt != null && tempPt.IsValid)
                    doc.Objects.AddPoint(new Point3d(tempPt.Value), objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Curve")
            {
                GH_Curve tempCurve = ghGeo as GH_Curve;
                if (tempCurve != null && tempCurve.IsValid)
                    doc.Objects.AddCurve(tempCurve.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Circle")
            {
                // Circle, arc, line and rectangle values each have their own add call in the
                // object table, so they are not first converted to a Curve here.
                GH_Circle tempCircle = ghGeo as GH_Circle;
                if (tempCircle != null && tempCircle.IsValid)
                    doc.Objects.AddCircle(tempCircle.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Arc")
            {
                GH_Arc tempArc = ghGeo as GH_Arc;
                if (tempArc != null && tempArc.IsValid)
                    doc.Objects.AddArc(tempArc.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Line")
            {
                GH_Line tempLine = ghGeo as GH_Line;
                if (tempLine != null && tempLine.IsValid)
                    doc.Objects.AddLine(tempLine.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Rectangle")
            {
                GH_Rectangle tempRect = ghGeo as GH_Rectangle;
                if (tempRect != null && tempRect.IsValid)
                    doc.Objects.AddRectangle(tempRect.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Surface")
            {
                // A GH_Surface's Value is a Brep, so surfaces go through AddBrep just as Breps do.
                GH_Surface tempSurface = ghGeo as GH_Surface;
                if (tempSurface != null && tempSurface.IsValid)
                    doc.Objects.AddBrep(tempSurface.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Brep")
            {
                GH_Brep tempBrep = ghGeo as GH_Brep;
                if (tempBrep != null && tempBrep.IsValid)
                    doc.Objects.AddBrep(tempBrep.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Box")
            {
                // A box is added with AddBox from the wrapped Box value.
                GH_Box tempBrep = ghGeo as GH_Box;
                if (tempBrep != null && tempBrep.IsValid)
                    doc.Objects.AddBox(tempBrep.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Mesh")
            {
                GH_Mesh tempMesh = ghGeo as GH_Mesh;
                if (tempMesh != null && tempMesh.IsValid)
                    doc.Objects.AddMesh(tempMesh.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "SubD")
            {
                GH_SubD tempSubD = ghGeo as GH_SubD;
                if (tempSubD != null && tempSubD.IsValid)
                    doc.Objects.AddSubD(tempSubD.Value, objAtt);
                else
                    return false;
            }
            else
            {
                // Any TypeName not listed above, such as an extrusion or text type, ends here with
                // false and nothing added.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps the bool overload to give the same errorBakeCount contract as the RhinoObject
        /// overload: a false from it becomes a count of 1, and this method always returns true.
        /// Here a null or invalid input also shows up only as a count of 1, whereas the RhinoObject
        /// overload returns false for that case.
        /// </summary>
        public static bool Bake_Geometry(IGH_GeometricGoo ghGeo, ObjectAttributes objAtt, RhinoDoc doc, out int errorBakeCount)
        {
            errorBakeCount = 0;
            bool a = Bake_Geometry(ghGeo, objAtt, doc);
            if (!a) errorBakeCount++;
            return true;
        }

        /// <summary>
        /// Same checks and dispatch as the bool overload, but it keeps the id returned by each add
        /// call. addedId stays Guid.Empty on every false return; on true it holds whatever the
        /// object table returned for the add.
        /// </summary>
        public static bool Bake_Geometry(IGH_GeometricGoo ghGeo, ObjectAttributes objAtt, RhinoDoc doc, out Guid addedId)
        {
            // Set first so every early return leaves a defined, empty id the caller can test.
            addedId = Guid.Empty;

            if (ghGeo == null || ((!ghGeo.IsValid) || (objAtt == null)) || (!objAtt.IsValid)) return false;

            if (ghGeo.TypeName == "Point")
            {
                GH_Point tempPt = ghGeo as GH_Point;
                if (tempPt != null && tempPt.IsValid)
                    addedId = doc.Objects.AddPoint(new Point3d(tempPt.Value), objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Curve")
            {
                GH_Curve tempCurve = ghGeo as GH_Curve;
                if (tempCurve != null && tempCurve.IsValid)
                    addedId = doc.Objects.AddCurve(tempCurve.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Circle")
            {
                GH_Circle tempCircle = ghGeo as GH_Circle;
                if (tempCircle != null && tempCircle.IsValid)
                    addedId = doc.Objects.AddCircle(tempCircle.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Arc")
            {
                GH_Arc tempArc = ghGeo as GH_Arc;
                if (tempArc != null && tempArc.IsValid)
                    addedId = doc.Objects.AddArc(tempArc.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Line")
            {
                GH_Line tempLine = ghGeo as GH_Line;
                if (tempLine != null && tempLine.IsValid)
                    addedId = doc.Objects.AddLine(tempLine.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Rectangle")
            {
                GH_Rectangle tempRect = ghGeo as GH_Rectangle;
                if (tempRect != null && tempRect.IsValid)
                    addedId = doc.Objects.AddRectangle(tempRect.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Surface")
            {
                GH_Surface tempSurface = ghGeo as GH_Surface;
                if (tempSurface != null && tempSurface.IsValid)
                    addedId = doc.Objects.AddBrep(tempSurface.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Brep")
            {
                GH_Brep tempBrep = ghGeo as GH_Brep;
                if (tempBrep != null && tempBrep.IsValid)
                    addedId = doc.Objects.AddBrep(tempBrep.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Box")
            {
                GH_Box tempBrep = ghGeo as GH_Box;
                if (tempBrep != null && tempBrep.IsValid)
                    addedId = doc.Objects.AddBox(tempBrep.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "Mesh")
            {
                GH_Mesh tempMesh = ghGeo as GH_Mesh;
                if (tempMesh != null && tempMesh.IsValid)
                    addedId = doc.Objects.AddMesh(tempMesh.Value, objAtt);
                else
                    return false;
            }
            else if (ghGeo.TypeName == "SubD")
            {
                GH_SubD tempSubD = ghGeo as GH_SubD;
                if (tempSubD != null && tempSubD.IsValid)
                    addedId = doc.Objects.AddSubD(tempSubD.Value, objAtt);
                else
                    return false;
            }
            else
            {
                return false;
            }
            return true;
        }

        #endregion methods - bake to rhino doc

        #region layers, (new & old - support)

        /// <summary>
        /// Returns the layer named layerName, and creates it at the top of the tree when no layer
        /// of that name is found. Lookups, additions and the current-layer switch all go through
        /// RhinoDoc.ActiveDoc. A found layer comes back unchanged, with its color untouched, and is
        /// made current when setAsActive is set. A new layer goes into the table only when addToDoc
        /// or setAsActive is set; otherwise it comes back with Index -1 for the caller to add
        /// later.
        /// </summary>
        public static Layer CreateOrSetLayer(string layerName, Color layerColor, bool addToDoc, bool setAsActive, RhinoDoc doc)
        {
            // A null, empty or rejected name gives null, which RecreateLayerPath treats as a
            // failed level.
            if (String.IsNullOrEmpty(layerName) || !ModelComponent.IsValidComponentName(layerName)) return null;

            // An empty Color, one with no value set, falls back to black, so a layer made by this
            // overload is never given an empty color.
            if (layerColor.IsEmpty) layerColor = Color.Black;

            // Searches by name alone, with no parent given, so the first layer carrying that name
            // is matched wherever it sits in the tree.
            Layer layer = Rhino.RhinoDoc.ActiveDoc.Layers.FindName(layerName);
            // A match with a table index (zero or above) is treated as existing. Any other result
            // goes on to create a new layer.
            if (layer != null && layer.Index >= 0)
            {
                if (setAsActive) Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
            }
            else
            {
                // A fresh Id is set so a child's ParentLayerId or a later FindId can refer to this
                // layer even before it is stored; Index -1 marks it as not yet in the table.
                layer = new Layer();
                layer.Name = layerName;
                layer.Color = layerColor;
                layer.Id = Guid.NewGuid();
                layer.Index = -1;

                // Making a layer current needs it in the table, so setAsActive also forces the
                // add; the single | evaluates both flags and gives the same result as || here.
                if (addToDoc | setAsActive)
                {
                    int layerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(layer);
                    // The table index replaces -1 so later calls, such as the existsInParent
                    // branch of the other overload, see the layer as stored. Example: a new name
                    // with addToDoc false and setAsActive false comes back with Index -1 and is
                    // not in the document.
                    layer.Index = layerIndex;
                }

                if (setAsActive)
                {
                    Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
                }
            }
            return layer;
        }

        /// <summary>
        /// Returns a layer under parentLayer, and existsInParent chooses the lookup rule. When it
        /// is false, any layer with the name anywhere in the table is reused, and only a missing
        /// name creates a child under the parent. When it is true, only the parent's direct
        /// children are searched, so a name found elsewhere still gives a new child. With no usable
        /// parent the call falls back to the top-level overload. The parent object passed in may be
        /// changed: it can get a new Id and Index and be added to the table.
        /// </summary>
        public static Layer CreateOrSetLayer(string layerName, Color layerColor, Layer parentLayer, bool existsInParent, bool addToDoc, bool setAsActive, RhinoDoc doc)
        {
            if (string.IsNullOrEmpty(layerName) || !ModelComponent.IsValidComponentName(layerName)) return null;

            if (layerColor.IsEmpty) layerColor = Color.Black;

            // Placeholder only; every path below assigns layer again before returning it.
            Layer layer = new Layer();

            // A null or invalid parent, or one with no name, makes the call the same as the
            // top-level overload, and existsInParent is then ignored.
            if (parentLayer == null || (!parentLayer.IsValid) || string.IsNullOrEmpty(parentLayer.Name))
            {
                layer = CreateOrSetLayer(layerName, layerColor, addToDoc, setAsActive, doc);
                return layer;
            }
            else
            {
                if (!existsInParent)
                {
                    // Name-only search, as in the top-level overload; a match under another parent
                    // or at the top is returned as it is and is not moved under parentLayer.
                    layer = Rhino.RhinoDoc.ActiveDoc.Layers.FindName(layerName);
                    if (layer != null && layer.Index >= 0)
                    {
                        if (setAsActive) Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
                    }
                    else
                    {
                        // The parent is looked up by name, so a Layer object that names a stored
                        // layer is replaced by that stored layer and its Id; if none is found, the
                        // passed object is kept and may be added below.
                        Layer parentLayerInDoc = Rhino.RhinoDoc.ActiveDoc.Layers.FindName(parentLayer.Name);
                        if (parentLayerInDoc != null)
                        {
                            parentLayer = parentLayerInDoc;
                        }

                        layer = new Layer();
                        layer.Name = layerName;
                        layer.Color = layerColor;
                        layer.Id = Guid.NewGuid();
                        layer.Index = -1;
                        // ParentLayerId is what nests the layer; it holds the parent's Id even
                        // while the parent is not yet stored.
                        layer.ParentLayerId = parentLayer.Id;

                        if (addToDoc | setAsActive)
                        {
                            // The parent must be in the table before the child is added, or the
                            // child would refer to an Id the table does not know; it is checked by
                            // Id and added first when missing.
                            Layer parentLayerInDoc2 = Rhino.RhinoDoc.ActiveDoc.Layers.FindId(parentLayer.Id);
                            if (parentLayerInDoc2 == null)
                            {
                                int parentLayerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(parentLayer);
                                parentLayer.Index = parentLayerIndex;
                            }

                            int layerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(layer);
                            layer.Index = layerIndex;
                        }

                        if (setAsActive)
                        {
                            Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
                        }
                    }
                    return layer;
                }
                else
                {
                    // A parent that is not yet in the table, shown by an empty id or a negative
                    // index, is given a new id, and added before its children are read when the
                    // layers go to the document.
                    if (parentLayer.Id == Guid.Empty || parentLayer.Index < 0)
                    {
                        parentLayer.Id = Guid.NewGuid();
                        if (addToDoc | setAsActive)
                        {
                            // This block and the FindId below use the doc argument, while the
                            // other branches use RhinoDoc.ActiveDoc, so the parent that is re-read
                            // here comes from doc's layer table.
                            int parentLayerIndex = doc.Layers.Add(parentLayer);
                            parentLayer.Index = parentLayerIndex;
                        }
                    }

                    // The parent is re-read from the document so that GetChildren reflects the
                    // stored layer tree; a parent kept out of the document is used as it is.
                    if ((addToDoc | setAsActive) || parentLayer.Index >= 0) parentLayer = doc.Layers.FindId(parentLayer.Id);
                    // Null here means the parent's Id is not in doc's table; the call then gives
                    // null instead of creating a child with no parent behind it.
                    if (parentLayer == null) return null;

                    // Only direct children are returned, so a layer of the same name deeper in the
                    // tree is not matched and a new child is made instead.
                    Layer[] childLayers = parentLayer.GetChildren();
                    // No children at all is handled like no match: a new child is built under the
                    // parent.
                    if (childLayers == null || childLayers.Length < 1)
                    {
                        layer = new Layer();
                        layer.Name = layerName;
                        layer.Color = layerColor;
                        layer.Id = Guid.NewGuid();
                        layer.Index = -1;
                        layer.ParentLayerId = parentLayer.Id;

                        if (addToDoc | setAsActive)
                        {
                            Layer parentLayerInDoc2 = Rhino.RhinoDoc.ActiveDoc.Layers.FindId(parentLayer.Id);
                            if (parentLayerInDoc2 == null)
                            {
                                int parentLayerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(parentLayer);
                                parentLayer.Index = parentLayerIndex;
                            }

                            int layerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(layer);
                            layer.Index = layerIndex;
                        }

                        if (setAsActive)
                        {
                            bool setActiveLayer = Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
                        }
                    }
                    else
                    {
                        // Positions in childLayers are collected, not table indices; when several
                        // children share the name, the first in GetChildren order is used.
                        List<int> existingLayersWithSameName = new List<int>();
                        for (int i = 0; i < childLayers.Length; ++i)
                        {
                            if (childLayers[i].Name == layerName) existingLayersWithSameName.Add(i);
                        }

                        if (existingLayersWithSameName.Count < 1)
                        {
                            layer = new Layer();
                            layer.Name = layerName;
                            layer.Color = layerColor;
                            layer.Id = Guid.NewGuid();
                            layer.Index = -1;
                            layer.ParentLayerId = parentLayer.Id;

                            if (addToDoc | setAsActive)
                            {
                                Layer parentLayerInDoc2 = Rhino.RhinoDoc.ActiveDoc.Layers.FindId(parentLayer.Id);
                                if (parentLayerInDoc2 == null)
                                {
                                    int parentLayerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(parentLayer);
                                    parentLayer.Index = parentLayerIndex;
                                }

                                int layerIndex = Rhino.RhinoDoc.ActiveDoc.Layers.Add(layer);
                                layer.Index = layerIndex;
                            }

                            if (setAsActive)
                            {
                                bool setActiveLayer = Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
                            }
                        }
                        else
                        {
                            // An existing child is returned as stored; its color is not changed to
                            // layerColor.
                            layer = childLayers[existingLayersWithSameName[0]];

                            if (setAsActive)
                            {
                                bool setActiveLayer = Rhino.RhinoDoc.ActiveDoc.Layers.SetCurrentLayerIndex(layer.Index, false);
                            }
                        }
                    }
                    return layer;
                }
            }
        }

        #endregion layers, (new & old - support)

        #region layers, (split path & recreate)

        /// <summary>
        /// Builds or finds each level of a '::' separated path and returns them from root to leaf
        /// in allLayers. The first name goes through the top-level overload, and each later name
        /// goes through the parent overload with existsInParent true and the previous level as
        /// parent. So 'Frame::Forces::Tension' yields three layers nested in that order. It returns
        /// false at the first level that cannot be made, with allLayers holding the levels made so
        /// far; any of those that were added stay in the document.
        /// </summary>
        public static bool RecreateLayerPath(string path, Color layerColor, bool addToDoc, bool setAsActive, RhinoDoc doc, out List<Layer> allLayers)
        {
            allLayers = null;
            // A null path throws on Trim before the blank check runs; a blank path returns false
            // with allLayers still null.
            path = path.Trim();
            if (String.IsNullOrWhiteSpace(path)) return false;

            if (layerColor == Color.Empty) layerColor = Color.Empty;

            string[] separator = { "::" };
            // RemoveEmptyEntries drops the empty pieces from a leading, trailing or doubled
            // separator, so '::A::::B' gives A and B.
            string[] layerNames = path.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);

            List<string> validLayerNames = new List<string>();
            for (int i = 0; i < layerNames.Length; ++i)
            {
                string currentLayerName = layerNames[i];
                string current = currentLayerName.Trim();
                // Each part is trimmed, and parts that are blank or rejected as a component name
                // are dropped. The next kept part then becomes the child of the previous kept one,
                // so the stored tree can be shallower than the path.
                if (!String.IsNullOrEmpty(current) && ModelComponent.IsValidComponentName(current)) validLayerNames.Add(current);
            }

            // Created before the count check, so from here on a false return leaves a list,
            // possibly empty, rather than null.
            allLayers = new List<Layer>();
            if (validLayerNames.Count < 1)
            {
                return false;
            }
            else
            {
                if (validLayerNames.Count == 1)
                {
                    // A one-level path is a top-level lookup, so an existing layer of that name
                    // anywhere in the tree is reused.
                    Layer layerExist = CreateOrSetLayer(validLayerNames[0], layerColor, addToDoc, setAsActive, doc);
                    if (layerExist == null || (!layerExist.IsValid)) return false;
                    allLayers.Add(layerExist);
                }
                else if (validLayerNames.Count == 2)
                {
                    Layer parent = CreateOrSetLayer(validLayerNames[0], layerColor, addToDoc, setAsActive, doc);
                    if (parent == null || (!parent.IsValid)) return false;
                    allLayers.Add(parent);

                    // existsInParent true limits the search to the parent's direct children, so
                    // 'A::B' and 'C::B' give two separate B layers.
                    Layer child = CreateOrSetLayer(validLayerNames[1], layerColor, parent, true, addToDoc, setAsActive, doc);
                    if (child == null || (!child.IsValid)) return false;
                    allLayers.Add(child);
                }
                else
                {
                    Layer parent = CreateOrSetLayer(validLayerNames[0], layerColor, addToDoc, setAsActive, doc);
                    if (parent == null || (!parent.IsValid)) return false;
                    allLayers.Add(parent);

                    // Exactly one layer is appended per pass, and a failed pass returns at once,
                    // so allLayers[i - 1] is always the layer made on the previous pass; for i = 1
                    // that is the root, which is why both branches pass the same parent.
                    for (int i = 1; i < validLayerNames.Count; ++i)
                    {
                        if (i == 1)
                        {
                            Layer child = CreateOrSetLayer(validLayerNames[1], layerColor, parent, true, addToDoc, setAsActive, doc);
                            if (child == null || (!child.IsValid)) return false;
                            allLayers.Add(child);
                        }
                        else
                        {
                            Layer child = CreateOrSetLayer(validLayerNames[i], layerColor, allLayers[i - 1], true, addToDoc, setAsActive, doc);
                            if (child == null || (!child.IsValid)) return false;
                            allLayers.Add(child);
                        }
                    }
                }

                return true;
            }
        }

        #endregion layers, (split path & recreate)

        #region layers, (find)

        /// <summary>
        /// Collects every layer whose name matches, in table order, by repeating FindName from one
        /// past the last match until nothing more is found. An invalid name or no match gives false
        /// with layers null. Example: layers named 'Load' at indices 2 and 7 give a search from 0
        /// that finds 2, a search from 3 that finds 7, and a search from 8 that finds none, so the
        /// result is those two layers.
        /// </summary>
        public static bool FindLayers_ByName(RhinoDoc doc, string name, out List<Layer> layers)
        {
            layers = null;
            if (string.IsNullOrEmpty(name) || !ModelComponent.IsValidComponentName(name))
            {
                return false;
            }
            else
            {
                layers = new List<Layer>();

                Layer firstLayer = doc.Layers.FindName(name);
                if (firstLayer == null || (!firstLayer.IsValid))
                {
                    layers = null;
                    return false;
                }
                else
                {
                    layers.Add(firstLayer);
                    bool foundNext = true;
                    int prevIndex = firstLayer.Index;
                    // Each search starts past the last match's index, so the loop only moves
                    // forward through the table and ends once no further match is returned.
                    while (foundNext)
                    {
                        Layer testNext = doc.Layers.FindName(name, prevIndex + 1);
                        if (testNext != null && (testNext.IsValid))
                        {
                            layers.Add(testNext);
                            prevIndex = testNext.Index;
                        }
                        else
                        {
                            foundNext = false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns the direct children of layer, or every descendant when findSubChildren is set,
        /// and true even when the list is empty. The loop bound reads children.Count on each pass,
        /// so sub-children appended during the walk are visited too, giving breadth-first order.
        /// Example: A with children B and C, and D under B, gives B, C, D; without findSubChildren
        /// only B and C come back.
        /// </summary>
        public static bool FindLayers_Children(RhinoDoc doc, Layer layer, bool findSubChildren, out List<Layer> children)
        {
            children = null;
            if (layer == null || (!layer.IsValid))
            {
                return false;
            }
            else
            {
                children = new List<Layer>();

                Layer[] childLayers = layer.GetChildren();
                if (childLayers != null && childLayers.Length > 0) children.AddRange(childLayers);

                if (findSubChildren)
                {
                    for (int i = 0; i < children.Count; ++i)
                    {
                        Layer[] subChildren = children[i].GetChildren();
                        if (subChildren != null && subChildren.Length > 0) children.AddRange(subChildren);
                    }
                }

                return true;
            }
        }

        #endregion layers, (find)

        #region doc - object attributes - creation

        /// <summary>
        /// Bare attribute set with a fresh ObjectId and an empty name; every other value stays at
        /// the ObjectAttributes default.
        /// </summary>
        public static ObjectAttributes CreateObjectAttributes()
        {
            ObjectAttributes objAtt = new ObjectAttributes();
            objAtt.ObjectId = Guid.NewGuid();
            objAtt.Name = "";
            return objAtt;
        }

        /// <summary>
        /// ObjectColor is set to black but ColorSource is left at its default, so this color shows
        /// only under a source that reads the object color.
        /// </summary>
        public static ObjectAttributes CreateObjectAttributes(string name)
        {
            ObjectAttributes objAtt = new ObjectAttributes();
            objAtt.Name = name;
            objAtt.ObjectId = Guid.NewGuid();
            objAtt.ObjectColor = Color.Black;
            return objAtt;
        }

        /// <summary>
        /// Only a layer index above zero is copied, so a layer at index 0, or one not yet stored
        /// with Index -1, leaves LayerIndex at its default. A null layer throws on layer.Index.
        /// </summary>
        public static ObjectAttributes CreateObjectAttributes(string name, Layer layer, Color color)
        {
            ObjectAttributes objAtt = new ObjectAttributes();

            objAtt.Name = name;
            objAtt.ObjectId = Guid.NewGuid();
            if (layer.Index > 0) objAtt.LayerIndex = layer.Index;
            objAtt.ObjectColor = color;

            return objAtt;
        }

        /// <summary>
        /// Builds a full attribute set from optional inputs, where an empty color, a negative
        /// index, a weight of zero or less, or a colourSource outside 0 to 3 leaves that value at
        /// its default. A valid layer not yet in the table is added to doc so its new index can be
        /// used. Missing user-string values are padded from the last given value, and blank keys
        /// are skipped. userValues is lengthened in place, so the caller's list changes, and null
        /// key or value lists throw.
        /// </summary>
        public static ObjectAttributes CreateObjectAttributes(
            RhinoDoc doc, Layer layer, string objectName, Color objectColour, Color plotColour, int colourSource, 
            int linetypeIndex, int materialIndex, double plotWeight, List<string> userKeys, List<string> userValues)
        {
            // Create basic object attributes
            // ========================================================================
            ObjectAttributes objAtt = new ObjectAttributes();
            objAtt.ObjectId = Guid.NewGuid();
            objAtt.Name = "";
            if (!String.IsNullOrEmpty(objectName))
            {
                // The name is trimmed, so a name of only spaces ends up empty.
                objectName = objectName.Trim();
                objAtt.Name = objectName;
            }

            // Check - Colour
            // ========================================================================
            if (objectColour != Color.Empty) objAtt.ObjectColor = objectColour;
            if (plotColour != Color.Empty) objAtt.PlotColor = plotColour;

            // Check - Layer
            // ========================================================================
            if (layer != null && layer.IsValid)
            {
                // A layer with a table index (zero or above) is used as it is. Otherwise the layer
                // is added to the table and the new index is used.
                if (layer.Index >= 0)
                {
                    objAtt.LayerIndex = layer.Index;
                }
                else
                {
                    // The layer is stored in doc here as a side effect of building attributes;
                    // this code does not write the new index back to the layer object.
                    int layerIndex = doc.Layers.Add(layer);
                    objAtt.LayerIndex = layerIndex;
                }
            }
            else
            {
                layer = doc.Layers.CurrentLayer;
            }

            // Check - Colour Source
            // 0 = color from layer (default = ObjectColorSource.ColorFromLayer)
            // 1 = color from object (ObjectColorSource.ColorFromObject)
            // 2 = color from material (ObjectColorSource.ColorFromMaterial)
            // 3 = color from parent (ObjectColorSource.ColorFromParent)
            // ========================================================================
            if (colourSource >= 0)
            {
                // Values above 3 match no branch and leave ColorSource at its default, the same as
                // a negative value.
                if (colourSource == 0) objAtt.ColorSource = ObjectColorSource.ColorFromLayer;
                else if (colourSource == 1) objAtt.ColorSource = ObjectColorSource.ColorFromObject;
                else if (colourSource == 2) objAtt.ColorSource = ObjectColorSource.ColorFromMaterial;
                else if (colourSource == 3) objAtt.ColorSource = ObjectColorSource.ColorFromParent;
            }

            // Check - Linetype
            // ========================================================================
            if (linetypeIndex >= 0)
            {
                objAtt.LinetypeIndex = linetypeIndex;
            }

            // Check - Material
            // ========================================================================
            if (materialIndex >= 0)
            {
                objAtt.MaterialIndex = materialIndex;
            }

            // Check - Plot Weight
            // ========================================================================
            if (plotWeight > 0)
            {
                objAtt.PlotWeight = plotWeight;
            }

            // Check - User Strings
            // ========================================================================
            if (userValues.Count < userKeys.Count)
            {
                // Padding example: keys [a, b, c] with values [x] append x twice, giving [x, x,
                // x]; with no values at all the first pad is an empty string, so every key gets an
                // empty string.
                for (int i = userValues.Count; i < userKeys.Count; ++i)
                {
                    userValues.Add(userValues.Count > 0 ? userValues[userValues.Count - 1] : "");
                }
            }

            // The loop runs over the keys only, so values beyond the key count are ignored.
            for (int i = 0; i < userKeys.Count; ++i)
            {
                string tempUserKey = userKeys[i];
                string tempUSerValue = userValues[i];

                // A null key throws on Trim; a key of only spaces trims to empty and is skipped.
                tempUserKey = tempUserKey.Trim();

                if (String.IsNullOrEmpty(tempUserKey))
                {
                    continue;
                }
                else
                {
                    if (String.IsNullOrEmpty(tempUSerValue)) tempUSerValue = "";
                    // SetUserString replaces any value already stored under that key, so a
                    // repeated key keeps the last value in the list.
                    objAtt.SetUserString(tempUserKey, tempUSerValue);
                }
            }

            return objAtt;
        }

        #endregion doc - control - object attributes - creation

        #region doc - object attributes - attach user string to object

        /// <summary>
        /// An empty or null key returns false without touching the attributes; a null or empty
        /// value is stored as an empty string. A null objAtt throws.
        /// </summary>
        public static bool AttachUserString(ObjectAttributes objAtt, string key, string value)
        {
            if (String.IsNullOrEmpty(key)) return false;
            if (String.IsNullOrEmpty(value)) value = "";
            objAtt.SetUserString(key, value);

            return true;
        }

        /// <summary>
        /// Same rules as the attribute overload, applied through the object's Attributes property.
        /// </summary>
        public static bool AttachUserString(RhinoObject rhObj, string key, string value)
        {
            if (String.IsNullOrEmpty(key)) return false;
            if (String.IsNullOrEmpty(value)) value = "";
            rhObj.Attributes.SetUserString(key, value);

            return true;
        }

        #endregion doc - object attributes - attach user string to object

        #region block - create block in doc (using external data)

        /// <summary>
        /// Defines a new block from the given objects with blockBase as its base point. It then
        /// inserts one instance translated from the world origin to blockBase, which puts the
        /// instance where the source geometry already sits. message names the check that failed.
        /// The caller's geometries list is filtered in place, and the source objects stay in the
        /// document.
        /// </summary>
        public static bool CreateAndInsertBlockInRhinoDocument(List<RhinoObject> geometries, Point3d blockBase, string blockName, bool redrawViews, ObjectAttributes blockAttributes,
            RhinoDoc doc, out string message, out InstanceDefinition block)
        {
            message = "";
            block = null;

            if (geometries == null || geometries.Count < 1)
            {
                message = "Geometry list was null or empty";
                return false;
            }
            else if (blockBase == Point3d.Unset || (!blockBase.IsValid))
            {
                message = "Block base point was unset or invalid";
                return false;
            }
            else
            {
                // A null blockName throws on Trim; a whitespace-only name fails the empty check
                // after trimming.
                blockName = blockName.Trim();
                if (string.IsNullOrEmpty(blockName))
                {
                    message = "Block name was null or empty";
                    return false;
                }
                else
                {
                    // Check geometry list for invalid geometry; Remove invalid geometry from consideration
                    // ============================================================
                    for (int i = 0; i < geometries.Count; ++i)
                    {
                        // RemoveAt followed by i-- keeps the index on the item that slid into the
                        // removed slot, so consecutive bad entries are all checked.
                        if (geometries[i] == null || (!geometries[i].IsValid))
                        {
                            geometries.RemoveAt(i);
                            i--;
                        }
                        else if (geometries[i].ObjectType == ObjectType.Phantom || geometries[i].ObjectType == ObjectType.Light
                            || geometries[i].ObjectType == ObjectType.Grip)
                        {
                            // Phantom, light and grip objects are dropped along with null and
                            // invalid ones and never reach the definition.
                            geometries.RemoveAt(i);
                            i--;
                        }
                        else
                        { 
                        }
                    }

                    if (geometries.Count < 1)
                    {
                        message = "Geometry list was null or empty after filtering valid objects for blocks";
                        return false;
                    }
                    else
                    {
                        // Check existing block names - to see if it is unique
                        // =====================================================
                        InstanceDefinition existingBlock = doc.InstanceDefinitions.Find(blockName);
                        // The name must be new; an existing definition with that name ends the
                        // call, and that definition is left unchanged.
                        if (existingBlock != null)
                        {
                            message = "The block name already exists in rhino document";
                            return false;
                        }
                        else
                        {
                            // Process inputs for block definition
                            // ==============================
                            List<GeometryBase> mainGeometries = new List<GeometryBase>();
                            List<ObjectAttributes> attributes = new List<ObjectAttributes>();
                            
                            for (int i = 0; i < geometries.Count; ++i)
                            {
                                // Geometry and attributes are added in pairs, so the two lists
                                // stay the same length and entry i of one matches entry i of the
                                // other.
                                GeometryBase tempGeo = geometries[i].Geometry;

                                if (tempGeo != null && tempGeo.IsValid)
                                {
                                    mainGeometries.Add(tempGeo);
                                    attributes.Add(geometries[i].Attributes);

                                }
                            }

                            if (mainGeometries.Count < 1)
                            {
                                message = "Not enough 'BaseGeometry' converted from 'RhinoObject'";
                                return false;
                            }
                            else
                            {
                                // Add block definition
                                // ================================================================
                                int blockIndex = doc.InstanceDefinitions.Add(blockName, string.Empty, blockBase, mainGeometries, attributes);
                                // A negative index means the table did not accept the definition;
                                // nothing has been inserted at this point.
                                if (blockIndex < 0)
                                {
                                    message = "Unable to create block definition - " + blockName;
                                    return false;
                                }
                                else
                                {
                                    // Insert the block instance into the Rhino document -- final 
                                    // ================================================================
                                    Transform blockTransform = new Transform();
                                    // The translation is blockBase minus the origin; for example a
                                    // base at (5, 2, 0) moves the instance by (5, 2, 0), back onto
                                    // the base point.
                                    blockTransform = Transform.Translation(new Vector3d(blockBase - Point3d.Origin));
                                    // The insert's returned id is not kept, so true reports that
                                    // the definition was made and the insert was attempted.
                                    doc.Objects.AddInstanceObject(blockIndex, blockTransform, blockAttributes);
                                    if (redrawViews) doc.Views.Redraw();

                                    // block is read back by name so the caller gets the stored
                                    // definition.
                                    block = doc.InstanceDefinitions.Find(blockName);

                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defines a block from the objects without inserting an instance. The base plane's origin
        /// is the base point, and the description, URL and URL tag are stored with the definition.
        /// The plane's axes are not used here; PlaceBlock is where they matter. With
        /// deleteInputGeo, the source objects are removed by id once the definition exists. The
        /// caller's geometry list is filtered in place, and every failure gives false with no
        /// message.
        /// </summary>
        public static bool DefineBlock(RhinoDoc doc, string blockName, List<RhinoObject> geometry, Plane blockBasePlane,
            string description, string url, string urlTag, bool redrawViews, bool deleteInputGeo, out InstanceDefinition block)
        {
            block = null;

            if (geometry == null || geometry.Count < 1) return false;
            else if (blockBasePlane == Plane.Unset || (!blockBasePlane.IsValid)) return false;
            else
            {
                blockName = blockName.Trim();
                if (string.IsNullOrEmpty(blockName)) return false;
                else
                {
                    // Check input parameters
                    // ============================================================
                    if (String.IsNullOrEmpty(description)) description = "";
                    if (String.IsNullOrEmpty(url)) url = "";
                    if (String.IsNullOrEmpty(urlTag)) urlTag = "";

                    // Check geometry list for invalid geometry; Remove invalid geometry from consideration
                    // ============================================================
                    for (int i = 0; i < geometry.Count; ++i)
                    {
                        // Same in-place filtering as in CreateAndInsertBlockInRhinoDocument: null,
                        // invalid, phantom, light and grip objects are removed.
                        if (geometry[i] == null || (!geometry[i].IsValid))
                        {
                            geometry.RemoveAt(i);
                            i--;
                        }
                        else if (geometry[i].ObjectType == ObjectType.Phantom || geometry[i].ObjectType == ObjectType.Light
                            || geometry[i].ObjectType == ObjectType.Grip)
                        {
                            geometry.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                        }
                    }

                    if (geometry.Count < 1) return false;
                    else
                    {
                        // Check existing block names - to see if it is unique
                        // =====================================================
                        InstanceDefinition existingBlock = doc.InstanceDefinitions.Find(blockName);
                        if (existingBlock != null)
                        {
                            return false;
                        }
                        else
                        {
                            // Process inputs for block definition
                            // ==============================
                            List<GeometryBase> mainGeometries = new List<GeometryBase>();
                            List<ObjectAttributes> attributes = new List<ObjectAttributes>();
                            List<Guid> inputGeoIds = new List<Guid>();

                            for (int i = 0; i < geometry.Count; ++i)
                            {
                                GeometryBase tempGeo = geometry[i].Geometry;

                                if (tempGeo != null && tempGeo.IsValid)
                                {
                                    mainGeometries.Add(tempGeo);
                                    attributes.Add(geometry[i].Attributes);
                                    // Ids are kept only for objects whose geometry went into the
                                    // definition, so deleteInputGeo never deletes an object that
                                    // was filtered out or skipped.
                                    inputGeoIds.Add(geometry[i].Id);
                                }
                            }

                            if (mainGeometries.Count < 1) return false;
                            else
                            {
                                // Add block definition
                                // ================================================================
                                int blockIndex = doc.InstanceDefinitions.Add(blockName, description, url, urlTag, blockBasePlane.Origin, mainGeometries, attributes);
                                if (blockIndex < 0)
                                {
                                    return false;
                                }
                                else
                                {
                                    block = doc.InstanceDefinitions.Find(blockName);
                                    if (redrawViews) doc.Views.Redraw();

                                    if (deleteInputGeo)
                                    {
                                        for (int i = 0; i < inputGeoIds.Count; ++i)
                                        {
                                            // The true argument deletes quietly; each delete's
                                            // result is not read, so a failed delete does not
                                            // change the true return.
                                            doc.Objects.Delete(inputGeoIds[i], true);
                                        }
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one instance of block per position plane and returns the new ids. The transform
        /// maps a plane at the world origin with the base plane's axes onto each position plane, so
        /// the base plane sets only the orientation and the definition's own base point is the
        /// pivot. Invalid planes are removed from the caller's list first. blockAttributes is
        /// passed to each insert as it is, even when null.
        /// </summary>
        public static bool PlaceBlock(RhinoDoc doc, InstanceDefinition block, ObjectAttributes blockAttributes, Plane blockBasePlane, 
            List<Plane> positionPlanes, bool redrawViews, out List<Guid> addedBlocks)
        {
            addedBlocks = null;

            if (block == null || (!block.IsValid)) return false;
            else if (blockBasePlane == Plane.Unset || (!blockBasePlane.IsValid)) return false;
            else if (positionPlanes == null || positionPlanes.Count < 1) return false;
            else
            {
                for (int i = 0; i < positionPlanes.Count; ++i)
                {
                    if (positionPlanes[i] == Plane.Unset || (!positionPlanes[i].IsValid))
                    {
                        positionPlanes.RemoveAt(i);
                        i--;
                    }
                }

                if (positionPlanes.Count < 1) return false;
                else
                {
                    bool attIsValid = (blockAttributes != null) && blockAttributes.IsValid;
                    addedBlocks = new List<Guid>();
                    for (int i = 0; i < positionPlanes.Count; ++i)
                    {
                        // Example: with base axes X = (1,0,0) and Y = (0,1,0), a position plane at
                        // (10, 0, 0) with the same axes gives a pure move of 10 along x; a
                        // position plane with X = (0,1,0) and Y = (-1,0,0) also turns the instance
                        // 90 degrees about z.
                        Plane basePln = new Plane(new Point3d(0, 0, 0), blockBasePlane.XAxis, blockBasePlane.YAxis);
                        Transform moveTransform = new Transform();
                        moveTransform = Rhino.Geometry.Transform.PlaneToPlane(basePln, positionPlanes[i]);
                        Guid thisBlockId = doc.Objects.AddInstanceObject(block.Index, moveTransform, blockAttributes);
                        // An empty id from the insert is skipped, so addedBlocks can be shorter
                        // than positionPlanes while true is still returned.
                        if (thisBlockId != Guid.Empty) addedBlocks.Add(thisBlockId);
                    }
                    if (redrawViews) doc.Views.Redraw();
                    return true;
                }
            }
        }

        /// <summary>
        /// Collects the references of every definition whose name equals instanceDefinition,
        /// keeping only non-null, valid instances. A name that matches no definition still returns
        /// true with an empty list. False comes only from a null doc or a blank name.
        /// </summary>
        public static bool FindBlockInstances(RhinoDoc doc, string instanceDefinition, int whereToLook, out List<InstanceObject> rhInstanceObjects)
        {
            rhInstanceObjects = null;

            if (doc == null || (instanceDefinition == null) || String.IsNullOrEmpty(instanceDefinition) || String.IsNullOrWhiteSpace(instanceDefinition)) return false;
            else
            {
                rhInstanceObjects = new List<InstanceObject>();

                // whereToLook is clamped to 0 to 2 before it reaches GetReferences, so -1 becomes
                // 0 and 5 becomes 2.
                if (whereToLook < 0) whereToLook = 0;
                if (whereToLook > 2) whereToLook = 2;

                foreach (InstanceDefinition def in doc.InstanceDefinitions)
                {
                    // Every definition is scanned and compared with ==, so the match is exact and
                    // case-sensitive.
                    if (def.Name != instanceDefinition)
                    {
                        continue;
                    }
                    else
                    {
                        InstanceObject[] instanceObjects = def.GetReferences(whereToLook);
                        foreach (InstanceObject instObj in instanceObjects)
                        {
                            if (instObj != null && instObj.IsValid)
                            {
                                rhInstanceObjects.Add(instObj);
                            }
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Calls the single-name overload for each name and joins the results in list order, so a
        /// name listed twice returns its instances twice. A blank name makes the result false but
        /// does not stop the loop, so the list still holds the instances found for the other names.
        /// </summary>
        public static bool FindBlockInstances(RhinoDoc doc, List<string> instanceDefinitions, int whereToLook, out List<InstanceObject> rhInstanceObjects)
        {
            rhInstanceObjects = null;

            if (doc == null || (instanceDefinitions == null) || instanceDefinitions.Count < 1) return false;
            else
            {
                rhInstanceObjects = new List<InstanceObject>();

                if (whereToLook < 0) whereToLook = 0;
                if (whereToLook > 2) whereToLook = 2;

                bool runningOK = true;

                foreach (string definitionName in instanceDefinitions)
                {
                    List<InstanceObject> tempInstObjs;
                    bool temp = FindBlockInstances(doc, definitionName, whereToLook, out tempInstObjs);
                    if (temp)
                    {
                        rhInstanceObjects.AddRange(tempInstObjs);
                    }
                    else
                    {
                        runningOK = false;
                    }
                }

                return runningOK;
            }
        }

        /// <summary>
        /// Same collection as FindBlockInstances, but over every definition with no name filter;
        /// false comes only from a null doc.
        /// </summary>
        public static bool AllBlockInstances(RhinoDoc doc, int whereToLook, out List<InstanceObject> rhInstanceObjects)
        {
            rhInstanceObjects = null;

            if (doc == null) return false;
            else
            {
                rhInstanceObjects = new List<InstanceObject>();

                if (whereToLook < 0) whereToLook = 0;
                if (whereToLook > 2) whereToLook = 2;

                foreach (InstanceDefinition def in doc.InstanceDefinitions)
                {
                    InstanceObject[] instanceObjects = def.GetReferences(whereToLook);
                    foreach (InstanceObject instObj in instanceObjects)
                    {
                        if (instObj != null && instObj.IsValid)
                        {
                            rhInstanceObjects.Add(instObj);
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Selects block instances by definition name and then by layer. An empty or null name list
        /// means all definitions, and an empty or null layer list means no layer filter. With
        /// several layer names an instance is kept when it matches any of them, and it appears
        /// once, in the order of the unfiltered list.
        /// </summary>
        public static bool ExtractGeometry_Blocks(RhinoDoc doc, List<string> instanceDefinitions, List<string> layerNames, bool searchFullPath, int whereToLook, out List<InstanceObject> rhInstanceObjects)
        {
            rhInstanceObjects = null;

            if (doc == null) return false;
            else
            {
                rhInstanceObjects = new List<InstanceObject>();

                if (instanceDefinitions == null) instanceDefinitions = new List<string>();
                if (layerNames == null) layerNames = new List<string>();
                if (whereToLook < 0) whereToLook = 0;
                if (whereToLook > 2) whereToLook = 2;
                bool runningOK = true;

                // Find blocks based on blocks names
                // ==========================================================================================
                List<InstanceObject> instanceObjs = new List<InstanceObject>();
                bool temp1 = true;

                if (instanceDefinitions.Count < 1)
                {
                    temp1 = AllBlockInstances(doc, whereToLook, out instanceObjs);
                }
                else
                {
                    temp1 = FindBlockInstances(doc, instanceDefinitions, whereToLook, out instanceObjs);
                }
                // With doc already non-null, a false here can come only from a blank name in the
                // list, and the instances found for the other names are then discarded.
                if (!temp1) return false;   
                else
                {
                    // Filter block instances based on the layers - collected from 'Find' operation
                    // ==========================================================================================
                    if (layerNames.Count < 1)
                    {
                        rhInstanceObjects = instanceObjs;
                    }
                    else
                    {
                        rhInstanceObjects = new List<InstanceObject>();
                        // One slot per unfiltered instance, filled by any layer that matches it;
                        // this merges the per-layer results into a union with no duplicates.
                        // Example: instances [p, q, r] with p on 'Beams' and r on 'Cables', and
                        // names ['Beams', 'Cables'], give slots [p, null, r] and the result [p,
                        // r].
                        InstanceObject[] filteredInstObjs = new InstanceObject[instanceObjs.Count];

                        foreach (string layer in layerNames)
                        {
                            // The WithNulls filter keeps each result at the same position as in
                            // instanceObjs, which the slot index j relies on.
                            InstanceObject[] filteredInstances = FilterInstances_ByLayer_WithNulls(doc, instanceObjs, layer, searchFullPath);
                            for (int j = 0; j < filteredInstances.Length; ++j) if (filteredInstances[j] != null && filteredInstances[j].IsValid) filteredInstObjs[j] = filteredInstances[j];
                        }

                        foreach (InstanceObject replaceInst in filteredInstObjs) if (replaceInst != null && replaceInst.IsValid) rhInstanceObjects.Add(replaceInst);
                    }

                    return runningOK;
                }
            }
        }

        /// <summary>
        /// Explodes each instance into its pieces and returns five parallel lists, where entry i of
        /// each list describes the same piece. The first null or invalid instance rejects the whole
        /// input and leaves every output null. definitionNames and instanceNames repeat the
        /// instance's values once per piece.
        /// </summary>
        public static bool ExtractData_Blocks(List<InstanceObject> rhInstanceObjects, out List<RhinoObject> rhObjs, out List<string> definitionNames,
            out List<string> instanceNames, out List<string> geometryNames, out List<ObjectAttributes> attributes)
        {
            rhObjs = null;
            definitionNames = null;
            instanceNames = null;
            geometryNames = null;
            attributes = null;

            if (rhInstanceObjects == null || rhInstanceObjects.Count < 1) return false;
            // One bad entry rejects the whole list before anything is exploded.
            foreach (InstanceObject I in rhInstanceObjects) if (I == null || (!I.IsValid)) return false;

            rhObjs = new List<RhinoObject>();
            definitionNames = new List<string>();
            instanceNames = new List<string>();
            geometryNames = new List<string>();
            attributes = new List<ObjectAttributes>();

            foreach (InstanceObject instanceObject in rhInstanceObjects)
            {
                RhinoObject[] explodeOutput;
                ObjectAttributes[] theseAtts;
                Transform[] instanceXform;
                // Passing true also explodes nested blocks, so pieces of nested definitions come
                // out as separate objects with their own transforms.
                instanceObject.Explode(true, out explodeOutput, out theseAtts, out instanceXform);

                for (int i = 0; i < explodeOutput.Length; ++i)
                {
                    // Each piece's geometry is transformed in place by the transform Explode
                    // returned at the same index, placing it where the instance shows it in the
                    // model.
                    explodeOutput[i].Geometry.Transform(instanceXform[i]);
                    rhObjs.Add(explodeOutput[i]);
                    definitionNames.Add(instanceObject.InstanceDefinition.Name);
                    instanceNames.Add(instanceObject.Name);
                    geometryNames.Add(explodeOutput[i].Name);
                    attributes.Add(theseAtts[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Single-instance form of ExtractData_Blocks; the names that are the same for every piece
        /// come back once as strings instead of once per piece.
        /// </summary>
        public static bool ExtractData_Block(InstanceObject rhInstanceObject, out List<RhinoObject> rhObjs, out List<ObjectAttributes> attributes,
            out List<string> geometryNames, out string instanceName, out string definitionName)
        {
            rhObjs = null;
            definitionName = "";
            instanceName = "";
            geometryNames = null;
            attributes = null;

            if (rhInstanceObject == null || (!rhInstanceObject.IsValid)) return false;

            rhObjs = new List<RhinoObject>();
            geometryNames = new List<string>();
            attributes = new List<ObjectAttributes>();

            RhinoObject[] explodeOutput;
            ObjectAttributes[] theseAtts;
            Transform[] instanceXform;
            rhInstanceObject.Explode(true, out explodeOutput, out theseAtts, out instanceXform);

            for (int i = 0; i < explodeOutput.Length; ++i)
            {
                explodeOutput[i].Geometry.Transform(instanceXform[i]);
                rhObjs.Add(explodeOutput[i]);
                geometryNames.Add(explodeOutput[i].Name);
                attributes.Add(theseAtts[i]);
            }
            definitionName = rhInstanceObject.InstanceDefinition.Name;
            instanceName = rhInstanceObject.Name;

            return true;
        }

        /// <summary>
        /// Keeps the instances whose layer matches layerName, in input order. With searchFullPath,
        /// the layer's full '::' path is split and any level counts, so an instance on
        /// 'Structure::Beams::Top' passes for 'Beams' as well as for 'Top'. Without it, only the
        /// layer's own name is compared. Matching is exact and case-sensitive.
        /// </summary>
        public static List<InstanceObject> FilterInstances_ByLayer(RhinoDoc doc, List<InstanceObject> blocks, string layerName, bool searchFullPath)
        {
            List<InstanceObject> updatedBlocks = new List<InstanceObject>();
            InstanceObject[] replaceBlocks = new InstanceObject[blocks.Count];
            for (int i = 0; i < blocks.Count; ++i)
            {
                string currentLayerName = doc.Layers.FindIndex(blocks[i].Attributes.LayerIndex).Name;
                string currentLayerFullPath = doc.Layers.FindIndex(blocks[i].Attributes.LayerIndex).FullPath;

                if (searchFullPath)
                {
                    string[] separator = { "::" };
                    string[] splitLayerPath = currentLayerFullPath.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                    bool checkLayer = false;
                    foreach (string s in splitLayerPath) if (s == layerName) checkLayer = true;
                    if (checkLayer) replaceBlocks[i] = blocks[i]; else replaceBlocks[i] = null;
                }
                else
                {
                    if (currentLayerName == layerName) replaceBlocks[i] = blocks[i]; else replaceBlocks[i] = null;
                }
            }
            // The per-slot array is collapsed here, dropping nulls and invalid instances, so the
            // result keeps the input order.
            foreach (InstanceObject replaceInst in replaceBlocks) if (replaceInst != null && replaceInst.IsValid) updatedBlocks.Add(replaceInst);
            return updatedBlocks;
        }

        /// <summary>
        /// Same test as FilterInstances_ByLayer, but it returns an array as long as blocks with
        /// null wherever an instance does not match, so callers can combine several filters by
        /// position, as ExtractGeometry_Blocks does.
        /// </summary>
        public static InstanceObject[] FilterInstances_ByLayer_WithNulls(RhinoDoc doc, List<InstanceObject> blocks, string layerName, bool searchFullPath)
        {
            InstanceObject[] replaceBlocks = new InstanceObject[blocks.Count];
            for (int i = 0; i < blocks.Count; ++i)
            {
                string currentLayerName = doc.Layers.FindIndex(blocks[i].Attributes.LayerIndex).Name;
                string currentLayerFullPath = doc.Layers.FindIndex(blocks[i].Attributes.LayerIndex).FullPath;

                if (searchFullPath)
                {
                    string[] separator = { "::" };
                    string[] splitLayerPath = currentLayerFullPath.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                    bool checkLayer = false;
                    foreach (string s in splitLayerPath) if (s == layerName) checkLayer = true;
                    if (checkLayer) replaceBlocks[i] = blocks[i]; else replaceBlocks[i] = null;
                }
                else
                {
                    if (currentLayerName == layerName) replaceBlocks[i] = blocks[i]; else replaceBlocks[i] = null;
                }
            }
            return replaceBlocks;
        }

        #endregion block - create block in doc (using external data)

        #region conversion - doc to GH Types

        /// <summary>
        /// Wraps a document object's geometry in the most specific Grasshopper type. Curves are
        /// tested as circle, then arc, then line, before falling back to a general curve, and
        /// extrusions are turned into Breps. Any other object type, or geometry that fails its cast
        /// or is invalid, gives null.
        /// </summary>
        public static IGH_GeometricGoo ConvertFromRhinoToGH(RhinoObject rhObj)
        {
            if (rhObj == null || (!rhObj.IsValid)) return null;

            // Placeholder only; every branch below sets ghGeo again, so a point comes back only
            // for a point object.
            IGH_GeometricGoo ghGeo = new GH_Point();

            if (rhObj.ObjectType == ObjectType.Point)
            {
                Rhino.Geometry.Point tempPt = rhObj.Geometry as Rhino.Geometry.Point;
                if (tempPt != null && tempPt.IsValid) ghGeo = new GH_Point(tempPt.Location); else ghGeo = null;
            }
            else if (rhObj.ObjectType == ObjectType.Curve)
            {
                Curve tempCurve = rhObj.Geometry as Curve;
                if (tempCurve != null && tempCurve.IsValid)
                {
                    // The circle test comes first because a full circle would also pass as an arc;
                    // if TryGetCircle fails at the 1e-06 tolerance, the curve is kept as a general
                    // curve instead.
                    if (tempCurve.IsCircle())
                    {
                        bool circleFound = tempCurve.TryGetCircle(out Circle circle, 1e-06);
                        if (circleFound) ghGeo = new GH_Circle(circle); else ghGeo = new GH_Curve(tempCurve);
                    }
                    else if (tempCurve.IsArc())
                    {
                        // Same fallback as for circles: if TryGetArc fails at 1e-06, the curve is
                        // wrapped as a general curve.
                        bool arcFound = tempCurve.TryGetArc(out Arc arc, 1e-06);
                        if (arcFound) ghGeo = new GH_Arc(arc); else ghGeo = new GH_Curve(tempCurve);
                    }
                    else if (tempCurve.IsLinear())
                    {
                        // Only the start and end points are kept; for example, a collinear
                        // polyline from (0,0,0) through (5,0,0) to (10,0,0) becomes the line from
                        // (0,0,0) to (10,0,0).
                        ghGeo = new GH_Line(new Line(tempCurve.PointAtStart, tempCurve.PointAtEnd));
                    }
                    else
                    {
                        ghGeo = new GH_Curve(tempCurve);
                    }
                }
                else ghGeo = null;
            }
            else if (rhObj.ObjectType == ObjectType.Surface)
            {
                // The geometry is read as a Brep and wrapped as a surface; if it does not cast to
                // Brep, the result is null.
                Brep tempSurface = rhObj.Geometry as Brep;
                if (tempSurface != null && tempSurface.IsValid) ghGeo = new GH_Surface(tempSurface); else ghGeo = null;
            }
            else if (rhObj.ObjectType == ObjectType.Brep)
            {
                Brep tempBrep = rhObj.Geometry as Brep;
                if (tempBrep != null && tempBrep.IsValid) ghGeo = new GH_Brep(tempBrep); else ghGeo = null;
            }
            else if (rhObj.ObjectType == ObjectType.Extrusion)
            {
                Extrusion tempExtrusion = rhObj.Geometry as Extrusion;
                // ToBrep converts the extrusion, so it comes back as a GH_Brep rather than as its
                // own type.
                if (tempExtrusion != null && tempExtrusion.IsValid) ghGeo = new GH_Brep(tempExtrusion.ToBrep()); else ghGeo = null;
            }
            else if (rhObj.ObjectType == ObjectType.Mesh)
            {
                Mesh tempMesh = rhObj.Geometry as Mesh;
                if (tempMesh != null && tempMesh.IsValid) ghGeo = new GH_Mesh(tempMesh); else ghGeo = null;
            }
            else if (rhObj.ObjectType == ObjectType.SubD)
            {
                SubD tempSubD = rhObj.Geometry as SubD;
                if (tempSubD != null && tempSubD.IsValid) ghGeo = new GH_SubD(tempSubD); else ghGeo = null;
            }
            else
            {
                ghGeo = null;
            }
            return ghGeo;
        }

        #endregion conversion - doc to GH Types
    }

    #endregion Geometry
}
