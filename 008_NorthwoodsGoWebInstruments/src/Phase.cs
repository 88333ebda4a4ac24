/*
 * A serializable value pairing a Min-to-Max range with a color. Nothing here requires Min to be no
 * greater than Max. Two phases are equal only when all three fields match. The hash XORs the three
 * field hashes, so equal phases always hash equally.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.GoWeb.Instruments
{
  [Serializable]
  public struct Phase
  {
    public Phase(double min, double max, Color color)
    {
      myMin = min;
      myMax = max;
      myColor = color;
    }
    public double Min
    {
      get { return myMin; }
      set { myMin = value; }
    }
    public double Max
    {
      get { return myMax; }
      set { myMax = value; }
    }
    public Color Color
    {
      get { return myColor; }
      set { myColor = value; }
    }

    // Equality operators.
    public static Boolean operator ==(Phase x, Phase y)
    {
      return x.Min == y.Min && x.Max == y.Max && x.Color == y.Color;
    }
    public static Boolean operator !=(Phase x, Phase y)
    {
      return x.Min != y.Min || x.Max != y.Max || x.Color != y.Color;
    }
    public override Boolean Equals(Object obj)
    {
      // A null or non-Phase argument returns false instead of failing the cast.
      if (!(obj is Phase)) return false;
      return this == (Phase)obj;
    }
    public override Int32 GetHashCode()
    {
      return myMin.GetHashCode() ^ myMax.GetHashCode() ^ myColor.GetHashCode();
    }

    private Double myMin;
    private Double myMax;
    private Color myColor;
  }
}
