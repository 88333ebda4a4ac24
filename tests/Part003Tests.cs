/*
 * Drives the Draw demo's MainForm through its own menu handlers, mouse handlers and property
 * windows, then checks what they did to the one rectangle, ellipse and text in the demo document.
 * Each test gets its own shown form from the constructor. The tests reach private controls, fields
 * and handlers by name, so renaming one in the demo breaks these tests only when they run. Dispose
 * disposes the three property windows before the form, because closing one of them only hides it,
 * as a test below checks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Draw_Demo;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Xunit;

public class Part003Tests : IDisposable {
  /// <summary>
  /// xUnit builds a new instance of the class for each test, so each test starts from a freshly
  /// created form and document.
  /// </summary>
  readonly MainForm form = new MainForm();
  readonly GoDrawView view;
  readonly GoRectangle rect;
  readonly GoEllipse ellipse;
  readonly GoText text;

  public Part003Tests() {
    form.Show();
    view = (GoDrawView)Forms.Field(form, "goDrawView1");
    // Single() makes the constructor throw unless the demo document holds exactly one rectangle,
    // one ellipse and one text, so every test can rely on one of each.
    rect = view.Document.OfType<GoRectangle>().Single();
    ellipse = view.Document.OfType<GoEllipse>().Single();
    text = view.Document.OfType<GoText>().Single();
  }

  public void Dispose() {
    foreach (string window in new[] { "brushProperties", "penProperties", "textProperties" }) Window(window).Dispose();
    form.Dispose();
  }

  Form Window(string name) => (Form)Forms.Field(form, name);
  /// <summary>
  /// Single() requires exactly one control of type T directly in the window's Controls, not nested
  /// deeper.
  /// </summary>
  T Control<T>(Form window) => window.Controls.OfType<T>().Single();
  /// <summary>
  /// Handlers are called with a null sender and null event args, so a menu handler that reads
  /// either of them would fail here.
  /// </summary>
  void Menu(string handler) => Forms.Call(form, handler, null, null);

  [Fact]
  public void TheRulersFollowScrollingZoomTheMouseAndADraggedObject() {
    Assert.Same(view.TopBar, view.HorizontalRuler);
    Assert.Same(view.LeftBar, view.VerticalRuler);
    // Setting the view's scale to 2 should be copied to the ruler, and the ruler's start values
    // should track the scroll position to three decimal places.
    view.DocScale = 2;
    Assert.Equal(2, view.HorizontalRuler.DocScale);
    view.DocPosition = new PointF(30, 40);
    Assert.Equal(view.DocPosition.X, view.HorizontalRuler.DocStartValue, 3);
    Assert.Equal(view.DocPosition.Y, view.VerticalRuler.DocStartValue, 3);
    PointF from = rect.Center;
    // Mouse positions are given in document coordinates, so the ruler's mouse cursor value is
    // compared with the document X of the point.
    Forms.Mouse(view, "OnMouseMove", from);
    Assert.Equal(from.X, view.HorizontalRulerMouseCursor.Value, 0);
    Forms.Mouse(view, "OnMouseDown", from);
    // The drag moves the rectangle by exactly (20, 10) document units, so its centre follows the
    // mouse. While the drag lasts, the ruler holds object cursors for the rectangle's left edge
    // and vertical centre.
    Forms.Mouse(view, "OnMouseMove", new PointF(from.X + 20, from.Y + 10));
    Assert.Equal(new PointF(from.X + 20, from.Y + 10), rect.Center);
    Assert.True(view.HorizontalRuler.ContainsCursor(view.LeftObjectCursor));
    Assert.Equal(rect.Left, view.LeftObjectCursor.Value, 1);
    Assert.Equal(rect.Center.Y, view.VerticalCenterObjectCursor.Value, 1);
    Forms.Mouse(view, "OnMouseUp", new PointF(from.X + 20, from.Y + 10));
    // Releasing the mouse takes the object cursors off the ruler again.
    Assert.False(view.HorizontalRuler.ContainsCursor(view.LeftObjectCursor));
  }

  [Fact]
  public void EachWindowItemShowsItsWindowAgainHidesItAndClosingOnlyHides() {
    // Each Window menu handler toggles its window: the first call shows it and the second hides
    // it.
    foreach (var pair in new[] { ("windowBrushProperties_Click", "brushProperties"), ("windowPenProperties_Click", "penProperties"), ("windowTextProperties_Click", "textProperties") }) {
      Menu(pair.Item1);
      Assert.True(Window(pair.Item2).Visible);
      Menu(pair.Item1);
      Assert.False(Window(pair.Item2).Visible);
    }
    Menu("windowPenProperties_Click");
    // Close on the pen window should only hide it. The form keeps the same undisposed window, and
    // Dispose disposes it at the end.
    Window("penProperties").Close();
    Assert.False(Window("penProperties").Visible);
    Assert.False(Window("penProperties").IsDisposed);
  }

  [Fact]
  public void TheBrushWindowFollowsTheSelectionAndChangesItsBrushOneUndoStepEach() {
    Menu("windowBrushProperties_Click");
    GoBrushControl brush = Control<GoBrushControl>(Window("brushProperties"));
    // A fresh undo manager is set before any change, so each radio-button change below is recorded
    // as its own undo step.
    view.Document.UndoManager = new GoUndoManager();
    view.Selection.Select(ellipse);
    Assert.Equal(Color.LightGreen.ToArgb(), ((Color)Forms.Get(Forms.Field(brush, "myColorButtonBrush"), "Color")).ToArgb());
    view.Selection.Select(rect);
    Assert.Equal(GoBrushStyle.Solid, brush.GoBrushStyle);
    Assert.Equal(Color.LightBlue.ToArgb(), ((Color)Forms.Get(Forms.Field(brush, "myColorButtonBrush"), "Color")).ToArgb());

    ((RadioButton)Forms.Field(brush, "myButtonBrushNone")).Checked = true;
    Assert.Equal(GoBrushStyle.None, rect.BrushStyle);
    Assert.Null(rect.Brush);
    ((RadioButton)Forms.Field(brush, "myButtonBrushHatch")).Checked = true;
    // The check relies on every hatch style sitting at or after HatchHorizontal in GoBrushStyle.
    Assert.True(rect.BrushStyle >= GoBrushStyle.HatchHorizontal);
    Assert.IsType<HatchBrush>(rect.Brush);
    // The first Undo reverts Hatch back to None, and the second reverts None back to Solid, which
    // shows one step per change.
    view.Document.Undo();
    Assert.Equal(GoBrushStyle.None, rect.BrushStyle);
    view.Document.Undo();
    Assert.Equal(GoBrushStyle.Solid, rect.BrushStyle);
    ((RadioButton)Forms.Field(brush, "myButtonBrushGradient")).Checked = true;
    Assert.Equal(GoBrushStyle.GradientCenter, rect.BrushStyle);
    // Picking a colour in a colour button's drop-down form colours the brush.
    object colorForm = Forms.Get(Forms.Field(brush, "myColorButtonFore"), "ColorForm");
    ((Form)colorForm).Show();
    // Setting Color on the drop-down form's property control applies the colour straight away,
    // with no click.
    Forms.Set(Forms.Field(colorForm, "myPropertyControl"), "Color", Color.Red);
    Assert.Equal(Color.Red.ToArgb(), rect.BrushForeColor.ToArgb());
    ((Form)colorForm).Hide();
  }

  [Fact]
  public void TheBrushColourButtonOpensItsFormWhichSettlesAndPicksAColourForTheSelection() {
    Menu("windowBrushProperties_Click");
    GoBrushControl brush = Control<GoBrushControl>(Window("brushProperties"));
    view.Selection.Select(ellipse);
    object button = Forms.Field(brush, "myColorButtonBrush");
    var colorForm = (Form)Forms.Get(button, "ColorForm");
    var palette = (Control)Forms.Field(Forms.Field(Forms.Field(colorForm, "myPropertyControl"), "mySolidPanel"), "myBasicColorPalette");
    // The palette's size settles: more messages resize it no more (a hundred resizes end the
    // snapping, so that a size that never settles fails here instead of spinning).
    int resizes = 0;
    // Each resize of the palette is counted.
    palette.Resize += (s, e) => { if (++resizes == 100) Forms.Set(palette, "IntegralSize", false); };
    Forms.Call(button, "myButton_Click", button, EventArgs.Empty);
    // Fifty message pumps let the form show and the palette go through its resizes.
    for (int i = 0; i < 50; i++) Application.DoEvents();
    Assert.True(colorForm.Visible);
    int settled = resizes;
    // Fifty more pumps must add no resize. Together with the range check, this shows the size
    // settled on its own before the hundred-resize cutoff.
    for (int i = 0; i < 50; i++) Application.DoEvents();
    Assert.Equal(settled, resizes);
    Assert.InRange(resizes, 1, 99);
    // Palette item 12 is chosen, and the test asserts it differs from the ellipse's starting
    // LightGreen, so that a matching brush colour proves the click applied it.
    Color picked = ((GoColor)((System.Collections.IList)Forms.Get(palette, "Items"))[12]).Color;
    Forms.Set(palette, "HighlightedIndex", 12);
    // OnClick picks whichever item is highlighted, which is why HighlightedIndex is set first.
    Forms.Call(palette, "OnClick", EventArgs.Empty);
    Assert.NotEqual(Color.LightGreen.ToArgb(), picked.ToArgb());
    Assert.Equal(picked.ToArgb(), ellipse.BrushColor.ToArgb());
    colorForm.Hide();
  }

  [Fact]
  public void ThePenWindowChangesColourWidthAndDashOfTheSelection() {
    Menu("windowPenProperties_Click");
    GoPenControl pen = Control<GoPenControl>(Window("penProperties"));
    view.Selection.Select(rect);
    ((GoPenWidthDropDown)Forms.Field(pen, "myPenWidthDropDown")).SelectedItem = 3f;
    Assert.Equal(3, rect.PenWidth);
    ((GoDashStyleDropDown)Forms.Field(pen, "myPenDashStyleDropDown")).SelectedItem = DashStyle.Dash;
    Assert.Equal(DashStyle.Dash, rect.Pen.DashStyle);
    object color = Forms.Field(pen, "myColorButton");
    Forms.Set(color, "Color", Color.Red);
    // Setting Color alone changes nothing. ModifyObjects applies it to the selection, and the
    // width check after it shows that recolouring keeps the width of 3 set earlier.
    Forms.Call(color, "ModifyObjects");
    Assert.Equal(Color.Red.ToArgb(), rect.PenColor.ToArgb());
    Assert.Equal(3, rect.PenWidth);
  }

  [Fact]
  public void TheTextWindowChangesTheSelectedTextsStyle() {
    Menu("windowTextProperties_Click");
    GoTextControl control = Control<GoTextControl>(Window("textProperties"));
    view.Selection.Select(text);
    object styles = Forms.Field(control, "myBasicAttributes");
    foreach (string box in new[] { "myBoldCheckBox", "myItalicCheckBox", "myUnderlineCheckBox", "myStrikeThroughCheckBox", "myMultilineCheckBox" })
      ((CheckBox)Forms.Field(styles, box)).Checked = true;
    Assert.True(text.Bold && text.Italic && text.Underline && text.StrikeThrough && text.Multiline);
    ((GoFontSizeDropDown)Forms.Field(control, "mySizeList")).SelectedItem = 20f;
    Assert.Equal(20, text.FontSize);
    object color = Forms.Field(control, "myColorButton");
    Forms.Set(color, "Color", Color.Blue);
    // As with the pen, the text colour reaches the selection only through ModifyObjects.
    Forms.Call(color, "ModifyObjects");
    Assert.Equal(Color.Blue.ToArgb(), text.TextColor.ToArgb());
  }
}
