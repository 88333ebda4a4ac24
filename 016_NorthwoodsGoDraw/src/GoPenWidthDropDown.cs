using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {
/// <summary>
/// A drop-down of pen widths, each drawn as a line of that width; a width can also be typed.
/// </summary>
/// <remarks>
/// By default it edits the width of the pen of the selected shapes (change hint 1101).
/// </remarks>
[ToolboxItem(true)]
public class GoPenWidthDropDown : GoPropertyDropDown {

  public GoPenWidthDropDown() : base() {
    Property = GoShape.ChangedPen;
    PropertyPart = GoPropertyModifierPart.Width;
    foreach (float w in new float[] { 0.5f, 1, 1.5f, 2, 3, 4, 5, 6, 8, 10 }) {
      this.Items.Add(w);
    }
  }

  /// <summary>
  /// A number of zero or more, in the current culture; otherwise null.
  /// </summary>
  public override object Parse(String s) {
    float w;
    if (float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out w) && w >= 0) return w;
    return null;
  }

  protected override void DrawListItem(DrawItemEventArgs e) {
    e.DrawBackground();
    object o = (e.Index >= 0) ? this.Items[e.Index] : this.CustomItem;
    if (o is float) {
      Rectangle r = GetItemRectangle(e);
      // the number on the left, the line filling the rest
      int tw = Math.Min(r.Width, 24);
      using (Brush b = new SolidBrush(e.ForeColor)) {
        e.Graphics.DrawString(GetItemText(o), e.Font, b, new RectangleF(r.X, r.Y, tw, r.Height));
      }
      using (Pen p = new Pen(e.ForeColor, Math.Min((float)o, r.Height))) {
        int y = r.Y + r.Height / 2;
        e.Graphics.DrawLine(p, r.X + tw, y, r.Right, y);
      }
    }
    e.DrawFocusRectangle();
  }
}
}
