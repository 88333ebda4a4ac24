using System.Drawing.Drawing2D;
namespace Northwoods.Go.Draw
{
  /// <summary>
  /// This enumeration determines the orientation text will have next
  /// to the rulers.
  /// </summary>
  public enum GoRulerTextOrientation {
    /// <summary>
    /// Text is displayed properly when your head is towards the right.
    /// </summary>
    Normal = 0,
    /// <summary>
    /// Text is displayed upside-down when your head is towards the right.
    /// </summary>
    UpsideDown = 180,
    /// <summary>
    /// Text is displayed properly when your head is towards the bottom.
    /// </summary>
    BottomUp = 270,
    /// <summary>
    /// Text is displayed properly when your head is towards the top.
    /// </summary>
    TopDown = 90
  }
}
