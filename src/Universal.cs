/*
 * Holds the shared text labels for the plugin's tab and subcategories as static methods, so
 * components can read the same spelling from one place. Each method takes no input and returns a
 * constant string.
 */
using System;

namespace GraphicStatics3D
{
    /// <summary>
    /// Has no instance state; all members are static and return literals.
    /// </summary>
    class Universal
    {
        public static string Plugin()
        {
            return "3DGS";
        }
        public static string SubC_PreProcessor()
        {
            return "1 Pre-Processor";
        }
        
        public static string SubC_Processor()
        {
            return "2 Processor";
        }

        public static string SubC_PostProcessor()
        {
            return "3 Post-Processor";
        }

        /// <summary>
        /// The 4.x prefixes group the utility subcategories under the number 4, while the text
        /// after the prefix names each group.
        /// </summary>
        public static string SubC_U1_Math()
        {
            return "4.1 Math";
        }

        public static string SubC_U2_Vector()
        {
            return "4.2 Vector";
        }

        public static string SubC_U3_Curve()
        {
            return "4.3 Curve";
        }

        public static string SubC_U4_Surface()
        {
            return "4.4 Surface";
        }

        public static string SubC_U5_Mesh()
        {
            return "4.5 Mesh";
        }

        public static string SubC_U6_Display()
        {
            return "4.6 Display";
        }

        public static string SubC_U7_Rhino()
        {
            return "4.7 Rhino";
        }

        public static string SubC_U8_GH()
        {
            return "4.8 GH";
        }

        /// <summary>
        /// This label uses a leading zero ("04"), unlike the single-digit prefixes above, so its
        /// text differs from theirs.
        /// </summary>
        public static string SubC_Utility()
        {
            return "04 Utility";
        }

        public static string SubC_Presets()
        {
            return "05 Presets";
        }
    }
}
