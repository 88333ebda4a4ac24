/*
 * Draws a round color picker where angle from the center gives hue and distance gives saturation.
 * Brightness is either the fixed Brightness value or, when Dynamic is true, the current color's
 * own brightness. Dragging with the left mouse button turns the pointer position into a new hue
 * and saturation while keeping the current brightness, then assigns it through Color, which raises
 * ColorChanged. Painting uses two cached bitmaps, one for the wheel and one for the cursor square;
 * each is rebuilt in OnPaint only when its update flag is set, and resizing discards both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {
  [ToolboxItem(true)]
  [DefaultEvent("ColorChanged")]
  internal class GoHsbColorWheel: Control {
    public GoHsbColorWheel() {
      // Double buffering keeps the per-drag repaints from flickering.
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
    /// Radius is half the smaller side: a 200x150 control gives center (100,75) and radius 75.
    /// </summary>
    private int Radius { get { return Math.Min(Height, Width) / 2; } }

    // The Size of the Cursor (used to select a color)
    private Size myCursorSize = new Size(5, 5);
    public Size CursorSize {
      get { return myCursorSize; }
      set {
        if (myCursorSize != value) {
          myCursorSize = value;
          // Drops the old cursor bitmap so the next paint creates one at the new size.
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
    /// <summary>
    /// When Dynamic is true the wheel shading follows the color's brightness, so the wheel must be
    /// redrawn as well as the cursor moved.
    /// </summary>
    protected virtual void OnColorChanged(EventArgs e) {
      if (ColorChanged != null) ColorChanged(this, e);
      InvalidateCursor();
      if (Dynamic) InvalidateWheel();
    }
    public event EventHandler ColorChanged;

    private Pen myCursorColorPen = new Pen(System.Drawing.Color.Black);

    private float myBrightness = 1.0f;
    /// <summary>
    /// Used for every wheel pixel only while Dynamic is false.
    /// </summary>
    public float Brightness {
      get { return myBrightness; }
      set {
        if (myBrightness != value) {
          myBrightness = value;
          InvalidateWheel();
        }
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
      // The wheel is redrawn into its bitmap only when flagged, and only the invalidated clip area
      // is copied to the screen.
      e.Graphics.DrawImage(myControlBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);

      if (myCursorBitmap == null) CreateCursorGraphics();
      if (myUpdateCursor) DrawCursor();
      // The cursor bitmap is stretched into myCursorClip, which is centered on the selected
      // color's point.
      e.Graphics.DrawImage(myCursorBitmap, myCursorClip, 0, 0, myCursorBitmap.Width, myCursorBitmap.Height, GraphicsUnit.Pixel);
    }

    protected override void OnResize(System.EventArgs e) {
      base.OnResize(e);
      // Both bitmaps depend on the control size and the wheel square, so both are discarded and
      // rebuilt on the next paint.
      ReconstructBackgroundGraphics();
      ReconstructCursorGraphics();
    }

    public event EventHandler MouseScrollStart;
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
      base.OnMouseDown(e);
      // Only the left button starts a drag, and the press itself already selects a color.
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
        // Update forces the invalidated wheel and cursor areas to paint now, so the cursor keeps
        // up with the pointer during a drag.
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
      // The old bitmap is disposed here, and a new one is created at the next paint.
      if (myControlGraphics != null) myControlGraphics.Dispose();
      myControlGraphics = null;
      if (myControlBitmap != null) myControlBitmap.Dispose();
      myControlBitmap = null;
      // The wheel square depends on Width and Height and must be recomputed before it is
      // invalidated.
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
      // This is the square that bounds the circle: for 200x150 it is (25,0,150,150).
      myWheelClip = new Rectangle(center.X - radius, center.Y - radius, radius + radius, radius + radius);
    }

    private void DrawWheel() {
      myUpdateWheel = false;
      int radius = Radius;
      Point center = Center;
      // Visits every pixel of the wheel square and skips those outside the circle.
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
            pixelColor = GoColor.ColorFromHsb(angle, saturation, myColor.HsbBrightness);
          } else {
            pixelColor = GoColor.ColorFromHsb(angle, saturation, Brightness);
          }
          // A pixel on the rim gets saturation 1, and the center pixel gets 0.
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
      // Invalidates the old cursor rectangle, moves it to the point for the current color, and
      // then invalidates the new one, so the old mark is erased and the new mark is drawn.
      Invalidate(myCursorClip);
      RefreshCursorClip();
      Invalidate(myCursorClip);
    }

    Rectangle myCursorClip;
    private void RefreshCursorClip() {
      Point selection = GetSelectionPoint();
      // With a 5x5 cursor, 5/2 is 2, so the square runs from two pixels before the point to two
      // pixels after it.
      myCursorClip = new Rectangle(selection.X - myCursorSize.Width / 2, selection.Y - myCursorSize.Height / 2, myCursorSize.Width, myCursorSize.Height);
    }

    private void DrawCursor() {
      myUpdateCursor = false;
      // Width-1 and Height-1 keep the one-pixel outline inside the bitmap.
      myCursorGraphics.DrawRectangle(myCursorColorPen, 0, 0, myCursorBitmap.Width - 1, myCursorBitmap.Height - 1);
    }

    /// <summary>
    /// This is the inverse of the DrawWheel mapping. Hue 90 and saturation 0.5 with radius 75 give
    /// distance 37.5 and dy 38, so the point is 38 pixels below the center.
    /// </summary>
    private Point GetSelectionPoint() {
      float distance = Radius * Color.HsbSaturation;
      double angle = (Color.HsbHue * Math.PI / 180.0);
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
      // A point beyond the rim clamps saturation to 1 but keeps its angle. For example, (250,75)
      // with center (100,75) and radius 75 gives hue 0 and saturation 1.
      float saturation = distance > radius ? 1.0f : distance / radius;
      GoColor color = myColor;
      color.SetHsb(angle, saturation, myColor.HsbBrightness);
      // Assigning through Color raises ColorChanged only if the value actually differs.
      Color = color;
    }
  }
}
