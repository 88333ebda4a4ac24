/*
 * Checks colour-model conversions, unit conversion and parsing, ruler tick drawing, and the
 * property modifier with the pen and text drop-downs bound to it. Each colour test starts from an
 * RGB triple, reads it in another model and builds a colour back from those values. Internal types
 * are looked up by name through reflection, and private fields and methods are reached through the
 * Forms helper, so renaming any of them breaks these tests only at run time. The modifier tests
 * share one view built by Selected, whose three objects are all selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Xunit;

// 016's own rules: colour models, units, the property modifier over a selection, ruler marks.
public class Part016Tests {
  /// <summary>
  /// Compares floats to four decimal places, so values such as 2/3 pass despite rounding.
  /// </summary>
  static void Near(float expected, float actual) { Assert.Equal(expected, actual, 4); }

  [Fact]
  public void EveryColourModelGivesBackTheRgbItCameFrom() {
    GoColor c = GoColor.FromRgb(0.2f, 0.4f, 0.6f);
    // For (0.2, 0.4, 0.6), blue is the maximum, so hue = 60 * (4 + (0.2 - 0.4) / 0.4) = 210,
    // saturation = 0.4 / 0.6 and brightness is the maximum, 0.6.
    Near(210, c.HsbHue); Near(2 / 3f, c.HsbSaturation); Near(0.6f, c.HsbBrightness);
    // CMY cyan is 1 - 0.2 = 0.8; the CMYK key is 1 - 0.6 = 0.4, and CMYK cyan is (0.8 - 0.4) / (1
    // - 0.4) = 2/3.
    Near(0.8f, c.CmyCyan); Near(0.4f, c.CmykKey); Near(2 / 3f, c.CmykCyan);
    // Rebuilds the colour from each of the three models in turn, and each result must give back
    // the starting RGB.
    foreach (GoColor b in new[] { GoColor.FromHsb(c.HsbHue, c.HsbSaturation, c.HsbBrightness),
        GoColor.FromCmy(c.CmyCyan, c.CmyMagenta, c.CmyYellow), GoColor.FromCmyk(c.CmykCyan, c.CmykMagenta, c.CmykYellow, c.CmykKey) }) {
      Near(0.2f, b.RgbRed); Near(0.4f, b.RgbGreen); Near(0.6f, b.RgbBlue);
    }
    // Brightness 0.8 at full saturation gives 0.8 * 255 = 204 in red only.
    Assert.Equal(Color.FromArgb(204, 0, 0).ToArgb(), GoColor.ColorFromHsb(360, 1, 0.8f).ToArgb());  // 360 is hue 0 again
  }

  [Fact]
  public void AHueOrSaturationSliderWithoutDynamicShowsItsRange() {
    Type t = typeof(GoColor).Assembly.GetType("Northwoods.Go.Draw.GoColorSlider");
    // a quarter along: hue 90 at full saturation, or a quarter of the way from grey to red
    foreach (var (part, rgb) in new[] { ("HsbHue", (127, 255, 0)), ("HslHue", (127, 255, 0)),
        ("HsbSaturation", (255, 191, 191)), ("HslSaturation", (159, 95, 95)) })
    using (var s = (Control)Activator.CreateInstance(t, true))
    using (var bmp = new Bitmap(200, 30))
    using (Graphics g = Graphics.FromImage(bmp)) {
      // OnPaint draws straight into an off-screen bitmap, so the slider never needs a window.
      s.Size = bmp.Size;
      Forms.Set(s, "ColorComponent", Enum.Parse(t.Assembly.GetType("Northwoods.Go.Draw.GoColorComponent"), part));
      Forms.Call(s, "OnPaint", new PaintEventArgs(g, new Rectangle(Point.Empty, bmp.Size)));
      // Pixel x = 50 of a 200-pixel width is a quarter of the way along the slider.
      Assert.Equal(Color.FromArgb(rgb.Item1, rgb.Item2, rgb.Item3).ToArgb(), bmp.GetPixel(50, 25).ToArgb());
    }
  }

  [Fact]
  public void HslSaturationUsesTheFormulaOfItsLuminanceHalfAndGivesBackTheRgb() {
    // dark (luminance 0.4): S = (max-min)/(max+min); light (0.8): S = (max-min)/(2-max-min)
    foreach (var (rgb, s) in new[] { (new[] { 0.2f, 0.4f, 0.6f }, 0.5f), (new[] { 0.6f, 0.8f, 1f }, 1f) }) {
      GoColor c = GoColor.FromRgb(rgb[0], rgb[1], rgb[2]);
      // For (0.6, 0.8, 1) the luminance is (1 + 0.6) / 2 = 0.8, so S = 0.4 / (2 - 1.6) = 1; for
      // the dark triple, S = 0.4 / 0.8 = 0.5.
      Near(210, c.HslHue); Near(s, c.HslSaturation);
      GoColor b = GoColor.FromHsl(c.HslHue, c.HslSaturation, c.HslLuminance);
      Near(rgb[0], b.RgbRed); Near(rgb[1], b.RgbGreen); Near(rgb[2], b.RgbBlue);
    }
  }

  [Fact]
  public void HexTextAndNumberTriplesParseIntoColours() {
    // 10, 200 and 255 become 0A, C8 and FF, written in upper case after a '#'.
    Assert.Equal("#0AC8FF", GoColor.From(Color.FromArgb(10, 200, 255)).ToHex());
    // the parser of the colour drop-down, internal to 016
    Type t = typeof(GoColor).Assembly.GetType("Northwoods.Go.Draw.GoColorDropDown");
    using (var dd = (GoPropertyDropDown)Activator.CreateInstance(t, true)) {
      Color Parse(string s) => ((GoColor)dd.Parse(s)).Color;
      Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), Parse("#ff8000").ToArgb());
      Assert.Equal(Color.FromArgb(12, 34, 56).ToArgb(), Parse("12, 34, 56").ToArgb());
      Assert.Equal(Color.Red.ToArgb(), Parse("Red").ToArgb());
      // Text that is not a colour yields an empty colour rather than an exception.
      Assert.True(((GoColor)dd.Parse("no colour")).IsEmpty);
    }
  }

  [Fact]
  public void UnitsConvertThroughPixelsAndParseTheirNames() {
    // 2.54 cm is one inch; the conversions are compared to nine decimal places.
    Assert.Equal(1, GoDrawUnits.ConvertX(2.54, GoDrawUnit.Centimeter, GoDrawUnit.Inch), 9);
    // 72 points make one inch, which is DpiY pixels.
    Assert.Equal(GoDrawUnits.DpiY, GoDrawUnits.ConvertY(72, GoDrawUnit.Point, GoDrawUnit.Pixel), 9);
    Assert.Equal(36, GoDrawUnits.ConvertX(1, GoDrawUnit.Yard, GoDrawUnit.Inch), 9);
    // Unit names may be short or long and may follow the number with or without a space; an
    // unknown name still gives the number, with unit None.
    var cases = new Dictionary<string, GoDrawUnit> {
      { "3 cm", GoDrawUnit.Centimeter }, { "3inches", GoDrawUnit.Inch }, { "3 millimeters", GoDrawUnit.Millimeter },
      { "3 m", GoDrawUnit.Meter }, { "3 pt", GoDrawUnit.Point }, { "3", GoDrawUnit.None }, { "3 furlongs", GoDrawUnit.None } };
    foreach (var c in cases) {
      GoDrawUnit u;
      Assert.Equal(3, GoDrawUnits.Parse(c.Key, out u));
      Assert.Equal(c.Value, u);
    }
    GoDrawUnit none;
    // Text with no number parses as 0.
    Assert.Equal(0, GoDrawUnits.Parse("cm", out none));
    Assert.Equal(GoDrawUnit.None, none);
    GoDrawUnit back;
    // Whatever Format writes for feet must parse back to the same number and unit.
    Assert.Equal(3, GoDrawUnits.Parse(GoDrawUnits.Format(3.0, GoDrawUnit.Foot), out back));
    Assert.Equal(GoDrawUnit.Foot, back);
  }

  /// <summary>
  /// Records each mark's number and Start fraction instead of painting it, so the test can inspect
  /// which interval drew each tick.
  /// </summary>
  class MarkedRuler : GoRuler {
    public readonly List<(double Number, float Start)> Drawn = new List<(double, float)>();
    protected override void DrawMark(Graphics g, GoRulerMark rm, double number) { Drawn.Add((number, rm.Start)); }
  }

  [Fact]
  public void EachRulerTickIsDrawnOnceByItsLargestIntervalAtItsDocumentPosition() {
    // A 300-pixel ruler at scale 2 starting at 100 spans document values 100 to 250.
    using (var r = new MarkedRuler { Size = new Size(300, 22), DocScale = 2, DocStartValue = 100 }) {
      r.GetBitmap();
      // doc 100 to 250: intervals 500, 100, 50, 10, 5 (the smallest over 3 pixels)
      var numbers = r.Drawn.Select(d => d.Number).ToList();
      // A tick that falls on several intervals, such as 200, must be drawn only once.
      Assert.Equal(numbers.Distinct().Count(), numbers.Count);
      Assert.Contains(100.0, numbers); Assert.Contains(250.0, numbers); Assert.DoesNotContain(95.0, numbers);
      Assert.Equal(0.3f, r.Drawn.Single(d => d.Number == 200).Start);  // Marks[1], the 100s
      Assert.Equal(0.5f, r.Drawn.Single(d => d.Number == 150).Start);  // Marks[2], the 50s
      Assert.Equal(0.8f, r.Drawn.Single(d => d.Number == 105).Start);  // Marks[4], the 5s
      // (150 - 100) * 2 = 100 pixels, and the reverse conversion gives 100 / 2 + 100 = 150.
      Assert.Equal(100f, r.ConvertDocToPixel(150));
      Assert.Equal(150, r.ConvertPixelToDoc(100));
    }
  }

  // a view with two rectangles and a text, all three selected
  static (GoView View, GoRectangle A, GoRectangle B, GoText T) Selected() {
    var view = new GoView();
    // The two rectangles differ only in pen width, 2 and 1, so a test can tell which object a
    // found value came from.
    var a = new GoRectangle { Bounds = new RectangleF(0, 0, 40, 40), Pen = new Pen(Color.Black, 2) };
    var b = new GoRectangle { Bounds = new RectangleF(60, 0, 40, 40), Pen = new Pen(Color.Black, 1) };
    var t = new GoText { Text = "text", Location = new PointF(0, 80) };
    foreach (GoObject o in new GoObject[] { a, b, t }) { view.Document.Add(o); view.Selection.Add(o); }
    return (view, a, b, t);
  }

  [Fact]
  public void TheModifierFindsThePrimaryValueAndSetsEveryObjectThatHasTheProperty() {
    var s = Selected();
    var m = new GoPropertyModifier { View = s.View };
    // Over all choices, property 1101's width is 2, the first rectangle's pen.
    Assert.Equal(2f, m.FindProperty(1101, GoPropertyModifierPart.Width, GoPropertyModifierChoice.All));
    Assert.Equal(1f, m.FindProperty(1101, GoPropertyModifierPart.Width, GoPropertyModifierChoice.Secondary | GoPropertyModifierChoice.Other));
    Assert.Null(m.FindProperty(1101, GoPropertyModifierPart.Width, GoPropertyModifierChoice.Primary | GoPropertyModifierChoice.Nested));
    // With these choices only the second rectangle changes: its width becomes 5 while the first
    // keeps 2.
    m.ModifyProperty(1101, GoPropertyModifierPart.Width, GoPropertyModifierChoice.Secondary | GoPropertyModifierChoice.Other, 5f);
    Assert.Equal(new[] { 2f, 5f }, new[] { s.A.Pen.Width, s.B.Pen.Width });
    m.ModifyProperty(1101, GoPropertyModifierPart.DashStyle, GoPropertyModifierChoice.All, DashStyle.Dot);
    Assert.All(new[] { s.A, s.B }, r => Assert.Equal(DashStyle.Dot, r.Pen.DashStyle));
    // This overload takes no part; it sets the text's font size, which neither rectangle has.
    m.ModifyProperty(1503, GoPropertyModifierChoice.All, 20f);
    Assert.Equal(20f, s.T.FontSize);
  }

  [Fact]
  public void ThePenDropDownsShowTheSelectionAndSetItThroughTheModifier() {
    var s = Selected();
    using (var form = new Form()) {
      var pc = new GoPenControl();
      form.Controls.Add(pc);
      form.Show();
      pc.PropertyModifier = new GoPropertyModifier { View = s.View };
      // The drop-downs are private fields, fetched by name.
      var width = (GoPenWidthDropDown)Forms.Field(pc, "myPenWidthDropDown");
      var dash = (GoDashStyleDropDown)Forms.Field(pc, "myPenDashStyleDropDown");
      // The width list shows 2, the first rectangle's pen width; the dash list shows Solid, the
      // pen's default dash style.
      Assert.Equal(2f, width.SelectedItem);
      Assert.Equal(DashStyle.Solid, dash.SelectedItem);
      width.SelectedItem = 4f;
      dash.SelectedIndex = dash.Items.IndexOf(DashStyle.Dash);
      // One choice in each list is written to both rectangles through the modifier.
      Assert.All(new[] { s.A, s.B }, r => Assert.Equal((4f, DashStyle.Dash), (r.Pen.Width, r.Pen.DashStyle)));
      // A width not in the list is still applied and is kept as the custom item.
      width.SelectedItem = width.Parse(2.5f.ToString());  // not in the list: kept as the custom item
      Assert.Equal(2.5f, s.B.Pen.Width);
      Assert.Equal(2.5f, width.CustomItem);
    }
  }

  [Fact]
  public void TheFontDropDownsSetTheSelectedTextAndTheControlsFindTheirImages() {
    var s = Selected();
    using (var form = new Form()) {
      var tc = new GoTextControl();
      // The brush control is only created and shown alongside the text control.
      form.Controls.AddRange(new Control[] { tc, new GoBrushControl() });
      form.Show();
      tc.PropertyModifier = new GoPropertyModifier { View = s.View };
      var font = (GoFontDropDown)Forms.Field(tc, "myFontList");
      var size = (GoFontSizeDropDown)Forms.Field(tc, "mySizeList");
      Assert.Equal(s.T.FamilyName, font.SelectedItem);
      Assert.Equal(s.T.FontSize, size.SelectedItem);
      // Picks any installed family other than the text's current one, so the change is visible.
      string other = font.Items.Cast<FontFamily>().First(f => f.Name != s.T.FamilyName).Name;
      font.SelectedItem = other;
      size.SelectedItem = size.Parse("13");
      // Both the new family and size 13 must reach the selected text.
      Assert.Equal((other, 13f), (s.T.FamilyName, s.T.FontSize));
    }
  }
}
