/*
 * Describes this Grasshopper plugin library by overriding the GH_AssemblyInfo properties, each of
 * which returns a fixed literal or resource rather than reading anything at run time. Grasshopper
 * reads these getters to show the library's name, icon, description, author details and version,
 * and uses Id to identify it. Because every value is hard-coded, any change to the plugin's
 * identity or version is made by editing the literals here.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace GraphicStatics3D
{
    public class GraphicStatics3DInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "GraphicStatics3D";
            }
        }
        public override Bitmap Icon
        {
            get
            {
                // The icon is read from the project's generated resources class, so a bitmap with
                // this resource name must exist in the project resources or the build fails.
                return Properties.Resources.Logo_3DGS_24;
            }
        }
        public override string Description
        {
            get
            {
                //Return a short string describing the purpose of this GHA library.
                return "3D Graphic Statics is a structural form-finding method for generating compression-only spatial forms. This plugin provides components that can generate force and forms diagrams with the ability to rapidly examine different design sollutions. You will be able to explore possibilities of connecting 3DGS to other Grasshopper tools and plugins in parametrically driven evironment. Also, there are useful components such as baking geometry, capturing screenshots, geometry presets, etc.";
            }
        }
        public override Guid Id
        {
            get
            {
                // A new Guid is parsed from the same fixed string on every call, so the identity
                // never changes between sessions; changing this text would make Grasshopper treat
                // the library as a different plugin.
                return new Guid("9219acda-d4e5-4dc8-a153-1c1cd9703ea9");
            }
        }

        public override string AuthorName
        {
            get
            {
                //Return a string identifying you or your company.
                return "Example Studio; Jane Doe";
            }
        }
        /// <summary>
        /// The contact text is one string joined from several parts, with semicolons separating the
        /// entries.
        /// </summary>
        public override string AuthorContact
        {
            get
            {
                //Return a string representing your preferred contact details.
                return "Website; https://studio.example/en/home/; " + 
                    "LinkedIn: https://www.linkedin.com/company/example-studio; " +
                "Instagram: https://www.instagram.com/example_studio/; " +
                "Email: office@studio.example, contact@studio.example;";
            }
        }
        /// <summary>
        /// Version and AssemblyVersion return equal literals and are not read from the compiled
        /// assembly metadata, so both must be updated by hand together.
        /// </summary>
        public override string Version
        {
            get
            {
                return "3.0.0";
            }
        }
        public override string AssemblyVersion
        {
            get
            {
                return "3.0.0";
            }
        }
    }
}
