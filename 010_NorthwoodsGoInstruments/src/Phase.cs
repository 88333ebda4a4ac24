using System;
using System.Drawing;

namespace Northwoods.Go.Instruments {

  /// <summary>
  /// This structure holds a range of values, from a minimum to a maximum, and a color.
  /// </summary>
  [Serializable]
  public struct Phase {
    private double myMin;
    private double myMax;
    private System.Drawing.Color myColor;
    /// <summary>
    /// Nothing enforces min &lt;= max.
    /// </summary>
    public Phase(double min, double max, Color color) {
      this.myMin = min;
      this.myMax = max;
      this.myColor = color;
    }
    /// <summary>
    /// This is a convenience property to get or set the minimum.
    /// </summary>
    public double Min {
      get { return this.myMin; }
      set { this.myMin = value; }
    }
    /// <summary>
    /// This is a convenience property to get or set the maximum.
    /// </summary>
    public double Max {
      get { return this.myMax; }
      set { this.myMax = value; }
    }
    /// <summary>
    /// This is a convenience property to get or set the color.
    /// </summary>
    public Color Color {
      get { return this.myColor; }
      set { this.myColor = value; }
    }
    /// <summary>
    /// This compares two values for equality.
    /// </summary>
    public static bool operator ==(Phase x, Phase y) {
      // Double == is used, so a phase holding NaN is never equal to itself, and Equals follows
      // that.
      return x.Min == y.Min && x.Max == y.Max && x.Color == y.Color;
    }
    /// <summary>
    /// This compares two values for inequality.
    /// </summary>
    public static bool operator !=(Phase x, Phase y) {
      // Written as the exact opposite of == so the two operators always give opposite results.
      return x.Min != y.Min || x.Max != y.Max || x.Color != y.Color;
    }
    /// <summary>
    /// This compares itself to another object for equality.
    /// </summary>
    public override bool Equals(object obj) {
      if (!(obj is Phase)) return false;
      return this == (Phase)obj;
    }
    /// <summary>
    /// This implements .NET equals semantics.
    /// </summary>
    public override int GetHashCode() {
      // XOR of the three field hashes, matching ==: equal phases always give the same hash.
      // Swapping min and max gives the same hash but a different phase.
      return this.myMin.GetHashCode() ^ this.myMax.GetHashCode() ^ this.myColor.GetHashCode();
    }
  }
}
