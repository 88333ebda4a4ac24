// Stand-in for the core diagram library's GoView (the library itself is not part of this kit):
// a WinForms control that paints its document's layers at DocPosition and DocScale, scrolls
// over the document's bounds, picks the object under the mouse and raises the events that the
// kit handles, selects objects by clicking, resizes the selected object by its handles, moves
// the selection with the arrow keys, and prints. Only the members that the kit's code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public class GoView : Control {
    public GoView() {
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
      AllowDrop = true;
      myHBar.Visible = false;
      myVBar.Visible = false;
      myHBar.Scroll += (s, e) => DocPosition = new PointF(e.NewValue, DocPosition.Y);
      myVBar.Scroll += (s, e) => DocPosition = new PointF(DocPosition.X, e.NewValue);
      Controls.Add(myHBar);
      Controls.Add(myVBar);
      mySelection = new GoSelection(this, true);
      CreateTools();
      myViewObjects.ViewOwner = this;
      myViewObjects.Changed += (s, e) => Invalidate();
      myBackgroundLayer = myViewObjects.Layers.CreateNewLayerBefore(myViewObjects.Layers.Default);
      myBackgroundLayer.Add(myGrid);
      SetDocument(new GoDocument());
    }

    // A view of doc; no property change is reported from here, before a subclass is set up.
    public GoView(GoDocument doc) : this() {
      if (doc != null) SetDocument(doc);
    }

    // The library's version as a number, and as "major.minor.build"; assigning a licence string to
    // VersionName keeps it as the key.
    public static float Version { get { return 1.0f; } }

    public static string VersionName {
      get { return "1.0.0"; }
      set { LicenseKey = value; }
    }

    public static string LicenseKey { get; set; } = "";

    public GoDocument Document {
      get { return myDocument; }
      set {
        if (value == null || value == myDocument) return;
        SetDocument(value);
        RaisePropertyChangedEvent("Document");
      }
    }

    private void SetDocument(GoDocument doc) {
      if (myDocument != null) myDocument.Changed -= DocumentWasChanged;
      mySelection.Clear();
      myDocument = doc;
      myDocument.Changed += DocumentWasChanged;
      UpdateScrollBars();
      Invalidate();
    }

    // The CSS name of a cursor given by its WinForms name (or already by its CSS name).
    public virtual string StandardizeCursorName(string name) {
      if (string.IsNullOrEmpty(name)) return "default";
      switch (name.ToLowerInvariant()) {
        case "arrow": case "default": return "default";
        case "hand": return "pointer";
        case "cross": return "crosshair";
        case "sizeall": return "move";
        case "sizens": return "ns-resize";
        case "sizewe": return "ew-resize";
        case "sizenwse": return "nwse-resize";
        case "sizenesw": return "nesw-resize";
        case "ibeam": return "text";
        case "waitcursor": return "wait";
        case "no": return "not-allowed";
        default: return name.ToLowerInvariant();
      }
    }

    public void RaisePropertyChangedEvent(string name) {
      OnPropertyChanged(new PropertyChangedEventArgs(name));
    }

    // Transactions of the view's document.
    public bool StartTransaction() { return myDocument.StartTransaction(); }

    public bool FinishTransaction(string name) { return myDocument.FinishTransaction(name); }

    // Controls shown along the view's top and left edges (rulers); the document is shown beside
    // them.
    public Control TopBar {
      get { return myTopBar; }
      set { SetEdgeBar(ref myTopBar, value); }
    }

    public Control LeftBar {
      get { return myLeftBar; }
      set { SetEdgeBar(ref myLeftBar, value); }
    }

    private void SetEdgeBar(ref Control bar, Control value) {
      if (bar == value) return;
      if (bar != null) Controls.Remove(bar);
      bar = value;
      if (value != null) Controls.Add(value);
      LayoutBars();
      UpdateScrollBars();
      Invalidate();
    }

    // Where the document's part starts in the view.
    private Point DisplayOrigin {
      get { return new Point(myLeftBar != null ? myLeftBar.Width : 0, myTopBar != null ? myTopBar.Height : 0); }
    }

    private void LayoutBars() {
      Size s = ClientSize;
      Point o = DisplayOrigin;
      if (myTopBar != null) myTopBar.Bounds = new Rectangle(o.X, 0, Math.Max(0, s.Width - o.X - (myVBarShown ? myVBar.Width : 0)), myTopBar.Height);
      if (myLeftBar != null) myLeftBar.Bounds = new Rectangle(0, o.Y, myLeftBar.Width, Math.Max(0, s.Height - o.Y - (myHBarShown ? myHBar.Height : 0)));
    }

    // The paper drawn behind the document when BackgroundHasSheet, with its own grid.
    public GoSheet Sheet { get { return mySheet; } }

    public bool BackgroundHasSheet {
      get { return myBackgroundHasSheet; }
      set { myBackgroundHasSheet = value; UpdateScrollBars(); Invalidate(); }
    }

    // How the scale follows the view's size so that the sheet fits it.
    public GoViewSheetStyle SheetStyle {
      get { return mySheetStyle; }
      set { mySheetStyle = value; FitSheet(); }
    }

    private void FitSheet() {
      if (!myBackgroundHasSheet || mySheetStyle == GoViewSheetStyle.None) return;
      RectangleF paper = mySheet.Bounds;
      Size s = ClientSize;
      Point o = DisplayOrigin;
      float w = (s.Width - o.X) / paper.Width, h = (s.Height - o.Y) / paper.Height;
      float scale = (mySheetStyle == GoViewSheetStyle.SheetWidth ? w : mySheetStyle == GoViewSheetStyle.SheetHeight ? h : Math.Min(w, h));
      if (scale > 0) DocScale = scale;
    }

    // Keys that the view leaves alone.
    public GoViewDisableKeys DisableKeys { get; set; } = GoViewDisableKeys.None;

    // Whether an object dragged in from another view is added as soon as it enters, and follows
    // the mouse until it is dropped (or taken away again when the drag leaves).
    public bool ExternalDragDropsOnEnter { get; set; }

    // Selection handles: their colours (without the focus, NoFocusSelectionColor) and sizes, in
    // document units.
    public Color PrimarySelectionColor { get; set; } = Color.DodgerBlue;
    public Color NoFocusSelectionColor { get; set; } = Color.LightSteelBlue;
    public float ResizeHandleWidth { get; set; } = 6;
    public float ResizeHandleHeight { get; set; } = 6;
    public float ResizeHandlePenWidth { get; set; } = 1;
    public float BoundingHandlePenWidth { get; set; } = 2;

    private void DocumentWasChanged(object sender, GoChangedEventArgs e) {
      OnDocumentChanged(sender, e);
    }

    protected virtual void OnDocumentChanged(object sender, GoChangedEventArgs e) {
      if (e.Hint == GoLayer.RemovedObject && e.GoObject != null) mySelection.Remove(e.GoObject);
      // Handles follow the selected objects.
      if (e.Hint == GoLayer.ChangedObject && e.SubHint == GoObject.ChangedBounds && mySelection.Count > 0) mySelection.AddAllSelectionHandles();
      UpdateScrollBars();
      Invalidate();
      if (DocumentChanged != null) DocumentChanged(this, e);
    }

    // Every change of the view's document.
    public event GoChangedEventHandler DocumentChanged;

    // The mouse rests over the background.
    public event GoInputEventHandler BackgroundHover;

    protected override void OnMouseHover(EventArgs e) {
      base.OnMouseHover(e);
      Point p = PointToClient(Control.MousePosition);
      PointF doc = ConvertViewToDoc(p);
      if (PickObject(doc, false) == null && BackgroundHover != null)
        BackgroundHover(this, new GoInputEventArgs(doc, p, Control.MouseButtons, Control.ModifierKeys));
    }

    public void RequestFocus() {
      Focus();
    }

    // The view's grid (a GoGrid over the visible part, in a view layer behind the document):
    // cells of GridCellSizeWidth by GridCellSizeHeight from the grid origin, drawn as lines when
    // GridStyle is Line.
    public GoGrid Grid { get { return myGrid; } }

    // The images that GoImage objects name by Index.
    public ImageList ImageList { get; set; }

    // The grid drawn behind the document (the same as Grid).
    public GoGrid BackgroundGrid {
      get { return myGrid; }
      set { if (value != null) { myBackgroundLayer.Remove(myGrid); myGrid = value; myBackgroundLayer.Add(value); OnGridChanged(); } }
    }

    public bool GridOriginRelative { get { return myGrid.OriginRelative; } set { myGrid.OriginRelative = value; OnGridChanged(); } }
    public int GridSnapCellSpot { get { return myGrid.SnapCellSpot; } set { myGrid.SnapCellSpot = value; } }
    public GoViewSnapStyle GridSnapDrag { get { return myGrid.SnapDrag; } set { myGrid.SnapDrag = value; } }
    public int GridUnboundedSpots { get { return myGrid.UnboundedSpots; } set { myGrid.UnboundedSpots = value; } }

    // The view's own layers, drawn over the document (notes that belong to the view, not to the
    // document); those made before its Default layer are drawn behind the document.
    public GoLayerCollection Layers { get { return myViewObjects.Layers; } }

    // Moves the movable objects of sel by offset, in one transaction; with snap, each lands on
    // the grid when the grid snaps.
    public virtual void MoveSelection(GoSelection sel, SizeF offset, bool snap) {
      StartTransaction();
      foreach (GoObject obj in new List<GoObject>(sel)) {
        if (!obj.Movable) continue;
        obj.Position = new PointF(obj.Position.X + offset.Width, obj.Position.Y + offset.Height);
        if (snap && myGrid.SnapDrag != GoViewSnapStyle.None) obj.Location = myGrid.FindNearestGridPoint(obj.Location, obj);
      }
      FinishTransaction("Move Selection");
    }

    // Deleting: SelectionDeleting may cancel; the selected objects go, with the links of
    // deleted nodes, in one transaction; then SelectionDeleted.
    public event CancelEventHandler SelectionDeleting;
    public event EventHandler SelectionDeleted;
    public event EventHandler ClipboardCopied;
    public event EventHandler ClipboardPasted;
    // Objects dragged in from another view were dropped (they are then the selection).
    public event GoInputEventHandler ExternalObjectsDropped;

    public virtual void DeleteSelection() {
      if (!AllowDelete || mySelection.Count == 0) return;
      CancelEventArgs e = new CancelEventArgs();
      StartTransaction();
      if (SelectionDeleting != null) SelectionDeleting(this, e);
      if (e.Cancel) { FinishTransaction("Delete"); return; }
      foreach (GoObject obj in new List<GoObject>(mySelection)) {
        if (obj is GoNode) {
          foreach (GoPort port in ((GoNode)obj).Ports) {
            foreach (GoLink link in new List<GoLink>(port.Links)) {
              myDocument.Remove(link.TopLevelObject);
              link.FromPort = null;
              link.ToPort = null;
            }
          }
        }
        myDocument.Remove(obj);
      }
      if (SelectionDeleted != null) SelectionDeleted(this, EventArgs.Empty);
      FinishTransaction("Delete");
    }

    public float GridCellSizeWidth { get { return myGrid.CellSize.Width; } set { myGrid.CellSize = new SizeF(value, myGrid.CellSize.Height); OnGridChanged(); } }
    public float GridCellSizeHeight { get { return myGrid.CellSize.Height; } set { myGrid.CellSize = new SizeF(myGrid.CellSize.Width, value); OnGridChanged(); } }
    public float GridOriginX { get { return myGrid.Origin.X; } set { myGrid.Origin = new PointF(value, myGrid.Origin.Y); OnGridChanged(); } }
    public float GridOriginY { get { return myGrid.Origin.Y; } set { myGrid.Origin = new PointF(myGrid.Origin.X, value); OnGridChanged(); } }
    public GoViewGridStyle GridStyle { get { return myGrid.Style; } set { myGrid.Style = value; OnGridChanged(); } }
    public Color GridLineColor { get { return myGrid.LineColor; } set { myGrid.LineColor = value; OnGridChanged(); } }
    public Size GridMajorLineFrequency { get { return myGrid.MajorLineFrequency; } set { myGrid.MajorLineFrequency = value; OnGridChanged(); } }

    protected virtual void OnGridChanged() {
      Invalidate();
    }

    // Editing through a clipboard shared by the views of this program.

    private static List<GoObject> ourClipboard = new List<GoObject>();

    // Copies of the selected objects, with the links among them joined to the copied ports.
    private static List<GoObject> CopyObjects(IEnumerable<GoObject> objects) {
      var env = new GoCopyDictionary();
      var copies = new List<GoObject>();
      var links = new List<GoObject>();
      foreach (GoObject obj in objects) {
        if (obj is GoLink || obj is GoLabeledLink) links.Add(obj);
        else copies.Add(env.CopyComplete(obj));
      }
      foreach (GoObject obj in links) {
        GoPort from = (obj is GoLink ? ((GoLink)obj).FromPort : ((GoLabeledLink)obj).FromPort);
        GoPort to = (obj is GoLink ? ((GoLink)obj).ToPort : ((GoLabeledLink)obj).ToPort);
        GoPort newFrom = (from != null ? env[from] as GoPort : null), newTo = (to != null ? env[to] as GoPort : null);
        if (newFrom == null || newTo == null) continue;
        GoObject copy = env.CopyComplete(obj);
        if (copy is GoLink) { ((GoLink)copy).FromPort = newFrom; ((GoLink)copy).ToPort = newTo; }
        else { ((GoLabeledLink)copy).FromPort = newFrom; ((GoLabeledLink)copy).ToPort = newTo; }
        copies.Add(copy);
      }
      return copies;
    }

    public virtual void EditCopy() {
      if (!AllowCopy || mySelection.Count == 0) return;
      ourClipboard = CopyObjects(mySelection);
      if (ClipboardCopied != null) ClipboardCopied(this, EventArgs.Empty);
    }

    // Copies the selection and deletes it, with the links of deleted nodes.
    public virtual void EditCut() {
      if (!AllowCopy || !AllowDelete || mySelection.Count == 0) return;
      EditCopy();
      DeleteSelection();
    }

    // Adds a copy of what was copied, 10 units down and to the right, and selects it.
    public virtual void EditPaste() {
      if (!AllowInsert || ourClipboard.Count == 0) return;
      List<GoObject> pasted = CopyObjects(ourClipboard);
      StartTransaction();
      mySelection.Clear();
      foreach (GoObject obj in pasted) {
        if (!(obj is GoLink || obj is GoLabeledLink)) obj.Position = new PointF(obj.Position.X + 10, obj.Position.Y + 10);
        myDocument.Add(obj);
      }
      foreach (GoObject obj in pasted) mySelection.Add(obj);
      ourClipboard = pasted;
      if (ClipboardPasted != null) ClipboardPasted(this, EventArgs.Empty);
      FinishTransaction("Paste");
    }

    public SizeF DocumentSize { get { return myDocument.Bounds.Size; } }

    public PointF DocumentTopLeft { get { return myDocument.Bounds.Location; } }

    public GoSelection Selection { get { return mySelection; } }

    // Scrolling and scale

    // The document point at the view's top-left corner, kept within the document's bounds.
    public PointF DocPosition {
      get { return myDocPosition; }
      set {
        PointF p = LimitDocPosition(value);
        if (p == myDocPosition) return;
        myDocPosition = p;
        UpdateScrollBars();
        Invalidate();
        OnPropertyChanged(new PropertyChangedEventArgs("DocPosition"));
      }
    }

    public float DocScale {
      get { return myDocScale; }
      set {
        if (value <= 0 || value == myDocScale) return;
        myDocScale = value;
        myDocPosition = LimitDocPosition(myDocPosition);
        UpdateScrollBars();
        Invalidate();
        OnPropertyChanged(new PropertyChangedEventArgs("DocScale"));
      }
    }

    // The part of the document that the view shows, less its scroll bars.
    public RectangleF DocExtent {
      get {
        Size s = ClientSize;
        Point o = DisplayOrigin;
        float w = s.Width - o.X - (myVBarShown ? myVBar.Width : 0);
        float h = s.Height - o.Y - (myHBarShown ? myHBar.Height : 0);
        return new RectangleF(myDocPosition, new SizeF(Math.Max(0, w) / myDocScale, Math.Max(0, h) / myDocScale));
      }
    }

    private PointF LimitDocPosition(PointF p) {
      if (myDocument == null) return p;
      RectangleF doc = ScrollBounds;
      if (!ShowsNegativeCoordinates) doc = RectangleF.FromLTRB(Math.Max(0, doc.Left), Math.Max(0, doc.Top), Math.Max(0, doc.Right), Math.Max(0, doc.Bottom));
      SizeF ext = DocExtent.Size;
      float x = Math.Min(Math.Max(p.X, doc.Left), Math.Max(doc.Left, doc.Right - ext.Width));
      float y = Math.Min(Math.Max(p.Y, doc.Top), Math.Max(doc.Top, doc.Bottom - ext.Height));
      return new PointF(x, y);
    }

    public GoViewScrollBarVisibility ShowHorizontalScrollBar {
      get { return myShowHBar; }
      set { myShowHBar = value; UpdateScrollBars(); }
    }

    public GoViewScrollBarVisibility ShowVerticalScrollBar {
      get { return myShowVBar; }
      set { myShowVBar = value; UpdateScrollBars(); }
    }

    private void UpdateScrollBars() {
      if (myDocument == null) return;
      RectangleF doc = ScrollBounds;
      myHBarShown = myVBarShown = false;
      // A bar shown for one direction narrows the other, so the needs are looked at twice.
      for (int pass = 0; pass < 2; pass++) {
        RectangleF ext = DocExtent;
        myHBarShown = Shows(myShowHBar, doc.Left < ext.Left || doc.Right > ext.Right);
        myVBarShown = Shows(myShowVBar, doc.Top < ext.Top || doc.Bottom > ext.Bottom);
      }
      RectangleF extent = DocExtent;
      Size s = ClientSize;
      SetBar(myHBar, myHBarShown, new Rectangle(0, s.Height - myHBar.Height, s.Width - (myVBarShown ? myVBar.Width : 0), myHBar.Height),
        Math.Min(doc.Left, extent.Left), Math.Max(doc.Right, extent.Right), extent.Width, extent.Left);
      SetBar(myVBar, myVBarShown, new Rectangle(s.Width - myVBar.Width, 0, myVBar.Width, s.Height - (myHBarShown ? myHBar.Height : 0)),
        Math.Min(doc.Top, extent.Top), Math.Max(doc.Bottom, extent.Bottom), extent.Height, extent.Top);
      LayoutBars();
    }

    private static bool Shows(GoViewScrollBarVisibility vis, bool needed) {
      return vis == GoViewScrollBarVisibility.Visible || (vis == GoViewScrollBarVisibility.Needed && needed);
    }

    private static void SetBar(ScrollBar bar, bool shown, Rectangle bounds, float min, float max, float page, float value) {
      bar.Visible = shown;
      if (!shown) return;
      bar.Bounds = bounds;
      bar.Minimum = (int)Math.Floor(min);
      bar.Maximum = (int)Math.Ceiling(max);
      bar.LargeChange = Math.Max(1, (int)page);
      bar.SmallChange = Math.Max(1, (int)(page / 10));
      bar.Value = Math.Min(Math.Max((int)value, bar.Minimum), bar.Maximum);
    }

    protected override void OnSizeChanged(EventArgs e) {
      base.OnSizeChanged(e);
      if (mySheet != null) FitSheet();
      UpdateScrollBars();
      DocPosition = myDocPosition;
    }

    public PointF ConvertViewToDoc(Point p) {
      Point o = DisplayOrigin;
      return new PointF((p.X - o.X) / myDocScale + myDocPosition.X, (p.Y - o.Y) / myDocScale + myDocPosition.Y);
    }

    public Point ConvertDocToView(PointF p) {
      Point o = DisplayOrigin;
      return Point.Round(new PointF((p.X - myDocPosition.X) * myDocScale + o.X, (p.Y - myDocPosition.Y) * myDocScale + o.Y));
    }

    // What the scroll bars cover: the document, and the sheet when there is one.
    private RectangleF ScrollBounds {
      get {
        RectangleF r = myDocument.Bounds;
        return (myBackgroundHasSheet ? RectangleF.Union(r, mySheet.Bounds) : r);
      }
    }

    // Permissions and options

    public bool AllowCopy { get; set; } = true;
    public bool AllowDelete { get; set; } = true;
    public bool AllowDragOut { get; set; } = true;
    public bool AllowEdit { get; set; } = true;
    public bool AllowInsert { get; set; } = true;
    public bool AllowLink { get; set; } = true;
    public bool AllowMove { get; set; } = true;
    public bool AllowResize { get; set; } = true;
    public bool AllowReshape { get; set; } = true;

    // Whether a moved selection follows the mouse, or jumps there when the mouse is released.
    public bool DragsRealtime { get; set; }

    // The margin along the edges where a drag would scroll the view.
    public Size AutoScrollRegion { get; set; } = new Size(16, 16);

    // Whether the view may scroll to negative document coordinates.
    public bool ShowsNegativeCoordinates { get; set; } = true;

    // How far the arrow keys move the selection, without and with Ctrl.
    public float ArrowMoveSmall { get; set; } = 1;
    public float ArrowMoveLarge { get; set; } = 10;

    // Painting

    // The arguments of the paint in progress (its clip rectangle).
    public PaintEventArgs PaintEventArgs { get; private set; }

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      PaintEventArgs = e;
      Graphics g = e.Graphics;
      GraphicsState state = g.Save();
      g.SmoothingMode = SmoothingMode.AntiAlias;
      Point o = DisplayOrigin;
      g.TranslateTransform(o.X, o.Y);
      g.ScaleTransform(myDocScale, myDocScale);
      g.TranslateTransform(-myDocPosition.X, -myDocPosition.Y);
      if (myBackgroundHasSheet) mySheet.Paint(g, this);
      foreach (GoLayer layer in myViewObjects.Layers)
        if (layer.AllowView) foreach (GoObject obj in layer) if (obj.CanView()) obj.Paint(g, this);
      PaintHandles(g);
      GoToolLinkingNew linking = Tool as GoToolLinkingNew;
      if (linking != null && linking.OriginalStartPort != null) g.DrawLine(Pens.Black, linking.OriginalStartPort.Center, LastInput.DocPoint);
      GoToolRubberBanding banding = Tool as GoToolRubberBanding;
      if (banding != null) {
        RectangleF box = banding.Box;
        using (Pen pen = new Pen(Color.Black, 1 / myDocScale)) g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
      }
      g.Restore(state);
    }

    private void PaintObjects(Graphics g) {
      foreach (GoLayer layer in myDocument.Layers) {
        if (!layer.AllowView) continue;
        foreach (GoObject obj in layer) {
          if (obj.CanView()) obj.Paint(g, this);
        }
      }
    }

    private Color SelectionColor { get { return (Focused ? PrimarySelectionColor : NoFocusSelectionColor); } }

    // Each selected object shows the handles its SelectionObject made (AddSelectionHandles), or,
    // without any, a box around it.
    private void PaintHandles(Graphics g) {
      using (Pen box = new Pen(SelectionColor, BoundingHandlePenWidth)) {
        foreach (GoObject selected in mySelection) {
          GoObject obj = selected.SelectionObject;
          GoHandle[] handles = mySelection.GetHandles(obj);
          if (handles.Length == 0) {
            RectangleF r = obj.Bounds;
            g.DrawRectangle(box, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
          }
          foreach (GoHandle h in handles) h.Paint(g, this);
        }
      }
    }

    // The handle at the document point p, or null.
    internal GoHandle PickHandle(PointF p) {
      return mySelection.PickHandle(p);
    }

    // Printing: the whole document, scaled down to fit the page's margins when needed.

    public virtual void Print() {
      if (PrinterSettings.InstalledPrinters.Count == 0) { ShowPrintPages(); return; }
      using (PrintDocument pd = new PrintDocument()) {
        pd.PrintPage += PrintDocumentPage;
        pd.Print();
      }
    }

    // A printer is a device this stand-in does not have: with none installed, the pages that
    // PrintDocumentPage draws (Letter at 100 per inch, inch margins) are shown in a window.
    private void ShowPrintPages() {
      using (Form preview = new Form { Text = "Print Preview", Size = new Size(900, 700) }) {
        FlowLayoutPanel pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        preview.Controls.Add(pages);
        PrintPageEventArgs e;
        do {
          Bitmap page = new Bitmap(850, 1100);
          using (Graphics g = Graphics.FromImage(page)) {
            g.Clear(Color.White);
            e = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
            PrintDocumentPage(this, e);
          }
          pages.Controls.Add(new PictureBox { Image = page, SizeMode = PictureBoxSizeMode.AutoSize, BorderStyle = BorderStyle.FixedSingle });
        } while (e.HasMorePages);
        preview.ShowDialog(FindForm());
      }
    }

    protected virtual void PrintDocumentPage(object sender, PrintPageEventArgs e) {
      RectangleF doc = myDocument.Bounds;
      Rectangle m = e.MarginBounds;
      float scale = 1;
      if (doc.Width > 0 && doc.Height > 0) scale = Math.Min(1, Math.Min(m.Width / doc.Width, m.Height / doc.Height));
      Graphics g = e.Graphics;
      GraphicsState state = g.Save();
      g.SmoothingMode = SmoothingMode.AntiAlias;
      g.TranslateTransform(m.X, m.Y);
      g.ScaleTransform(scale, scale);
      g.TranslateTransform(-doc.X, -doc.Y);
      PaintObjects(g);
      g.Restore(state);
      e.HasMorePages = false;
    }

    // The arrow keys move the selected objects by ArrowMoveSmall, or ArrowMoveLarge with Ctrl.
    protected override bool IsInputKey(Keys keyData) {
      switch (keyData & Keys.KeyCode) {
        case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down: return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
      base.OnKeyDown(e);
      if (e.Control && e.KeyCode == Keys.Z) { Undo(); e.Handled = true; return; }
      if (e.Control && e.KeyCode == Keys.Y) { Redo(); e.Handled = true; return; }
      if (e.Control && e.KeyCode == Keys.C) { EditCopy(); e.Handled = true; return; }
      if (e.Control && e.KeyCode == Keys.X) { EditCut(); e.Handled = true; return; }
      if (e.Control && e.KeyCode == Keys.V) { EditPaste(); e.Handled = true; return; }
      if (e.KeyCode == Keys.Delete) { DeleteSelection(); e.Handled = true; return; }
      float d = (e.Control ? ArrowMoveLarge : ArrowMoveSmall), dx = 0, dy = 0;
      switch (e.KeyCode) {
        case Keys.Left: dx = -d; break;
        case Keys.Right: dx = d; break;
        case Keys.Up: dy = -d; break;
        case Keys.Down: dy = d; break;
        default: return;
      }
      if (!AllowMove || (DisableKeys & GoViewDisableKeys.ArrowMove) != 0) return;
      foreach (GoObject obj in new List<GoObject>(mySelection)) {
        if (obj.Movable) obj.Position = new PointF(obj.Position.X + dx, obj.Position.Y + dy);
      }
      e.Handled = true;
    }

    // Picking and mouse events

    // The frontmost object at the document point p.
    public GoObject PickObject(PointF p, bool selectableOnly) {
      GoObject found = null;
      foreach (GoLayer layer in myDocument.Layers) {
        if (!layer.AllowView) continue;
        foreach (GoObject obj in layer) {
          GoObject picked = obj.Pick(p, selectableOnly);
          if (picked != null) found = picked;
        }
      }
      return found;
    }

    // The mouse: each event goes to the current Tool (see GoTool.cs).

    public GoInputEventArgs FirstInput { get; private set; } = new GoInputEventArgs(PointF.Empty, Point.Empty, System.Windows.Forms.MouseButtons.None, Keys.None);
    public GoInputEventArgs LastInput { get; private set; } = new GoInputEventArgs(PointF.Empty, Point.Empty, System.Windows.Forms.MouseButtons.None, Keys.None);

    // Whether a button is down, and whether the mouse has moved farther than a click since.
    internal bool IsMousePressed { get; set; }
    internal bool IsDragged { get; private set; }

    public List<GoTool> MouseDownTools { get; } = new List<GoTool>();
    public List<GoTool> MouseMoveTools { get; } = new List<GoTool>();
    public List<GoTool> MouseUpTools { get; } = new List<GoTool>();

    private void CreateTools() {
      MouseDownTools.Add(new GoToolAction(this));
      MouseDownTools.Add(new GoToolContext(this));
      MouseDownTools.Add(new GoToolResizing(this));
      MouseMoveTools.Add(new GoToolLinkingNew(this));
      MouseMoveTools.Add(new GoToolDragging(this));
      MouseMoveTools.Add(new GoToolRubberBanding(this));
      MouseUpTools.Add(new GoToolSelecting(this));
      myDefaultTool = new GoToolManager(this);
    }

    // Puts tool in the place of the tool of type t in the three lists; returns the old one.
    public GoTool ReplaceMouseTool(Type t, GoTool tool) {
      GoTool old = null;
      foreach (List<GoTool> list in new[] { MouseDownTools, MouseMoveTools, MouseUpTools }) {
        int i = list.FindIndex(x => x.GetType() == t);
        if (i < 0) continue;
        old = list[i];
        if (tool != null) list[i] = tool;
        else list.RemoveAt(i);
      }
      return old;
    }

    // The tool of type t (or, with subclass, of a type derived from t) in the three lists.
    public GoTool FindMouseTool(Type t, bool subclass) {
      foreach (List<GoTool> list in new[] { MouseDownTools, MouseMoveTools, MouseUpTools }) {
        GoTool found = list.Find(x => x.GetType() == t || (subclass && t.IsInstanceOfType(x)));
        if (found != null) return found;
      }
      return null;
    }

    public GoTool FindMouseTool(Type t) { return FindMouseTool(t, false); }

    public GoTool DefaultTool {
      get { return myDefaultTool; }
      set { if (value != null) myDefaultTool = value; }
    }

    // The tool that gets the mouse; setting it stops the old one and starts the new one (null
    // goes back to DefaultTool).
    public GoTool Tool {
      get { return myTool ?? myDefaultTool; }
      set {
        GoTool old = Tool;
        GoTool now = value ?? myDefaultTool;
        if (old == now) return;
        myTool = (now == myDefaultTool ? null : now);
        old.Stop();
        now.Start();
      }
    }

    private GoInputEventArgs MakeInput(MouseEventArgs e) {
      GoInputEventArgs input = new GoInputEventArgs(ConvertViewToDoc(e.Location), e.Location, e.Button, Control.ModifierKeys);
      input.Delta = e.Delta;
      return input;
    }

    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      Focus();
      FirstInput = LastInput = MakeInput(e);
      IsMousePressed = true;
      IsDragged = false;
      Tool.DoMouseDown();
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      LastInput = MakeInput(e);
      if (IsMousePressed && !IsDragged) {
        Size drag = SystemInformation.DragSize;
        IsDragged = Math.Abs(e.X - FirstInput.ViewPoint.X) > drag.Width || Math.Abs(e.Y - FirstInput.ViewPoint.Y) > drag.Height;
      }
      Tool.DoMouseMove();
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      if (!IsMousePressed) return;
      LastInput = MakeInput(e);
      Tool.DoMouseUp();
      IsMousePressed = false;
    }

    protected override void OnMouseWheel(MouseEventArgs e) {
      base.OnMouseWheel(e);
      LastInput = MakeInput(e);
      Tool.DoMouseWheel();
    }

    protected override void OnMouseLeave(EventArgs e) {
      base.OnMouseLeave(e);
      SetHoverObject(null);
    }

    // With no button down, the object under the mouse and then its parents are asked OnMouseOver
    // until one handles it.
    internal void DoHover(PointF p) {
      GoObject hover = PickObject(p, false);
      SetHoverObject(hover);
      if (!IsMousePressed)
        for (GoObject obj = hover; obj != null && !obj.OnMouseOver(LastInput, this); obj = obj.Parent) {}
    }

    internal void RaiseObjectSingleClicked(GoObject obj) {
      OnObjectSingleClicked(new GoObjectEventArgs(obj, LastInput));
    }

    // Linking: a copy of NewLinkPrototype (a plain GoLink without one) joins the two ports.

    public GoObject NewLinkPrototype { get; set; }

    // The link of the prototype, made a plain GoLink when there is none yet.
    public GoLink NewGoLink {
      get {
        if (NewLinkPrototype == null) NewLinkPrototype = new GoLink();
        return (NewLinkPrototype as GoLink) ?? (NewLinkPrototype as GoLabeledLink)?.RealLink;
      }
    }

    internal void CreateLink(GoPort from, GoPort to) {
      GoObject link = (NewLinkPrototype != null ? NewLinkPrototype.Copy() : new GoLink());
      if (!(link is GoLink || link is GoLabeledLink)) return;
      StartTransaction();
      if (link is GoLabeledLink) { ((GoLabeledLink)link).FromPort = from; ((GoLabeledLink)link).ToPort = to; }
      else { ((GoLink)link).FromPort = from; ((GoLink)link).ToPort = to; }
      myDocument.Add(link);
      FinishTransaction("New Link");
    }

    // Undo and redo the document's last step (also Ctrl+Z and Ctrl+Y).
    public void Undo() { myDocument.Undo(); }

    public void Redo() { myDocument.Redo(); }

    public bool CanUndo() { return myDocument.CanUndo(); }

    public bool CanRedo() { return myDocument.CanRedo(); }

    public bool CanEditCopy() { return AllowCopy && mySelection.Count > 0; }

    public bool CanEditCut() { return AllowCopy && AllowDelete && mySelection.Count > 0; }

    public bool CanEditPaste() { return AllowInsert && ourClipboard.Count > 0; }

    // Double clicks and context (right-button) clicks, on an object or on the background.
    public event GoObjectEventHandler ObjectDoubleClicked;
    public event GoObjectEventHandler ObjectContextClicked;
    public event GoInputEventHandler BackgroundDoubleClicked;
    public event GoInputEventHandler BackgroundContextClicked;

    protected override void OnMouseDoubleClick(MouseEventArgs e) {
      base.OnMouseDoubleClick(e);
      LastInput = MakeInput(e);
      GoObject obj = PickObject(LastInput.DocPoint, false);
      if (obj != null) { if (ObjectDoubleClicked != null) ObjectDoubleClicked(this, new GoObjectEventArgs(obj, LastInput)); }
      else if (BackgroundDoubleClicked != null) BackgroundDoubleClicked(this, LastInput);
      GoText text = obj as GoText;
      if (text != null && text.Editable && AllowEdit) EditText(text);
    }

    // In-place editing: a text box over the text; Enter (Ctrl+Enter when Multiline) or leaving
    // the box sets the new text in a transaction, Escape drops the edit.
    public void EditText(GoText text) {
      TextBox box = new TextBox { Text = text.Text, Multiline = text.Multiline, Font = new Font(text.Font.FontFamily, text.Font.Size * DocScale, text.Font.Style) };
      Point p = ConvertDocToView(text.Position), q = ConvertDocToView(new PointF(text.Right, text.Bottom));
      box.Bounds = new Rectangle(p.X, p.Y, Math.Max(q.X - p.X + 20, 60), Math.Max(q.Y - p.Y, box.PreferredHeight));
      bool done = false;
      Action<bool> finish = ok => {
        if (done) return;
        done = true;
        Controls.Remove(box);
        if (ok && box.Text != text.Text) {
          myDocument.StartTransaction();
          text.Text = box.Text;
          myDocument.FinishTransaction("Text Edited");
        }
        Focus();
      };
      box.KeyDown += (s, e) => {
        if (e.KeyCode == Keys.Enter && (!box.Multiline || e.Control)) { e.SuppressKeyPress = true; finish(true); }
        else if (e.KeyCode == Keys.Escape) finish(false);
      };
      box.Leave += (s, e) => finish(true);
      Controls.Add(box);
      box.Focus();
      box.SelectAll();
    }

    internal void RaiseContextClicked(GoObject obj) {
      if (obj != null) { if (ObjectContextClicked != null) ObjectContextClicked(this, new GoObjectEventArgs(obj, LastInput)); }
      else if (BackgroundContextClicked != null) BackgroundContextClicked(this, LastInput);
    }

    // Dropping: an object dragged out of another view is copied to where it is dropped. With
    // ExternalDragDropsOnEnter the copy is made as the drag enters, and the view's dragging tool
    // moves it with the drag until the drop; leaving the view takes it out again.

    protected override void OnDragOver(DragEventArgs e) {
      base.OnDragOver(e);
      e.Effect = (AllowInsert && e.Data.GetDataPresent(typeof(GoObject).FullName) ? DragDropEffects.Copy : DragDropEffects.None);
      if (myDropping) { LastInput = DropInput(e); Tool.DoMouseMove(); }
    }

    protected override void OnDragEnter(DragEventArgs e) {
      base.OnDragEnter(e);
      OnDragOver(e);
      GoToolDragging tool = FindMouseTool(typeof(GoToolDragging), true) as GoToolDragging;
      if (!ExternalDragDropsOnEnter || tool == null || !AddDropped(e)) return;
      IsMousePressed = IsDragged = myDropping = true;
      tool.CurrentObject = mySelection.Primary;
      Tool = tool;
    }

    protected override void OnDragLeave(EventArgs e) {
      base.OnDragLeave(e);
      if (!myDropping) return;
      myDropping = IsMousePressed = false;
      Tool.DoCancelMouse();
      foreach (GoObject obj in new List<GoObject>(mySelection)) myDocument.Remove(obj);
      FinishTransaction("Drop");
    }

    protected override void OnDragDrop(DragEventArgs e) {
      base.OnDragDrop(e);
      if (myDropping) {
        LastInput = DropInput(e);
        Tool.DoMouseUp();
        myDropping = IsMousePressed = false;
      } else if (!AddDropped(e)) {
        return;
      }
      if (ExternalObjectsDropped != null) ExternalObjectsDropped(this, LastInput);
      FinishTransaction("Drop");
    }

    private GoInputEventArgs DropInput(DragEventArgs e) {
      Point p = PointToClient(new Point(e.X, e.Y));
      return new GoInputEventArgs(ConvertViewToDoc(p), p, System.Windows.Forms.MouseButtons.Left, Control.ModifierKeys);
    }

    // Starts a drop's transaction with a copy of the dragged object centred at the mouse, selected.
    private bool AddDropped(DragEventArgs e) {
      GoObject obj = e.Data.GetData(typeof(GoObject).FullName) as GoObject;
      if (obj == null || !AllowInsert || obj.Document == myDocument) return false;
      FirstInput = LastInput = DropInput(e);
      GoObject copy = obj.Copy();
      copy.Center = LastInput.DocPoint;
      StartTransaction();
      myDocument.Add(copy);
      mySelection.Select(copy);
      return true;
    }

    // The objects the mouse leaves and enters hear of it (OnEnterLeave), with their parents.
    private void SetHoverObject(GoObject obj) {
      if (obj == myHoverObject) return;
      GoObject from = myHoverObject;
      myHoverObject = obj;
      // The tooltip of the nearest node (or the object itself) that has one.
      string tip = null;
      for (GoObject o = obj; o != null && tip == null; o = o.Parent) tip = o.GetToolTip(this);
      if (tip != null) myToolTip.Show(tip, this, LastInput.ViewPoint.X, LastInput.ViewPoint.Y + 20, 5000);
      else myToolTip.Hide(this);
      for (GoObject o = from; o != null; o = o.Parent) o.OnEnterLeave(from, obj, this);
      for (GoObject o = obj; o != null; o = o.Parent) o.OnEnterLeave(from, obj, this);
      OnObjectEnterLeave(new GoObjectEnterLeaveEventArgs(from, obj));
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event GoObjectEventHandler ObjectSingleClicked;
    public event GoObjectEnterLeaveEventHandler ObjectEnterLeave;
    public event GoSelectionEventHandler ObjectGotSelection;
    public event GoSelectionEventHandler ObjectLostSelection;
    public event EventHandler SelectionStarting;
    public event EventHandler SelectionFinished;

    protected internal virtual void OnObjectGotSelection(GoSelectionEventArgs e) {
      if (ObjectGotSelection != null) ObjectGotSelection(this, e);
    }

    protected internal virtual void OnObjectLostSelection(GoSelectionEventArgs e) {
      if (ObjectLostSelection != null) ObjectLostSelection(this, e);
    }

    internal void RaiseSelectionStarting() {
      if (SelectionStarting != null) SelectionStarting(this, EventArgs.Empty);
    }

    internal void RaiseSelectionFinished() {
      if (SelectionFinished != null) SelectionFinished(this, EventArgs.Empty);
    }

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
      if (PropertyChanged != null) PropertyChanged(this, e);
    }

    protected virtual void OnObjectSingleClicked(GoObjectEventArgs e) {
      if (ObjectSingleClicked != null) ObjectSingleClicked(this, e);
    }

    protected virtual void OnObjectEnterLeave(GoObjectEnterLeaveEventArgs e) {
      if (ObjectEnterLeave != null) ObjectEnterLeave(this, e);
    }

    private GoDocument myDocument;
    private PointF myDocPosition;
    private float myDocScale = 1;
    private HScrollBar myHBar = new HScrollBar();
    private VScrollBar myVBar = new VScrollBar();
    private bool myHBarShown;
    private bool myVBarShown;
    private GoViewScrollBarVisibility myShowHBar = GoViewScrollBarVisibility.Needed;
    private GoViewScrollBarVisibility myShowVBar = GoViewScrollBarVisibility.Needed;
    private GoObject myHoverObject;
    private GoSelection mySelection;
    // The view's grid goes on past its bounds on every side.
    private GoGrid myGrid = new GoGrid { UnboundedSpots = GoObject.TopLeft | GoObject.BottomRight };
    private GoLayer myBackgroundLayer;
    private ToolTip myToolTip = new ToolTip();
    private GoDocument myViewObjects = new GoDocument();
    private GoTool myDefaultTool;
    private GoTool myTool;
    private bool myDropping;
    private Control myTopBar;
    private Control myLeftBar;
    private GoSheet mySheet = new GoSheet();
    private bool myBackgroundHasSheet;
    private GoViewSheetStyle mySheetStyle = GoViewSheetStyle.None;
  }

  // The selected objects of a view; the first is the primary one. The view's own selection
  // raises the view's selection events and repaints its handles.
  public class GoSelection : IGoCollection {
    internal GoSelection(GoView view, bool ofView) { myView = view; myOfView = ofView; }

    // A selection of objects of view that is not the view's own selection.
    public GoSelection(GoView view) : this(view, false) {}

    // The handles made for obj.
    public IEnumerable<GoObject> GetHandleEnumerable(GoObject obj) { return this.GetHandles(obj); }

    public GoView View { get { return myView; } }

    public int Count { get { return myObjects.Count; } }

    public GoObject Primary { get { return (myObjects.Count > 0 ? myObjects[0] : null); } }

    public bool Contains(GoObject obj) { return myObjects.Contains(obj); }

    public IEnumerator<GoObject> GetEnumerator() { return myObjects.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    // Makes obj the only selected object.
    public void Select(GoObject obj) {
      if (myObjects.Count == 1 && myObjects[0] == obj) return;
      Clear();
      Add(obj);
    }

    public GoObject[] CopyArray() { return myObjects.ToArray(); }

    // Adds obj to the selected objects.
    public void Add(GoObject obj) {
      if (obj == null || myObjects.Contains(obj)) return;
      myObjects.Add(obj);
      if (!myOfView) return;
      obj.SelectionObject.AddSelectionHandles(this, obj);
      myView.Invalidate();
      myView.OnObjectGotSelection(new GoSelectionEventArgs(obj));
    }

    public void Remove(GoObject obj) {
      if (!myObjects.Remove(obj) || !myOfView) return;
      obj.SelectionObject.RemoveSelectionHandles(this);
      myView.Invalidate();
      myView.OnObjectLostSelection(new GoSelectionEventArgs(obj));
    }

    public void Clear() {
      foreach (GoObject obj in myObjects.ToArray()) Remove(obj);
    }

    // The handles are drawn from the selection as it is, at the view's handle sizes.
    public void AddAllSelectionHandles() {
      if (!myOfView) return;
      foreach (GoObject obj in myObjects.ToArray()) obj.SelectionObject.AddSelectionHandles(this, obj);
      myView.Invalidate();
    }

    private GoView myView;
    private bool myOfView;
    private List<GoObject> myObjects = new List<GoObject>();
  }

  public enum GoViewScrollBarVisibility {
    Needed,
    Never,
    Visible,
    Vertical,
    HorizontalOnly
  }

  public class GoObjectEventArgs : EventArgs {
    public GoObjectEventArgs(GoObject obj) { GoObject = obj; }
    public GoObjectEventArgs(GoObject obj, GoInputEventArgs input) : this(obj) {
      if (input != null) { DocPoint = input.DocPoint; ViewPoint = input.ViewPoint; Buttons = input.Buttons; }
    }
    public GoObject GoObject { get; }
    // Where the mouse was.
    public PointF DocPoint { get; }
    public Point ViewPoint { get; }
    public MouseButtons Buttons { get; }
  }

  public delegate void GoObjectEventHandler(object sender, GoObjectEventArgs e);

  public class GoObjectEnterLeaveEventArgs : EventArgs {
    public GoObjectEnterLeaveEventArgs(GoObject from, GoObject to) { From = from; To = to; }
    public GoObject From { get; }
    public GoObject To { get; }
  }

  public delegate void GoObjectEnterLeaveEventHandler(object sender, GoObjectEnterLeaveEventArgs e);

  public enum GoViewGridStyle {
#if GOWEB
    // the web flavour's names
    Lines = 1, LinesHorizontal = 2, LinesVertical = 3, Dots = 4, Crosses = 5,
#endif
    None = 0,
    Line,
    HorizontalLine,
    VerticalLine,
    Dot,
    Cross
  }

  public enum GoViewSheetStyle {
    None,
    SheetWidth,
    SheetHeight,
    WholeSheet
  }

  [Flags]
  public enum GoViewDisableKeys {
    None = 0,
    ArrowMove = 1
  }

  public class GoInputEventArgs : EventArgs {
    // The web flavour has its own MouseButtons with the same values.
    public GoInputEventArgs(PointF docPoint, Point viewPoint, System.Windows.Forms.MouseButtons buttons, Keys modifiers) {
      DocPoint = docPoint;
      ViewPoint = viewPoint;
      Buttons = (MouseButtons)buttons;
      Modifiers = modifiers;
    }
    public PointF DocPoint { get; }
    public Point ViewPoint { get; }
    public MouseButtons Buttons { get; }
    public Keys Modifiers { get; }
    // The wheel's turn, for a wheel event.
    public int Delta { get; set; }
  }

  public delegate void GoInputEventHandler(object sender, GoInputEventArgs e);

  public class GoSelectionEventArgs : EventArgs {
    public GoSelectionEventArgs(GoObject obj) { GoObject = obj; }
    public GoObject GoObject { get; }
  }

  public delegate void GoSelectionEventHandler(object sender, GoSelectionEventArgs e);
}
