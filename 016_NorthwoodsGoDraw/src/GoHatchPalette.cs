using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Imaging;

using Northwoods.Go.Draw;

namespace Northwoods.Go.Draw {
	#region GoHatchPalette
	/// <summary>
	/// The GoHatchPalette displays a collection of GoHatchStyles in the GoDrawPalette can be used  by
	/// the ColorControl to select a HatchStyle to be used for filling or drawing.
	/// </summary>
	internal class GoHatchPalette : GoDrawPaletteBase {

		#region Fields
		private Color myBrushColor;
		private Color myBrushForeColor;
		#endregion

		#region Constructors
		public GoHatchPalette() : base() {
			// Every HatchStyle value becomes an item, including aliases that share a value.
			List<HatchStyle> lHatch = EnumToList<HatchStyle>(typeof(HatchStyle), null);
			for (int i = 0; i < lHatch.Count; i++) {
				Items.Add(lHatch[i]);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// The color used as the background for painting.
		/// </summary>
		public Color BrushColor {
			get {
				return myBrushColor;
			}
			set {
				if (myBrushColor != value) {
					myBrushColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The color used as the foreground for painting.
		/// </summary>
		public Color BrushForeColor {
			get {
				return myBrushForeColor;
			}
			set {
				if (myBrushForeColor != value) {
					myBrushForeColor = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region Methods
		protected override void DrawItem(DrawItemEventArgs e) {
			Rectangle bounds = e.Bounds;
			object o = Items[e.Index];
			if (o != null) {
				HatchStyle hatch = (HatchStyle)o;
				// HatchBrush takes the foreground color first and the background color second.
				HatchBrush b = new HatchBrush(hatch, BrushForeColor, BrushColor);
				// One pixel is trimmed from the fill so that the border drawn afterwards frames
				// the swatch.
				e.Graphics.FillRectangle(b, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
				b.Dispose();
				if (o == SelectedItem) {
					ControlPaint.DrawBorder3D(e.Graphics, bounds, SelectedItemBorder);
				} else if (o == HighlightedItem) {
					ControlPaint.DrawBorder3D(e.Graphics, bounds, HighlightedItemBorder);
				} else {
					ControlPaint.DrawBorder(e.Graphics, bounds, Color.Black, ButtonBorderStyle.Solid);
				}
			} else {
				e.Graphics.DrawLine(Pens.Red, new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Bottom));
				ControlPaint.DrawBorder(e.Graphics, bounds, Color.Black, ButtonBorderStyle.Solid);
			}
		}
		#endregion
	}
	#endregion
}
