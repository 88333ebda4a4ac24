/*
 * Draws a round color picker where angle from the center gives HSL hue and distance gives HSL
 * saturation. Luminance is either the fixed Luminance value or, when Dynamic is true, the current
 * color's own luminance. Left-button drags turn the pointer position into a new hue and saturation
 * while keeping the current luminance, then assign it through Color, which raises ColorChanged.
 * Painting uses two cached bitmaps, one for the wheel and one for the cursor square; each is
 * rebuilt in OnPaint only when its update flag is set, and resizing discards both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {
  [ToolboxItem(true)]
  [DefaultEvent("ColorChanged")]
  internal class GoHslColorWheel: Control {
    public GoHslColorWheel() {
      // Double buffering keeps repeated repaints during a drag from flickering.
      SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
      myCursorClip = new Rectangle(Center, CursorSize);
    }

    private Bitmap myControlBitmap = null;
    private Graphics myControlGraphics = null;
    private bool myUpdateWheel = true;
    private Bitmap myCursorBitmap = null;
    private Graphics myCursorGraphics = null;
    private bool myUpdateCursor = true;
    private bool myDragging = false;

    private Point Center { get { return new Point(Width / 2, Height / 2); } }
    /// <summary>
    /// Half the smaller side: a 120x160 control gives center (60,80) and radius 60.
    /// </summary>
    private int Radius { get { return Math.Min(Height, Width) / 2; } }

    // The Size of the Cursor (used to select a color)
    private Size myCursorSize = new Size(5, 5);
    public Size CursorSize {
      get { return myCursorSize; }
      set {
        if (myCursorSize != value) {
          myCursorSize = value;
          // Discards the cursor bitmap so the next paint builds one at the new size.
          ReconstructCursorGraphics();
        }
      }
    }

    // The current color
    [Browsable(false)]
    public virtual GoColor Color {
      get { return myColor; }
      set {
        if (!myColor.Equals(value)) {
          myColor = value;
          RaiseColorChangedEvent();
        }
      }
    }
    protected GoColor myColor;
    private void RaiseColorChangedEvent() {
      OnColorChanged(EventArgs.Empty);
    }
    protected virtual void OnColorChanged(EventArgs e) {
      if (ColorChanged != null) ColorChanged(this, e);
      // In dynamic mode the wheel uses the color's luminance, so a color change also redraws the
      // wheel.
      if (Dynamic) InvalidateWheel();
      InvalidateCursor();
    }
    public event EventHandler ColorChanged;

    private Pen myCursorColorPen = new Pen(System.Drawing.Color.Black);

    private float myLuminance = 0.5f;
    /// <summary>
    /// Assigning this always schedules a wheel redraw, even when the value is the same; it only
    /// affects the wheel while Dynamic is false.
    /// </summary>
    public float Luminance {
      get { return myLuminance; }
      set {
          myLuminance = value;
          InvalidateWheel();
      }
    }

    private bool myDynamic = false;
    public bool Dynamic {
      get { return myDynamic; }
      set {
        if (myDynamic != value) {
          myDynamic = value;
          InvalidateWheel();
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      if (myControlBitmap == null) CreateBackgroundGraphics();
      if (myUpdateWheel) DrawWheel();
      // The wheel bitmap is regenerated only when flagged, and only the clip rectangle is copied.
      e.Graphics.DrawImage(myControlBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);

      if (myCursorBitmap == null) CreateCursorGraphics();
      if (myUpdateCursor) DrawCursor();
      // The cursor bitmap is stretched into myCursorClip, which is centered on the current color's
      // point.
      e.Graphics.DrawImage(myCursorBitmap, myCursorClip, 0, 0, myCursorBitmap.Width, myCursorBitmap.Height, GraphicsUnit.Pixel);
    }

    protected override void OnResize(System.EventArgs e) {
      base.OnResize(e);
      // Bitmap sizes and the wheel square come from the control size, so both bitmaps are
      // discarded.
      ReconstructBackgroundGraphics();
      ReconstructCursorGraphics();
    }

    public event EventHandler MouseScrollStart;
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
      base.OnMouseDown(e);
      // Only the left button drags, and the press itself already picks a color.
      if (e.Button == System.Windows.Forms.MouseButtons.Left) {
        myDragging = true;
        SetSelectionPoint(new Point(e.X, e.Y));
        if (MouseScrollStart != null) MouseScrollStart(this, EventArgs.Empty);
      }
    }

    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
      base.OnMouseMove(e);
      if (myDragging) {
        SetSelectionPoint(new Point(e.X, e.Y));
        // Paints the invalidated areas at once so the cursor tracks the pointer during the drag.
        this.Update();
      }
    }

    public event EventHandler MouseScrollFinish;
    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
      base.OnMouseUp(e);
      if (e.Button == System.Windows.Forms.MouseButtons.Left) {
        myDragging = false;
        SetSelectionPoint(new Point(e.X, e.Y));
        if (MouseScrollFinish != null) MouseScrollFinish(this, EventArgs.Empty);
      }
    }

    private void ReconstructBackgroundGraphics() {
      if (myControlGraphics != null) myControlGraphics.Dispose();
      myControlGraphics = null;
      if (myControlBitmap != null) myControlBitmap.Dispose();
      myControlBitmap = null;
      // The wheel square must be recomputed for the new size before it is invalidated.
      RefreshWheelClip();
      InvalidateWheel();
    }

    private void CreateBackgroundGraphics() {
      myControlBitmap = new Bitmap(Width, Height);
      myControlGraphics = Graphics.FromImage(myControlBitmap);
    }

    private void InvalidateWheel() {
      myUpdateWheel = true;
      Invalidate(myWheelClip);
    }

    Rectangle myWheelClip;
    private void RefreshWheelClip() {
      Point center = Center;
      int radius = Radius;
      // This square bounds the circle: for 120x160 it is (0,20,120,120).
      myWheelClip = new Rectangle(center.X - radius, center.Y - radius, radius + radius, radius + radius);
    }

    private void DrawWheel() {
      myUpdateWheel = false;
      int radius = Radius;
      Point center = Center;
      // Scans the bounding square and skips pixels that lie outside the circle.
      for (int x = myWheelClip.X; x < myWheelClip.Width + myWheelClip.X; x++) {
        for (int y = myWheelClip.Y; y < myWheelClip.Height + myWheelClip.Y; y++) {
          int x0 = x - center.X;
          int y0 = y - center.Y;
          // Determine the distance to the center
          float distance = (float)Math.Sqrt(x0 * x0 + y0 * y0);
          if (distance > radius) continue;
          // Determine the angle of the vector
          // from center to point (x,y)
          float angle = (float)(Math.Atan2(y0, x0) * 180.0 / Math.PI);
          while (angle < 0.0) angle += 360.0f;
          // Determine the appropriate color based on 
          // the angle and distance of the point (x,y)
          // (from the center point)
          // and set that pixel's color
          float saturation = distance / radius;
          Color pixelColor;
          if (Dynamic) {
            pixelColor = GoColor.ColorFromHsl(angle, saturation, myColor.HslLuminance);
          } else {
            pixelColor = GoColor.ColorFromHsl(angle, saturation, Luminance);
          }
          // Saturation runs from 0 at the center to 1 at the rim.
          myControlBitmap.SetPixel(x, y, pixelColor);
        }
      }
    }

    private void ReconstructCursorGraphics() {
      if (myCursorGraphics != null) myCursorGraphics.Dispose();
      myCursorGraphics = null;
      if (myCursorBitmap != null) myCursorBitmap.Dispose();
      myCursorBitmap = null;
      InvalidateCursor();
    }

    private void CreateCursorGraphics() {
      myCursorBitmap = new Bitmap(CursorSize.Width, CursorSize.Height);
      myCursorGraphics = Graphics.FromImage(myCursorBitmap);
    }

    private void InvalidateCursor() {
      myUpdateCursor = true;
      // The old rectangle is invalidated before the clip moves and the new one after, so the old
      // mark is erased and the new mark is drawn.
      Invalidate(myCursorClip);
      RefreshCursorClip();
      Invalidate(myCursorClip);
    }

    Rectangle myCursorClip;
    private void RefreshCursorClip() {
      Point selection = GetSelectionPoint();
      // With a 5x5 cursor the offset is 5/2 = 2, which centers the square on the point.
      myCursorClip = new Rectangle(selection.X - myCursorSize.Width / 2, selection.Y - myCursorSize.Height / 2, myCursorSize.Width, myCursorSize.Height);
    }

    private void DrawCursor() {
      myUpdateCursor = false;
      // Width-1 and Height-1 keep the outline inside the bitmap.
      myCursorGraphics.DrawRectangle(myCursorColorPen, 0, 0, myCursorBitmap.Width - 1, myCursorBitmap.Height - 1);
    }

    /// <summary>
    /// Reverses the DrawWheel mapping. Hue 180 and saturation 1 with radius 60 give dx -60 and dy
    /// 0, so the point is 60 pixels left of the center.
    /// </summary>
    private Point GetSelectionPoint() {
      float distance = Radius * Color.HslSaturation;
      double angle = (Color.HslHue * Math.PI / 180.0);
      int dx = (int)Math.Round(distance * Math.Cos(angle));
      int dy = (int)Math.Round(distance * Math.Sin(angle));
      Point center = Center;
      return new Point(center.X + dx, center.Y + dy);
    }
    private void SetSelectionPoint(Point p) {
      // Determine the distance and angle
      Point center = Center;
      int radius = Radius;
      int x0 = p.X - center.X;
      int y0 = p.Y - center.Y;
      float distance = (float)Math.Sqrt(x0 * x0 + y0 * y0);
      float angle = (float)(Math.Atan2(y0, x0) * 180.0 / Math.PI);
      while (angle < 0.0) angle += 360.0f;
      // Points beyond the rim clamp saturation to 1 but keep their angle.
      float saturation = distance > radius ? 1.0f : distance / radius;
      GoColor color = myColor;
      color.SetHsl(angle, saturation, myColor.HslLuminance);
      // ColorChanged fires only when the resulting color differs from the current one.
      Color = color;
    }
  }
}
