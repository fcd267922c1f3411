using System;

// Namespace containing all of the 3D graphic statics library code.
namespace GraphicStatics3D
{
  // Class for all global parameters.
  public class GlobalParameters
  {
    // No parameter constructor.
    public GlobalParameters()
    {
    }

    // Enumeration string for angle tolerance as global parameter.
    public enum AngleTolerance
    {
      Unset = 0,
      /// <summary>
      /// Each value is the number of decimal places, so TwoDec is 2 and gives 0.01.
      /// </summary>
      OneDec = 1,
      TwoDec = 2,
      ThreeDec = 3
    };

    // Enumeration string for distance tolerance as global parameter.
    public enum DistanceTolerance
    {
      /// <summary>
      /// Each value is the power-of-ten exponent of the tolerance, so Micro is 6 and gives 1e-6.
      /// </summary>
      Unset = 0,
      Milli = 3,
      Micro = 6,
      Nano = 9,
      Pico = 12
    };

    // Function to get the parameter for minimum edge length.
    public static double GetMinEdgeLength()
    {
      // The minimum edge length and the test tolerance both use Micro, so each is 1e-6.
      double min_edge_length = GlobalParameters.ComputeDistanceTolerance(GlobalParameters.DistanceTolerance.Micro);
      return min_edge_length;
    }

    // Function to get the parameter for test distance tolerance.
    public static double GetTestDistanceTolerance()
    {
      double distance_tolerance = GlobalParameters.ComputeDistanceTolerance(GlobalParameters.DistanceTolerance.Micro);
      return distance_tolerance;
    }

    // Function to get the parameter for solver max iteration.
    public static int GetSolverMaxIteration()
    {
      // This is the upper bound on solver iterations, 50000.
      int max_iteration = 50000;
      return max_iteration;
    }

    // Function to compute distance tolerance for diagram.
    public static double ComputeDistanceTolerance(DistanceTolerance prefix, out double tolerance)
    {
      // NaN is kept only for a value that matches no named member, such as an integer cast to the
      // enum. Unset gives zero, not NaN.
      tolerance = Double.NaN;
      if (prefix == GlobalParameters.DistanceTolerance.Unset)
      {
        tolerance = 0.0;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Milli)
      {
        tolerance = 1e-3;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Micro)
      {
        tolerance = 1e-6;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Nano)
      {
        tolerance = 1e-9;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Pico)
      {
        tolerance = 1e-12;
      }
      return tolerance;
    }

    // Function to compute distance tolerance for diagram.
    public static double ComputeDistanceTolerance(DistanceTolerance prefix)
    {
      double tolerance = Double.NaN;
      if (prefix == GlobalParameters.DistanceTolerance.Unset)
      {
        tolerance = 0.0;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Milli)
      {
        tolerance = 1e-3;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Micro)
      {
        tolerance = 1e-6;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Nano)
      {
        tolerance = 1e-9;
      }
      else if (prefix == GlobalParameters.DistanceTolerance.Pico)
      {
        tolerance = 1e-12;
      }
      return tolerance;
    }
 
    // Function to compute angle tolerance for form.
    public static double ComputeAngleTolerance(AngleTolerance prefix, out double angleTolerance)
    {
      // The result stays NaN when the value matches no member, while Unset gives zero.
      angleTolerance = Double.NaN;
      if (prefix == GlobalParameters.AngleTolerance.Unset)
      {
        angleTolerance = 0.0;
      }
      else if (prefix == GlobalParameters.AngleTolerance.OneDec)
      {
        angleTolerance = 0.1;
      }
      else if (prefix == GlobalParameters.AngleTolerance.TwoDec)
      {
        angleTolerance = 0.01;
      }
      else if (prefix == GlobalParameters.AngleTolerance.ThreeDec)
      {
        angleTolerance = 0.001;
      }
      return angleTolerance;
    }

    // Function to compute angle tolerance for form.
    public static double ComputeAngleTolerance(AngleTolerance prefix)
    {
      double angleTolerance = Double.NaN;
      if (prefix == GlobalParameters.AngleTolerance.Unset)
      {
        angleTolerance = 0.0;
      }
      else if (prefix == GlobalParameters.AngleTolerance.OneDec)
      {
        angleTolerance = 0.1;
      }
      else if (prefix == GlobalParameters.AngleTolerance.TwoDec)
      {
        angleTolerance = 0.01;
      }
      else if (prefix == GlobalParameters.AngleTolerance.ThreeDec)
      {
        angleTolerance = 0.001;
      }
      return angleTolerance;
    }

  }
}
