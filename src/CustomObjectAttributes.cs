using System;
using System.Collections.Generic;
using System.Drawing;

// Namespace containing all of the 3D graphic statics library code.
namespace GraphicStatics3D
{
  // Class for all of the colour and other settings.
  public class CustomObjectAttributes
  {
    public string LayerName { get; set; }
    public string ObjectName { get; set; }
    public Color LayerColour { get; set; }
    public Color ObjectColour { get; set; }
    public Color PlotColour { get; set; }
    public int ColourSource { get; set; }
    public int LinetypeIndex { get; set; }
    public int MaterialIndex { get; set; }
    public double PlotWeight { get; set; }
    public List<string> UserKeys { get; set; }
    public List<string> UserValues { get; set; }

    // No parameter constructor.
    public CustomObjectAttributes()
    {
      this.LayerName = "";
      this.ObjectName = "";
      this.LayerColour = Color.Black;
      this.ObjectColour = Color.Black;
      this.PlotColour = Color.Black;
      // Minus one marks the colour source, linetype, material and plot weight as not set.
      this.ColourSource = -1;
      this.LinetypeIndex = -1;
      this.MaterialIndex = -1;
      this.PlotWeight = -1.0;
      this.UserKeys = new List<string>();
      this.UserValues = new List<string>();
    }

    // Constructor.
    public CustomObjectAttributes(string layerName, string objectName, Color layerColour, Color objectColour, Color plotColour, int colourSource, int linetypeIndex, int materialIndex, double plotWeight, List<string> userKeys, List<string> userValues)
    {
      // Only non-empty names are trimmed, so a null name is stored as null here, unlike the empty
      // string set by the parameterless constructor.
      if (!String.IsNullOrEmpty(layerName))
      {
        layerName = layerName.Trim();
      }
      this.LayerName = layerName;
      if (!String.IsNullOrEmpty(objectName))
      {
        objectName = objectName.Trim();
      }
      this.ObjectName = objectName;
      this.LayerColour = layerColour;
      this.ObjectColour = objectColour;
      this.PlotColour = plotColour;
      // A negative colour source is mirrored rather than rejected, so -2 becomes 2, and anything
      // above 3 is capped, so 7 becomes 3; the stored value always ends up between 0 and 3.
      if (colourSource < 0)
      {
        colourSource = Math.Abs(colourSource);
      }
      if (colourSource > 3)
      {
        colourSource = 3;
      }
      this.ColourSource = colourSource;
      this.LinetypeIndex = linetypeIndex;
      this.MaterialIndex = materialIndex;
      this.PlotWeight = plotWeight;
      this.UserKeys = new List<string>();
      // Keys are trimmed and then dropped if empty, and the value at the same position is
      // dropped with them, so later keys stay in line with their values. A null list throws here.
      foreach (string i in userKeys)
      {
        string key = i;
        if (!String.IsNullOrEmpty(key))
        {
          key = key.Trim();
        }
        if (!String.IsNullOrEmpty(key))
        {
          this.UserKeys.Add(key);
        }
      }
      this.UserValues = new List<string>();
      int valueIndex = 0;
      foreach (string i in userValues)
      {
        if (valueIndex >= userKeys.Count || !String.IsNullOrWhiteSpace(userKeys[valueIndex]))
        {
          this.UserValues.Add(i);
        }
        valueIndex++;
      }
    }
  }
}
