// Stand-in for the host (RhinoCommon): display modes and their settings. Simplified: one list of
// modes per process (Rhino's built-in ones plus copies); a mode is handed out as a copy and its edits
// count once UpdateDisplayMode stores them. The settings are plain values; the view capture uses
// only the background fill.
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Drawing.Color;

namespace Rhino.Display
{
    public enum PointStyle
    {
        RoundControlPoint = 1,
        X = 11,
    }

    public class DisplayModeDescription
    {
        static readonly object gate = new object();
        static readonly List<DisplayModeDescription> modes = new List<DisplayModeDescription>
        {
            new DisplayModeDescription(WireframeId, "Wireframe"),
            new DisplayModeDescription(ShadedId, "Shaded"),
            new DisplayModeDescription(RenderedId, "Rendered"),
            new DisplayModeDescription(RenderedShadowsId, "Rendered Shadows"),
            new DisplayModeDescription(GhostedId, "Ghosted"),
            new DisplayModeDescription(XRayId, "X-Ray"),
            new DisplayModeDescription(TechId, "Technical"),
            new DisplayModeDescription(PenId, "Pen"),
            new DisplayModeDescription(AmbientOcclusionId, "Ambient Occlusion"),
        };

        // Fixed ids of the built-in modes (chosen by the stand-in).
        public static Guid WireframeId => new Guid("5ad0c2a5-0000-4000-8000-000000000001");
        public static Guid ShadedId => new Guid("5ad0c2a5-0000-4000-8000-000000000002");
        public static Guid RenderedId => new Guid("5ad0c2a5-0000-4000-8000-000000000003");
        public static Guid RenderedShadowsId => new Guid("5ad0c2a5-0000-4000-8000-000000000004");
        public static Guid GhostedId => new Guid("5ad0c2a5-0000-4000-8000-000000000005");
        public static Guid XRayId => new Guid("5ad0c2a5-0000-4000-8000-000000000006");
        public static Guid TechId => new Guid("5ad0c2a5-0000-4000-8000-000000000007");
        public static Guid PenId => new Guid("5ad0c2a5-0000-4000-8000-000000000008");
        public static Guid AmbientOcclusionId => new Guid("5ad0c2a5-0000-4000-8000-000000000009");

        DisplayModeDescription(Guid id, string name)
        {
            Id = id;
            EnglishName = name;
            // Every built-in mode starts with the same default settings except its name and
            // ShadingEnabled, which is off only for Wireframe. In Rhino the built-in modes differ
            // in many settings: X-Ray, for example, draws objects see-through, while here its
            // XrayAllObjects stays false.
            DisplayAttributes = new DisplayPipelineAttributes { EnglishName = name, ShadingEnabled = id != WireframeId };
        }

        public Guid Id { get; }
        public string EnglishName { get; set; }
        public DisplayPipelineAttributes DisplayAttributes { get; private set; }
        public bool SupportsShadeCommand { get; set; } = true;
        public bool SupportsShading { get; set; } = true;

        DisplayModeDescription Copy(Guid id, string name) => new DisplayModeDescription(id, name)
        {
            DisplayAttributes = DisplayAttributes.Copy(),
            SupportsShadeCommand = SupportsShadeCommand,
            SupportsShading = SupportsShading,
        };

        DisplayModeDescription Copy() => Copy(Id, EnglishName);

        public static DisplayModeDescription[] GetDisplayModes()
        {
            lock (gate) return modes.Select(m => m.Copy()).ToArray();
        }

        public static DisplayModeDescription GetDisplayMode(Guid id)
        {
            lock (gate) return modes.FirstOrDefault(m => m.Id == id)?.Copy();
        }

        public static DisplayModeDescription FindByName(string englishName)
        {
            lock (gate) return modes.FirstOrDefault(m => string.Equals(m.EnglishName, englishName, StringComparison.OrdinalIgnoreCase))?.Copy();
        }

        /// <summary>Adds a copy of the mode under a new id and name; Guid.Empty when the source is unknown.</summary>
        public static Guid CopyDisplayMode(Guid id, string name)
        {
            lock (gate)
            {
                DisplayModeDescription source = modes.FirstOrDefault(m => m.Id == id);
                if (source == null) return Guid.Empty;
                DisplayModeDescription copy = source.Copy(Guid.NewGuid(), name);
                copy.DisplayAttributes.EnglishName = name;
                modes.Add(copy);
                return copy.Id;
            }
        }

