/*
 * Tests of the document components: each test resets the single active document, solves one or
 * more components through Host.Solve with their inputs given in order, and then checks the
 * document's live objects and layers and the components' outputs, messages and status. BakeBlock
 * and TwoObjects build shared starting documents, so their exact contents fix the indices, counts
 * and coordinates that later assertions expect. Because every component reads and writes that one
 * active document, the order of calls within a test matters: later searches, reads and updates see
 * only what earlier solves added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>
    /// The name here must match the [Collection] attribute on DocumentTests exactly; otherwise the
    /// class forms a collection of its own that xUnit may run alongside other tests sharing the
    /// active document.
    /// </summary>
    [CollectionDefinition("Rhino document", DisableParallelization = true)]
    public class RhinoDocumentCollection { }

    /// <summary>Area K: the Rhino document components (attributes, bake, blocks, layers, updates) and the AA_Document rules they rest on.
    /// The tests replace the one active document, so they run apart from other tests.</summary>
    [Collection("Rhino document")]
    public class DocumentTests
    {
        /// <summary>A new empty document, as a new Rhino file gives.</summary>
        private static RhinoDoc NewDoc() => RhinoDoc.ResetActiveDoc();

        /// <summary>
        /// Takes a snapshot of which objects exist, in document order; tests call it again after
        /// each solve to see added objects, and many assertions rely on that order.
        /// </summary>
        private static List<RhinoObject> Objects(RhinoDoc doc) => doc.Objects.Live.ToList();

        /// <summary>
        /// Whole lists are compared against this, so both the count and the order of the messages
        /// matter.
        /// </summary>
        private static IList<string> Messages(GH_Component c, GH_RuntimeMessageLevel level) => c.RuntimeMessages(level);

        private static Point3d Moved(Point3d p, Transform x)
        {
            // Point3d is a struct: Transform changes only this parameter's copy, which is why it
            // is returned. Applied to Point3d.Origin with an instance transform, it gives where
            // the block's origin lands.
            p.Transform(x);
            return p;
        }

        /// <summary>The plain values of a tree output, branch by branch.</summary>
        private static List<List<T>> Branches<T>(GH_Component c, int output) =>
            c.Params.Output[output].VolatileData.Branches.Select(b => b.Select(g => (T)g.ScriptVariable()).ToList()).ToList();

        /// <summary>
        /// Uses an absolute distance tolerance because transformed coordinates pick up
        /// floating-point error that exact equality would reject.
        /// </summary>
        private static void Near(Point3d expected, Point3d actual) => Assert.True(expected.DistanceTo(actual) < 1e-9, $"expected {expected}, got {actual}");

        /// <summary>
        /// A 4-unit line along X from the origin; its length becomes the 4-unit width of the
        /// block's bounding box checked later.
        /// </summary>
        private static readonly Line L1 = new Line(new Point3d(0, 0, 0), new Point3d(4, 0, 0));

        /// <summary>
        /// The first input is the bake toggle: with false nothing reaches the document, and with
        /// true each geometry is baked in order with its matching name and colour.
        /// </summary>
        [Fact]
        public void BakeObjectPutsEachGeometryOnTheNamedLayerWithItsNameAndColour()
        {
            var doc = NewDoc();
            var geo = new object[] { new Point3d(1, 2, 3), L1 };
            Host.Solve(new BakeObject(), false, geo, new[] { "a", "b" }, new[] { Color.Red, Color.Blue }, "Child", Color.Green, "Parent", Color.Yellow);
            Assert.Empty(Objects(doc));

            Host.Solve(new BakeObject(), true, geo, new[] { "a", "b" }, new[] { Color.Red, Color.Blue }, "Child", Color.Green, "Parent", Color.Yellow);
            var objs = Objects(doc);
            Assert.Equal(new[] { "a", "b" }, objs.Select(o => o.Name));
            Assert.Equal(new[] { Color.Red, Color.Blue }, objs.Select(o => o.Attributes.ObjectColor));
            Assert.All(objs, o => Assert.Equal(ObjectColorSource.ColorFromObject, o.Attributes.ColorSource));
            // The child layer is created beneath the named parent, so every baked object reports
            // the full path "Parent::Child".
            Assert.All(objs, o => Assert.Equal("Parent::Child", doc.Layers.FindIndex(o.Attributes.LayerIndex).FullPath));
            Assert.Equal(Color.Green, doc.Layers.FindName("Child").Color);
            // The point is baked as a point object and the line is read back as a curve whose end
            // equals L1.To.
            Assert.Equal(new Point3d(1, 2, 3), ((Rhino.Geometry.Point)objs[0].Geometry).Location);
            Assert.Equal(L1.To, ((Curve)objs[1].Geometry).PointAtEnd);
        }

        /// <summary>The attributes the Attributes component makes from these inputs.</summary>
        private static CustomObjectAttributes Attrs(string layer, string name, Color colour, int source = 1) =>
            Host.Solve(new Attributes(), layer, name, Color.Olive, colour, Color.Blue, source, 2, 3, 0.5, new[] { "k1", "k2" }, new[] { "v1" }).Out<CustomObjectAttributes>(0).Single();

        [Fact]
        public void AttributesPadTheMissingUserValuesAndBakeObjectV2UsesThem()
        {
            var doc = NewDoc();
            // The inputs, in order, are the layer names, object name, layer colour, object colour,
            // plot colour, colour source, linetype, material, plot weight, user keys and user
            // values. Two layer names yield two attribute items, and " Walls " comes back trimmed.
            var attr = Host.Solve(new Attributes(), new[] { " Walls ", "Roof" }, "w1", Color.Olive, Color.Red, Color.Blue, 1, 2, 3, 0.5, new[] { "k1", "k2" }, new[] { "v1" });
            // Two keys but only one value raises this remark, expected once for each of the two
            // items.
            Assert.Equal(Enumerable.Repeat("Warning: Number of userKeys and number of userValues don't match", 2), Messages(attr, GH_RuntimeMessageLevel.Remark));
            var attrs = attr.Out<CustomObjectAttributes>(0);
            var a = attrs[0];
            Assert.Equal(("Walls", "w1", Color.Olive, Color.Red, Color.Blue, 1), (a.LayerName, a.ObjectName, a.LayerColour, a.ObjectColour, a.PlotColour, a.ColourSource));
            Assert.Equal(new[] { "v1", "" }, a.UserValues);
            Assert.Equal("Roof", attrs[1].LayerName);

            // Each geometry is paired with the attribute item at its index, and its layer is
            // nested under the given parent path "Top::Mid".
            Host.Solve(new BakeObjects2(), true, new object[] { new Point3d(1, 2, 3), L1 }, attrs, "Top::Mid");
            var objs = Objects(doc);
            Assert.Equal(new[] { "Top::Mid::Walls", "Top::Mid::Roof" }, objs.Select(o => doc.Layers.FindIndex(o.Attributes.LayerIndex).FullPath));
            foreach (var o in objs)
            {
                var at = o.Attributes;
                // Colour source 1 becomes ColorFromObject; linetype 2, material 3 and plot weight
                // 0.5 come from the Attrs inputs.
                Assert.Equal(("w1", Color.Red, Color.Blue, ObjectColorSource.ColorFromObject, 2, 3, 0.5), (at.Name, at.ObjectColor, at.PlotColor, at.ColorSource, at.LinetypeIndex, at.MaterialIndex, at.PlotWeight));
                var us = at.GetUserStrings();
                Assert.Equal(new[] { "k1", "k2" }, us.AllKeys);
                Assert.Equal(new[] { "v1", "" }, new[] { us["k1"], us["k2"] });
            }
            // The layer colour from the attributes is applied to the layer that the bake creates.
            Assert.Equal(Color.Olive, doc.Layers.FindName("Walls").Color);
        }

        /// <summary>Bakes block "B" of a line and a point (base plane at (1,0,0)) placed at two planes; returns the document.</summary>
        private static RhinoDoc BakeBlock()
        {
            var doc = NewDoc();
            // The pieces are stored relative to this base point, so L1's start (0,0,0) becomes
            // (-1,0,0) in block space, and at the plane (10,0,0) it lands at (9,0,0).
            var basePlane = new Plane(new Point3d(1, 0, 0), Vector3d.ZAxis);
            // The second plane has X along world X and Y along world Z, which makes its normal X ×
            // Z = (0,-1,0).
            var at = new[] { new Plane(new Point3d(10, 0, 0), Vector3d.ZAxis), new Plane(new Point3d(0, 10, 0), Vector3d.XAxis, Vector3d.ZAxis) };
            // The pieces' attributes put them on layer Parts and the instances' attributes put
            // them on Blocks, both under Site.
            Host.Solve(new BakeBlocks(), true, "B", new object[] { L1, new Point3d(1, 1, 0) }, Attrs("Parts", "piece", Color.Red), basePlane, at,
                Attrs("Blocks", "inst", Color.Green), "Site", "two pieces");
            return doc;
        }

        [Fact]
        public void BakeBlocksDefinesABlockAndPlacesAnInstancePerPlane()
        {
            var doc = BakeBlock();
            var def = doc.InstanceDefinitions.Find("B");
            // The pieces live inside the definition rather than as loose objects, so the document
            // holds only these two instances.
            var inst = def.GetReferences(0);
            Assert.Equal(2, inst.Length);
            Assert.Equal(inst, Objects(doc));
            Assert.All(inst, i => Assert.Equal(("inst", "Site::Blocks"), (i.Name, doc.Layers.FindIndex(i.Attributes.LayerIndex).FullPath)));
            // The instance transform carries the block origin, which stands for the base point,
            // onto the plane origin (10,0,0).
            Assert.Equal(new Point3d(10, 0, 0), Moved(Point3d.Origin, inst[0].InstanceXform));

            // The test expects "b" to clash with the existing "B", so block names are matched here
            // without regard to case.
            var again = Host.Solve(new BakeBlocks(), true, "b", new object[] { L1 }, null, Plane.WorldXY, Plane.WorldXY);
            Assert.Equal(new[] { "'b' block name already exists. New block will not be created." }, Messages(again, GH_RuntimeMessageLevel.Error));
            // The refused block adds no definition and places no instance, so the count stays at
            // two.
            Assert.Equal(2, Objects(doc).Count);
        }

        [Fact]
        public void ReadObjectAttributesReturnsWhatWasBaked()
        {
            var doc = NewDoc();
            // The second item has a blank layer and colour source 7; the blank layer puts that
            // object on the parent "Top" itself.
            Host.Solve(new BakeObjects2(), true, new object[] { new Point3d(1, 2, 3), L1 }, new[] { Attrs("Walls", "w1", Color.Red), Attrs("", "w2", Color.Lime, 7) }, "Top");
            var ids = Objects(doc).Select(o => o.Id).ToList();
            var c = Host.Solve(new ReadAttributes(), ids);
            Assert.Equal(new[] { "w1", "w2" }, c.Out<string>(0));
            Assert.Equal(new[] { "", "" }, c.Out<string>(1));
            Assert.Equal(new[] { "Walls", "Top" }, c.Out<string>(2));
            Assert.Equal(new[] { "Top::Walls", "Top" }, c.Out<string>(3));
            Assert.Equal(new[] { "Point", "Curve" }, c.Out<string>(4));
            Assert.Equal(new[] { true, true }, c.Out<bool>(5));
            Assert.Equal(new[] { Color.Red, Color.Lime }, c.Out<Color>(6));
            // The plot colour is Blue for both objects, because Attrs always passes Color.Blue for
            // it.
            Assert.Equal(new[] { Color.Blue, Color.Blue }, c.Out<Color>(7));
            // A colour source of 7 is capped at 3 (from parent).
            Assert.Equal(new[] { 1, 3 }, c.Out<int>(8));
            // The linetype and material outputs are concatenated into one sequence, giving 2 for
            // each object and then 3 for each.
            Assert.Equal(new[] { 2, 2, 3, 3 }, c.Out<int>(9).Concat(c.Out<int>(10)));
            Assert.Equal(new[] { 0.5, 0.5 }, c.Out<double>(11));
            // The user keys of both objects are flattened into one list, one pair per object.
            Assert.Equal(new[] { "k1", "k2", "k1", "k2" }, c.Out<string>(12));
            Assert.Equal(new[] { "v1", "", "v1", "" }, c.Out<string>(13));

            var bad = Host.Solve(new ReadAttributes(), Guid.NewGuid());
            Assert.Equal(new[] { "Pease input a valid 'Id' from Referenced Geometry" }, bad.Warnings());
            // A Guid that matches no object sets the status message to "Error" and produces no
            // outputs.
            Assert.Equal(("Error", 0), (bad.Message, bad.Out(0).Count));
        }

        [Fact]
        public void ReadBlockGeometryReturnsThePiecesWhereTheInstanceShowsThem()
        {
            var doc = BakeBlock();
            var ids = Objects(doc).Select(o => o.Id).ToList();
            var c = Host.Solve(new ReadBlockGeometry(), ids);
            Assert.Equal(new[] { "B", "B" }, c.Out<string>(0));
            Assert.Equal(new[] { "inst", "inst" }, c.Out<string>(1));
            var geo = c.Out(2);
            // Block-space coordinates are (-1,0,0) to (3,0,0); adding the first plane's origin
            // (10,0,0) gives (9,0,0) to (13,0,0).
            var line = (Line)geo[0];
            Near(new Point3d(9, 0, 0), line.From);
            Near(new Point3d(13, 0, 0), line.To);
            // The point (1,1,0) is (0,1,0) in block space, so it lands at (10,1,0).
            Near(new Point3d(10, 1, 0), (Point3d)geo[1]);
            // The second plane has X along world X and Y along world Z.
            Near(new Point3d(-1, 10, 0), ((Line)geo[2]).From);
            // Block-space (0,1,0) maps to origin + 0·X + 1·Z = (0,10,1) on the second plane.
            Near(new Point3d(0, 10, 1), (Point3d)geo[3]);
            Assert.Equal(Enumerable.Repeat("piece", 4), c.Out<string>(3));
            Assert.Equal(new[] { "Line", "Point", "Line", "Point" }, c.Out<string>(4));
            Assert.Equal(Enumerable.Repeat(Color.Red, 4), c.Out<Color>(5));
            Assert.Equal(Enumerable.Repeat("Parts", 4), c.Out<string>(6));
            Assert.Equal(Enumerable.Repeat("Site::Parts", 4), c.Out<string>(7));
            var planes = c.Out<Plane>(8);
            Near(new Point3d(0, 10, 0), planes[1].Origin);
            // The plane output for each instance carries the placed orientation, so the second
            // one's normal is (0,-1,0).
            Assert.Equal(new Vector3d(0, -1, 0), planes[1].ZAxis);
            var box = c.Out<Box>(9)[0];
            // The block-space bounds run from x -1 to 3 and from y 0 to 1, with no depth, which
            // gives a 4 × 1 × 0 box.
            Assert.Equal((4.0, 1.0, 0.0), (box.X.Length, box.Y.Length, box.Z.Length));
            Assert.Equal(new[] { true, true }, c.Out<bool>(10));
            Assert.Equal(new[] { "k1", "k2", "k1", "k2" }, c.Out<string>(11));

            var none = Host.Solve(new ReadBlockGeometry(), Guid.NewGuid());
            Assert.Equal(new[] { "Algorithm couldn't find RhinoObject. Check ID." }, none.Warnings());
            // This point is found in the document but is not a block instance, so it takes the
            // second error path rather than the not-found one.
            var id = doc.Objects.AddPoint(Point3d.Origin, null);
            var notBlock = Host.Solve(new ReadBlockGeometry(), id);
            Assert.Equal(new[] { "Algorithm couldn't convert InstanceObject. Check ID." }, Messages(notBlock, GH_RuntimeMessageLevel.Error));
            Assert.Empty(notBlock.Out(0));
        }

        [Fact]
        public void SearchBlocksFindsTheInstancesByNameLayerAndType()
        {
            var doc = BakeBlock();
            // The inputs are the toggle, block name, layer, full-path flag and type filters. The
            // test expects "LINE" to match line pieces regardless of case and "nothing" to match
            // none, which leaves one line in each instance's branch.
            var c = Host.Solve(new SearchBlocks(), true, "B", "Blocks", false, new[] { "LINE", "nothing" });
            Assert.Equal(new[] { "B", "B" }, Branches<string>(c, 0).Select(b => b.Single()));
            var lines = Branches<Line>(c, 2);
            Assert.Equal(new[] { 1, 1 }, lines.Select(b => b.Count));
            Near(new Point3d(9, 0, 0), lines[0][0].From);
            // Output 13 lists the instance ids, one branch per instance, in document order.
            Assert.Equal(Objects(doc).Select(o => o.Id.ToString()), Branches<string>(c, 13).SelectMany(b => b));
            Assert.Equal(new[] { "Site::Parts" }, Branches<string>(c, 7)[1]);

            // By a parent layer only with the full path; an unknown block name finds none, a blank one is an error.
            Assert.Empty(Host.Solve(new SearchBlocks(), true, null, "Site", false).Out(0));
            // With the full-path flag set, "Site" covers its child layers, giving both pieces of
            // both instances: 4 items.
            Assert.Equal(4, Host.Solve(new SearchBlocks(), true, null, "Site", true).Out(2).Count);
            Assert.Empty(Host.Solve(new SearchBlocks(), true, "C").Out(0));
            var blank = Host.Solve(new SearchBlocks(), true, new[] { "B", " " });
            Assert.Equal(new[] { "Algorithm couldn't find InstanceObjects. Check input parameters." }, Messages(blank, GH_RuntimeMessageLevel.Error));
            Assert.Empty(blank.Out(0));
            // A false toggle only sets the status message to "Stopped".
            Assert.Equal("Stopped", Host.Solve(new SearchBlocks(), false).Message);
        }

        [Fact]
        public void SearchLayersFindsTheObjectsByLayerNameAndType()
        {
            var doc = BakeBlock();
            // A point and a line named "p" and "l" are baked on Loose under Site, with no object
            // colours.
            Host.Solve(new BakeObject(), true, new object[] { new Point3d(5, 5, 5), L1 }, new[] { "p", "l" }, null, "Loose", Color.Teal, "Site");
            var c = Host.Solve(new Search_Layers(), true, new[] { "Site", "Nowhere" }, true, null, "Line");
            var lines = Branches<Line>(c, 0);
            // The first branch holds the two instances' lines under Site plus the loose line;
            // "Nowhere" matches nothing and yields an empty branch.
            Assert.Equal(new[] { 3, 0 }, lines.Select(b => b.Count));
            Near(new Point3d(9, 0, 0), lines[0][0].From);
            Assert.Equal(new[] { "piece", "piece", "l" }, Branches<string>(c, 1)[0]);
            Assert.Equal(new[] { "Site::Parts", "Site::Parts", "Site::Loose" }, Branches<string>(c, 5)[0]);
            var inst = Objects(doc).OfType<InstanceObject>().Select(o => o.Id.ToString());
            // Block pieces report their instance's id. Document order is instance, instance,
            // point, line, so index 3 is the loose line.
            Assert.Equal(inst.Concat(new[] { Objects(doc)[3].Id.ToString() }), Branches<string>(c, 7)[0]);

            var byName = Host.Solve(new Search_Layers(), true, "Loose", false, "p", null, true);
            Assert.Equal(new object[] { new Point3d(5, 5, 5) }, byName.Out(0));
            Assert.Equal(new[] { "Point" }, byName.Out<string>(2));
            // The point takes its colour from its layer, so that is the colour it shows.
            Assert.Equal(new[] { Color.Teal }, byName.Out<Color>(3));
            Assert.Empty(Host.Solve(new Search_Layers(), true, "Blocks", false, null, null, false).Out(0));
            var noLayers = Host.Solve(new Search_Layers(), true);
            Assert.Equal(new[] { "There are no input layers" }, Messages(noLayers, GH_RuntimeMessageLevel.Error));
        }

        /// <summary>A new document holding point "a" at (1,2,3) and line "b" on layer "Old", and an empty layer "New".</summary>
        private static RhinoDoc TwoObjects()
        {
            var doc = NewDoc();
            Host.Solve(new BakeObject(), true, new object[] { new Point3d(1, 2, 3), L1 }, new[] { "a", "b" }, null, "Old");
            // Default is at index 0 and Old at index 1, so New takes index 2.
            doc.Layers.Add(new Layer { Name = "New" });
            return doc;
        }

        [Fact]
        public void UpdateAttributesChangesTheObjectOrACopyOfIt()
        {
            var doc = TwoObjects();
            var objs = Objects(doc);
            Host.Solve(new UpdateAttributes(), true, objs[0].Id, Attrs("New", "renamed", Color.Red), false);
            // The same object instance is read after the solve; with the copy flag false, the
            // update is expected to show on it directly.
            var at = objs[0].Attributes;
            Assert.Equal(("New", "renamed", Color.Red, Color.Blue, ObjectColorSource.ColorFromObject, 2, 3, 0.5), (doc.Layers.FindIndex(at.LayerIndex).Name, at.Name, at.ObjectColor, at.PlotColor, at.ColorSource, at.LinetypeIndex, at.MaterialIndex, at.PlotWeight));
            Assert.Equal(new[] { "v1", "" }, new[] { at.GetUserStrings()["k1"], at.GetUserStrings()["k2"] });

            // A copy takes the change and the source keeps its own; an unknown layer is named and skipped.
            var copy = Host.Solve(new UpdateAttributes(), true, objs[1].Id, Attrs("Gone", "copied", Color.Lime), true);
            Assert.Equal(new[] { "Layer doesn't exist" }, Messages(copy, GH_RuntimeMessageLevel.Remark));
            Assert.Equal("Warning", copy.Message);
            var now = Objects(doc);
            // The copy is appended at the end, and the source "b" keeps its own name.
            Assert.Equal(new[] { "renamed", "b", "copied" }, now.Select(o => o.Name));
            // Layer "Gone" does not exist, so both the source and its copy stay on Old; this
            // outcome also sets the status to "Warning".
            Assert.Equal(new[] { "Old", "Old" }, now.Skip(1).Select(o => doc.Layers.FindIndex(o.Attributes.LayerIndex).Name));
            Assert.Equal(Color.Lime, now[2].Attributes.ObjectColor);

            var unknown = Host.Solve(new UpdateAttributes(), true, Guid.NewGuid(), new CustomObjectAttributes(), false);
            Assert.Equal(new[] { "Algorithm couldn't find RhinoObject. Check ID." }, Messages(unknown, GH_RuntimeMessageLevel.Remark));
            Assert.Equal("Error", unknown.Message);
        }

        [Fact]
        public void UpdateLockLocksAndUnlocksTheObjectsWithTheseIds()
        {
            var doc = TwoObjects();
            var objs = Objects(doc);
            // A false toggle changes nothing, even though the lock flag is true.
            Host.Solve(new UpdateLock(), false, objs.Select(o => o.Id), true);
            Assert.All(objs, o => Assert.False(o.Attributes.Locked));
            Host.Solve(new UpdateLock(), true, objs.Select(o => o.Id), true);
            Assert.All(objs, o => Assert.True(o.Attributes.Locked));
            // Only the listed id is unlocked; the other object stays locked.
            Host.Solve(new UpdateLock(), true, objs[1].Id, false);
            Assert.Equal(new[] { true, false }, objs.Select(o => o.Attributes.Locked));
            Assert.Equal(new[] { "No ID" }, Messages(Host.Solve(new UpdateLock(), true, Guid.Empty), GH_RuntimeMessageLevel.Remark));
        }

        [Fact]
        public void UpdateTransformationAddsAMovedCopyOfAnObjectOrABlockInstance()
        {
            var doc = BakeBlock();
            var inst = (InstanceObject)Objects(doc)[0];
            var pt = doc.Objects.AddPoint(new Point3d(1, 2, 3), null);
            var up = Transform.Translation(new Vector3d(0, 0, 5));
            // BakeBlock leaves two instances; adding the point makes three objects. A copy of each
            // input is then appended in input order, giving five.
            Host.Solve(new UpdateTransformation(), true, new[] { inst.Id, pt }, up);
            var objs = Objects(doc);
            Assert.Equal(5, objs.Count);
            // The original point at index 2 stays where it was.
            Near(new Point3d(1, 2, 3), ((Rhino.Geometry.Point)objs[2].Geometry).Location);
            Near(new Point3d(1, 2, 8), ((Rhino.Geometry.Point)objs[4].Geometry).Location);
            var moved = (InstanceObject)objs[3];
            Assert.Equal(("B", "inst"), (moved.InstanceDefinition.Name, moved.Name));
            // The copied instance keeps its block and name, and its origin moves from (10,0,0) to
            // (10,0,5).
            Near(new Point3d(10, 0, 5), Moved(Point3d.Origin, moved.InstanceXform));

            // With no transform wired the copy stays in place; a transform with a NaN is refused.
            Host.Solve(new UpdateTransformation(), true, pt);
            Near(new Point3d(1, 2, 3), ((Rhino.Geometry.Point)Objects(doc)[5].Geometry).Location);
            var nan = Host.Solve(new UpdateTransformation(), true, pt, Transform.Translation(new Vector3d(double.NaN, 0, 0)));
            Assert.Equal(new[] { "Transformation is invalid" }, Messages(nan, GH_RuntimeMessageLevel.Remark));
            Assert.Equal(6, Objects(doc).Count);
        }

        [Fact]
        public void UpdateVisibilityHidesTheObjectsFoundOnALayer()
        {
            var doc = TwoObjects();
            // Output 7 gives the ids as strings, and these are passed straight on to
            // UpdateVisibility.
            var found = Host.Solve(new Search_Layers(), true, "Old").Out<string>(7);
            Host.Solve(new UpdateVisibility(), true, found, false);
            Assert.All(Objects(doc), o => Assert.False(o.Visible));
            // With no visibility flag given, the listed object is expected to be shown again,
            // while the other stays hidden.
            Host.Solve(new UpdateVisibility(), true, found[0]);
            Assert.Equal(new[] { true, false }, Objects(doc).Select(o => o.Visible));
            var unknown = Host.Solve(new UpdateVisibility(), true, Guid.NewGuid(), true);
            Assert.Equal(new[] { "Algorithm couldn't find RhinoObject. Check ID." }, Messages(unknown, GH_RuntimeMessageLevel.Remark));
            Assert.Equal("Error", unknown.Message);
        }

        [Fact]
        public void LayerPathsAreRebuiltOnceAndEveryLayerOfANameIsSearched()
        {
            var doc = NewDoc();
            // Empty and invalid segments of a path are dropped; a path baked twice makes no new layers.
            var pt = new Point3d(1, 1, 1);
            // The test expects blank and "(x)" segments to be dropped and the padding trimmed,
            // leaving A::Mid.
            Host.Solve(new BakeObjects2(), true, pt, null, " A :: ::(x)::Mid ");
            Host.Solve(new BakeObjects2(), true, pt, null, "A::Mid");
            Host.Solve(new BakeObjects2(), true, pt, null, "B::Mid::Low");
            // The second bake reuses A::Mid, and B::Mid::Low adds three layers.
            Assert.Equal(new[] { "Default", "A", "A::Mid", "B", "B::Mid", "B::Mid::Low" }, doc.Layers.All.Select(l => l.FullPath));
            // With Default 0, A 1, A::Mid 2, B 3, B::Mid 4 and B::Mid::Low 5, the objects sit on
            // 2, 2 and 5.
            Assert.Equal(new[] { 2, 2, 5 }, Objects(doc).Select(o => o.Attributes.LayerIndex));

            // Every layer named Mid is searched, with its children and theirs when the path is asked for.
            Assert.Equal(2, Host.Solve(new Search_Layers(), true, "Mid", false).Out(0).Count);
            // Both Mid layers are searched: A::Mid holds two objects and B::Mid has none itself,
            // but with its child Low it adds one, making three.
            Assert.Equal(3, Host.Solve(new Search_Layers(), true, "Mid", true).Out(0).Count);
            // "B" holds nothing itself; only B::Mid::Low below it contributes an object.
            Assert.Single(Host.Solve(new Search_Layers(), true, "B", true).Out(0));

            // Bake Object: a parent name alone is the layer, a blank name is none (the current layer),
            // the last name is repeated, and without object colours the colour is the layer's.
            Host.Solve(new BakeObject(), true, new object[] { pt, pt }, "p", null, " ", null, "B");
            // A blank parent with no layer falls back to the current layer, which is still index 0
            // here.
            Host.Solve(new BakeObject(), true, pt, null, null, "  ");
            var baked = Objects(doc).Skip(3).ToList();
            Assert.Equal(new[] { ("p", 3), ("p", 3), ("", 0) }, baked.Select(o => (o.Name, o.Attributes.LayerIndex)));
            Assert.All(baked, o => Assert.Equal(ObjectColorSource.ColorFromLayer, o.Attributes.ColorSource));

            // The layer at index 0 is found like any other: baking onto it adds no layer, whichever layer is current.
            doc.Layers.SetCurrentLayerIndex(3, false);
            Host.Solve(new BakeObjects2(), true, pt, null, "Default");
            Assert.Equal((6, 0), (doc.Layers.All.Count(), Objects(doc).Last().Attributes.LayerIndex));
            Assert.Equal(0, AA_Document.CreateObjectAttributes(doc, doc.Layers.FindIndex(0), "", Color.Empty, Color.Empty, 0, -1, -1, 0, new List<string>(), new List<string>()).LayerIndex);
            // Without adding to the document, a path is made of layers the document does not hold.
            Assert.True(AA_Document.RecreateLayerPath("C::D", Color.Black, false, false, doc, out var loose));
            // With the add flag false, the layers are built but never enter the table, so each
            // keeps index -1.
            Assert.Equal(new[] { -1, -1 }, loose.Select(l => l.Index));
            Assert.Equal(6, doc.Layers.All.Count());
        }

        [Fact]
        public void AttributesAreCheckedAndTheirUnsetValuesKeepTheDefaults()
        {
            // A blank key is dropped, which would shift the values, so nothing is output.
            var blank = Host.Solve(new Attributes(), null, null, null, null, null, null, null, null, null, new[] { "k", " " }, new[] { "1", "2" });
            Assert.Equal(new[] { "Some userKeys were null or empty" }, blank.Warnings());
            Assert.Empty(blank.Out(0));

            // A negative colour source is mirrored; keys are trimmed.
            var a = Host.Solve(new Attributes(), null, null, null, null, null, -2, null, null, null, new[] { " k " }, new[] { "1" }).Out<CustomObjectAttributes>(0).Single();
            Assert.Equal((2, "k"), (a.ColourSource, a.UserKeys.Single()));

            // Unset (negative) linetype, material and plot weight and a colour source past 3 keep the
            // defaults; missing user values repeat the last; a layer not yet in the table is added.
            var doc = NewDoc();
            var layer = new Layer { Name = "Fresh" };
            // The arguments after the layer are the name, object colour, plot colour, colour
            // source 4, linetype -1, material -1, plot weight 0, keys and values.
            var at = AA_Document.CreateObjectAttributes(doc, layer, " n ", Color.Empty, Color.Red, 4, -1, -1, 0, new List<string> { "a", " ", "c" }, new List<string> { "x" });
            // An empty object colour comes back as Black, and the layer Fresh takes index 1, right
            // after Default.
            Assert.Equal(("n", Color.Black, Color.Red, ObjectColorSource.ColorFromLayer, -1, -1, 0.0, 1), (at.Name, at.ObjectColor, at.PlotColor, at.ColorSource, at.LinetypeIndex, at.MaterialIndex, at.PlotWeight, at.LayerIndex));
            Assert.Equal("Fresh", doc.Layers.FindIndex(1).Name);
            var us = at.GetUserStrings();
            // The blank key is dropped, and the single value "x" is repeated for the key that has
            // no value.
            Assert.Equal(new[] { "a", "c" }, us.AllKeys);
            Assert.Equal(new[] { "x", "x" }, new[] { us["a"], us["c"] });
        }

        [Fact]
        public void BakedGeometryIsReadBackAsItsGrasshopperTypeAndFilteredByIt()
        {
            var doc = NewDoc();
            var xy = Plane.WorldXY;
            var geo = new object[]
            {
                new Circle(xy, 2), new Arc(xy, 2, Math.PI / 2), new Rectangle3d(xy, new Interval(0, 2), new Interval(0, 1)),
                new Box(xy, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)), Mesh.CreateFromBox(new Box(xy, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)), 1, 1, 1),
                new Point3d(0, 0, 0), L1, new Box(xy, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)).ToBrep().Faces[0].DuplicateFace(false),
            };
            Host.Solve(new BakeObject(), true, geo, null, null, "All");
            Assert.Equal(8, Objects(doc).Count);
            // The rectangle reads back as a generic Curve, the box as a Brep and the duplicated
            // face as a Surface.
            Assert.Equal(new[] { "Circle", "Arc", "Curve", "Brep", "Mesh", "Point", "Line", "Surface" }, Host.Solve(new Search_Layers(), true, "All").Out<string>(2));
            // A surface object holds a brep of one face, and bakes again as one.
            Assert.True(AA_Document.Bake_Geometry(Objects(doc)[7], new ObjectAttributes(), doc, out int failed));
            // Rebaking adds a ninth object, its type is a surface, and the failure count is zero.
            Assert.Equal((0, 9, ObjectType.Surface), (failed, Objects(doc).Count, Objects(doc)[8].ObjectType));
            // The test expects "curve" to match every curve kind (circle, arc, curve, line), case
            // to be ignored, and the repeated "Curve" to add no duplicates.
            Assert.Equal(new[] { "Circle", "Arc", "Curve", "Mesh", "Line" }, Host.Solve(new Search_Layers(), true, "All", false, null, new[] { "mesh", "curve", "Curve" }).Out<string>(2));
            var circle = (Circle)Host.Solve(new Search_Layers(), true, "All", false, null, "circle").Out(0).Single();
            // The circle comes back with radius 2, compared to 12 decimal places.
            Assert.Equal(2, circle.Radius, 12);
        }

        [Fact]
        public void BlocksAreFilteredByTheUnionOfLayersAndPlacedOnlyAtValidPlanes()
        {
            var doc = BakeBlock();
            // Without attributes the pieces and the instances go on the parent layer; an invalid plane places nothing.
            Host.Solve(new BakeBlocks(), true, "C", new object[] { L1 }, null, Plane.WorldXY, new[] { Plane.Unset, Plane.WorldXY }, null, "Other");
            // Of the two planes, Plane.Unset is skipped, so block C has exactly one instance, on
            // layer Other.
            var c = doc.InstanceDefinitions.Find("C").GetReferences(0).Single();
            Assert.Equal("Other", doc.Layers.FindIndex(c.Attributes.LayerIndex).Name);
            // Two B instances plus one C instance make three objects.
            Assert.Equal(3, Objects(doc).Count);

            // Each instance once, in document order, whichever layer matched it.
            var ids = Host.Solve(new SearchBlocks(), true, null, new[] { "Other", "Blocks", "Other" }).Out<string>(13);
            // Although "Other" is listed twice and two layers match, each instance appears once,
            // in document order.
            Assert.Equal(Objects(doc).Select(o => o.Id.ToString()), ids);
            Assert.Single(Host.Solve(new SearchBlocks(), true, "C").Out(0));
        }
    }
}
