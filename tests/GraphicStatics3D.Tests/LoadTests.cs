/*
 * Checks that the plug-in assembly loads as Grasshopper would load it. It finds the one
 * GH_AssemblyInfo type by reflection and checks its name, version and icon. It then builds every
 * public concrete GH_Component and checks their count, unique GUIDs, category, subcategory and
 * icon.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Xunit;

namespace GraphicStatics3D.Tests
{
    public class LoadTests
    {
        [Fact]
        public void PluginLoadsAsGrasshopperLoadsIt()
        {
            Assembly plugin = typeof(GraphicStatics3DInfo).Assembly;
            // Single throws when the assembly has no assembly info type or more than one, so
            // either case fails the test here.
            var info = (GH_AssemblyInfo)Activator.CreateInstance(plugin.GetTypes().Single(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            Assert.Equal("GraphicStatics3D", info.Name);
            Assert.Equal("3.0.0", info.Version);
            Assert.Equal(info.Version, info.AssemblyVersion);
            Assert.IsType<Bitmap>(info.Icon);

            var components = plugin.GetTypes()
                .Where(t => t.IsPublic && !t.IsAbstract && typeof(GH_Component).IsAssignableFrom(t))
                .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
            // Each public static SubC_ method is invoked with no arguments, and its result is cast
            // to string.
            string[] subcategories = typeof(Universal).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.Name.StartsWith("SubC_")).Select(m => (string)m.Invoke(null, null)).ToArray();

            Assert.Equal(100, components.Count);
            // The count of distinct GUIDs equals the component count only if no two components
            // share a ComponentGuid.
            Assert.Equal(components.Count, components.Select(c => c.ComponentGuid).Distinct().Count());
            foreach (var component in components)
            {
                Assert.False(string.IsNullOrEmpty(component.Name));
                Assert.Equal("3DGS", component.Category);
                Assert.Contains(component.SubCategory, subcategories);
                Assert.IsType<Bitmap>(component.Icon_24x24);
            }
        }
    }
}
