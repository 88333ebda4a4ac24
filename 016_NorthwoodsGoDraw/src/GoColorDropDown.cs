using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go.Draw {

/// <summary>
/// A color property drop-down
/// that allows you to choose a named color.
/// </summary>
[ToolboxItem(true)]
internal class GoColorDropDown : GoPropertyDropDown {

  public GoColorDropDown() : base() {
    Property = GoShape.ChangedBrush;
    PropertyPart = GoPropertyModifierPart.Color;
  }

  public override object SelectedItem {
    get {
      return base.SelectedItem;
    }
    set {
      // A plain Color is wrapped so that items compare as GoColor against the list entries.
      if (value is Color) {
        base.SelectedItem = GoColor.From((Color)value);
      } else {
        base.SelectedItem = value;
      }
    }
  }

  private GoColorCollection myDataSource = null;

  /// <summary>
  /// Determines the palette of colors to use in this
  /// drop-down list.
  /// </summary>
  [
  Description("Determines the color palette to use."),
  Category("Appearance"),
  Browsable(false),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
  ]
  public GoColorCollection Collection {
    get { return myDataSource; }
    set {
      if ((myDataSource != value)) {
        myDataSource = value;

        // we're changing the contents, start over
        Items.Clear();
        SelectedItem = null;

        // add the named colors in sorted order
        System.Collections.Generic.List<string> sortedList = value.GetSortedNames(null);
        // The items are GoColor values looked up by name, so a color with several names can be
        // added more than once.
        foreach (string s in sortedList) {
          this.Items.Add(value[s]);
        }
        // decorate the control with the right size
        Invalidate();  // this will cause remeasuring too
      }
    }
  }

  private bool myShowsNames = true;

  /// <summary>
  /// Determines if the names of the colors are shown.
  /// <para>
  /// If there are multiple names for a particular color, only
  /// the first name found will be shown.
  /// </para>
  /// </summary>
  [
  Description("Determines if the names of the colors are shown."),
  Category("Behavior"),
  DefaultValue(false)
  ]
  public bool ShowsNames {
    get { return myShowsNames; }
    set {
      bool old = myShowsNames;
      if (old != value) {
        myShowsNames = value;
        Invalidate();
      }
    }
  }

  // Drawing methods

  /// <summary>
  /// This draws a color from the control's
  /// Collection in the drop-down list.
  /// <para>When the item index is -1,
  /// the CustomItem is drawn instead.
  /// </para>
  /// </summary>
  protected override void DrawListItem(DrawItemEventArgs e) {
    // erase the item's background, regardless of if it's been selected
    Brush back = new SolidBrush(e.BackColor);
    e.Graphics.FillRectangle(back, e.Bounds);  // erase background
    back.Dispose();

    // draw a sample of the color
    object o = null;
    // An index of -1 means the edit portion, which shows CustomItem rather than a list entry.
    if (e.Index == -1) {
      o = this.CustomItem;
    } else {
      o = this.Items[e.Index];
    }
    if (o is GoColor) {
      Rectangle r = GetItemRectangle(e); // the region with which to draw
      GoColor item = (GoColor)o;
      Brush b = new SolidBrush(item.Color);
      e.Graphics.FillRectangle(b, r);  // draw item color as background
      b.Dispose();
      if (item.IsEmpty) {
        b = new SolidBrush(Color.Black);
        e.Graphics.DrawString("Empty", e.Font, b, r);
        b.Dispose();
      } else {
        if (ShowsNames) {  // if there are multiple names, only the first is shown
          System.Collections.IEnumerator names = myDataSource.GetNames(item);
          string s;
          if (names.MoveNext()) {
            s = names.Current.ToString();
          } else {
            // Colors not found in the collection show their hex code instead.
            s = item.ToHex();  // a backup in case the color isn't bound to a name
          }

          // brush must consider luminance, either black or white
          if (item.HslLuminance > .5) {
            e.Graphics.DrawString(s, e.Font, Brushes.Black, r);
          } else {
            e.Graphics.DrawString(s, e.Font, Brushes.White, r);
          }
        }
      }
      e.Graphics.DrawRectangle(Pens.Black, r); // outline
    }
  }

  public override object Parse(String s) {
    GoColor c = GoColor.From(s);
    if (c.IsEmpty) {
      // From(string) returns an empty color both for unknown names and for "empty" itself, so the
      // literal word is accepted before trying the other formats.
      if (s.ToLower().Equals("empty")) {
        return c;
      }
      try {
        // A number triple separated by spaces or . , ; : is read as red, green, blue, so "12, 34,
        // 56" gives RGB(12,34,56). A part above 255 makes FromArgb throw; the catch below swallows
        // it and the empty color is returned.
        Regex s1 = new Regex(@".*?(\d{1,3})\s*?[\s.,;:]\s*?(\d{1,3})\s*?[\s.,;:]\s*?(\d{1,3}).*?");
        Match m1 = s1.Match(s);
        if (m1.Success) {
          GroupCollection g = m1.Groups;
          int a = int.Parse(g[1].Value);
          int b = int.Parse(g[2].Value);
          int d = int.Parse(g[3].Value);
          return GoColor.From(Color.FromArgb(a, b, d));
        } else {
          // try to find hex codes here as well
          Regex s2 = new Regex(@".*?([a-f0-9]{2})([a-f0-9]{2})([a-f0-9]{2}).*?", RegexOptions.IgnoreCase);
          Match m2 = s2.Match(s);
          if (m2.Success) {
            GroupCollection g = m2.Groups;
            NumberStyles style = NumberStyles.HexNumber;
            int a = Int32.Parse(g[1].Value, style);
            int b = Int32.Parse(g[2].Value, style);
            int d = Int32.Parse(g[3].Value, style);
            return GoColor.From(Color.FromArgb(a, b, d));
          }
        }
      } catch {}
    }
    // If nothing parsed, this is the empty color from From(string).
    return c;
  }

  public override void ModifyObjects() {
    // Skips writing back while UpdateControl is loading values from the selection, which would
    // otherwise start a transaction for every refresh.
    if (PropertyModifier == null || IsUpdating) return;

    if (SelectedItem is GoColor) {
      Color c = ((GoColor)SelectedItem).Color;
      PropertyModifier.StartTransaction();
      PropertyModifier.ModifyProperty(Property, PropertyPart, PropertyChoice, c);
      PropertyModifier.FinishTransaction("modified color properties");
    }
  }

  /// <summary>
  /// Update the control to show the color property of the current selection.
  /// </summary>
  public override void UpdateControl() {
    // Do not do any updating while we know that the user is changing the selection
    if (PropertyModifier == null || IsUpdating) return;

    StartUpdate();

    // Any result that is not a Color, such as differing or absent values, clears the selection.
    Object o = PropertyModifier.FindProperty(Property, PropertyPart, PropertyChoice);
    if (o is Color) {
      SelectedItem = GoColor.From((Color)o);
    } else {
      SelectedItem = null;
    }

    FinishUpdate();
  }
}

}
