// Stand-ins for the core diagram library's GoPalette and GoOverview (the library itself is not
// part of this kit). A palette is a view whose objects sit in a grid of cells, left to right and
// wrapping at its width, and are dragged out into other views as copies. An overview shows its
// Observed view's document scaled down, with a box for the part that the observed view shows;
// pressing or dragging in the overview moves that box and so scrolls the observed view.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public class GoPalette : GoView {
    public GoPalette() {}

    // The order of the items: as added (None), or by their text.
    public SortOrder Sorting {
      get { return mySorting; }
      set { mySorting = value; ArrangeItems(); }
    }

    private SortOrder mySorting = SortOrder.None;

    protected override void OnGridChanged() {
      base.OnGridChanged();
      ArrangeItems();
    }

    protected override void OnDocumentChanged(object sender, GoChangedEventArgs e) {
      base.OnDocumentChanged(sender, e);
      if (e.Hint == GoLayer.InsertedObject || e.Hint == GoLayer.RemovedObject) ArrangeItems();
    }

    protected override void OnSizeChanged(EventArgs e) {
      base.OnSizeChanged(e);
      ArrangeItems();
    }

    // Each object is centred in its cell.
    private static string TextOf(GoObject obj) {
      IGoLabeledNode node = obj as IGoLabeledNode;
      return (node != null && node.Label != null ? node.Label.Text : "");
    }

    private void ArrangeItems() {
      float w = GridCellSizeWidth, h = GridCellSizeHeight;
      if (Document == null || w <= 0 || h <= 0) return;
      int cols = Math.Max(1, (int)((DocExtent.Width - GridOriginX) / w));
      var items = new System.Collections.Generic.List<GoObject>(Document);
      if (mySorting == SortOrder.Ascending) items = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(items, TextOf, StringComparer.CurrentCulture));
      else if (mySorting == SortOrder.Descending) items = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(items, TextOf, StringComparer.CurrentCulture));
      // An object larger than a cell takes as many cells as it needs; a row is as high as its
      // highest object.
      int col = 0, rowCells = 1;
      float y = GridOriginY;
      foreach (GoObject obj in items) {
        int across = Math.Max(1, (int)Math.Ceiling(obj.Width / w)), down = Math.Max(1, (int)Math.Ceiling(obj.Height / h));
        if (col > 0 && col + across > cols) {
          y += rowCells * h;
          col = 0;
          rowCells = 1;
        }
        obj.Center = new PointF(GridOriginX + col * w + across * w / 2, y + down * h / 2);
        col += across;
        rowCells = Math.Max(rowCells, down);
      }
    }
  }

  public class GoOverview : GoView {
    public GoOverview() {
      DocScale = 0.125f;
    }

    public GoView Observed {
      get { return myObserved; }
      set {
        if (myObserved != null) myObserved.PropertyChanged -= ObservedChanged;
        myObserved = value;
        if (value != null) {
          Document = value.Document;
          value.PropertyChanged += ObservedChanged;
        }
        Invalidate();
      }
    }

    // Follows the observed view when its document is replaced.
    private void ObservedChanged(object sender, PropertyChangedEventArgs e) {
      if (e.PropertyName == "Document") Document = myObserved.Document;
      Invalidate();
    }

    // The observed view's extent, in this view's coordinates.
    private RectangleF Box {
      get {
        RectangleF r = myObserved.DocExtent;
        return new RectangleF((r.X - DocPosition.X) * DocScale, (r.Y - DocPosition.Y) * DocScale, r.Width * DocScale, r.Height * DocScale);
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      if (myObserved == null) return;
      RectangleF box = Box;
      using (Pen pen = new Pen(Color.Magenta, 2)) e.Graphics.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
    }

    protected override void OnMouseDown(MouseEventArgs e) {
      if (myObserved == null || e.Button != System.Windows.Forms.MouseButtons.Left) { base.OnMouseDown(e); return; }
      RectangleF box = Box;
      // Pressing outside the box centres it there first.
      myGrab = (box.Contains(e.Location) ? new SizeF(e.X - box.X, e.Y - box.Y) : new SizeF(box.Width / 2, box.Height / 2));
      myDragging = true;
      MoveBox(e.Location);
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      if (myDragging) MoveBox(e.Location);
      else base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      if (myDragging) { MoveBox(e.Location); myDragging = false; }
      else base.OnMouseUp(e);
    }

    private void MoveBox(Point p) {
      PointF doc = ConvertViewToDoc(new Point(p.X - (int)myGrab.Width, p.Y - (int)myGrab.Height));
      myObserved.DocPosition = doc;
    }

    private GoView myObserved;
    private bool myDragging;
    private SizeF myGrab;
  }
}
