/*
 * Holds the settings of a beam cross section and turns them into a solid along a rail curve. The
 * constructor with arguments clamps raw inputs into usable ranges. SweepOrLoftCrossSection then
 * snaps the twist and gets profile curves at evenly spaced rail stations from
 * Edge3DInfo.GenerateCrossSectionsWithMapping. It builds one strip surface per profile segment by
 * sweep or loft, can cap the open ends with planar patches, and joins everything into one Brep. If
 * that join does not give one valid Brep, the valid pieces come back in otherBreps instead.
 */
using Rhino.Collections;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace GraphicStatics3D
{
    /// <summary>
    /// Helper class to be used to generate beam cross sections.
    /// </summary>
    public class CrossSection
    {
        public int Sides { get; set; }
        public double Radius { get; set; }
        public double Fillet { get; set; }
        public double Scaling { get; set; }
        public double Rotation { get; set; }
        public double Twist { get; set; }
        public int TwistSnap { get; set; }

        /// <summary>
        /// NaN marks the numeric settings as unset; only Sides (3) and TwistSnap (0) get usable
        /// defaults.
        /// </summary>
        public CrossSection()
        {
            Sides = 3;
            Radius = double.NaN;
            Fillet = double.NaN;
            Scaling = double.NaN;
            Rotation = double.NaN;
            Twist = double.NaN;
            TwistSnap = 0;
        }
        public CrossSection(int sides, double radius, double fillet, double scaling, double rotation, double twist, int twistSnap, double tolerance)
        {
            if (sides < 0)
                sides = Math.Abs(sides);
            // Sides ends up in 3..24: -30 becomes 30 and then 24, while 2 becomes 3.
            if (sides < 3)
                sides = 3;
            if (sides > 24)
                sides = 24;
            Sides = sides;

            if (radius < 0)
                radius = Math.Abs(radius);
            // Radius has a floor of ten times tolerance: with tolerance 0.001, -0.005 becomes
            // 0.005 and then 0.01.
            if (radius < tolerance * 10)
                radius = tolerance * 10;
            Radius = radius;

            // Fillet keeps its sign: GenerateCrossSectionsWithMapping picks the positive-fillet
            // template above tolerance, the negative one below minus tolerance, and a plain
            // polygon otherwise.
            Fillet = fillet;

            if (scaling < 0)
                scaling = Math.Abs(scaling);
            if (scaling < tolerance * 10)
                scaling = tolerance * 10;
            Scaling = scaling;

            Rotation = rotation;
            Twist = twist;

            // Zero turns twist snapping off in SweepOrLoftCrossSection.
            if (twistSnap < 0)
                twistSnap = Math.Abs(twistSnap);
            TwistSnap = twistSnap;
        }

        /// <summary>
        /// This method performs either a sweep or loft operation of the init-generated cross section cage.
        /// </summary>
        public static void SweepOrLoftCrossSection(Curve rail, CrossSection crossSection, int resolution, bool cap, bool sweep, double tolerance, out Brep edgeBrep, out List<Curve> profiles, out bool success, out List<Brep> otherBreps)
        {
            // Every out parameter gets a value before any work, so early results are defined.
            edgeBrep = new Brep();
            profiles = new List<Curve>();
            success = false;
            otherBreps = new List<Brep>();

            // Twist snap
            double twist = crossSection.Twist;
            if (crossSection.TwistSnap != 0)
            {
                // Only roundedNumber is used, so the twist becomes that integer.
                AA_Numbers.RoundToDivisibleInteger(twist, crossSection.TwistSnap, out int roundedNumber, out int roundedClosestNumberDown, out int roundedClosestNumberUp);
                twist = roundedNumber;
            }

            // This call sets rail's domain to 0..1 and leaves it that way. It appends one curve
            // per profile-template segment for each station, so the list holds at least three
            // equal-sized groups.
            Edge3DInfo.GenerateCrossSectionsWithMapping(rail, crossSection.Radius, crossSection.Sides, resolution, crossSection.Fillet, crossSection.Scaling, crossSection.Rotation, twist, tolerance, out List<Curve> crossSections, out Point3dList _);
            // Sorting the crossSections
            foreach (Curve cross in crossSections)
                profiles.Add(cross);
            // Step is the number of curves per station: 10 stations of a 4-segment profile give 40
            // / 10 = 4.
            Int32 step = Convert.ToInt32(crossSections.Count / Math.Max(resolution, 3));
            List<Brep> loftedBreps = new List<Brep>();
            for (int i = 0; i < step; i++)
            {
                List<Curve> crossSectionsLoft = new List<Curve>();
                for (int j = 0; j < crossSections.Count; j++)
                {
                    // Picks the i-th segment from each station, so with step 4, i = 1 takes j = 1,
                    // 5, 9 and so on, one strip's worth.
                    if (j % step == i)
                        crossSectionsLoft.Add(crossSections[j]);
                }
                if (sweep)
                {
                    Brep[] brepArray = Brep.CreateFromSweep(rail, crossSectionsLoft, false, tolerance);
                    // A strip is kept only when it comes back as exactly one valid Brep. A dropped
                    // strip leaves a gap that can make the final join fail.
                    if ((brepArray != null) && (brepArray.Length == 1) && (brepArray[0].IsValid))
                        loftedBreps.Add(brepArray[0]);
                }
                else
                {
                    Brep[] brepArray = Brep.CreateFromLoft(crossSectionsLoft, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
                    if ((brepArray != null) && (brepArray.Length == 1) && (brepArray[0].IsValid))
                        loftedBreps.Add(brepArray[0]);
                }
            }
            if (cap)
            {
                Brep[] brepArray = Brep.JoinBreps(loftedBreps, tolerance);
                // The naked edges of the first joined piece are filled with planar surfaces to
                // close the ends.
                Brep[] patch = (brepArray != null && brepArray.Length > 0) ? Brep.CreatePlanarBreps(brepArray[0].DuplicateNakedEdgeCurves(true, false), tolerance) : null;
                if (patch != null && patch.Length > 0)
                {
                    foreach (Brep currentBrep in patch)
                        if ((currentBrep.IsValid) && (currentBrep != null))
                            loftedBreps.Add(currentBrep);
                }
            }
            // The final join uses a fixed 0.001 rather than the tolerance argument.
            Brep[] finalBrepArray = Brep.JoinBreps(loftedBreps, 0.001);
            if ((finalBrepArray != null) && (finalBrepArray.Length == 1) && (finalBrepArray[0].IsValid))
            {
                edgeBrep = finalBrepArray[0];
                success = true;
                // On success the separate pieces are not returned; on failure edgeBrep is null and
                // the valid strips and caps are listed.
                otherBreps = null;
            }
            else
            {
                edgeBrep = null;
                success = false;
                foreach (Brep x in loftedBreps)
                    if (x != null && x.IsValid)
                        otherBreps.Add(x);
            }
        }
    }
}
