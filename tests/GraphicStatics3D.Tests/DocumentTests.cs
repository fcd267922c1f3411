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
    /// <summary>Area K: the Rhino document components (attributes, bake, blocks, layers, updates) and the AA_Document rules they rest on.</summary>
    [Collection("Rhino document")]
    public class DocumentTests
    {
        /// <summary>A new empty document, as a new Rhino file gives.</summary>
        private static RhinoDoc NewDoc() => RhinoDoc.ResetActiveDoc();

        private static List<RhinoObject> Objects(RhinoDoc doc) => doc.Objects.Live.ToList();

        private static IList<string> Messages(GH_Component c, GH_RuntimeMessageLevel level) => c.RuntimeMessages(level);

        private static Point3d Moved(Point3d p, Transform x)
        {
            p.Transform(x);
            return p;
        }

        private static readonly Line L1 = new Line(new Point3d(0, 0, 0), new Point3d(4, 0, 0));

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
            Assert.All(objs, o => Assert.Equal("Parent::Child", doc.Layers.FindIndex(o.Attributes.LayerIndex).FullPath));
            Assert.Equal(Color.Green, doc.Layers.FindName("Child").Color);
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
            var attr = Host.Solve(new Attributes(), " Walls ", "w1", Color.Olive, Color.Red, Color.Blue, 1, 2, 3, 0.5, new[] { "k1", "k2" }, new[] { "v1" });
            Assert.Equal(new[] { "Warning: Number of userKeys and number of userValues don't match" }, Messages(attr, GH_RuntimeMessageLevel.Remark));
            var a = attr.Out<CustomObjectAttributes>(0).Single();
            Assert.Equal(("Walls", "w1", Color.Olive, Color.Red, Color.Blue, 1), (a.LayerName, a.ObjectName, a.LayerColour, a.ObjectColour, a.PlotColour, a.ColourSource));
            Assert.Equal(new[] { "v1", "" }, a.UserValues);

            Host.Solve(new BakeObjects2(), true, new object[] { new Point3d(1, 2, 3), L1 }, a, "Top::Mid");
            var objs = Objects(doc);
            Assert.Equal(2, objs.Count);
            foreach (var o in objs)
            {
                var at = o.Attributes;
                Assert.Equal("Top::Mid::Walls", doc.Layers.FindIndex(at.LayerIndex).FullPath);
                Assert.Equal(("w1", Color.Red, Color.Blue, ObjectColorSource.ColorFromObject, 2, 3, 0.5), (at.Name, at.ObjectColor, at.PlotColor, at.ColorSource, at.LinetypeIndex, at.MaterialIndex, at.PlotWeight));
                var us = at.GetUserStrings();
                Assert.Equal(new[] { "k1", "k2" }, us.AllKeys);
                Assert.Equal(new[] { "v1", "" }, new[] { us["k1"], us["k2"] });
            }
            Assert.Equal(Color.Olive, doc.Layers.FindName("Walls").Color);
        }

        /// <summary>Bakes block "B" of a line and a point (base plane at (1,0,0)) placed at two planes; returns the document.</summary>
        private static RhinoDoc BakeBlock()
        {
            var doc = NewDoc();
            var basePlane = new Plane(new Point3d(1, 0, 0), Vector3d.ZAxis);
            var at = new[] { new Plane(new Point3d(10, 0, 0), Vector3d.ZAxis), new Plane(new Point3d(0, 10, 0), Vector3d.XAxis, Vector3d.ZAxis) };
            Host.Solve(new BakeBlocks(), true, "B", new object[] { L1, new Point3d(1, 1, 0) }, Attrs("Parts", "piece", Color.Red), basePlane, at,
                Attrs("Blocks", "inst", Color.Green), "Site", "two pieces");
            return doc;
        }

        [Fact]
        public void BakeBlocksDefinesABlockAndPlacesAnInstancePerPlane()
        {
            var doc = BakeBlock();
            var def = doc.InstanceDefinitions.Find("B");
            var inst = def.GetReferences(0);
            Assert.Equal(2, inst.Length);
            Assert.Equal(inst, Objects(doc));
            Assert.All(inst, i => Assert.Equal(("inst", "Site::Blocks"), (i.Name, doc.Layers.FindIndex(i.Attributes.LayerIndex).FullPath)));
            Assert.Equal(new Point3d(10, 0, 0), Moved(Point3d.Origin, inst[0].InstanceXform));

            var again = Host.Solve(new BakeBlocks(), true, "b", new object[] { L1 }, null, Plane.WorldXY, Plane.WorldXY);
            Assert.Equal(new[] { "'b' block name already exists. New block will not be created." }, Messages(again, GH_RuntimeMessageLevel.Error));
            Assert.Equal(2, Objects(doc).Count);
        }
    }
}
