/*
 * Scales one given measure, chosen by constrType, into outer radius, inner radius and edge length
 * by applying one common factor to three fixed reference values. The input is checked for NaN,
 * made positive and raised to a minimum before scaling.
 */
using System;

namespace GraphicStatics3D
{
	public partial class AA_Archimedean
    {
		#region Private Methods

		#region solids

		private static bool Rhombicosidodecahedron_GetValues(AA_Archimedean.ConstructorType constrType, double constrValue, double tolerance, out double outerRadius, out double innerRadius, out double edgeLength)
		{
			// Outputs start as NaN, so a false return leaves them NaN.
			outerRadius = double.NaN;
			innerRadius = double.NaN;
			edgeLength = double.NaN;

			AA_Numbers.TestNumberNaN(constrValue, out bool testA);
			AA_Numbers.TestNumberNaN(constrValue, out bool testB);

			if (testA || testB) return false;
			// Negative input is treated by its magnitude.
			if (constrValue < 0) constrValue = Math.Abs(constrValue);

			// Floor of ten times tolerance, e.g. tolerance 0.001 gives minimum 0.01.
			if (constrValue < tolerance * 10) constrValue = tolerance * 10;

			// The three reference values belong to one consistent size, so their ratios stay fixed
			// under scaling.
			var outerRadiusDefinedLength1 = 26.2499075706683800;
			var radiusBetweenSquaresDefinedLength1 = 24.27050983124583;
			var radiusBetweenTrianglesDefinedLength1 = 11.755705045849462;

			if (constrType == ConstructorType.OuterRaius)
			{
				// calculate factor
				var factor = constrValue / outerRadiusDefinedLength1;
				// apply factor to default values
				outerRadius = constrValue;
				// Example: constrValue 52.49981514 gives factor 2, inner 48.54101966, edge
				// 23.51141009.
				innerRadius = radiusBetweenSquaresDefinedLength1 * factor;
				edgeLength = radiusBetweenTrianglesDefinedLength1 * factor;
			}
			else if (constrType == ConstructorType.InnerRadius)
			{
				// calculate factor
				var factor = constrValue / radiusBetweenSquaresDefinedLength1;
				// apply factor to default values
				outerRadius = outerRadiusDefinedLength1 * factor;
				innerRadius = constrValue;
				edgeLength = radiusBetweenTrianglesDefinedLength1 * factor;
			}
			else if (constrType == ConstructorType.EdgeLength)
			{
				// calculate factor
				var factor = constrValue / radiusBetweenTrianglesDefinedLength1;
				// apply factor to default values
				outerRadius = outerRadiusDefinedLength1 * factor;
				innerRadius = radiusBetweenSquaresDefinedLength1 * factor;
				edgeLength = constrValue;
			}
			else
			{
				// calculate factor
				var factor = constrValue / outerRadiusDefinedLength1;
				// apply factor to default values
				outerRadius = constrValue;
				// Unrecognized types behave like the outer radius case.
				innerRadius = radiusBetweenSquaresDefinedLength1 * factor;
				edgeLength = radiusBetweenTrianglesDefinedLength1 * factor;
			}
			return true;
		}

		#endregion

		#endregion
	}
}
