/*
 * Draws a gradient strip for one channel of a GoColor, with a triangular cursor on a dashed track
 * beside it, and turns mouse positions into a 0..1 Value that is written back into that channel.
 * The gradient and track are painted into one cached bitmap and the cursor into a second, small
 * bitmap. Property setters only set dirty flags and invalidate regions; OnPaint redraws whatever
 * is dirty and then copies it to the screen. Value and Color are linked: setting either one
 * updates the other through GetValue and SetValue, and ColorChanged is raised when the stored
 * color changes. Hue channels are scaled by 360 to fit the 0..1 range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
	/// <summary>
	/// A slider that selects the value of one component of a color.
	/// </summary>
	[ToolboxItem(true), DefaultEvent("ColorChanged")]
	internal class GoColorSlider : Control
	{
		#region Constructors

		/// <summary>
		/// No bitmaps are made here. The reconstruct calls clear them and set the dirty flags, so
		/// the bitmaps are created at the first paint with whatever size the control has by then.
		/// </summary>
		public GoColorSlider()
			: base()
		{
			SetStyle(ControlStyles.DoubleBuffer, true);
			myCursorClip = new Rectangle(new Point(0, 0), CursorSize);
			ReconstructBackgroundGraphics();
			ReconstructCursorGraphics();
		}
		#endregion
		#region Properties
		#region CursorSize

		/// <summary>
		/// Width runs along the strip and Height across it; in vertical orientation the cursor
		/// bitmap and clip swap the two.
		/// </summary>
		private Size myCursorSize = new Size(9, 7);

		public Size CursorSize
		{
			get
			{
				return myCursorSize;
			}
			set
			{
				if (myCursorSize != value)
				{
					myCursorSize = value;
					ReconstructCursorGraphics();
				}
			}
		}
		#endregion
		#region CursorColor

		private Color myCursorColor = SystemColors.WindowText;
		private Brush myCursorColorBrush;

		public Color CursorColor
		{
			get
			{
				return myCursorColor;
			}
			set
			{
				if (myCursorColor != value)
				{
					// The old brush is released before the new one replaces it. InvalidateCursor
					// then makes the next paint redraw the triangle with the new brush.
					if ((myCursorColorBrush != null))
						myCursorColorBrush.Dispose();

					myCursorColor = value;
					myCursorColorBrush = new SolidBrush(value);
					InvalidateCursor();
				}
			}
		}
		#endregion
		#region TrackColor

		private Color myTrackColor = SystemColors.WindowText;
		private Pen myTrackColorPen;

		public Color TrackColor
		{
			get
			{
				return myTrackColor;
			}
			set
			{
				if (myTrackColor != value)
				{
					if ((myTrackColorPen != null))
						myTrackColorPen.Dispose();

					myTrackColor = value;
					myTrackColorPen = new Pen(value);
					InvalidateTrack();
				}
			}
		}
		#endregion
		#region ColorComponent

		private GoColorComponent myColorComponent;

		public GoColorComponent ColorComponent
		{
			get
			{
				return myColorComponent;
			}
			set
			{
				if (myColorComponent != value)
				{
					myColorComponent = value;

					// Value is reread from the existing color for the new channel. The gradient is
					// redrawn because ColorFromValue now varies a different channel.
					Value = GetValue();
					InvalidateSlider();
				}
			}
		}
		#endregion
		#region Color

		private GoColor myColor;

		[Browsable(false)]
		public virtual GoColor Color
		{
			get
			{
				return myColor;
			}
			set
			{
				// GetValue reads the channel from the new color, and the Value setter writes that
				// same number back through SetValue. ColorChanged is raised here after both steps.
				if (! myColor.Equals(value))
				{
					myColor = value;
					Value = GetValue();
					RaiseColorChangedEvent();
				}
			}
		}

		private void RaiseColorChangedEvent()
		{
			this.OnColorChanged(EventArgs.Empty);
		}

		protected virtual void OnColorChanged(EventArgs e)
		{
			if ((this.ColorChanged != null))
			{
				this.ColorChanged(this, e);
			}

			// With Dynamic on, the gradient takes its other channels from the current color, so
			// each color change must repaint the strip. Without Dynamic the strip depends only on
			// the channel.
			if (Dynamic)
			{
				InvalidateSlider();
			}
		}

		public event EventHandler ColorChanged;

		#endregion
		#region Value

		private float myValue;

		public float Value
		{
			get
			{
				return myValue;
			}
			set
			{
				if (myValue != value)
				{
					myValue = value;

					// The cursor moves first. oldcolor keeps the color from before SetValue, so
					// ColorChanged fires only when writing the channel actually changed the stored
					// color.
					InvalidateCursor();
					GoColor oldcolor = myColor;
					SetValue(value);

					if (! oldcolor.Equals(myColor))
						RaiseColorChangedEvent();
				}
			}
		}
		#endregion
		#region Orientation

		private Orientation myOrientation;

		public Orientation Orientation
		{
			get
			{
				return myOrientation;
			}
			set
			{
				if (myOrientation != value)
				{
					myOrientation = value;
					InvalidateSlider();
					InvalidateTrack();
					ReconstructBackgroundGraphics();
					ReconstructCursorGraphics();
					// Swapping width and height turns the control so the strip keeps its length
					// along the new axis; for example, 200x30 becomes 30x200. The resize also runs
					// OnResize, which rebuilds the background again.
					Size = new Size(Height, Width);
				}
			}
		}
		#endregion
		#region Reversed

		private bool myReversed;

		public bool Reversed
		{
			get
			{
				return myReversed;
			}
			set
			{
				if (myReversed != value)
				{
					myReversed = value;
					InvalidateSlider();
					InvalidateCursor();
				}
			}
		}
		#endregion
		#region Dynamic

		private bool myDynamic;

		public bool Dynamic
		{
			get
			{
				return myDynamic;
			}
			set
			{
				if (myDynamic != value)
				{
					myDynamic = value;
					InvalidateSlider();
				}
			}
		}
		#endregion
		#endregion
		#region Paint

		protected override void OnPaint(PaintEventArgs e)
		{
			// The background bitmap covers the whole control and is created lazily after
			// ReconstructBackgroundGraphics has cleared it.
			if ((myControlBitmap == null))
				CreateBackgroundGraphics();

			if (myUpdateSlider)
				DrawSlider();

			if (myUpdateTrack)
				DrawTrack();

			// Only the invalid area is copied, and only when it touches the slider or the track; a
			// repaint outside both regions skips the copy.
			Rectangle rc = e.ClipRectangle;
			if (mySliderClip.IntersectsWith(rc) || myTrackClip.IntersectsWith(rc))
				e.Graphics.DrawImage(myControlBitmap, rc, rc, GraphicsUnit.Pixel);

			if ((myCursorBitmap == null))
				CreateCursorGraphics();

			if (myUpdateCursor)
				DrawCursor();

			// The cursor bitmap is drawn into myCursorClip. In both orientations the clip's size
			// equals the bitmap's own size, so the bitmap is placed without scaling.
			e.Graphics.DrawImage(myCursorBitmap, myCursorClip, 0, 0, myCursorBitmap.Width, myCursorBitmap.Height, GraphicsUnit.Pixel);
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			ReconstructBackgroundGraphics();
		}
		#endregion
		#region MouseDown, MouseMove, MouseUp

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the left button starts a drag. The first point is applied immediately, so a
			// plain click sets the value before MouseScrollStart is raised.
			if (Convert.ToInt32(e.Button) == Convert.ToInt32(MouseButtons.Left))
			{
				myDragging = true;
				SetSelectionPoint(new Point(e.X, e.Y));
				if ((MouseScrollStart != null))
					MouseScrollStart(this, EventArgs.Empty);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (myDragging)
			{
				SetSelectionPoint(new Point(e.X, e.Y));
				// Update paints the moved cursor, and any redrawn gradient, before the next mouse
				// message is handled.
				Update();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (Convert.ToInt32(e.Button) == Convert.ToInt32(MouseButtons.Left))
			{
				myDragging = false;
				// The release point is applied once more, and MouseScrollFinish follows, so
				// listeners see the final value.
				SetSelectionPoint(new Point(e.X, e.Y));
				if ((MouseScrollFinish != null))
					MouseScrollFinish(this, EventArgs.Empty);
			}
		}
		#endregion
		#region Background graphics

		private Bitmap myControlBitmap;
		private Graphics myControlGraphics;
		private bool myUpdateSlider = true;

		private void ReconstructBackgroundGraphics()
		{
			// The old bitmap is disposed here, and a new one is created at the next paint.
			if ((myControlGraphics != null))
				myControlGraphics.Dispose();
			myControlGraphics = null;

			if ((myControlBitmap != null))
				myControlBitmap.Dispose();
			myControlBitmap = null;
			// The clip rectangles depend on Width, Height, CursorSize and Orientation, so they are
			// recomputed here. The invalidations set both dirty flags, so the new bitmap gets the
			// gradient and the track drawn.
			RefreshSliderClip();
			InvalidateSlider();
			RefreshTrackClip();
			InvalidateTrack();
		}

		private void CreateBackgroundGraphics()
		{
			myControlBitmap = new Bitmap(Width, Height);
			myControlGraphics = Graphics.FromImage(myControlBitmap);
			myControlGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
		}
		#endregion
		#region Slider

		private Rectangle mySliderClip;

		private void InvalidateSlider()
		{
			myUpdateSlider = true;
			Invalidate(mySliderClip);
		}

		private void RefreshSliderClip()
		{
			// The track takes the first CursorSize.Height rows (horizontal) or the first
			// CursorSize.Width columns (vertical), and the gradient fills the rest. For example, a
			// 200x30 horizontal control with a 9x7 cursor gets slider (0,7,200,23) and track
			// (0,0,200,7).
			int x, y, w, h;
			if (Orientation == Orientation.Horizontal)
			{
				x = 0;
				y = CursorSize.Height;
				w = Width;
				h = Height - y;
			}
			else
			{
				x = CursorSize.Width;
				y = 0;
				w = Width - x;
				h = Height;
			}
			mySliderClip = new Rectangle(x, y, w, h);
		}

		private void DrawSlider()
		{
			myUpdateSlider = false;
			Rectangle rc = mySliderClip;

			Color color;
			if (this.Orientation == Orientation.Horizontal)
			{
				// One line is drawn per pixel column, colored by its fraction of the strip width:
				// with width 200, column 50 gives 0.25. Reversed counts down from the full width,
				// so the first column maps to 1.0 and the last to 1/200.
				int q = rc.X;
				int qmax = rc.X + rc.Width;
				int p, step;
				if (this.Reversed)
				{
					p = rc.Width;
					step = -1;
				}
				else
				{
					p = 0;
					step = 1;
				}

				// A zero-width pen draws lines one pixel wide. One pen serves every line, with
				// only its color changed.
				Pen pen = new Pen(System.Drawing.Color.Black, 0);
				for (int x = q; x < qmax; x++)
				{
					color = ColorFromValue(p / (float) rc.Width);
					pen.Color = color;
					myControlGraphics.DrawLine(pen, x, rc.Y, x, rc.Y + rc.Height);
					p += step;
				}
				pen.Dispose();
			}
			else
			{
				// The same scan runs by rows, with the fraction taken over the strip height.
				int q = rc.Y;
				int qmax = rc.Y + rc.Height;
				int p, step;
				if (this.Reversed)
				{
					p = rc.Height;
					step = -1;
				}
				else
				{
					p = 0;
					step = 1;
				}

				Pen pen = new Pen(System.Drawing.Color.Black, 0);
				for (int y = q; y < qmax; y++)
				{
					color = ColorFromValue(p / (float) rc.Height);
					pen.Color = color;
					myControlGraphics.DrawLine(pen, rc.X, y, rc.X + rc.Width, y);
					p += step;
				}
				pen.Dispose();
			}
		}
		#endregion
		#region Track

		private Rectangle myTrackClip;
		private bool myUpdateTrack = true;

		private void InvalidateTrack()
		{
			myUpdateTrack = true;
			Invalidate(myTrackClip);
		}

		private void RefreshTrackClip()
		{
			if (this.Orientation == Orientation.Horizontal)
			{
				myTrackClip = new Rectangle(0, 0, Width, CursorSize.Height);
			}
			else
			{
				myTrackClip = new Rectangle(0, 0, CursorSize.Width, Height);
			}
		}

		private void DrawTrack()
		{
			myUpdateTrack = false;
			Rectangle rc = myTrackClip;

			// The strip is cleared to BackColor first because the cached bitmap still holds the
			// previous drawing.
			Brush brush = new SolidBrush(this.BackColor);
			myControlGraphics.FillRectangle(brush, rc);
			brush.Dispose();

			if ((myTrackColorPen == null))
			{
				myTrackColorPen = new Pen(TrackColor);
				myTrackColorPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			}
			// The line runs through the middle of the strip; for a 7-pixel horizontal track that
			// is row 3.
			if (this.Orientation == Orientation.Horizontal)
			{
				myControlGraphics.DrawLine(myTrackColorPen, rc.X, rc.Height / 2, rc.Width, rc.Height / 2);
			}
			else
			{
				myControlGraphics.DrawLine(myTrackColorPen, rc.Width / 2, rc.Y, rc.Width / 2, rc.Height);
			}
		}
		#endregion
		#region Cursor graphics

		private Bitmap myCursorBitmap;
		private Graphics myCursorGraphics;
		private Rectangle myCursorClip;
		private bool myUpdateCursor = true;

		private void ReconstructCursorGraphics()
		{
			if ((myCursorGraphics != null))
				myCursorGraphics.Dispose();
			myCursorGraphics = null;

			if ((myCursorBitmap != null))
				myCursorBitmap.Dispose();
			myCursorBitmap = null;
			// The bitmap is rebuilt at the next paint with the new size or orientation, and
			// InvalidateCursor marks it for redrawing.
			InvalidateCursor();
		}

		private void CreateCursorGraphics()
		{
			if (this.Orientation == Orientation.Horizontal)
			{
				myCursorBitmap = new Bitmap(CursorSize.Width, CursorSize.Height);
			}
			else
			{
				// In vertical orientation the cursor lies on its side, so its bitmap uses
				// CursorSize.Height as its width.
				myCursorBitmap = new Bitmap(CursorSize.Height, CursorSize.Width);
			}
			myCursorGraphics = Graphics.FromImage(myCursorBitmap);
		}

		private void InvalidateCursor()
		{
			myUpdateCursor = true;
			// The old cursor area is invalidated before the clip moves and the new area after, so
			// both the vacated spot and the new spot repaint.
			Invalidate(myCursorClip);
			RefreshCursorClip();
			Invalidate(myCursorClip);
		}

		private void RefreshCursorClip()
		{
			float value = Value;

			// create clip rectangle for cursor position
			Size csize = CursorSize;
			int cw = csize.Width;
			int ch = csize.Height;
			int x, y;
			if (this.Orientation == Orientation.Horizontal)
			{
				// The cursor is centered on the value's pixel across the whole control. With Width
				// 100, Value 0.25 and a 9-wide cursor, the clip starts at x 25 - 4 = 21; with
				// Reversed it is measured from the far end, centered on x 75.
				x = (Reversed ? (int) ((1 - value) * Width) : (int) (value * Width));
				myCursorClip = new Rectangle(x - cw / 2, 0, cw, ch);
			}
			else
			{
				y = (Reversed ? (int) ((1 - value) * Height) : (int) (value * Height));
				myCursorClip = new Rectangle(0, y - cw / 2, ch, cw);
			}
		}

		private void DrawCursor()
		{
			myUpdateCursor = false;

			Size csize = CursorSize;
			int cw = csize.Width;
			int ch = csize.Height;

			Point[] points;
			if (this.Orientation == Orientation.Horizontal)
			{
				// In horizontal orientation the triangle points down toward the strip, with its
				// tip at the middle of the bottom edge; in vertical orientation the same shape is
				// turned to point right.
				points = new Point[] {
					new Point(0, 0),
					new Point(cw, 0),
					new Point(cw / 2, ch)        };
			}
			else
			{
				points = new Point[] {
					new Point(0, 0),
					new Point(0, cw),
					new Point(ch, cw / 2)        };
			}

			if ((myCursorColorBrush == null))
				myCursorColorBrush = new SolidBrush(CursorColor);

			// The triangle is filled over whatever the bitmap holds. A new bitmap starts
			// transparent, so only the triangle shows.
			myCursorGraphics.FillPolygon(myCursorColorBrush, points);
		}
		#endregion
		#region Mouse setting

		private bool myDragging;

		public event EventHandler MouseScrollStart;

		public event EventHandler MouseScrollFinish;

		private void SetSelectionPoint(Point p)
		{
			float width, x;
			if (this.Orientation == Orientation.Horizontal)
			{
				width = mySliderClip.Width;
				x = p.X;
			}
			else
			{
				width = mySliderClip.Height;
				x = p.Y;
			}


			// The point is taken over the gradient length and clamped to 0..1. With length 200, x
			// 50 gives 0.25, or 0.75 when Reversed; x -10 gives 0.
			float value = x / width;

			if (Reversed)
				value = 1 - value;

			if (value < 0)
				value = 0;

			if (value > 1)
				value = 1;

			Value = value;
		}
		#endregion
		#region component <--> value conversion

		/// <summary>
		/// This maps a 0..1 position to the color shown there. Without Dynamic, the other channels
		/// are zero, so the gradient shows the channel alone; a hue or saturation gradient takes full
		/// saturation and brightness, or half luminance, in their place, since zero would make it
		/// black. With Dynamic, the other channels come from the current color.
		/// </summary>
		private Color ColorFromValue(float value)
		{
			switch (ColorComponent)
			{
				default:
				case GoColorComponent.RgbRed:
					if (Dynamic)
					{
						return GoColor.ColorFromRgb(value, myColor.RgbGreen, myColor.RgbBlue);
					}
					else
					{
						return GoColor.ColorFromRgb(value, 0, 0);
					}

				case GoColorComponent.RgbGreen:
					if (Dynamic)
					{
						return GoColor.ColorFromRgb(myColor.RgbRed, value, myColor.RgbBlue);
					}
					else
					{
						return GoColor.ColorFromRgb(0, value, 0);
					}

				case GoColorComponent.RgbBlue:
					if (Dynamic)
					{
						return GoColor.ColorFromRgb(myColor.RgbRed, myColor.RgbGreen, value);
					}
					else
					{
						return GoColor.ColorFromRgb(0, 0, value);
					}

				case GoColorComponent.HsbHue:
					if (Dynamic)
					{
						return GoColor.ColorFromHsb(value * 360, myColor.HsbSaturation, myColor.HsbBrightness);
					}
					else
					{
						return GoColor.ColorFromHsb(value * 360, 1, 1);
					}

				case GoColorComponent.HsbSaturation:
					if (Dynamic)
					{
						return GoColor.ColorFromHsb(myColor.HsbHue, value, myColor.HsbBrightness);
					}
					else
					{
						return GoColor.ColorFromHsb(0, value, 1);
					}

				case GoColorComponent.HsbBrightness:
					if (Dynamic)
					{
						return GoColor.ColorFromHsb(myColor.HsbHue, myColor.HsbSaturation, value);
					}
					else
					{
						return GoColor.ColorFromHsb(0, 0, value);
					}

				case GoColorComponent.HslHue:
					if (Dynamic)
					{
						return GoColor.ColorFromHsl(value * 360, myColor.HslSaturation, myColor.HslLuminance);
					}
					else
					{
						return GoColor.ColorFromHsl(value * 360, 1, 0.5f);
					}

				case GoColorComponent.HslSaturation:
					if (Dynamic)
					{
						return GoColor.ColorFromHsl(myColor.HslHue, value, myColor.HslLuminance);
					}
					else
					{
						return GoColor.ColorFromHsl(0, value, 0.5f);
					}

				case GoColorComponent.HslLuminance:
					if (Dynamic)
					{
						return GoColor.ColorFromHsl(myColor.HslHue, myColor.HslSaturation, value);
					}
					else
					{
						return GoColor.ColorFromHsl(0, 0, value);
					}

				case GoColorComponent.CmyCyan:
					if (Dynamic)
					{
						return GoColor.ColorFromCmy(value, myColor.CmyMagenta, myColor.CmyYellow);
					}
					else
					{
						return GoColor.ColorFromCmy(value, 0, 0);
					}

				case GoColorComponent.CmyMagenta:
					if (Dynamic)
					{
						return GoColor.ColorFromCmy(myColor.CmyCyan, value, myColor.CmyYellow);
					}
					else
					{
						return GoColor.ColorFromCmy(0, value, 0);
					}

				case GoColorComponent.CmyYellow:
					if (Dynamic)
					{
						return GoColor.ColorFromCmy(myColor.CmyCyan, myColor.CmyMagenta, value);
					}
					else
					{
						return GoColor.ColorFromCmy(0, 0, value);
					}

				case GoColorComponent.CmykCyan:
					if (Dynamic)
					{
						return GoColor.ColorFromCmyk(value, myColor.CmykMagenta, myColor.CmykYellow, myColor.CmykKey);
					}
					else
					{
						return GoColor.ColorFromCmyk(value, 0, 0, 0);
					}

				case GoColorComponent.CmykMagenta:
					if (Dynamic)
					{
						return GoColor.ColorFromCmyk(myColor.CmykCyan, value, myColor.CmykYellow, myColor.CmykKey);
					}
					else
					{
						return GoColor.ColorFromCmyk(0, value, 0, 0);
					}

				case GoColorComponent.CmykYellow:
					if (Dynamic)
					{
						return GoColor.ColorFromCmyk(myColor.CmykCyan, myColor.CmykMagenta, value, myColor.CmykKey);
					}
					else
					{
						return GoColor.ColorFromCmyk(0, 0, value, 0);
					}

				case GoColorComponent.CmykKey:
					if (Dynamic)
					{
						return GoColor.ColorFromCmyk(myColor.CmykCyan, myColor.CmykMagenta, myColor.CmykYellow, value);
					}
					else
					{
						return GoColor.ColorFromCmyk(0, 0, 0, value);
					}
			}
		}

		private float GetValue()
		{
			// Converts the selected channel to the 0..1 slider range. Hues are divided by 360, so
			// a hue of 90 gives 0.25. Any other ColorComponent falls back to red, as
			// ColorFromValue does.
			switch (ColorComponent)
			{
				case GoColorComponent.RgbRed:
					return myColor.RgbRed;
				case GoColorComponent.RgbGreen:
					return myColor.RgbGreen;
				case GoColorComponent.RgbBlue:
					return myColor.RgbBlue;
				case GoColorComponent.HsbHue:
					return myColor.HsbHue / 360;
				case GoColorComponent.HsbSaturation:
					return myColor.HsbSaturation;
				case GoColorComponent.HsbBrightness:
					return myColor.HsbBrightness;
				case GoColorComponent.HslHue:
					return myColor.HslHue / 360;
				case GoColorComponent.HslSaturation:
					return myColor.HslSaturation;
				case GoColorComponent.HslLuminance:
					return myColor.HslLuminance;
				case GoColorComponent.CmyCyan:
					return myColor.CmyCyan;
				case GoColorComponent.CmyMagenta:
					return myColor.CmyMagenta;
				case GoColorComponent.CmyYellow:
					return myColor.CmyYellow;
				case GoColorComponent.CmykCyan:
					return myColor.CmykCyan;
				case GoColorComponent.CmykMagenta:
					return myColor.CmykMagenta;
				case GoColorComponent.CmykYellow:
					return myColor.CmykYellow;
				case GoColorComponent.CmykKey:
					return myColor.CmykKey;
			}
			return myColor.RgbRed;
		}

		private void SetValue(float value)
		{
			// This is the inverse of GetValue: it writes the 0..1 value into the selected channel
			// of myColor and scales hue back to 0..360, so 0.25 stores 90. An unlisted component
			// leaves the color unchanged.
			switch (ColorComponent)
			{
				case GoColorComponent.RgbRed:
					myColor.RgbRed = value;
					break;
				case GoColorComponent.RgbGreen:
					myColor.RgbGreen = value;
					break;
				case GoColorComponent.RgbBlue:
					myColor.RgbBlue = value;
					break;
				case GoColorComponent.HsbHue:
					myColor.HsbHue = value * 360;
					break;
				case GoColorComponent.HsbSaturation:
					myColor.HsbSaturation = value;
					break;
				case GoColorComponent.HsbBrightness:
					myColor.HsbBrightness = value;
					break;
				case GoColorComponent.HslHue:
					myColor.HslHue = value * 360;
					break;
				case GoColorComponent.HslSaturation:
					myColor.HslSaturation = value;
					break;
				case GoColorComponent.HslLuminance:
					myColor.HslLuminance = value;
					break;
				case GoColorComponent.CmyCyan:
					myColor.CmyCyan = value;
					break;
				case GoColorComponent.CmyMagenta:
					myColor.CmyMagenta = value;
					break;
				case GoColorComponent.CmyYellow:
					myColor.CmyYellow = value;
					break;
				case GoColorComponent.CmykCyan:
					myColor.CmykCyan = value;
					break;
				case GoColorComponent.CmykMagenta:
					myColor.CmykMagenta = value;
					break;
				case GoColorComponent.CmykYellow:
					myColor.CmykYellow = value;
					break;
				case GoColorComponent.CmykKey:
					myColor.CmykKey = value;
					break;
			}
		}
		#endregion
	}
}
