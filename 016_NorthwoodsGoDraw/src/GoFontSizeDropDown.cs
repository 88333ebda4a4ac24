using System;
using System.ComponentModel;
using System.Globalization;

namespace Northwoods.Go.Draw {
/// <summary>
/// A drop-down of font sizes in points; a size can also be typed.
/// </summary>
/// <remarks>
/// By default it edits the font size of the selected texts (change hint 1503).
/// </remarks>
[ToolboxItem(true)]
public class GoFontSizeDropDown : GoPropertyDropDown {

  public GoFontSizeDropDown() : base() {
    Property = GoText.ChangedFontSize;
    foreach (float sz in new float[] { 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 }) {
      this.Items.Add(sz);
    }
  }

  /// <summary>
  /// A number greater than zero, in the current culture; otherwise null.
  /// </summary>
  public override object Parse(String s) {
    float sz;
    if (float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out sz) && sz > 0) return sz;
    return null;
  }
}
}
