// Namespace containing all of the 3D graphic statics library code.
namespace GraphicStatics3D
{
  // Class for all enumerated values.
  public class Enumerations
  {
    // No parameter constructor.
    public Enumerations()
    {
    }

    // Enumeration string for edge type.
    public enum EdgeType
    {
      /// <summary>
      /// Unset is zero, so a default-initialised value of this type reads as Unset.
      /// </summary>
      Unset = 0,
      Inner = 1,
      Outer = 2
    };

    // Enumeration string for face type.
    public enum FaceType
    {
      Unset = 0,
      Inner = 1,
      Outer = 2
    };

    // Enumeration string for force type.
    public enum ForceType
    {
      Unset = 0,
      Compression = 1,
      Tension = 2
    };

    // Enumeration string for 3D plot node type.
    public enum Node3DType
    {
      /// <summary>
      /// None is zero here instead of Unset, so a default value means no node geometry is drawn.
      /// </summary>
      None = 0,
      Sphere = 1,
      Polyhedron = 2,
      Fillet3D = 3
    };

    // Enumeration string for node type.
    public enum NodeType
    {
      Unset = 0,
      Inner = 1,
      Outer = 2
    };

    // Enumeration string for polyhedron type.
    public enum PolyhedronType
    {
      Unset = 0,
      Inner = 1,
      Outer = 2
    };

    // Enumeration string for solver state.
    public enum SolverState
    {
      /// <summary>
      /// Zero is Unset, so a new solver state starts Unset. Values three and four are the two end
      /// states, reached by the iteration limit or by convergence.
      /// </summary>
      Unset = 0,
      Running = 1,
      Paused = 2,
      ReachedMaxIteration = 3,
      Converged = 4
    };
  }
}
