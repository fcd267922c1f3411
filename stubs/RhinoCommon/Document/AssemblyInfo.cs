// Stand-in for the host (RhinoCommon): lets the Grasshopper stand-in and the tests reach the document's
// internal helpers (creating a display pipeline, reading what it drew, starting a fresh document).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Grasshopper")]
[assembly: InternalsVisibleTo("GraphicStatics3D.Tests")]
