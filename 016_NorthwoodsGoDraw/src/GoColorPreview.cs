/*
 * Paints a color swatch split into two halves: one half shows Color as it is over a checkerboard
 * of ForeColor and BackColor, so its transparency is visible, and the other half shows the same
 * color at full opacity. Vertical orientation splits left and right, with the checkerboard on the
 * left. Horizontal orientation puts the opaque half on top. Color.Empty draws a red cross, and a
 * disabled control shows only the system control color.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
	/// <summary>
	/// A two-sided color preview shows a color over a checkered background beside its opaque form.
	/// </summary>
	internal class GoColorPreview : Control
	{
		#region Constructors

		/// <summary>
		/// Creates a new item.
		/// </summary>
		public GoColorPreview()
			: base()
		{
			// Double buffering avoids flicker when the Color setter forces an immediate repaint.
			// ResizeRedraw repaints everything on resize, because every region is computed from
			// the client size.
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			BackColor = Color.White;
			ForeColor = Color.Black;
		}

		#endregion

		#region BorderStyle property

		private BorderStyle myBorderStyle = BorderStyle.None;

		[Category("Appearance")]
		[DefaultValue(BorderStyle.None)]
		public BorderStyle BorderStyle
		{
			get
			{
				return myBorderStyle;
			}
			set
			{
				if (BorderStyle != value)
				{
					myBorderStyle = value;
					OnBorderStyleChanged(EventArgs.Empty);
				}
			}
		}

		protected virtual void OnBorderStyleChanged(EventArgs e)
		{
			Invalidate();
		}
		#endregion
		#region Color property

		private Color myColor = Color.White;

		public Color Color
		{
			get
			{
				return myColor;
			}
			set
			{
				if (Color != value)
				{
					myColor = value;
					// Invalidate followed by Update paints synchronously, so the new swatch is on
					// screen before the setter returns.
					Invalidate();
					Update();
				}
			}
		}

		#endregion
		#region Orientation property

		private Orientation myOrientation = Orientation.Vertical;

		[Category("Appearance")]
		[DefaultValue(Orientation.Vertical)]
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
				}

				Invalidate();
				Update();
			}
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle r = ClientRectangle;

			if (Enabled)
			{
				if (Orientation == Orientation.Vertical)
				{
					// The opaque fill later covers this white half, so the white shows only when
					// Color is Empty, behind the red cross.
					e.Graphics.FillRectangle(Brushes.White, new Rectangle(r.X + r.Width / 2, r.Y, r.Width / 2, r.Height));
				}
				else
				{
					e.Graphics.FillRectangle(Brushes.White, new Rectangle(r.X, r.Y, r.Width, r.Height / 2));
				}

				Brush b = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard, ForeColor, BackColor);
				if (Orientation == Orientation.Vertical)
				{
					e.Graphics.FillRectangle(b, new Rectangle(r.X, r.Y, r.Width / 2, r.Height));
				}
				else
				{
					// For an odd height the extra row goes to this lower half: with Height 11 the
					// top takes 5 rows and this half rows 5 to 10.
					e.Graphics.FillRectangle(b, new Rectangle(r.X, r.Y + r.Height / 2, r.Width, r.Height - r.Height / 2));
				}
				e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(r.X, r.Height, r.Width, r.Height));
				b.Dispose();

				// Only Color.Empty takes the cross branch; a fully transparent color that is
				// otherwise set is still painted, which leaves the checkerboard visible.
				if (Color != Color.Empty)
				{
					SolidBrush sb = new SolidBrush(Color);
					if (Orientation == Orientation.Vertical)
					{
						e.Graphics.FillRectangle(sb, new Rectangle(r.X, r.Y, r.Width / 2, r.Height));
					}
					else
					{
						e.Graphics.FillRectangle(sb, new Rectangle(r.X, r.Y + r.Height / 2, r.Width, r.Height - r.Height / 2));
					}
					// The brush is reused with alpha forced to 255, so both halves share the same
					// RGB and differ only in transparency.
					sb.Color = Color.FromArgb(255, Color);
					if (Orientation == Orientation.Vertical)
					{
						e.Graphics.FillRectangle(sb, new Rectangle(r.X + r.Width / 2, r.Y, r.Width / 2, r.Height));
						e.Graphics.DrawLine(Pens.LightGray, new Point(r.Width / 2, 0), new Point(r.Width / 2, r.Height));
					}
					else
					{
						e.Graphics.FillRectangle(sb, new Rectangle(r.X, r.Y, r.Width, r.Height / 2));
						e.Graphics.DrawLine(Pens.LightGray, new Point(0, r.Height / 2), new Point(r.Width, r.Height / 2));
					}
					sb.Dispose();
				}
				else
				{
					e.Graphics.DrawLine(Pens.Red, new Point(r.Width / 2, 0), new Point(r.Width, r.Height));
					e.Graphics.DrawLine(Pens.Red, new Point(r.Width, 0), new Point(r.Width / 2, r.Height));
				}
			}
			else
			{
				e.Graphics.Clear(SystemColors.Control);
			}

			if (BorderStyle != BorderStyle.None)
			{
				Rectangle rr = new Rectangle(0, 0, Width, Height);
				if (BorderStyle == BorderStyle.Fixed3D)
				{
					ControlPaint.DrawBorder3D(e.Graphics, rr, Border3DStyle.Etched);
				}
				else
				{
					ControlPaint.DrawBorder3D(e.Graphics, rr, Border3DStyle.Flat);
				}
			}
		}
		#endregion
	}
}
