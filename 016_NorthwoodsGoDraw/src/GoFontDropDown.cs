using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {
/// <summary>
/// A drop-down of the installed font families; a family name can also be typed.
/// </summary>
/// <remarks>
/// By default it edits the font family name of the selected texts (change hint 1502). The items
/// are <see cref="FontFamily"/> objects, while the value is the family's name.
/// </remarks>
[ToolboxItem(true)]
public class GoFontDropDown : GoPropertyDropDown {

  public GoFontDropDown() : base() {
    Property = GoText.ChangedFamilyName;
    this.DisplayMember = "Name";
    foreach (FontFamily f in FontFamily.Families) {
      this.Items.Add(f);
    }
  }

  private bool myStyled;
  /// <summary>
  /// Determines if each family name is drawn in its own font.
  /// </summary>
  [Description("Determines if each family name is drawn in its own font."), Category("Appearance"), DefaultValue(false)]
  public bool Styled {
    get { return myStyled; }
    set {
      if (myStyled != value) {
        myStyled = value;
        Invalidate();
      }
    }
  }

  /// <summary>
  /// The family name of the item shown; a family or a name sets it.
  /// </summary>
  public override object SelectedItem {
    get {
      FontFamily f = base.SelectedItem as FontFamily;
      return (f != null) ? f.Name : base.SelectedItem;
    }
    set {
      if (value is FontFamily) value = ((FontFamily)value).Name;
      // a name of the list selects its family; another name is kept as it is
      if (value is string) {
        foreach (FontFamily f in this.Items) {
          if (String.Equals(f.Name, (string)value, StringComparison.OrdinalIgnoreCase)) { value = f; break; }
        }
      }
      base.SelectedItem = value;
    }
  }

  /// <summary>
  /// A name that is not blank; otherwise null.
  /// </summary>
  public override object Parse(String s) {
    if (s == null || s.Trim().Length == 0) return null;
    return s.Trim();
  }

  protected override void DrawListItem(DrawItemEventArgs e) {
    FontFamily f = ((e.Index >= 0) ? this.Items[e.Index] : this.CustomItem) as FontFamily;
    if (!Styled || f == null || !f.IsStyleAvailable(FontStyle.Regular)) {
      base.DrawListItem(e);
      return;
    }
    e.DrawBackground();
    using (Font font = new Font(f, e.Font.Size))
    using (Brush b = new SolidBrush(e.ForeColor)) {
      e.Graphics.DrawString(f.Name, font, b, e.Bounds);
    }
    e.DrawFocusRectangle();
  }
}
}