        /// <summary>Stores the description's settings as the mode's own; false for an unknown mode.</summary>
        public static bool UpdateDisplayMode(DisplayModeDescription displayMode)
        {
            if (displayMode == null) return false;
            lock (gate)
            {
                int i = modes.FindIndex(m => m.Id == displayMode.Id);
                if (i < 0) return false;
                modes[i] = displayMode.Copy();
                return true;
            }
        }
    }

    public class DisplayPipelineAttributes
    {
        internal DisplayPipelineAttributes() { }

        public enum FrameBufferFillMode
        {
            DefaultColor = 1,
            SolidColor = 2,
        }

        public class MeshDisplayAttributes
        {
            internal MeshDisplayAttributes() { }
            public Color AllMeshWiresColor { get; set; } = Color.Black;
            public bool HighlightMeshes { get; set; }
            public int MeshWireThickness { get; set; } = 1;
            public bool ShowMeshVertices { get; set; }
            public bool ShowMeshWires { get; set; } = true;
            internal MeshDisplayAttributes Copy() => (MeshDisplayAttributes)MemberwiseClone();
        }

        public class ViewDisplayAttributes
        {
            internal ViewDisplayAttributes() { }
            public bool BlendGrid { get; set; }
            public bool DrawGrid { get; set; } = true;
            public bool DrawGridAxes { get; set; } = true;
            public bool DrawTransparentGridPlane { get; set; }
            public bool DrawWorldAxes { get; set; } = true;
            public bool DrawZAxis { get; set; }
            public float HorizontalViewportScale { get; set; } = 1;
            public bool ShowGridOnTop { get; set; }
            public bool UseDocumentGrid { get; set; } = true;
            public float VerticalViewportScale { get; set; } = 1;
            internal ViewDisplayAttributes Copy() => (ViewDisplayAttributes)MemberwiseClone();
        }

        /// <summary>The background colour used with FrameBufferFillMode.SolidColor.</summary>
        internal Color FillColor = Color.FromArgb(160, 160, 160);

        public Color AmbientLightingColor { get; set; } = Color.Black;
        public bool CastShadows { get; set; }
        public Color CurveColor { get; set; } = Color.Black;
        public int CurveThickness { get; set; } = 1;
        public bool DisableTransparency { get; set; }
        public string EnglishName { get; set; } = "";
        public FrameBufferFillMode FillMode { get; set; } = FrameBufferFillMode.DefaultColor;
        public bool IgnoreHighlights { get; set; }
        public bool LockedObjectsDrawBehindOthers { get; set; }
        public MeshDisplayAttributes MeshSpecificAttributes { get; private set; } = new MeshDisplayAttributes();
        public Color ObjectColor { get; set; } = Color.Black;
        public float PointRadius { get; set; } = 2;
        public PointStyle PointStyle { get; set; } = PointStyle.RoundControlPoint;
        public bool ShadeVertexColors { get; set; }
        public bool ShadingEnabled { get; set; }
        public Color ShadowColor { get; set; } = Color.DimGray;
        public bool ShowAnnotations { get; set; } = true;
        public bool ShowClippingPlanes { get; set; } = true;
        public bool ShowCurves { get; set; } = true;
        public bool ShowGrips { get; set; } = true;
        public bool ShowIsoCurves { get; set; } = true;
        public bool ShowLights { get; set; } = true;
        public bool ShowPointClouds { get; set; } = true;
        public bool ShowPoints { get; set; } = true;
        public bool ShowRealtimeRenderProgressBar { get; set; }
        public bool ShowSurfaceEdges { get; set; } = true;
        public bool ShowTangentEdges { get; set; } = true;
        public bool ShowTangentSeams { get; set; } = true;
        public bool ShowText { get; set; } = true;
        public int SurfaceEdgeThickness { get; set; } = 1;
        public bool UseAssignedObjectMaterial { get; set; }
        public bool UseCustomObjectColor { get; set; }
        public bool UseCustomObjectColorBackfaces { get; set; }
        public bool UseSingleCurveColor { get; set; }
        public ViewDisplayAttributes ViewSpecificAttributes { get; private set; } = new ViewDisplayAttributes();
        public bool XrayAllObjects { get; set; }

        /// <summary>Fills the background with one colour.</summary>
        public void SetFill(Color color)
        {
            FillColor = color;
            FillMode = FrameBufferFillMode.SolidColor;
        }

        internal DisplayPipelineAttributes Copy()
        {
            var copy = (DisplayPipelineAttributes)MemberwiseClone();
            copy.MeshSpecificAttributes = MeshSpecificAttributes.Copy();
            copy.ViewSpecificAttributes = ViewSpecificAttributes.Copy();
            return copy;
        }
    }
}
