/*
 * Builds a closed snub dodecahedron solid from fixed corner coordinates, then fits it to a
 * requested size and plane. Snub_Dodecahedron checks its numeric and plane inputs and takes the
 * magnitude of a negative radius or tolerance. It then lists 92 closed polylines: 12 pentagons of
 * six points and 80 triangles of four, each ending on its first point. Every polyline becomes a
 * planar Brep face, and all faces are joined and must form exactly one valid closed solid. That
 * solid is scaled about the world origin and then mapped from the world XY plane onto the given
 * plane; any failed step returns false and leaves the out Brep null.
 */
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

using GH_IO;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Rhino;
using Rhino.UI;

namespace GraphicStatics3D
{
  public partial class AA_Archimedean
  {
    /// <summary>
    /// Returns true with a new solid in archimedean only when every step succeeds; otherwise it
    /// returns false and archimedean stays null. outerRadius becomes the distance from the solid's
    /// center to its corners, because the scale factor is measured from one corner's distance to
    /// the origin. The center lands on plane.Origin and the model's z axis follows plane.ZAxis.
    /// tolerance only sets the smallest allowed radius; the face and join tolerances further down
    /// are fixed numbers.
    /// </summary>
    public static bool Snub_Dodecahedron(out Brep archimedean, Plane plane, double outerRadius, double tolerance)
    {
      // Defaults & presets.
      archimedean = null;

      // Test for invalid inputs.
      AA_Numbers.TestNumberNaN(outerRadius, out bool result01);
      // result01 carries the NaN test for outerRadius and result15 the one for tolerance; both
      // flags are read together in the check that follows.
      AA_Numbers.TestNumberNaN(tolerance, out bool result15);

      // Plane.Unset and any plane failing IsValid are rejected, because the final PlaneToPlane
      // mapping needs a usable frame; a NaN in either number also ends the call here, before any
      // geometry is built and with archimedean still null.
      if ((plane == Plane.Unset || plane.IsValid == false)
        || result01 == true || result15 == true)
      {
        return false;
      }

      // Then all parameters are legit, proceeds.
      if (tolerance < 0.0)
      {
        // A negative tolerance is read by its magnitude rather than rejected, so -0.01 acts as
        // 0.01 in the radius floor below.
        tolerance = Math.Abs(tolerance);
      }

      if (outerRadius < 0.0)
      {
        // A negative radius likewise keeps its magnitude: -5 builds the same solid as 5, since the
        // scale factor later divides this value by a positive measured distance.
        outerRadius = Math.Abs(outerRadius);
      }

      // The radius is held at no less than ten tolerances: with tolerance 0.01, a request of 0.05
      // is raised to 0.1, while 0.5 passes unchanged.
      if (outerRadius < tolerance * 10)
      {
        outerRadius = tolerance * 10;
      }

      // list holds every face outline in the order added. Its Count, 92 once filled, is what the
      // face check compares against, and its first corner list[0][0] sets the scale, so whichever
      // polyline is added first decides the measured radius.
      List<Polyline> list = new List<Polyline>();
      // The first twelve outlines are pentagons, each written with six points so the start repeats
      // at the end; only a closed curve can be filled by CreatePlanarBreps after ToNurbsCurve.
      Polyline polyline0 = new Polyline();
      // All five corners of this pentagon sit at z about 397.327, making it the top face parallel
      // to world XY. Its z values spread by roughly 0.00001, the same order as the planarity
      // tolerance used when the faces are built.
      polyline0.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      // Seen from +z these corners run counterclockwise, at angles of about -59, 13, 85, 157 and
      // 229 degrees around the z axis.
      polyline0.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      polyline0.Add(new Point3d(14.554962583, 169.9994994218, 397.3272223867));
      polyline0.Add(new Point3d(-157.1813963229, 66.3753248707, 397.3272274887));
      polyline0.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      // Repeating the first corner closes the outline; without it the curve stays open,
      // CreatePlanarBreps has nothing to fill, and the face count check then fails.
      polyline0.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      // The top pentagon goes in first, so list[0][0] later reads its corner (88.148, -146.088,
      // 397.327).
      list.Add(polyline0);
      // The bottom pentagon, at z about -397.327, is the top one turned half a turn about the y
      // axis: each corner (x, y, z) of polyline0 appears here as (-x, y, -z). For example,
      // (88.148, -146.088, 397.327) becomes (-88.148, -146.088, -397.327).
      Polyline polyline1 = new Polyline();
      // Seen from +z these corners run clockwise, which is counterclockwise when seen from below,
      // outside the solid.
      polyline1.Add(new Point3d(-14.5549606973, 169.9994919732, -397.3272336249));
      polyline1.Add(new Point3d(157.1813948258, 66.3753223914, -397.3272336741));
      polyline1.Add(new Point3d(111.6984150086, -128.9772862303, -397.3272322317));
      polyline1.Add(new Point3d(-88.1479859146, -146.0876741748, -397.3272248027));
      polyline1.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      polyline1.Add(new Point3d(-14.5549606973, 169.9994919732, -397.3272336249));
      list.Add(polyline1);
      // This side pentagon pairs with polyline3 by the same (-x, y, -z) half turn: (285.087,
      // -66.375, -318.277) here matches (-285.087, -66.375, 318.277) there.
      Polyline polyline2 = new Polyline();
      polyline2.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      polyline2.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      polyline2.Add(new Point3d(394.8012759789, 146.0876966914, -98.8481757174));
      polyline2.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      polyline2.Add(new Point3d(361.8894622311, -169.9995065215, -164.6717935292));
      polyline2.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      list.Add(polyline2);
      Polyline polyline3 = new Polyline();
      polyline3.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      polyline3.Add(new Point3d(-394.8012768717, 146.0876872515, 98.8481674086));
      polyline3.Add(new Point3d(-429.6968444543, -38.6901460588, 29.0570235082));
      polyline3.Add(new Point3d(-361.8894568783, -169.9995255717, 164.6717684336));
      polyline3.Add(new Point3d(-285.0866055753, -66.3753180221, 318.2774610949));
      polyline3.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      list.Add(polyline3);
      // The tilted pentagons pair up the same way, polyline4 with polyline11, polyline5 with
      // polyline10, polyline6 with polyline9 and polyline7 with polyline8. Paired corners agree
      // only to about the fifth decimal, because they are separate literals, unlike corners shared
      // between neighbouring faces.
      Polyline polyline4 = new Polyline();
      // Like polyline0, these corners lie about 432.42 from the origin: 151.223² + 250.622² +
      // 318.277² ≈ 186979. The single-corner radius measurement relies on this.
      polyline4.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      polyline4.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      polyline4.Add(new Point3d(-16.9373504583, 420.6219075313, -98.8481728987));
      polyline4.Add(new Point3d(169.580142593, 396.7100782586, -29.0570350173));
      polyline4.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      polyline4.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      list.Add(polyline4);
      Polyline polyline5 = new Polyline();
      polyline5.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      polyline5.Add(new Point3d(49.8491629171, -396.7100710703, 164.6717688415));
      polyline5.Add(new Point3d(-24.9699258716, -291.6445753285, 318.2774597599));
      polyline5.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      polyline5.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      polyline5.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      list.Add(polyline5);
      // Its first corner (-324.891, 283.870, -29.057) meets (324.891, 283.870, 29.057), which
      // opens polyline9, under the (-x, y, -z) half turn.
      Polyline polyline6 = new Polyline();
      polyline6.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      polyline6.Add(new Point3d(-192.8515254101, 350.2457908213, -164.6717798549));
      polyline6.Add(new Point3d(-191.6254782381, 221.2684631105, -318.2774651575));
      polyline6.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      polyline6.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      polyline6.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      list.Add(polyline6);
      Polyline polyline7 = new Polyline();
      polyline7.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      polyline7.Add(new Point3d(370.3735491486, -221.2684794826, 29.05701885));
      polyline7.Add(new Point3d(392.6979331362, -75.1807839217, 164.6717729739));
      polyline7.Add(new Point3d(269.6543482985, -113.8709391738, 318.2774520766));
      polyline7.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      polyline7.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      list.Add(polyline7);
      // (-233.533, -350.246, -98.848) here is polyline7's (233.533, -350.246, 98.848) with x and z
      // negated.
      Polyline polyline8 = new Polyline();
      polyline8.Add(new Point3d(-233.5327484305, -350.2457865848, -98.8481861971));
      polyline8.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      polyline8.Add(new Point3d(-392.6979304516, -75.1807948656, -164.6717884664));
      polyline8.Add(new Point3d(-269.6543485492, -113.8709408763, -318.277457766));
      polyline8.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      polyline8.Add(new Point3d(-233.5327484305, -350.2457865848, -98.8481861971));
      list.Add(polyline8);
      Polyline polyline9 = new Polyline();
      polyline9.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      polyline9.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      polyline9.Add(new Point3d(191.6254777239, 221.2684728573, 318.2774520017));
      polyline9.Add(new Point3d(322.9067674164, 75.1807995768, 277.5962319487));
      polyline9.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      polyline9.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      list.Add(polyline9);
      // (217.047, -250.622, -277.596) here answers polyline5's (-217.047, -250.622, 277.596).
      Polyline polyline10 = new Polyline();
      polyline10.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      polyline10.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      polyline10.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      polyline10.Add(new Point3d(-49.8491477865, -396.7100657901, -164.6717935463));
      polyline10.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      polyline10.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      list.Add(polyline10);
      Polyline polyline11 = new Polyline();
      polyline11.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      polyline11.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      polyline11.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      polyline11.Add(new Point3d(-151.2232890256, 250.6223763529, 318.2774575277));
      polyline11.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      polyline11.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      list.Add(polyline11);
      // Triangles start here, each a closed four-point outline. Their corners are copied digit for
      // digit from the pentagons and from each other, so neighbouring faces meet at exactly equal
      // endpoints that JoinBreps can merge. polyline12 to polyline71 come five per pentagon, in
      // pentagon order; this one sits on polyline0's edge from (166.177, 38.690) to (88.148,
      // -146.088).
      Polyline polyline12 = new Polyline();
      // The apex (269.654, -113.871, 318.277) is a corner of polyline7, so this triangle links the
      // top pentagon to a tilted one.
      polyline12.Add(new Point3d(269.6543482985, -113.8709391738, 318.2774520766));
      polyline12.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      polyline12.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      polyline12.Add(new Point3d(269.6543482985, -113.8709391738, 318.2774520766));
      list.Add(polyline12);
      // This face sits on polyline0's edge from (14.555, 170.000) to (166.177, 38.690), and its
      // third corner (191.625, 221.268, 318.277) belongs to polyline9.
      Polyline polyline13 = new Polyline();
      polyline13.Add(new Point3d(191.6254777239, 221.2684728573, 318.2774520017));
      polyline13.Add(new Point3d(14.554962583, 169.9994994218, 397.3272223867));
      polyline13.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      polyline13.Add(new Point3d(191.6254777239, 221.2684728573, 318.2774520017));
      list.Add(polyline13);
      // This face shares polyline0's edge between (-157.181, 66.375) and (14.555, 170.000).
      Polyline polyline14 = new Polyline();
      polyline14.Add(new Point3d(-157.1813963229, 66.3753248707, 397.3272274887));
      polyline14.Add(new Point3d(14.554962583, 169.9994994218, 397.3272223867));
      polyline14.Add(new Point3d(-151.2232890256, 250.6223763529, 318.2774575277));
      polyline14.Add(new Point3d(-157.1813963229, 66.3753248707, 397.3272274887));
      list.Add(polyline14);
      // This face takes polyline0's edge between (-111.698, -128.977) and (-157.181, 66.375); its
      // apex (-285.087, -66.375, 318.277) is a corner of polyline3.
      Polyline polyline15 = new Polyline();
      polyline15.Add(new Point3d(-285.0866055753, -66.3753180221, 318.2774610949));
      polyline15.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      polyline15.Add(new Point3d(-157.1813963229, 66.3753248707, 397.3272274887));
      polyline15.Add(new Point3d(-285.0866055753, -66.3753180221, 318.2774610949));
      list.Add(polyline15);
      // The corner (88.148, -146.088, 397.327) occurs in polyline0, polyline12, this face,
      // polyline48 and polyline78, so five faces meet there: one pentagon and four triangles.
      // Changing it in only some of them opens gaps, and the join then no longer yields a solid.
      Polyline polyline16 = new Polyline();
      polyline16.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      polyline16.Add(new Point3d(-24.9699258716, -291.6445753285, 318.2774597599));
      polyline16.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      polyline16.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      list.Add(polyline16);
      // polyline17 to polyline21 ring the bottom pentagon polyline1; this one is polyline12 under
      // the (-x, y, -z) half turn, e.g. (269.654, -113.871, 318.277) becomes (-269.654, -113.871,
      // -318.277).
      Polyline polyline17 = new Polyline();
      polyline17.Add(new Point3d(-269.6543485492, -113.8709408763, -318.277457766));
      polyline17.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      polyline17.Add(new Point3d(-88.1479859146, -146.0876741748, -397.3272248027));
      polyline17.Add(new Point3d(-269.6543485492, -113.8709408763, -318.277457766));
      list.Add(polyline17);
      Polyline polyline18 = new Polyline();
      polyline18.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      polyline18.Add(new Point3d(-191.6254782381, 221.2684631105, -318.2774651575));
      polyline18.Add(new Point3d(-14.5549606973, 169.9994919732, -397.3272336249));
      polyline18.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      list.Add(polyline18);
      Polyline polyline19 = new Polyline();
      polyline19.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      polyline19.Add(new Point3d(157.1813948258, 66.3753223914, -397.3272336741));
      polyline19.Add(new Point3d(-14.5549606973, 169.9994919732, -397.3272336249));
      polyline19.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      list.Add(polyline19);
      Polyline polyline20 = new Polyline();
      polyline20.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      polyline20.Add(new Point3d(111.6984150086, -128.9772862303, -397.3272322317));
      polyline20.Add(new Point3d(157.1813948258, 66.3753223914, -397.3272336741));
      polyline20.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      list.Add(polyline20);
      Polyline polyline21 = new Polyline();
      polyline21.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      polyline21.Add(new Point3d(-88.1479859146, -146.0876741748, -397.3272248027));
      polyline21.Add(new Point3d(111.6984150086, -128.9772862303, -397.3272322317));
      polyline21.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      list.Add(polyline21);
      // polyline22 to polyline26 sit on the edges of polyline2; this one on its edge from
      // (394.801, 146.088, -98.848) to (429.697, -38.690, -29.057).
      Polyline polyline22 = new Polyline();
      polyline22.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      polyline22.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      polyline22.Add(new Point3d(394.8012759789, 146.0876966914, -98.8481757174));
      polyline22.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      list.Add(polyline22);
      Polyline polyline23 = new Polyline();
      polyline23.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      polyline23.Add(new Point3d(370.3735491486, -221.2684794826, 29.05701885));
      polyline23.Add(new Point3d(361.8894622311, -169.9995065215, -164.6717935292));
      polyline23.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      list.Add(polyline23);
      Polyline polyline24 = new Polyline();
      polyline24.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      polyline24.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      polyline24.Add(new Point3d(361.8894622311, -169.9995065215, -164.6717935292));
      polyline24.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      list.Add(polyline24);
      Polyline polyline25 = new Polyline();
      polyline25.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      polyline25.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      polyline25.Add(new Point3d(157.1813948258, 66.3753223914, -397.3272336741));
      polyline25.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      list.Add(polyline25);
      Polyline polyline26 = new Polyline();
      polyline26.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      polyline26.Add(new Point3d(394.8012759789, 146.0876966914, -98.8481757174));
      polyline26.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      polyline26.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      list.Add(polyline26);
      // polyline27 to polyline31 ring polyline3; this face uses its corners (-394.801, 146.088,
      // 98.848) and (-429.697, -38.690, 29.057).
      Polyline polyline27 = new Polyline();
      polyline27.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      polyline27.Add(new Point3d(-429.6968444543, -38.6901460588, 29.0570235082));
      polyline27.Add(new Point3d(-394.8012768717, 146.0876872515, 98.8481674086));
      polyline27.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      list.Add(polyline27);
      Polyline polyline28 = new Polyline();
      polyline28.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      polyline28.Add(new Point3d(-361.8894568783, -169.9995255717, 164.6717684336));
      polyline28.Add(new Point3d(-429.6968444543, -38.6901460588, 29.0570235082));
      polyline28.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      list.Add(polyline28);
      Polyline polyline29 = new Polyline();
      polyline29.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      polyline29.Add(new Point3d(-285.0866055753, -66.3753180221, 318.2774610949));
      polyline29.Add(new Point3d(-361.8894568783, -169.9995255717, 164.6717684336));
      polyline29.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      list.Add(polyline29);
      Polyline polyline30 = new Polyline();
      polyline30.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      polyline30.Add(new Point3d(-285.0866055753, -66.3753180221, 318.2774610949));
      polyline30.Add(new Point3d(-157.1813963229, 66.3753248707, 397.3272274887));
      polyline30.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      list.Add(polyline30);
      Polyline polyline31 = new Polyline();
      polyline31.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      polyline31.Add(new Point3d(-394.8012768717, 146.0876872515, 98.8481674086));
      polyline31.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      polyline31.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      list.Add(polyline31);
      // polyline32 to polyline36 ring polyline4; this face uses its edge from (273.509, 291.645,
      // -164.672) to (169.580, 396.710, -29.057).
      Polyline polyline32 = new Polyline();
      polyline32.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      polyline32.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      polyline32.Add(new Point3d(169.580142593, 396.7100782586, -29.0570350173));
      polyline32.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      list.Add(polyline32);
      Polyline polyline33 = new Polyline();
      polyline33.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      polyline33.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      polyline33.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      polyline33.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      list.Add(polyline33);
      Polyline polyline34 = new Polyline();
      polyline34.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      polyline34.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      polyline34.Add(new Point3d(-14.5549606973, 169.9994919732, -397.3272336249));
      polyline34.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      list.Add(polyline34);
      Polyline polyline35 = new Polyline();
      polyline35.Add(new Point3d(-192.8515254101, 350.2457908213, -164.6717798549));
      polyline35.Add(new Point3d(-16.9373504583, 420.6219075313, -98.8481728987));
      polyline35.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      polyline35.Add(new Point3d(-192.8515254101, 350.2457908213, -164.6717798549));
      list.Add(polyline35);
      Polyline polyline36 = new Polyline();
      polyline36.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      polyline36.Add(new Point3d(169.580142593, 396.7100782586, -29.0570350173));
      polyline36.Add(new Point3d(-16.9373504583, 420.6219075313, -98.8481728987));
      polyline36.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      list.Add(polyline36);
      // polyline37 to polyline41 ring polyline5, starting with its edge from (-24.970, -291.645)
      // to (49.849, -396.710).
      Polyline polyline37 = new Polyline();
      polyline37.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      polyline37.Add(new Point3d(-24.9699258716, -291.6445753285, 318.2774597599));
      polyline37.Add(new Point3d(49.8491629171, -396.7100710703, 164.6717688415));
      polyline37.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      list.Add(polyline37);
      Polyline polyline38 = new Polyline();
      polyline38.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      polyline38.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      polyline38.Add(new Point3d(-24.9699258716, -291.6445753285, 318.2774597599));
      polyline38.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      list.Add(polyline38);
      Polyline polyline39 = new Polyline();
      polyline39.Add(new Point3d(-361.8894568783, -169.9995255717, 164.6717684336));
      polyline39.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      polyline39.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      polyline39.Add(new Point3d(-361.8894568783, -169.9995255717, 164.6717684336));
      list.Add(polyline39);
      Polyline polyline40 = new Polyline();
      polyline40.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      polyline40.Add(new Point3d(-233.5327484305, -350.2457865848, -98.8481861971));
      polyline40.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      polyline40.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      list.Add(polyline40);
      Polyline polyline41 = new Polyline();
      polyline41.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      polyline41.Add(new Point3d(49.8491629171, -396.7100710703, 164.6717688415));
      polyline41.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      polyline41.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      list.Add(polyline41);
      // polyline42 to polyline46 ring polyline6, starting with its edge between (-191.625,
      // 221.268) and (-192.852, 350.246).
      Polyline polyline42 = new Polyline();
      polyline42.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      polyline42.Add(new Point3d(-191.6254782381, 221.2684631105, -318.2774651575));
      polyline42.Add(new Point3d(-192.8515254101, 350.2457908213, -164.6717798549));
      polyline42.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      list.Add(polyline42);
      Polyline polyline43 = new Polyline();
      polyline43.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      polyline43.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      polyline43.Add(new Point3d(-191.6254782381, 221.2684631105, -318.2774651575));
      polyline43.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      list.Add(polyline43);
      Polyline polyline44 = new Polyline();
      polyline44.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      polyline44.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      polyline44.Add(new Point3d(-392.6979304516, -75.1807948656, -164.6717884664));
      polyline44.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      list.Add(polyline44);
      Polyline polyline45 = new Polyline();
      polyline45.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      polyline45.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      polyline45.Add(new Point3d(-394.8012768717, 146.0876872515, 98.8481674086));
      polyline45.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      list.Add(polyline45);
      Polyline polyline46 = new Polyline();
      polyline46.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      polyline46.Add(new Point3d(-192.8515254101, 350.2457908213, -164.6717798549));
      polyline46.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      polyline46.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      list.Add(polyline46);
      // polyline47 to polyline51 ring polyline7; this face holds its edge from (269.654, -113.871)
      // to (392.698, -75.181).
      Polyline polyline47 = new Polyline();
      polyline47.Add(new Point3d(322.9067674164, 75.1807995768, 277.5962319487));
      polyline47.Add(new Point3d(269.6543482985, -113.8709391738, 318.2774520766));
      polyline47.Add(new Point3d(392.6979331362, -75.1807839217, 164.6717729739));
      polyline47.Add(new Point3d(322.9067674164, 75.1807995768, 277.5962319487));
      list.Add(polyline47);
      Polyline polyline48 = new Polyline();
      polyline48.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      polyline48.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      polyline48.Add(new Point3d(269.6543482985, -113.8709391738, 318.2774520766));
      polyline48.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      list.Add(polyline48);
      Polyline polyline49 = new Polyline();
      polyline49.Add(new Point3d(49.8491629171, -396.7100710703, 164.6717688415));
      polyline49.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      polyline49.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      polyline49.Add(new Point3d(49.8491629171, -396.7100710703, 164.6717688415));
      list.Add(polyline49);
      Polyline polyline50 = new Polyline();
      polyline50.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      polyline50.Add(new Point3d(370.3735491486, -221.2684794826, 29.05701885));
      polyline50.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      polyline50.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      list.Add(polyline50);
      Polyline polyline51 = new Polyline();
      polyline51.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      polyline51.Add(new Point3d(392.6979331362, -75.1807839217, 164.6717729739));
      polyline51.Add(new Point3d(370.3735491486, -221.2684794826, 29.05701885));
      polyline51.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      list.Add(polyline51);
      // polyline52 to polyline56 ring polyline8, opening with its edge from (-370.374, -221.268)
      // to (-233.533, -350.246).
      Polyline polyline52 = new Polyline();
      polyline52.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      polyline52.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      polyline52.Add(new Point3d(-233.5327484305, -350.2457865848, -98.8481861971));
      polyline52.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      list.Add(polyline52);
      Polyline polyline53 = new Polyline();
      polyline53.Add(new Point3d(-429.6968444543, -38.6901460588, 29.0570235082));
      polyline53.Add(new Point3d(-392.6979304516, -75.1807948656, -164.6717884664));
      polyline53.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      polyline53.Add(new Point3d(-429.6968444543, -38.6901460588, 29.0570235082));
      list.Add(polyline53);
      Polyline polyline54 = new Polyline();
      polyline54.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      polyline54.Add(new Point3d(-269.6543485492, -113.8709408763, -318.277457766));
      polyline54.Add(new Point3d(-392.6979304516, -75.1807948656, -164.6717884664));
      polyline54.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      list.Add(polyline54);
      Polyline polyline55 = new Polyline();
      polyline55.Add(new Point3d(-88.1479859146, -146.0876741748, -397.3272248027));
      polyline55.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      polyline55.Add(new Point3d(-269.6543485492, -113.8709408763, -318.277457766));
      polyline55.Add(new Point3d(-88.1479859146, -146.0876741748, -397.3272248027));
      list.Add(polyline55);
      Polyline polyline56 = new Polyline();
      polyline56.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      polyline56.Add(new Point3d(-49.8491477865, -396.7100657901, -164.6717935463));
      polyline56.Add(new Point3d(-233.5327484305, -350.2457865848, -98.8481861971));
      polyline56.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      list.Add(polyline56);
      // polyline57 to polyline61 ring polyline9, opening with its edge from (191.625, 221.268) to
      // (192.852, 350.246).
      Polyline polyline57 = new Polyline();
      polyline57.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      polyline57.Add(new Point3d(191.6254777239, 221.2684728573, 318.2774520017));
      polyline57.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      polyline57.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      list.Add(polyline57);
      Polyline polyline58 = new Polyline();
      polyline58.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      polyline58.Add(new Point3d(322.9067674164, 75.1807995768, 277.5962319487));
      polyline58.Add(new Point3d(191.6254777239, 221.2684728573, 318.2774520017));
      polyline58.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      list.Add(polyline58);
      Polyline polyline59 = new Polyline();
      polyline59.Add(new Point3d(392.6979331362, -75.1807839217, 164.6717729739));
      polyline59.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      polyline59.Add(new Point3d(322.9067674164, 75.1807995768, 277.5962319487));
      polyline59.Add(new Point3d(392.6979331362, -75.1807839217, 164.6717729739));
      list.Add(polyline59);
      Polyline polyline60 = new Polyline();
      polyline60.Add(new Point3d(394.8012759789, 146.0876966914, -98.8481757174));
      polyline60.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      polyline60.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      polyline60.Add(new Point3d(394.8012759789, 146.0876966914, -98.8481757174));
      list.Add(polyline60);
      Polyline polyline61 = new Polyline();
      polyline61.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      polyline61.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      polyline61.Add(new Point3d(169.580142593, 396.7100782586, -29.0570350173));
      polyline61.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      list.Add(polyline61);
      // polyline62 to polyline66 ring polyline10, opening with its edge from (24.970, -291.645) to
      // (-49.849, -396.710).
      Polyline polyline62 = new Polyline();
      polyline62.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      polyline62.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      polyline62.Add(new Point3d(-49.8491477865, -396.7100657901, -164.6717935463));
      polyline62.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      list.Add(polyline62);
      Polyline polyline63 = new Polyline();
      polyline63.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      polyline63.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      polyline63.Add(new Point3d(111.6984150086, -128.9772862303, -397.3272322317));
      polyline63.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      list.Add(polyline63);
      Polyline polyline64 = new Polyline();
      polyline64.Add(new Point3d(361.8894622311, -169.9995065215, -164.6717935292));
      polyline64.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      polyline64.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      polyline64.Add(new Point3d(361.8894622311, -169.9995065215, -164.6717935292));
      list.Add(polyline64);
      Polyline polyline65 = new Polyline();
      polyline65.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      polyline65.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      polyline65.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      polyline65.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      list.Add(polyline65);
      Polyline polyline66 = new Polyline();
      polyline66.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      polyline66.Add(new Point3d(-49.8491477865, -396.7100657901, -164.6717935463));
      polyline66.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      polyline66.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      list.Add(polyline66);
      // polyline67 to polyline71 ring polyline11, ending the sixty edge triangles.
      Polyline polyline67 = new Polyline();
      polyline67.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      polyline67.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      polyline67.Add(new Point3d(-16.9373504583, 420.6219075313, -98.8481728987));
      polyline67.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      list.Add(polyline67);
      Polyline polyline68 = new Polyline();
      polyline68.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      polyline68.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      polyline68.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      polyline68.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      list.Add(polyline68);
      Polyline polyline69 = new Polyline();
      polyline69.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      polyline69.Add(new Point3d(-151.2232890256, 250.6223763529, 318.2774575277));
      polyline69.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      polyline69.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      list.Add(polyline69);
      Polyline polyline70 = new Polyline();
      polyline70.Add(new Point3d(14.554962583, 169.9994994218, 397.3272223867));
      polyline70.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      polyline70.Add(new Point3d(-151.2232890256, 250.6223763529, 318.2774575277));
      polyline70.Add(new Point3d(14.554962583, 169.9994994218, 397.3272223867));
      list.Add(polyline70);
      Polyline polyline71 = new Polyline();
      polyline71.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      polyline71.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      polyline71.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      polyline71.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      list.Add(polyline71);
      // The last twenty triangles follow. polyline72 takes its corners from polyline1, polyline2
      // and polyline10, but no two are neighbours on one pentagon, so every edge of this face is
      // shared with another triangle.
      Polyline polyline72 = new Polyline();
      polyline72.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      polyline72.Add(new Point3d(111.6984150086, -128.9772862303, -397.3272322317));
      polyline72.Add(new Point3d(285.0866147438, -66.3753130741, -318.2774673911));
      polyline72.Add(new Point3d(217.0469055383, -250.6223698646, -277.5962465672));
      list.Add(polyline72);
      Polyline polyline73 = new Polyline();
      polyline73.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      polyline73.Add(new Point3d(157.1813948258, 66.3753223914, -397.3272336741));
      polyline73.Add(new Point3d(151.2232838346, 250.6223746814, -318.2774655017));
      polyline73.Add(new Point3d(305.4272213015, 128.9772944107, -277.5962478653));
      list.Add(polyline73);
      Polyline polyline74 = new Polyline();
      polyline74.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      polyline74.Add(new Point3d(-111.6984041502, -128.9772857693, 397.327232749));
      polyline74.Add(new Point3d(-285.0866055753, -66.3753180221, 318.2774610949));
      polyline74.Add(new Point3d(-217.0468936584, -250.6223732471, 277.5962391271));
      list.Add(polyline74);
      Polyline polyline75 = new Polyline();
      polyline75.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      polyline75.Add(new Point3d(-157.1813963229, 66.3753248707, 397.3272274887));
      polyline75.Add(new Point3d(-151.2232890256, 250.6223763529, 318.2774575277));
      polyline75.Add(new Point3d(-305.4272232167, 128.9772919151, 277.5962353827));
      list.Add(polyline75);
      Polyline polyline76 = new Polyline();
      polyline76.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      polyline76.Add(new Point3d(324.890558157, 283.8704642225, 29.0570314998));
      polyline76.Add(new Point3d(394.8012759789, 146.0876966914, -98.8481757174));
      polyline76.Add(new Point3d(273.5091423593, 291.6446008726, -164.6717801403));
      list.Add(polyline76);
      Polyline polyline77 = new Polyline();
      polyline77.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      polyline77.Add(new Point3d(-14.5549606973, 169.9994919732, -397.3272336249));
      polyline77.Add(new Point3d(-191.6254782381, 221.2684631105, -318.2774651575));
      polyline77.Add(new Point3d(-28.2824928044, 330.3347247997, -277.5962447539));
      list.Add(polyline77);
      Polyline polyline78 = new Polyline();
      polyline78.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      polyline78.Add(new Point3d(88.1479846813, -146.0876686069, 397.3272324293));
      polyline78.Add(new Point3d(-24.9699258716, -291.6445753285, 318.2774597599));
      polyline78.Add(new Point3d(171.2848625718, -283.8704352672, 277.5962387463));
      list.Add(polyline78);
      Polyline polyline79 = new Polyline();
      polyline79.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      polyline79.Add(new Point3d(-260.9379393889, -330.3347540682, 98.8481604669));
      polyline79.Add(new Point3d(-361.8894568783, -169.9995255717, 164.6717684336));
      polyline79.Add(new Point3d(-370.3735419705, -221.2684970668, -29.0570438999));
      list.Add(polyline79);
      Polyline polyline80 = new Polyline();
      polyline80.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      polyline80.Add(new Point3d(-166.176860868, 38.6901428015, -397.3272241317));
      polyline80.Add(new Point3d(-269.6543485492, -113.8709408763, -318.277457766));
      polyline80.Add(new Point3d(-322.9067687465, 75.180797711, -277.5962339606));
      list.Add(polyline80);
      Polyline polyline81 = new Polyline();
      polyline81.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      polyline81.Add(new Point3d(-392.6979304516, -75.1807948656, -164.6717884664));
      polyline81.Add(new Point3d(-429.6968444543, -38.6901460588, 29.0570235082));
      polyline81.Add(new Point3d(-405.2691285429, 113.8709436635, -98.8481811546));
      list.Add(polyline81);
      Polyline polyline82 = new Polyline();
      polyline82.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      polyline82.Add(new Point3d(-394.8012768717, 146.0876872515, 98.8481674086));
      polyline82.Add(new Point3d(-273.5091470119, 291.6445959832, 164.6717762117));
      polyline82.Add(new Point3d(-324.8905624568, 283.8704562203, -29.0570360773));
      list.Add(polyline82);
      Polyline polyline83 = new Polyline();
      polyline83.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      polyline83.Add(new Point3d(-16.9373504583, 420.6219075313, -98.8481728987));
      polyline83.Add(new Point3d(-192.8515254101, 350.2457908213, -164.6717798549));
      polyline83.Add(new Point3d(-169.5801498281, 396.7100799128, 29.0570325132));
      list.Add(polyline83);
      Polyline polyline84 = new Polyline();
      polyline84.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      polyline84.Add(new Point3d(269.6543482985, -113.8709391738, 318.2774520766));
      polyline84.Add(new Point3d(322.9067674164, 75.1807995768, 277.5962319487));
      polyline84.Add(new Point3d(166.1768610722, 38.6901438086, 397.3272244927));
      list.Add(polyline84);
      Polyline polyline85 = new Polyline();
      polyline85.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      polyline85.Add(new Point3d(233.5327602647, -350.2457829949, 98.848161352));
      polyline85.Add(new Point3d(49.8491629171, -396.7100710703, 164.6717688415));
      polyline85.Add(new Point3d(95.9871244179, -420.6218968489, -29.057044924));
      list.Add(polyline85);
      Polyline polyline86 = new Polyline();
      polyline86.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      polyline86.Add(new Point3d(361.8894622311, -169.9995065215, -164.6717935292));
      polyline86.Add(new Point3d(370.3735491486, -221.2684794826, 29.05701885));
      polyline86.Add(new Point3d(260.9379516429, -330.3347401548, -98.8481892721));
      list.Add(polyline86);
      Polyline polyline87 = new Polyline();
      polyline87.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      polyline87.Add(new Point3d(392.6979331362, -75.1807839217, 164.6717729739));
      polyline87.Add(new Point3d(429.6968471687, -38.6901335743, -29.0570392616));
      polyline87.Add(new Point3d(405.2691268156, 113.8709552401, 98.8481686177));
      list.Add(polyline87);
      Polyline polyline88 = new Polyline();
      polyline88.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      polyline88.Add(new Point3d(-171.2848644834, -283.8704406193, -277.596237713));
      polyline88.Add(new Point3d(-88.1479859146, -146.0876741748, -397.3272248027));
      polyline88.Add(new Point3d(24.9699250313, -291.6445787946, -318.2774617807));
      list.Add(polyline88);
      Polyline polyline89 = new Polyline();
      polyline89.Add(new Point3d(-49.8491477865, -396.7100657901, -164.6717935463));
      polyline89.Add(new Point3d(-95.9871099877, -420.621896704, 29.0570200145));
      polyline89.Add(new Point3d(-233.5327484305, -350.2457865848, -98.8481861971));
      polyline89.Add(new Point3d(-49.8491477865, -396.7100657901, -164.6717935463));
      list.Add(polyline89);
      Polyline polyline90 = new Polyline();
      polyline90.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      polyline90.Add(new Point3d(14.554962583, 169.9994994218, 397.3272223867));
      polyline90.Add(new Point3d(191.6254777239, 221.2684728573, 318.2774520017));
      polyline90.Add(new Point3d(28.2824904375, 330.3347308886, 277.5962309558));
      list.Add(polyline90);
      Polyline polyline91 = new Polyline();
      polyline91.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      polyline91.Add(new Point3d(169.580142593, 396.7100782586, -29.0570350173));
      polyline91.Add(new Point3d(16.9373433952, 420.6219062449, 98.8481709431));
      polyline91.Add(new Point3d(192.8515201495, 350.2457910832, 164.6717764656));
      // With this Add, list holds 92 outlines: 12 pentagons and 80 triangles. A missing outline
      // does not trip the face count, which reads list.Count, but it leaves a hole, so the joined
      // result fails IsSolid.
      list.Add(polyline91);
      // listBrepsJoin gathers one face for each polyline that converts cleanly. A failing outline
      // is skipped rather than stopping the loop, and the count check after the loop catches it.
      List<Brep> listBrepsJoin = new List<Brep>();
      // Each outline is converted on its own, so one bad face does not affect the others, and
      // passing faces keep list's order.
      foreach (Polyline polyline in list)
      {
        // CreatePlanarBreps fills the closed curve with a trimmed planar surface, letting the
        // corners stray 0.00001 from a common plane. A pentagon whose corners miss that plane, or
        // an open outline, gives no usable face.
        Brep[] brepsFaces = Brep.CreatePlanarBreps(polyline.ToNurbsCurve(), 0.00001);
        // Exactly one valid Brep is accepted. An array of several pieces is refused just like
        // null, so each outline adds at most one face.
        if (brepsFaces != null
          && brepsFaces.Length == 1 && brepsFaces[0] != null && brepsFaces[0].IsValid)
        {
          listBrepsJoin.Add(brepsFaces[0]);
        }
      }

      // Double'check brep's faces legitimacy.
      if (listBrepsJoin.Count != list.Count)
      {
        // With 92 outlines, a single rejected face leaves 91 here, and the method stops before
        // joining, since the solid needs every face.
        return false;
      }

      // Joins all brep's faces into a single brep.
      Brep[] brepsSurfaceFull = Brep.JoinBreps(listBrepsJoin, 0.0001);

      // The join must return exactly one piece that is valid and closed (IsSolid). Two or more
      // pieces mean some edges did not meet within 0.0001, and an open piece means a face is
      // absent. The empty branch marks success; every other outcome returns false.
      if (brepsSurfaceFull != null
        && brepsSurfaceFull.Length == 1 && brepsSurfaceFull[0] != null && brepsSurfaceFull[0].IsValid
        && brepsSurfaceFull[0].IsSolid)
      {
        // Done joining brep's faces into a single brep,
        // now has to scale to required size and place it.
      }
      else
      {
        return false;
      }

      // Transform changes a Brep in place, so the joined solid is copied and the copy is scaled
      // and moved; archimedean later receives a further copy of it.
      Brep breptemp = brepsSurfaceFull[0].DuplicateBrep();

      // The model's circumradius is measured at list[0][0] = (88.148, -146.088, 397.327):
      // sqrt(7770.1 + 21341.6 + 157869.0) ≈ 432.42. Other corners, such as (429.697, -38.690,
      // -29.057), give the same 432.42 up to rounding.
      double distance = Point3d.Origin.DistanceTo(list[0][0]);
      // The factor maps the measured distance onto the requested one: outerRadius 10 gives 10 /
      // 432.42 ≈ 0.02313, and outerRadius 432.42 gives 1, leaving the model at its listed size.
      double outerRadiusFactor = outerRadius / distance;

      // Scaling about the origin keeps the solid centered there, since the listed corners surround
      // it. This has to run before the plane mapping, because scaling about the world origin after
      // the move would also shift the solid.
      Transform xformScaled = Transform.Scale(Point3d.Origin, outerRadiusFactor);
      // A false result means the Brep could not be transformed, and the build is abandoned with
      // archimedean still null.
      bool success = breptemp.Transform(xformScaled);
      if (success == false)
      {
        return false;
      }

      // Transform the polyhedron's center-point from the origin (0, 0, 0)
      // to its final position.
      Transform xform1 = Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, plane);
      // PlaneToPlane from WorldXY sends the origin to plane.Origin and turns world x, y and z onto
      // plane.XAxis, YAxis and ZAxis. The top and bottom pentagons, parallel to world XY until
      // now, thus end up parallel to plane.
      success = breptemp.Transform(xform1);
      if (success == false)
      {
        return false;
      }

      // Only here does archimedean get a real Brep; every earlier false return leaves the null
      // assigned at the start.
      archimedean = breptemp.DuplicateBrep();
      return true;
    }
  }
}
