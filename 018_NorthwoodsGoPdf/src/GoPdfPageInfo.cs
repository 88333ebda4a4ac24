using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Pdf
{
    /// <summary>
    /// Layout of one exported page, holding its position in the grid, its scale and its bounds.
    /// </summary>
    public class GoPdfPageInfo
    {
        internal int index;
        internal GoView view;
        internal int column;
        internal int columnCount;
        internal int count;
        internal int row;
        internal int rowCount;
        /// <summary>
        /// The X and Y scales are kept apart, so a page can be stretched unevenly.
        /// </summary>
        internal float scalex;
        internal float scaley;
        internal SizeF size;
        internal RectangleF pageBounds;
        internal RectangleF totalDocumentBounds;
        internal RectangleF viewport;
        internal RectangleF viewportBounds;
        /// <summary>
        /// Maps logical diagram coordinates into this page's coordinates.
        /// </summary>
        internal Matrix matrix;
        /// <summary>
        /// Zero-based column of this page, counted in ColumnCount columns across.
        /// </summary>
        public int Column { get { return column; } }
        public int ColumnCount { get { return columnCount; } }
        /// <summary>
        /// The number of pages in the document.
        /// </summary>
        public int Count { get { return count; } }
        /// <summary>
        /// Get the associated view.
        /// </summary>
        public GoView View { get { return view; } }
        /// <summary>
        /// Get the page number of this page.
        /// </summary>
        public int Index { get { return index; } }
        /// <summary>
        /// Bounds of this page within the TotalDocumentBounds area.
        /// </summary>
        public RectangleF PageBounds { get { return pageBounds; } }
        /// <summary>
        /// Get this page's row index, starting with 0.
        /// </summary>
        public int Row { get { return row; } }
        /// <summary>
        /// Get the number of rows (arrangement of pages).
        /// </summary>
        public int RowCount { get { return rowCount; } }
        /// <summary>
        /// Get the X scale factor.
        /// </summary>
        public float ScaleX { get { return scalex; } }
        /// <summary>
        /// Get the Y scale factor.
        /// </summary>
        public float ScaleY { get { return scaley; } }
        /// <summary>
        /// Get the size of the paper for this page.
        /// </summary>
        public SizeF Size { get { return size; } }
        /// <summary>
        /// Bounds of the whole document content, spread over every page.
        /// </summary>
        public RectangleF TotalDocumentBounds { get { return totalDocumentBounds; } }
        /// <summary>
        /// Get the bounds of the contents of the current print page.
        /// </summary>
        public RectangleF Viewport { get { return viewport; } }
        /// <summary>
        /// Bounds of the viewport in logical diagram coordinates.
        /// </summary>
        public RectangleF ViewportBounds { get { return viewportBounds; } }
        /// <summary>
        /// Get the matrix for translating a logical point to a point in the current print page.
        /// </summary>
        public Matrix Matrix { get { return matrix; } }
    }
}
