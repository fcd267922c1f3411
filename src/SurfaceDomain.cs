/*
 * Reports a surface's UV domain and can optionally reparameterise it to a new one. The first face
 * of the input GH_Surface is duplicated, so the input geometry is untouched.
 * AA_Breps.GetSurfaceDomain reads the domain before anything changes. Only then is
 * AA_Breps.SetSurfaceDomain applied, and only when a complete new domain was supplied. As a
 * result, the D2 output always shows the domain as it was on input.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;

namespace GraphicStatics3D
{
    public class SurfaceDomain : GH_Component
    {
        public SurfaceDomain() : base("Surface Domain", "Srf-Domain",
            "Set or Get the Domain2 of any surface", Universal.Plugin(), Universal.SubC_U4_Surface())
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "S", "Input surface", GH_ParamAccess.item);
            pManager.AddInterval2DParameter("UV Domain", "D2", "New domain for the output surface (Optional)", GH_ParamAccess.item);

            pManager[1].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "S", "Output surface", GH_ParamAccess.item);
            pManager.AddInterval2DParameter("UV Domain", "D2", "UV domain of the input surface ", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Stays null when no surface arrives, which the first check reports.
            GH_Surface IN_Surface = null;
            DA.GetData(0, ref IN_Surface);

            // Both intervals start Unset, meaning no new domain was given. This leaves the surface
            // unchanged when the optional input is empty.
            UVInterval IN_Domain = new UVInterval(Interval.Unset, Interval.Unset);
            DA.GetData(1, ref IN_Domain);

            if (IN_Surface is null || !IN_Surface.IsValid)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid input GH_Surface");
            else
            {
                // DuplicateSurface makes an independent copy of the first face's surface. The copy
                // is the one passed by reference to SetSurfaceDomain below.
                Surface m_surface = IN_Surface.Value.Faces[0].DuplicateSurface();
                // Both the U and V domains must be set and valid before they can be read or
                // replaced.
                if (m_surface is null || !m_surface.IsValid || m_surface.Domain(0) == Interval.Unset || m_surface.Domain(1) == Interval.Unset || !m_surface.Domain(0).IsValid || !m_surface.Domain(1).IsValid)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid conversion from GH_Surface to Surface");
                else
                {
                    // Read before any change, so Domain2D keeps the input's domain. For example, a
                    // surface with U 0 to 10 and V 0 to 5 reparameterised to 0 to 1 in both
                    // directions still outputs D2 = (0 to 10, 0 to 5).
                    bool success = AA_Breps.GetSurfaceDomain(m_surface, out var Domain2D);
                    if (success is false)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to get surface domain");
                    else
                    {
                        // Reparameterisation needs both U and V to be valid and set. A domain with
                        // only one direction given is ignored, and the surface passes through as
                        // read.
                        if (IN_Domain.U.IsValid && IN_Domain.V.IsValid && IN_Domain.U != Interval.Unset && IN_Domain.V != Interval.Unset)
                        {
                            success = AA_Breps.SetSurfaceDomain(ref m_surface, IN_Domain);
                            if (success is false)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to set surface domain");
                                // Returning here leaves both outputs empty, including the domain
                                // already read.
                                return;
                            }
                        }
                        // This is either the untouched copy or the copy after SetSurfaceDomain,
                        // depending on whether a new domain was applied.
                        DA.SetData(0, new GH_Surface(m_surface));
                        DA.SetData(1, Domain2D);
                    }
                }
            }
        }
        protected override Bitmap Icon => Properties.Resources._4d_1_SurfaceDomain;
        public override Guid ComponentGuid => new Guid("1D664720-4895-40F2-928D-0FF95BF87044");
    }
}
