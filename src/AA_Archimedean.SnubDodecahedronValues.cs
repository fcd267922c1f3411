using Rhino.Display;
using Rhino.Geometry;
using System;

namespace GraphicStatics3D
{
    public partial class AA_Archimedean
    {
        // types of archimedean solids
        public enum ArchimedeanType
        {
            Truncated_Tetrahedron,
            Cuboctahedron,
            Truncated_Cube,
            Truncated_Octahedron,
            Rhombicuboctahedron,
            Truncated_Cuboctahedron,
            Snub_Cube,
            Icosidodecahedron,
            Truncated_Dodecahedron,
            Truncated_Icosahedron,
            Rhombicosidodecahedron,
            Truncated_Icosidodecahedron,
            Snub_Dodecahedron,
        }
        // ways to get values from an archimedean solid
        public enum ConstructorType { OuterRaius = 1, InnerRadius = 2, EdgeLength = 3 }

        //-------------------------------------------------------------------------------------

        private static bool Snub_Dodecahedron_GetValues(ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            // initialize the out values
            outerRadius = double.NaN; innerRadius = double.NaN; edgeLength = double.NaN;

            // test if constrValue is NaN
            AA_Numbers.TestNumberNaN(constrValue, out bool isNaN);
            AA_Numbers.TestNumberNaN(constrValue, out bool isNaN2);
            if (isNaN | isNaN2)
                return false;

            // make sure it's at least bigger than their tolerance
            if (constrValue < 0) constrValue = Math.Abs(constrValue);
            // The value is raised to ten times the tolerance so the derived sizes stay clear of
            // the tolerance; with tolerance 0.001, an input of 0.002 becomes 0.01.
            if (constrValue < tolerance * 10) constrValue = tolerance * 10;

            var knownRoundnessO = 432.412546139;  // these are all constant values, so a simple change of the solid to something else would not be that hard
            var knownRoundnessI = 397.3272285777; // these are all constant values, so a simple change of the solid to something else would not be that hard
            var knownRoundnessE = 200.5775316209; // these are all constant values, so a simple change of the solid to something else would not be that hard

            // make all dependent on the constrValue and type
            if (constrType == ConstructorType.OuterRaius)
            {
                // The three constants are lengths of one reference snub dodecahedron, so any
                // measure divided by its own constant gives the common scale; e.g. outer radius 10
                // gives scaler 10 / 432.412546139 ≈ 0.023126, edge ≈ 4.6386.
                var scaler = constrValue / knownRoundnessO;

                outerRadius = constrValue;
                innerRadius = knownRoundnessI * scaler;
                edgeLength = knownRoundnessE * scaler;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                var scaler = constrValue / knownRoundnessI;

                outerRadius = knownRoundnessO * scaler;
                innerRadius = constrValue;
                edgeLength = knownRoundnessE * scaler;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                var scaler = constrValue / knownRoundnessE;

                outerRadius = knownRoundnessO * scaler;
                innerRadius = knownRoundnessI * scaler;
                edgeLength = constrValue;
            }
            else 
            {
                // Any other constructor value, such as a cast integer outside 1 to 3, is treated
                // as an outer radius.
                var scaler = constrValue / knownRoundnessO;

                outerRadius = constrValue;
                innerRadius = knownRoundnessI * scaler;
                edgeLength = knownRoundnessE * scaler;
            }

            // Reached for every non-NaN input, because out-of-range values have already been
            // corrected.
            return true;
        }
    }


}
