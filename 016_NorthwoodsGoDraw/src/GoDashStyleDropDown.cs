using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {
/// <summary>
/// A drop-down list of pen dash styles, each drawn as a line in that style.
/// </summary>
/// <remarks>
/// By default it edits the dash style of the pen of the selected shapes (change hint 1101).
/// </remarks>
[ToolboxItem(true)]
public class GoDashStyleDropDown : GoPropertyDropDown {

  public GoDashStyleDropDown() : base() {
    Property = GoShape.ChangedPen;
    PropertyPart = GoPropertyModifierPart.DashStyle;
    this.DropDownStyle = ComboBoxStyle.DropDownList;
    // Custom needs a dash pattern, which a style alone does not give
    foreach (DashStyle ds in new DashStyle[] { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot }) {
      this.Items.Add(ds);
    }
  }

  /// <summary>
  /// The name of a dash style, in any case; otherwise null.
  /// </summary>
  public override object Parse(String s) {
    foreach (DashStyle ds in Enum.GetValues(typeof(DashStyle))) {
      if (String.Equals(ds.ToString(), (s ?? "").Trim(), StringComparison.OrdinalIgnoreCase)) return ds;
    }
    return null;
  }

  protected override void DrawListItem(DrawItemEventArgs e) {
    e.DrawBackground();
    object o = (e.Index >= 0) ? this.Items[e.Index] : this.CustomItem;
    if (o is DashStyle && (DashStyle)o != DashStyle.Custom) {
      Rectangle r = GetItemRectangle(e);
      using (Pen p = new Pen(e.ForeColor, 2)) {
        p.DashStyle = (DashStyle)o;
        int y = r.Y + r.Height / 2;
        e.Graphics.DrawLine(p, r.X, y, r.Right, y);
      }
    }
    e.DrawFocusRectangle();
  }
}
}
