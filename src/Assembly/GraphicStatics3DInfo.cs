/*
 * Describes the plugin assembly to Grasshopper by overriding GH_AssemblyInfo properties. Each
 * property returns a fixed value: name, icon, description, identifier, author details and version.
 */
using Grasshopper;
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace GraphicStatics3D.Assembly
{
    /// <summary>
    /// Grasshopper finds this GH_AssemblyInfo subclass in the loaded assembly and reads these
    /// properties as the plugin's metadata.
    /// </summary>
    public class GraphicStatics3DInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "Graphic Statics 3D";
            }
        }
        public override Bitmap Icon
        {
            get
            {
                // The icon comes from the project's generated resources, so renaming or removing
                // that resource breaks the build.
                return Properties.Resources.logo_24;
            }
        }

        public override string Description
        {
            get
            {
                return @"3D Graphic Statics is a structural form-finding method for generating compression-only spatial forms." +
                    "This plugin provides components that can generate force and forms diagrams with the ability to rapidly examine different design sollutions." +
                    "You will be able to explore possibilities of connecting 3DGS to other Grasshopper tools and plugins in parametrically driven evironment." +
                    "Also, there are useful components such as baking geometry, capturing screenshots, geometry presets, etc.";
            }
        }

        public override Guid Id
        {
            get
            {
                // This Guid must stay the same across releases, because Grasshopper uses it to
                // identify the plugin.
                return new Guid("B44AD7B4-652B-436C-A9C4-4A5707F6F92D");
            }
        }

        public override string AuthorName
        {
            get
            {
                return "Alex Sample";
            }
        }
        public override string AuthorContact
        {
            get
            {
                return "e-mail: alex.sample@mail.example, a.sample@mail.example; linkedin: https://profiles.example/in/alex-sample/; instagram: https://photos.example/alex_sample/; location: Sampletown, Exampleland;";
            }
        }

        public override string Version
        {
            get
            {
                // The version is a literal string, not read from assembly attributes, so it
                // changes only when edited here.
                return "2.5.0";
            }
        }
    }
}
