using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
namespace Northwoods.Go.Draw
{
    /// <summary>
    /// A GoDrawPaletteBase containing gradient styles.
    /// </summary>
    /// <remarks>
    /// You can set it to display a different set of gradient styles by changing its Items list.
    /// </remarks>
    internal class GoGradientPalette : GoDrawPaletteBase
    {
        /// <summary>
        /// Construct a GoGradientPalette that has the gradient brush styles in its Items list. 
        /// </summary>
        public GoGradientPalette()
        {
            // Lists every GoBrushStyle except Solid and None, and only values below 253.
            // Enum.GetValues returns them sorted by underlying value, so the palette keeps that
            // order.
            foreach (GoBrushStyle style in Enum.GetValues(typeof(GoBrushStyle)))
            {
                if (style != GoBrushStyle.Solid 
                    && style != GoBrushStyle.None
                    && (int)style < 253)
                Items.Add(style);
            }
        }

        #region Properties

        private Color myColor;
        /// <summary>
        /// Get or set the first color used in drawing each gradient style.
        /// </summary>
        public Color BrushColor
        {
            get { return myColor; }
            // Setting an equal color skips the repaint. A new color repaints every preview,
            // because all items share these three colors.
            set
            {
                if (myColor != value)
                {
                    myColor = value;
                    Invalidate();
                }
            }
        }

        private Color myMidColor;
        /// <summary>
        /// Get or set the middle color used in drawing gradient styles that specify three colors.
        /// </summary>
        public Color BrushMidColor
        {
            get { return myMidColor; }
            set
            {
                if (myMidColor != value)
                {
                    myMidColor = value;
                    Invalidate();
                }
            }
        }

        private Color myForeColor;
        /// <summary>
        /// Get or set the second color used in drawing each gradient style.
        /// </summary>
        public Color BrushForeColor
        {
            get { return myForeColor; }
            set
            {
                if (myForeColor != value)
                {
                    myForeColor = value;
                    Invalidate();
                }
            }
        }
        #endregion
        /// <summary>
        /// Draws one cell: a gradient preview filled with the shared colors, then a border showing
        /// selection state. A null item is drawn as a red diagonal inside a black frame.
        /// </summary>
        protected override void DrawItem(DrawItemEventArgs e)
        {
            Rectangle r = e.Bounds;
            object item = Items[e.Index];
            if (item != null)
            {
                GoRectangle shape = new GoRectangle();
                shape.Bounds = e.Bounds;  // assumes the same scaling, that all items' bounds sizes are the same
                GoBrushStyle brushstyle = (GoBrushStyle)item;
                shape.BrushStyle = brushstyle;
                shape.BrushColor = myColor;
                shape.BrushMidColor = myMidColor;
                shape.BrushForeColor = myForeColor;
                LinearGradientBrush lbrush = shape.Brush as LinearGradientBrush;
                if (lbrush != null)
                {
                    e.Graphics.TranslateTransform(r.X, r.Y);
                    // The fill is two pixels short in each direction so the border drawn afterward
                    // stays visible. The translation is undone before that border is drawn.
                    e.Graphics.FillRectangle(lbrush, 0, 0, r.Width - 2, r.Height - 2);
                    e.Graphics.TranslateTransform(-r.X, -r.Y);
                } else if (shape.Brush is PathGradientBrush)
                {
                    PathGradientBrush pbrush = (PathGradientBrush)shape.Brush;
                    GraphicsPath path = shape.MakePath();
                    e.Graphics.FillPath(pbrush, path);
                    path.Dispose();
                }
                // Selection outranks highlighting when an item is both.
                if (item == SelectedItem)
                {
                    ControlPaint.DrawBorder3D(e.Graphics, r, SelectedItemBorder);
                }
                else if (item == HighlightedItem)
                {
                    ControlPaint.DrawBorder3D(e.Graphics, r, HighlightedItemBorder);
                }
                else
                {
                    ControlPaint.DrawBorder(e.Graphics, r, Color.Black, ButtonBorderStyle.Solid);
                }
                return;
            }
            e.Graphics.DrawLine(Pens.Red, new Point(r.Left, r.Top), new Point(r.Right, r.Bottom));
            ControlPaint.DrawBorder(e.Graphics, r, Color.Black, ButtonBorderStyle.Solid);
            return;
        }
    }
}
