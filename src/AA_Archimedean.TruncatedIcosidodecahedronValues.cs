/*
 * Computes the outer radius, inner radius and edge length from any one of them. All three keep
 * fixed ratios, so the given value sets a common scale for the other two.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

using Rhino.Geometry;

namespace GraphicStatics3D
{
    public partial class AA_Archimedean
    {
        static bool Truncated_Icosidodecahedron_GetValues(ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
        {
            outerRadius = double.NaN;
            innerRadius = double.NaN;
            edgeLength = double.NaN;

            AA_Numbers.TestNumberNaN(constrValue, out bool testNaN1);
            AA_Numbers.TestNumberNaN(constrValue, out bool testNaN2);
            // On NaN input it returns false, and all three outputs stay NaN.
            if (testNaN1 || testNaN2) return false;

            // A negative value is made positive, then raised to at least ten times the tolerance.
            // For example, with tolerance 0.001 an input of -0.002 becomes 0.01.
            if (constrValue < 0.0) constrValue = Math.Abs(constrValue);
            if (constrValue < tolerance * 10.0) constrValue = tolerance * 10.0;

            // These constants give the outer radius, inner radius and edge length at scale 1.
            // Passing edge length 1.9495181773974382 gives scale 1, outer radius 7.4128… and inner
            // radius 6.7082….
            var constantA = 7.412837195096135;
            var constantI = 6.708203932499363;
            var constantE = 1.9495181773974382;

            if (constrType == ConstructorType.OuterRaius)
            {
                var scale = constrValue / constantA;
                outerRadius = constrValue;
                innerRadius = constantI * scale;
                edgeLength = constantE * scale;
            }
            else if (constrType == ConstructorType.InnerRadius)
            {
                var scale = constrValue / constantI;
                outerRadius = constantA * scale;
                innerRadius = constrValue;
                edgeLength = constantE * scale;
            }
            else if (constrType == ConstructorType.EdgeLength)
            {
                var scale = constrValue / constantE;
                outerRadius = constantA * scale;
                innerRadius = constantI * scale;
                edgeLength = constrValue;
            }
            else
            {
                var scale = constrValue / constantA;
                outerRadius = constrValue;
                innerRadius = constantI * scale;
                edgeLength = constantE * scale;
            }

            return true;
        }
    }
}
