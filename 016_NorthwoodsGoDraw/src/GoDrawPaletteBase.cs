using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Northwoods.Go.Draw {
	#region GoDrawPaletteBase
	/// <summary>
	/// The GoDrawPaletteBase abstract class supplies all the functionality a GoDrawPalette requires. 
	/// Classes that extend GoDrawPaletteBase are responsible for implementing a single method 
	/// -  DrawItem(DrawItemEventArgs e) - which is responsible for drawing the items contained by the GoDrawPaletteBase.
	/// GoDrawPaletteBase extends the framework class System.Windows.Forms.Control. The items in a GoDrawPaletteBase 
	/// are visible in a user defined grid of row and columns. A GoDrawPaletteBase can be configured to 
	/// scroll items vertically or horizontally, depending on the setting of the Orientation property.
	/// GoDrawPaletteBase also supplies several properties pertaining to the user interface: ItemSpacing, 
	/// ItemSize, IntegralSize, HighlightedItemBorder and SelectedItemBorder. 
	/// When the MouseMove event occurs, the spot under the mouse pointer is set to Highlighted. 
	/// A click or double click sets the selection to the currently highlighted value. Any single cell can be 
	/// highlighted or selected.
	/// GoDrawPaletteBase also defines ItemSelected, ItemHighlighted events, which clients of this class can handle in order
	/// to be notified of the user highlight or selecting an item. The SelectedItem, SelectedIndex, 
	/// HighlightedItem and HighlightedIndex properties are all based on row-column grid.
	/// GoDrawPaletteBase is isolated from the concept of a currently active color or pattern. 
	/// GoDrawPaletteBase also provides GoColorPalette as a subclass that facilitates the creation of a color palette.
	/// </summary>
	[ToolboxItem(false)]
	internal abstract class GoDrawPaletteBase : Control {
		
		#region Fields
		private List<Object> myItems;
		private int mySelectedIndex;
		private int myHighlightedIndex;
		private Size myItemSize; //the size of individual items
		private Size myItemSpacing; //the spacing between items
		private Border3DStyle myHighlightedItemBorder; 
		private Border3DStyle mySelectedItemBorder;
		private Orientation myOrientation;  // GoDrawPaletteOrientation.Horizontal or Vertical
		private GoViewScrollBarVisibility myScrollBarVisibility;
		private VScrollBar myVerticalScrollBar;
		private HScrollBar myHorizontalScrollBar;
		private Point myScrollPosition;
		private bool myIntegralSize;
		private bool mySnapping;
		private ToolTip myToolTip;
		#endregion

		#region Constructors
		public GoDrawPaletteBase() {
			// Opaque skips background erasing, so OnPaint must clear the whole client area itself
			// each time.
			SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque |
				ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            ResizeRedraw = true;
			myItems = new List<Object>();
			myVerticalScrollBar = new VScrollBar();
			myHorizontalScrollBar = new HScrollBar();
			myVerticalScrollBar.Scroll += new ScrollEventHandler(myVerticalScrollBar_Scroll);
			myHorizontalScrollBar.Scroll += new ScrollEventHandler(myHorizontalScrollBar_Scroll);
			Controls.Add(myVerticalScrollBar);
			Controls.Add(myHorizontalScrollBar);
			// The fields start at 0, so these setters really change the value, store -1 and fire
			// their change handlers while Items is still empty.
			HighlightedIndex = -1;
			SelectedIndex = -1;
			ItemSize = new Size(20, 20);
			ItemSpacing = new Size(3, 3);
			HighlightedItemBorder = Border3DStyle.Sunken;
			SelectedItemBorder = Border3DStyle.Sunken;
			ScrollBarVisibility = GoViewScrollBarVisibility.Needed;
			// Called here because the property setters above may have run before both bars were
			// sized for the starting state.
			LayoutScrollBars(true);
			myToolTip = new ToolTip();
		}

		#endregion

		#region Events
		public event EventHandler ItemSelected;
		public event EventHandler ItemHighlighted;

		#endregion

		#region Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int SelectedIndex {
			get {
				return mySelectedIndex; 
			}
			set {
				// Any value outside 0..Count-1 is stored as -1, so out-of-range input silently
				// clears the selection.
				if (mySelectedIndex != value) {
					if (value >= 0 && value < Items.Count) 
						mySelectedIndex = value;
					else 
						mySelectedIndex = -1;					
					// The handler raises ItemSelected only when the new index is 0 or more, so
					// clearing the selection is never reported to listeners.
					OnSelectedIndexChanged(EventArgs.Empty);
				}
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int HighlightedIndex {
			get {
				return myHighlightedIndex;
			}
			set {
				// Same rule as SelectedIndex: out-of-range values become -1, and ItemHighlighted
				// fires only for a real item.
				if (myHighlightedIndex != value) {
					if (value >= 0 && value < Items.Count) {
						myHighlightedIndex = value;
					} else {
						myHighlightedIndex = -1;
					}
					OnHighlightedIndexChanged(EventArgs.Empty);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object HighlightedItem {
			get {
				if (myHighlightedIndex >= 0 && myHighlightedIndex < Items.Count)
					return Items[myHighlightedIndex];
				else
					return null;
			}
			set {
				// This compares references, unlike SelectedItem, which uses Equals.
				if (HighlightedItem != value) {
					if (Items != null && value != null) {
						// IndexOf returns -1 for an item not in the list, which leaves nothing
						// highlighted.
						myHighlightedIndex = Items.IndexOf(value);
					} else {
						myHighlightedIndex = -1;
					}
					OnHighlightedItemChanged(EventArgs.Empty);
				}	
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object SelectedItem {
			get {
				if ((mySelectedIndex >= 0) && (mySelectedIndex < Items.Count))
					return Items[mySelectedIndex];
				else
					return null;		
			}
			set {
				object origVal = SelectedItem;
				// Equals is used so that an equal but separate value does not count as a change.
				if ((origVal == null && value != null) || (origVal != null && !origVal.Equals(value))) {
					if (Items != null && value != null) {
						mySelectedIndex = Items.IndexOf(value);
					} else {
						mySelectedIndex = -1;
					}
					OnSelectedItemChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the size of the Palette should be a multiple of the ItemSize plus ItemSpacing.
		/// </summary>
		/// <value>
		/// Defaults to <code>false</code>
		/// </value>
		[Category("Behavior")]
		public bool IntegralSize { 
			get {
				return myIntegralSize; 
			}
			set {
				if (myIntegralSize != value) {
					myIntegralSize = value;
					OnIntegralSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The size of each Item that is displayed in the Palette as a whole.
		/// </summary>
		[Category("Behavior")]
		public Size ItemSize {
			get {
				return myItemSize;
			}
			set { 
				if (myItemSize != value) {
					// A zero dimension is rejected because the item pitch (size plus spacing) is
					// used as a divisor throughout the layout code.
					if (value.Width <= 0 || value.Height <= 0)
						throw new Exception("The ItemSize must have a height and width of at least 1");
					myItemSize = value;
					OnItemSizeChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// The space taken up between each Item that is displayed in the Palette as a whole.
		/// </summary>
		[Category("Behavior")]
		public Size ItemSpacing { 
			get {
				return myItemSpacing; 
			}
			set {
				if (myItemSpacing != value) {
					myItemSpacing = value;
					OnItemSpacingChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the orientation of the palette - Horizontal or Vertical.
		/// </summary>
		/// <value>
		/// This property can be one of the <see cref="System.Windows.Forms.Orientation"/> values.
		/// The default value is Horizontal.
		/// </value>
		[Category("Behavior")]
		public Orientation Orientation {
			get {
				return myOrientation;
			}
			set {
				if (myOrientation != value) {
					myOrientation = value;
					OnOrientationChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Gets or sets when the scroll bar in the direction of the Orientation is shown.
		/// </summary>
		/// <value>
		/// Defaults to <code>Needed</code>.
		/// </value>
		[Category("Behavior")]
		public GoViewScrollBarVisibility ScrollBarVisibility {
			get {
				return myScrollBarVisibility;
			}
			set {
				if (myScrollBarVisibility != value) {
					myScrollBarVisibility = value;
					OnScrollBarVisibilityChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The scroll position of the underlying display. If ScrollBarVisibility is always visible, the horizontal and
		/// vertical scrollbars will reflect the value of ScrollPosition.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point ScrollPosition {
			get {
				return myScrollPosition;
			}
			set {
				if (myScrollPosition != value) {
					myScrollPosition = value;
					OnScrollPositionChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// The border around a Highlighted item in the Palette.
		/// </summary>
		public Border3DStyle HighlightedItemBorder {
			get {
				return myHighlightedItemBorder;
			}
			set {
				if (myHighlightedItemBorder != value) {
					myHighlightedItemBorder = value;
				}
			}
		}

		/// <summary>
		/// The border around a Selected item in the Palette.
		/// </summary>
		public Border3DStyle SelectedItemBorder {
			get {
				return mySelectedItemBorder;
			}
			set {
				if (mySelectedItemBorder != value) {
					mySelectedItemBorder = value;
				}
			}
		}

		/// <summary>
		/// The items displayed in this panel.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList Items {
			get {
				return myItems;
			}
			// The elements are copied into a new list, so later changes to the source collection
			// do not reach the palette.
			internal set {
				myItems = new List<object>();
				foreach (object o in value) {
					myItems.Add(o);
				}
			}
		}

		public ToolTip ToolTip {
			get { return myToolTip; }
			set { myToolTip = value; }
		}

		#endregion

		#region Methods
		/// <summary>
		/// Draws the item described by the given event arguments.
		/// </summary>
		protected abstract void DrawItem(DrawItemEventArgs e);

		/// <summary>
		/// Returns the row count as calculated from Orientation.
		/// </summary>
		public virtual int GetRows() {
			// Only the axis that does not scroll is measured. Along the scrolling axis, the count
			// comes from the number of items.
			int rows = GetVisibleRows();
			int cols = GetVisibleColumns();
			int numItems = Items.Count;
			int retVal = 0;
			int originalCols = 0;
			if (Orientation == Orientation.Vertical) {
				if (cols <= 0) {
					return 0;
				}
				originalCols = cols;
				// This is ceiling division: 10 items in 4 columns need 3 rows.
				retVal = numItems / originalCols;
				if (originalCols * retVal < numItems) {
					retVal++;
				}
			} else {
				if (rows <= 0) {
					return 0;
				}
				// For Horizontal orientation, the row count is whatever fits in the height.
				retVal = rows;
			}
			return retVal;
		}

		/// <summary>
		/// Returns the number of columns, based on the current layout.
		/// </summary>
		public virtual int GetColumns() {
			int cols = GetVisibleColumns();
			int rows = GetVisibleRows();
			int numItems = Items.Count;
			int retVal = 0;
			int originalRows = 0;
			if (Orientation == Orientation.Vertical) {
				if (cols <= 0) {
					return 0;
				}
				retVal = cols;
			} else {
				if (rows <= 0) {
					return 0;
				}
				originalRows = rows;
				// This is ceiling division: 10 items in 4 rows need 3 columns.
				retVal = numItems / originalRows;
				if (originalRows * retVal < numItems) {
					retVal++;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Given a Point in the control, the mouse down location, this will determine the index of the item under the
		/// given point. If the point does not point to an item, -1 will result.
		/// </summary>
		public virtual int GetIndexAtPoint(Point p) {
			Size spacing = ItemSpacing;
			Size size = ItemSize;
			Point os = new Point(spacing);
			Point sp = ScrollPosition;
			// The pixel position is shifted by the scroll offset, then divided by the pitch. With
			// size 20 and spacing 3, x = 80 gives (80 - 6) / 23 = 3.
			int x = ((p.X + sp.X) - (os.X * 2)) / (size.Width + spacing.Width);
			int y = ((p.Y + sp.Y) - (os.Y * 2)) / (size.Height + spacing.Height);

			int retVal = -1;
			int rows = GetRows();
			int cols = GetColumns();
			if (Orientation == Orientation.Vertical) {
				// Clamping the non-scrolling axis maps points in the right or bottom margin to the
				// last column or row.
				if (x >= cols) {
					x = cols - 1;
				}
				// Vertical orientation fills the grid row by row. Horizontal orientation fills it
				// column by column.
				retVal = (y * cols) + x;
			} else {
				if (y >= rows) {
					y = rows - 1;
				}
				retVal = (x * rows) + y;
			}
			// Negative positions and cells after the last item both return -1.
			if (retVal < 0 || retVal >= Items.Count) {
				return -1;
			}
			return retVal;
		}

		/// <summary>
		/// Lays out the scroll bars and refreshes the control.
		/// </summary>
		public override void Refresh() {
			LayoutScrollBars(true);
			base.Refresh();
		}
		
		protected virtual void LayoutScrollBars(bool update) {
			bool vScroll = GetVerticalScrollBarVisibility();
			bool hScroll = GetHorizontalScrollBarVisibility();
			if (vScroll) {
				myVerticalScrollBar.Location = new Point(Width - SystemInformation.VerticalScrollBarWidth, 0);
				myVerticalScrollBar.Size = new Size(SystemInformation.VerticalScrollBarWidth, Height);

				int v1, v2, v3;
				int rows = GetRows();
				int visibleRows = GetVisibleRows();

				// Scrolling is disabled when everything fits, or when no row fits at all.
				if (rows <= 0 || visibleRows <= 0 || visibleRows >= rows) {
					v1 = 0;
					v2 = 0;
					v3 = 0;
					myVerticalScrollBar.Enabled = false;
				} else {
					myVerticalScrollBar.Enabled = true;
					v1 = 0;
					v2 = rows;
					v3 = visibleRows;
					// A WinForms scroll bar reaches at most Maximum - LargeChange + 1. With
					// Maximum = rows - 1 and LargeChange = visibleRows, the top row can go no
					// further than rows - visibleRows, which shows the last page exactly.
					v2--;
				}

				myVerticalScrollBar.Minimum = v1;
				myVerticalScrollBar.Maximum = v2;
				myVerticalScrollBar.SmallChange = v3;
				myVerticalScrollBar.LargeChange = v3;
			}
			if (hScroll) {
				myHorizontalScrollBar.Location = new Point(0, Height - SystemInformation.HorizontalScrollBarHeight);
				myHorizontalScrollBar.Size = new Size(Width, SystemInformation.HorizontalScrollBarHeight);

				int h1, h2, h3;
				int cols = GetColumns();
				int visibleCols = GetVisibleColumns();
				
				if (cols <= 0 || visibleCols <= 0 || visibleCols >= cols) {
					h2 = 0;
					h1 = 0;
					h3 = 0;
					myHorizontalScrollBar.Enabled = false;
				} else {
					myHorizontalScrollBar.Enabled = true;
					h2 = 0;		// start
					h1 = cols;	// max
					h3 = visibleCols;		// step
					h1--;		// because Maximum + 1 is the end actually
				}

				myHorizontalScrollBar.Minimum = h2;
				myHorizontalScrollBar.Maximum = h1;
				myHorizontalScrollBar.SmallChange = h3;
				myHorizontalScrollBar.LargeChange = h3;
			}

			myVerticalScrollBar.Visible = vScroll;
			myHorizontalScrollBar.Visible = hScroll;
			// When every item fits and the bar is hidden, the display returns to the start.
			if (ScrollBarVisibility == GoViewScrollBarVisibility.Needed && !(Orientation == Orientation.Vertical ? vScroll : hScroll)) {
				myScrollPosition = Point.Empty;
			}
			// The bar values are counted in whole rows or columns, so they are derived from
			// ScrollPosition in pixels.
			if (update) UpdateScrollBars();
		}

		protected virtual void UpdateScrollBars() {
			if (Orientation == Orientation.Vertical) {
				if (GetVerticalScrollBarVisibility()) {
					int v = GetVerticalScrollBarValue();
					if (v > myVerticalScrollBar.Maximum) {
						v = myVerticalScrollBar.Maximum;
						myScrollPosition = new Point(myScrollPosition.X, v * (ItemSize.Height + ItemSpacing.Height));
					}
					myVerticalScrollBar.Value = v;
				}
			} else {
				if (GetHorizontalScrollBarVisibility()) {
					int h = GetHorizontalScrollBarValue();
					if (h > myHorizontalScrollBar.Maximum) {
						h = myHorizontalScrollBar.Maximum;
						myScrollPosition = new Point(h * (ItemSize.Width + ItemSpacing.Width), myScrollPosition.Y);
					}
					myHorizontalScrollBar.Value = h;
				}
			}
		}

		protected virtual int GetVerticalScrollBarValue() {
			Point sP = ScrollPosition;
			Size sp = ItemSpacing;
			Size size = ItemSize;
			// This converts pixels to rows: 46 pixels at a pitch of 23 is row 2.
			return sP.Y / (size.Height + sp.Height);
		}

		protected virtual int GetHorizontalScrollBarValue() {
			Point sP = ScrollPosition;
			Size sp = ItemSpacing;
			Size size = ItemSize;
			return sP.X / (size.Width + sp.Width);
		}

		protected virtual bool GetVerticalScrollBarVisibility() {
			if (Orientation == Orientation.Vertical) {
				if (ScrollBarVisibility == GoViewScrollBarVisibility.Visible) {
					return true;
				} else if (ScrollBarVisibility == GoViewScrollBarVisibility.Needed) {
					return VerticalScrollBarNeeded();
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
		
		protected virtual bool GetHorizontalScrollBarVisibility() {
			if (Orientation == Orientation.Horizontal) {
				if (ScrollBarVisibility == GoViewScrollBarVisibility.Visible) {
					return true;
				} else if (ScrollBarVisibility == GoViewScrollBarVisibility.Needed) {
					return HorizontalScrollBarNeeded();
				} else {
					return false;
				}
			} else {
				return false;
			}
		}

		protected virtual bool HorizontalScrollBarNeeded() {
			Size sp = ItemSpacing;
			Size size = ItemSize;
			Point os = new Point(sp);
			// Columns are floored but rows are rounded. With pitch 23, a height of 110 gives (110
			// - 3) / 23 = 4.65, which rounds to 5 rows.
			int cols = (int)(Math.Floor((float)(Width - os.X) / (size.Width + sp.Width)));
			int rows = (int)(Math.Round((float)(Height - os.Y) / (size.Height + sp.Height)));
			int maxCols = 0;
			int maxRows = 0;
			int numItems = Items.Count;
			if (Orientation == Orientation.Horizontal) {
				// The bar is needed when the columns required for all items exceed the columns
				// that fit. The bar's own height is not subtracted here.
				maxRows = rows;	// Items do not scroll.
				if (maxRows <= 0) {
					maxCols = 0;
				} else {
					maxCols = numItems / maxRows;
				}
				if (maxRows * maxCols < numItems) {
					maxCols++;
				}
				if (cols < maxCols) {
					return true;
				}
			}
			return false;
		}

		protected virtual bool VerticalScrollBarNeeded() {
			Size sp = ItemSpacing;
			Size size = ItemSize;
			Point os = new Point(sp);
			int cols = (int)(Math.Floor((float)(Width - os.X) / (size.Width + sp.Width)));
			int rows = (int)(Math.Round((float)(Height - os.Y) / (size.Height + sp.Height)));
			int maxCols = 0;
			int maxRows = 0;
			int numItems = Items.Count;
			if (Orientation == Orientation.Vertical) {
				// The mirror case: the bar is needed when the rows required exceed the rows that
				// fit.
				maxCols = cols;	// Items do not scroll.
				if (maxCols <= 0) {
					maxRows = 0;
				} else {
					maxRows = numItems / maxCols;
				}
				if (maxCols * maxRows < numItems) {
					maxRows++;
				}
				if (rows < maxRows) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the bounds of the item at the given index, taking the ScrollPosition into account.
		/// </summary>
		protected virtual Rectangle GetItemRectangle(int index) {
			if (index < 0 || index >= Items.Count) {
				// Callers must pass an index within 0..Items.Count-1.
				throw new IndexOutOfRangeException();
			}
			int rows = GetRows();
			int cols = GetColumns();
			Point sP = ScrollPosition;
			Size sp = ItemSpacing;
			Size size = ItemSize;
			int row = 0;
			int col = 0;
			Point os = new Point(sp);
			if (Orientation == Orientation.Vertical) {
				if (cols <= 0) {
					row = 0;
				} else {
					row = index / cols;
				}
				col = index - (row * cols);
			} else {
				if (rows <= 0) {
					col = 0;
				} else {
					col = index / rows;
				}
				row = index - (col * rows);
			}
			// The layout starts one spacing from the edge. With size 20 and spacing 3, column 2
			// starts at 3 + 2 * 23 = 49.
			Point location = new Point(os.X + col * (size.Width + sp.Width), os.Y + row * (size.Height + sp.Height));
			return new Rectangle(new Point(location.X - sP.X, location.Y - sP.Y), size);
		}

		/// <summary>
		/// Returns the number of rows that fit in the visible area.
		/// </summary>
		protected virtual int GetVisibleRows() {
			Size sp = ItemSpacing;
			Size size = ItemSize;
			Point os = new Point(sp);
			Size bar = new Size(0, 0);
			if (GetHorizontalScrollBarVisibility()) {
				bar = new Size(Width, SystemInformation.HorizontalScrollBarHeight);
			}
			// The space taken by a visible horizontal bar is excluded first. The result is
			// rounded, so a row that is more than half visible is counted.
			return (int)(Math.Round((float)(Height - bar.Height - os.Y) / (size.Height + sp.Height)));
		}

		/// <summary>
		/// Returns the number of columns that fit in the visible area.
		/// </summary>
		protected virtual int GetVisibleColumns() {
			Size sp = ItemSpacing;
			Size size = ItemSize;
			Point os = new Point(sp);
			Size bar = new Size(0, 0);
			if (GetVerticalScrollBarVisibility()) {
				bar = new Size(SystemInformation.VerticalScrollBarWidth, Height);
			}
			// The space taken by a visible vertical bar is excluded first. The result is floored,
			// so only whole columns are counted.
			return (int)(Math.Floor((float)(Width - bar.Width - os.X) / (size.Width + sp.Width)));
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Disabled palettes paint only the background.
			e.Graphics.Clear(BackColor);
			if (Enabled) {
				for (int i = 0; i < Items.Count; i++) {
					Rectangle bounds = GetItemRectangle(i);
					// Selection takes precedence over highlight when both point at the same item.
					if (i == SelectedIndex) {
						DrawSelectedItem(new DrawItemEventArgs(e.Graphics, Font, bounds, i, DrawItemState.Selected));
					} else if (i == HighlightedIndex) {
						DrawHighlightedItem(new DrawItemEventArgs(e.Graphics, Font, bounds, i, DrawItemState.HotLight));
					} else {
						DrawItem(new DrawItemEventArgs(e.Graphics, Font, bounds, i, DrawItemState.None));
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			HighlightedIndex = GetIndexAtPoint(new Point(e.X, e.Y));
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			HighlightedIndex = -1;
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
		}

		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			// If nothing is under the pointer, HighlightedIndex is -1, so a click clears the
			// selection without raising ItemSelected.
			SelectedIndex = HighlightedIndex;
			HighlightedIndex = -1;
		}

		protected override void OnDoubleClick(EventArgs e) {
			base.OnDoubleClick(e);
			SelectedIndex = HighlightedIndex;
			HighlightedIndex = -1;
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// Only the non-scrolling dimension is snapped. With 4 rows at pitch 23, the height
			// becomes 3 + 4 * 23 = 95.
			// The Resize that the snap itself raises (and one that docking raises meanwhile, setting
			// the size back) does not snap again, so a docked palette keeps the size docking gives.
			if (IntegralSize && !mySnapping) {
				mySnapping = true;
				Size sp = ItemSpacing;
				Size size = ItemSize;
				Point os = new Point(sp);
				if (Orientation == Orientation.Vertical) {
					int rows = GetVisibleRows();
					if (rows > 0) {
						Height = os.Y + rows * (size.Height + sp.Height);
					}
				} else {
					int cols = GetVisibleColumns();
					if (cols > 0) {
						Width = os.X + cols * (size.Width + sp.Width);
					}
				}
				mySnapping = false;
			}
			// Refresh lays out the scroll bars again for the new size before repainting.
			Refresh();
		}

		protected virtual void OnIntegralSizeChanged(EventArgs e) {
			Refresh();
		}

		protected virtual void OnItemSpacingChanged(EventArgs e) {
			Refresh();
		}

		protected virtual void OnItemSizeChanged(EventArgs e) {
			Refresh();
		}

		protected virtual void OnScrollPositionChanged(EventArgs e) {
			Refresh();
		}

		protected virtual void OnScrollBarVisibilityChanged(EventArgs e) {
			Refresh();
		}

		protected virtual void OnOrientationChanged(EventArgs e) {
			Refresh();
		}

		protected virtual void OnHighlightedIndexChanged(EventArgs e) {
			if (HighlightedIndex >= 0 && ItemHighlighted != null) {
				ItemHighlighted(this, e);
			}
			Invalidate();
		}

		protected virtual void OnHighlightedItemChanged(EventArgs e) {
			if (HighlightedIndex >= 0 && ItemHighlighted != null) {
				ItemHighlighted(this, e);
			}
			Invalidate();
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e) {
			if (SelectedIndex >= 0 && ItemSelected != null) {
				ItemSelected(this, e);
			}
			Invalidate();
		}

		protected virtual void OnSelectedItemChanged(EventArgs e) {
			if (SelectedIndex >= 0 && ItemSelected != null) {
				ItemSelected(this, e);
			}
			Invalidate();
		}

		protected virtual void DrawHighlightedItem(DrawItemEventArgs e) {
			DrawItem(e);
		}

		protected virtual void DrawSelectedItem(DrawItemEventArgs e) {
			DrawItem(e);
		}

		private void myVerticalScrollBar_Scroll(object sender, ScrollEventArgs e) {
			Size sp = ItemSpacing;
			Size size = ItemSize;
			int row = e.NewValue;
			int col = 0;
			// The scroll bar value is in whole rows. Row 2 at pitch 23 becomes a pixel offset of
			// 46.
			ScrollPosition = new Point(col * (size.Width + sp.Width), row * (size.Height + sp.Height));
		}

		private void myHorizontalScrollBar_Scroll(object sender, ScrollEventArgs e) {
			Size sp = ItemSpacing;
			Size size = ItemSize;
			int row = 0;
			int col = e.NewValue;
			ScrollPosition = new Point(col * (size.Width + sp.Width), row * (size.Height + sp.Height));
		}

		private static bool ArrayContains<T>(List<T> testArr, object testObj) {
			foreach (T item in testArr) {
				if (item.Equals(testObj)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the values of the given enum type as a list, leaving out those in skipValues.
		/// Returns null if the type is not an enum.
		/// </summary>
		internal static List<T> EnumToList<T>(Type enumType, List<T> skipValues) {
			// A non-enum type returns null rather than an empty list.
			if (!enumType.IsEnum) {
				return null;
			}
			List<T> list = new List<T>();
			// GetValues returns one entry per declared name, so aliased values can appear more
			// than once.
			Array values = Enum.GetValues(enumType);
			for (int i = 0; i < values.Length; i++) {
				T val = (T)Enum.ToObject(enumType, values.GetValue(i));
				if (skipValues == null) {
					list.Add(val);
				} else if (!ArrayContains<T>(skipValues, val)) {
					list.Add(val);
				}
			}
			return list;
		}

		#endregion
	}
	#endregion

	#region GoColorPalette
	/// <summary>
	/// The GoColorPalette displays a collection of colors in the GoDrawPalette can be used  by
	/// the ColorControl to select a color to be used for filling or drawing.
	/// </summary>
	internal class GoColorPalette : GoDrawPaletteBase {

		#region Fields
		// All colors come from this collection
		private GoColorCollection myColorCollection;
		#endregion

		#region Constructors
		public GoColorPalette() : base() {
		}
		#endregion

		#region Properties
		/// <summary>
		/// The collection of colors used to draw the palette.
		/// </summary>
		public GoColorCollection ColorCollection {
			get { 
				return myColorCollection; 
			}
			set {
				if (myColorCollection != value) {
					myColorCollection = value;
					// The selection is cleared before the items are replaced, so the old index
					// cannot point into the new list.
					SelectedItem = null;
					Items.Clear(); // this is to get rid of the references to the GoColor
					// Colors are shown in the order given by the HSB comparer.
					Items = value.GetSortedColors(new GoColorHsbComparer());
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The collection of colors used to draw the palette.
		/// </summary>
		public GoColorCollection NameCollection {
			get { 
				return myColorCollection; 
			}
			set {
				if (myColorCollection != value) {
					myColorCollection = value;
					SelectedItem = null;
					Items.Clear(); // this is to get rid of the references to the GoColor
					// Items here are name strings. The getters and DrawItem look them up in the
					// collection to get a GoColor.
					Items = value.GetSortedNames(null);
					Invalidate();
				}
			}
		}

		public override object SelectedItem {
			get {
				Object item = base.SelectedItem;
				if (item is String) {
					// For a name entry, the mapped collection value is returned instead of the
					// string.
					return myColorCollection[item.ToString()];
				} else {
					return item;
				}
			}
			set {
				base.SelectedItem = value;
			}
		}

		public override object HighlightedItem {
			get {
				Object item = base.HighlightedItem;
				if (item is String) {
					return myColorCollection[item.ToString()];
				} else {
					return item;
				}
			}
			set {
				base.HighlightedItem = value;
			}
		}
		#endregion

		#region Methods
		protected override void DrawItem(DrawItemEventArgs e) {
			Rectangle bounds = e.Bounds;
			Object o = Items[e.Index];
			Object color = o;

			if (color is String) {
				color = myColorCollection[color.ToString()];
			}

			if (color is GoColor) {
				GoColor drawColor = (GoColor)color;
				Brush b = new SolidBrush(drawColor.Color);
				e.Graphics.FillRectangle(b, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
				b.Dispose();
				// This compares against the raw stored entry, so base is used instead of the
				// overriding property that maps names to colors.
				if (o == base.SelectedItem) {
					ControlPaint.DrawBorder3D(e.Graphics, bounds, SelectedItemBorder);
				} else if (o == base.HighlightedItem) {
					ControlPaint.DrawBorder3D(e.Graphics, bounds, HighlightedItemBorder);
				} else {
					ControlPaint.DrawBorder(e.Graphics, bounds, Color.Black, ButtonBorderStyle.Solid);
				}
			} else {
				// An entry that does not resolve to a GoColor is drawn as a red diagonal inside a
				// plain border.
				e.Graphics.DrawLine(Pens.Red, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
				ControlPaint.DrawBorder(e.Graphics, bounds, Color.Black, ButtonBorderStyle.Solid);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (ToolTip == null) return;
			if (HighlightedIndex >= 0) {
				if (base.HighlightedItem is String) {
					string name = base.HighlightedItem.ToString();
					// The tooltip is set only when its text changes, which avoids resetting it on
					// every mouse move.
					if (!(ToolTip.GetToolTip(this).Equals(name))) {
						ToolTip.SetToolTip(this, name);
					}
				} else if (base.HighlightedItem is GoColor) {
					GoColor color = (GoColor)base.HighlightedItem;
					// All names for the color are joined with ", " into one tooltip.
					IEnumerator enumerator = ColorCollection.GetNames(color);
					StringBuilder sb = new StringBuilder();
					if (enumerator.MoveNext()) {
						sb.Append(enumerator.Current.ToString());
						while (enumerator.MoveNext()) {
							sb.Append(", ").Append(enumerator.Current.ToString());
						}
					}
					string name = sb.ToString();
					if (!(ToolTip.GetToolTip(this).Equals(name))) {
						ToolTip.SetToolTip(this, name);
					}
				}
			}
		}

		#endregion
	}
	#endregion
}
