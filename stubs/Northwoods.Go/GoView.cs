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

namespace Northwoods.Go {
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
      mySelection = new GoSelection(this);
      Document = new GoDocument();
    }

    // The library's own version, "major.minor.build"; assigning a licence string keeps it as the key.
    public static string VersionName {
      get { return "1.0.0"; }
      set { LicenseKey = value; }
    }

    public static string LicenseKey { get; set; } = "";

    public GoDocument Document {
      get { return myDocument; }
      set {
        if (value == null || value == myDocument) return;
        if (myDocument != null) myDocument.Changed -= DocumentWasChanged;
        myDocument = value;
        myDocument.Changed += DocumentWasChanged;
        UpdateScrollBars();
        Invalidate();
      }
    }

    private void DocumentWasChanged(object sender, GoChangedEventArgs e) {
      OnDocumentChanged(sender, e);
    }

    protected virtual void OnDocumentChanged(object sender, GoChangedEventArgs e) {
      if (e.Hint == GoLayer.RemovedObject && e.GoObject != null) mySelection.Remove(e.GoObject);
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

    // The grid: cells of GridCellSizeWidth by GridCellSizeHeight from the grid origin, drawn as
    // lines when GridStyle is Line.
    public float GridCellSizeWidth { get { return myCellWidth; } set { myCellWidth = value; OnGridChanged(); } }
    public float GridCellSizeHeight { get { return myCellHeight; } set { myCellHeight = value; OnGridChanged(); } }
    public float GridOriginX { get { return myGridOriginX; } set { myGridOriginX = value; OnGridChanged(); } }
    public float GridOriginY { get { return myGridOriginY; } set { myGridOriginY = value; OnGridChanged(); } }
    public GoViewGridStyle GridStyle { get { return myGridStyle; } set { myGridStyle = value; OnGridChanged(); } }

    protected virtual void OnGridChanged() {
      Invalidate();
    }

    private void PaintGrid(Graphics g) {
      if (myGridStyle != GoViewGridStyle.Line || myCellWidth <= 0 || myCellHeight <= 0) return;
      RectangleF r = DocExtent;
      float x0 = myGridOriginX + (float)Math.Floor((r.Left - myGridOriginX) / myCellWidth) * myCellWidth;
      float y0 = myGridOriginY + (float)Math.Floor((r.Top - myGridOriginY) / myCellHeight) * myCellHeight;
      using (Pen pen = new Pen(Color.LightGray, 0)) {
        for (float x = x0; x <= r.Right; x += myCellWidth) g.DrawLine(pen, x, r.Top, x, r.Bottom);
        for (float y = y0; y <= r.Bottom; y += myCellHeight) g.DrawLine(pen, r.Left, y, r.Right, y);
      }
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
    }

    // Copies the selection and deletes it, with the links of deleted nodes.
    public virtual void EditCut() {
      if (!AllowCopy || !AllowDelete || mySelection.Count == 0) return;
      EditCopy();
      foreach (GoObject obj in new List<GoObject>(mySelection)) {
        if (obj is GoNode) {
          foreach (GoPort port in ((GoNode)obj).Ports) {
            foreach (GoLink link in new List<GoLink>(port.Links)) {
              GoObject top = link.TopLevelObject;
              myDocument.Remove(top);
              link.FromPort = null;
              link.ToPort = null;
            }
          }
        }
        myDocument.Remove(obj);
      }
    }

    // Adds a copy of what was copied, 10 units down and to the right, and selects it.
    public virtual void EditPaste() {
      if (!AllowInsert || ourClipboard.Count == 0) return;
      List<GoObject> pasted = CopyObjects(ourClipboard);
      mySelection.Clear();
      foreach (GoObject obj in pasted) {
        if (!(obj is GoLink || obj is GoLabeledLink)) obj.Position = new PointF(obj.Position.X + 10, obj.Position.Y + 10);
        myDocument.Add(obj);
      }
      foreach (GoObject obj in pasted) mySelection.Add(obj);
      ourClipboard = pasted;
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
        float w = s.Width - (myVBarShown ? myVBar.Width : 0);
        float h = s.Height - (myHBarShown ? myHBar.Height : 0);
        return new RectangleF(myDocPosition, new SizeF(Math.Max(0, w) / myDocScale, Math.Max(0, h) / myDocScale));
      }
    }

    private PointF LimitDocPosition(PointF p) {
      if (myDocument == null) return p;
      RectangleF doc = myDocument.Bounds;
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
      RectangleF doc = myDocument.Bounds;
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
      UpdateScrollBars();
      DocPosition = myDocPosition;
    }

    protected override void OnMouseWheel(MouseEventArgs e) {
      base.OnMouseWheel(e);
      DocPosition = new PointF(myDocPosition.X, myDocPosition.Y - e.Delta / 120f * 48 / myDocScale);
    }

    public PointF ConvertViewToDoc(Point p) {
      return new PointF(p.X / myDocScale + myDocPosition.X, p.Y / myDocScale + myDocPosition.Y);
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

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      Graphics g = e.Graphics;
      GraphicsState state = g.Save();
      g.SmoothingMode = SmoothingMode.AntiAlias;
      g.ScaleTransform(myDocScale, myDocScale);
      g.TranslateTransform(-myDocPosition.X, -myDocPosition.Y);
      PaintGrid(g);
      PaintObjects(g);
      PaintHandles(g);
      if (myMode == Mode.Linking) g.DrawLine(Pens.Black, myLinkStart.Center, myLinkEnd);
      g.Restore(state);
    }

    private void PaintObjects(Graphics g) {
      foreach (GoLayer layer in myDocument.Layers) {
        foreach (GoObject obj in layer) {
          if (obj.CanView()) obj.Paint(g, this);
        }
      }
    }

    private static readonly int[] HandleSpots = {
      GoObject.TopLeft, GoObject.MiddleTop, GoObject.TopRight, GoObject.MiddleRight,
      GoObject.BottomRight, GoObject.MiddleBottom, GoObject.BottomLeft, GoObject.MiddleLeft
    };

    private float HandleSize { get { return 6 / myDocScale; } }

    // A selected object that can be resized shows eight handles; any other, a box around it.
    private void PaintHandles(Graphics g) {
      float h = HandleSize;
      foreach (GoObject obj in mySelection) {
        RectangleF r = obj.Bounds;
        if (!AllowResize || !obj.CanResize()) {
          using (Pen pen = new Pen(Color.DodgerBlue, 2 / myDocScale)) g.DrawRectangle(pen, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
          continue;
        }
        foreach (int spot in HandleSpots) {
          PointF p = obj.GetSpotLocation(spot);
          g.FillRectangle(Brushes.DodgerBlue, p.X - h / 2, p.Y - h / 2, h, h);
          g.DrawRectangle(Pens.Black, p.X - h / 2, p.Y - h / 2, h, h);
        }
      }
    }

    // The resize handle of the primary selection at the document point p, else NoSpot.
    private int PickHandle(PointF p) {
      GoObject obj = mySelection.Primary;
      if (obj == null || !AllowResize || !obj.CanResize()) return GoObject.NoSpot;
      float h = HandleSize;
      foreach (int spot in HandleSpots) {
        PointF s = obj.GetSpotLocation(spot);
        if (Math.Abs(p.X - s.X) <= h && Math.Abs(p.Y - s.Y) <= h) return spot;
      }
      return GoObject.NoSpot;
    }

    // Printing: the whole document, scaled down to fit the page's margins when needed.

    public virtual void Print() {
      using (PrintDocument pd = new PrintDocument()) {
        pd.PrintPage += PrintDocumentPage;
        pd.Print();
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
      float d = (e.Control ? ArrowMoveLarge : ArrowMoveSmall), dx = 0, dy = 0;
      switch (e.KeyCode) {
        case Keys.Left: dx = -d; break;
        case Keys.Right: dx = d; break;
        case Keys.Up: dy = -d; break;
        case Keys.Down: dy = d; break;
        default: return;
      }
      if (!AllowMove) return;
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
        foreach (GoObject obj in layer) {
          GoObject picked = obj.Pick(p, selectableOnly);
          if (picked != null) found = picked;
        }
      }
      return found;
    }

    // A press on a handle of the primary selection starts a resize; anywhere else it selects the
    // selectable object there, or clears the selection. Dragging from a port draws a new link
    // (AllowLink), dragging a selected object moves it (AllowMove), or, where moving is off,
    // drags a copy of it out to another view (AllowDragOut).
    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      Focus();
      myMouseDownPoint = e.Location;
      myMouseDown = true;
      myMode = Mode.None;
      if (e.Button != MouseButtons.Left) return;
      PointF p = ConvertViewToDoc(e.Location);
      myDragPoint = p;
      myResizeHandle = PickHandle(p);
      if (myResizeHandle != GoObject.NoSpot) {
        myMode = Mode.Resizing;
        myResizing = mySelection.Primary;
        myResizeOriginal = myResizing.Bounds;
        myResizing.DoResize(this, myResizeOriginal, p, myResizeHandle, GoInputState.Start, MinimumResizeSize, MaximumResizeSize);
        return;
      }
      myLinkStart = (AllowLink ? PickObject(p, false) as GoPort : null);
      if (myLinkStart != null && !myLinkStart.CanLinkFrom()) myLinkStart = null;
      GoObject obj = PickObject(p, true);
      if (obj != null) mySelection.Select(obj);
      else mySelection.Clear();
    }

    private static readonly SizeF MinimumResizeSize = new SizeF(1, 1);
    private static readonly SizeF MaximumResizeSize = new SizeF(1e6f, 1e6f);

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      PointF p = ConvertViewToDoc(e.Location);
      if (myMode == Mode.None && myMouseDown && (e.Button & MouseButtons.Left) != 0 && Dragged(e.Location)) {
        GoObject primary = mySelection.Primary;
        if (myLinkStart != null) {
          myMode = Mode.Linking;
        } else if (primary != null && AllowMove && primary.Movable) {
          myMode = Mode.Moving;
        } else if (primary != null && AllowDragOut) {
          myMouseDown = false;
          DoDragDrop(new DataObject(typeof(GoObject).FullName, primary), DragDropEffects.Copy);
          return;
        }
      }
      switch (myMode) {
        case Mode.Resizing:
          myResizing.DoResize(this, myResizeOriginal, p, myResizeHandle, GoInputState.Continue, MinimumResizeSize, MaximumResizeSize);
          return;
        case Mode.Linking:
          myLinkEnd = p;
          Invalidate();
          return;
        case Mode.Moving:
          if (DragsRealtime) {
            MoveSelection(p.X - myDragPoint.X, p.Y - myDragPoint.Y);
            myDragPoint = p;
          }
          return;
      }
      SetHoverObject(PickObject(p, false));
    }

    private bool Dragged(Point p) {
      Size drag = SystemInformation.DragSize;
      return Math.Abs(p.X - myMouseDownPoint.X) > drag.Width || Math.Abs(p.Y - myMouseDownPoint.Y) > drag.Height;
    }

    private void MoveSelection(float dx, float dy) {
      foreach (GoObject obj in new List<GoObject>(mySelection)) {
        if (obj.Movable) obj.Position = new PointF(obj.Position.X + dx, obj.Position.Y + dy);
      }
    }

    protected override void OnMouseLeave(EventArgs e) {
      base.OnMouseLeave(e);
      SetHoverObject(null);
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      if (!myMouseDown) return;
      myMouseDown = false;
      PointF p = ConvertViewToDoc(e.Location);
      Mode mode = myMode;
      myMode = Mode.None;
      switch (mode) {
        case Mode.Resizing:
          GoObject resized = myResizing;
          myResizing = null;
          resized.DoResize(this, myResizeOriginal, p, myResizeHandle, GoInputState.Finish, MinimumResizeSize, MaximumResizeSize);
          return;
        case Mode.Linking:
          GoPort to = PickObject(p, false) as GoPort;
          if (to != null && to != myLinkStart && to.CanLinkTo()) CreateLink(myLinkStart, to);
          Invalidate();
          return;
        case Mode.Moving:
          if (!DragsRealtime) MoveSelection(p.X - myDragPoint.X, p.Y - myDragPoint.Y);
          return;
      }
      if (Dragged(e.Location)) return;
      GoObject obj = PickObject(p, false);
      if (obj != null) OnObjectSingleClicked(new GoObjectEventArgs(obj));
    }

    // Linking: a copy of NewLinkPrototype (a plain GoLink without one) joins the two ports.

    public GoObject NewLinkPrototype { get; set; }

    private void CreateLink(GoPort from, GoPort to) {
      GoObject link = (NewLinkPrototype != null ? NewLinkPrototype.Copy() : new GoLink());
      if (link is GoLabeledLink) { ((GoLabeledLink)link).FromPort = from; ((GoLabeledLink)link).ToPort = to; }
      else if (link is GoLink) { ((GoLink)link).FromPort = from; ((GoLink)link).ToPort = to; }
      else return;
      myDocument.Add(link);
    }

    // Dropping: an object dragged out of another view is copied to where it is dropped.

    protected override void OnDragOver(DragEventArgs e) {
      base.OnDragOver(e);
      e.Effect = (AllowInsert && e.Data.GetDataPresent(typeof(GoObject).FullName) ? DragDropEffects.Copy : DragDropEffects.None);
    }

    protected override void OnDragEnter(DragEventArgs e) {
      base.OnDragEnter(e);
      OnDragOver(e);
    }

    protected override void OnDragDrop(DragEventArgs e) {
      base.OnDragDrop(e);
      GoObject obj = e.Data.GetData(typeof(GoObject).FullName) as GoObject;
      if (obj == null || !AllowInsert || obj.Document == myDocument) return;
      GoObject copy = obj.Copy();
      copy.Center = ConvertViewToDoc(PointToClient(new Point(e.X, e.Y)));
      myDocument.Add(copy);
      mySelection.Select(copy);
    }

    // The objects the mouse leaves and enters hear of it (OnEnterLeave), with their parents.
    private void SetHoverObject(GoObject obj) {
      if (obj == myHoverObject) return;
      GoObject from = myHoverObject;
      myHoverObject = obj;
      for (GoObject o = from; o != null; o = o.Parent) o.OnEnterLeave(from, obj, this);
      for (GoObject o = obj; o != null; o = o.Parent) o.OnEnterLeave(from, obj, this);
      OnObjectEnterLeave(new GoObjectEnterLeaveEventArgs(from, obj));
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event GoObjectEventHandler ObjectSingleClicked;
    public event GoObjectEnterLeaveEventHandler ObjectEnterLeave;
    public event GoSelectionEventHandler ObjectGotSelection;

    protected internal virtual void OnObjectGotSelection(GoSelectionEventArgs e) {
      if (ObjectGotSelection != null) ObjectGotSelection(this, e);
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
    private Point myMouseDownPoint;
    private bool myMouseDown;
    private GoObject myHoverObject;
    private GoSelection mySelection;
    private GoObject myResizing;
    private RectangleF myResizeOriginal;
    private int myResizeHandle;
    private float myCellWidth = 50;
    private float myCellHeight = 50;
    private float myGridOriginX;
    private float myGridOriginY;
    private GoViewGridStyle myGridStyle = GoViewGridStyle.None;
    private enum Mode { None, Resizing, Linking, Moving }
    private Mode myMode;
    private PointF myDragPoint;
    private GoPort myLinkStart;
    private PointF myLinkEnd;
  }

  // The selected objects of a view; the first is the primary one.
  public class GoSelection : IEnumerable<GoObject> {
    internal GoSelection(GoView view) { myView = view; }

    public int Count { get { return myObjects.Count; } }

    public GoObject Primary { get { return (myObjects.Count > 0 ? myObjects[0] : null); } }

    public bool Contains(GoObject obj) { return myObjects.Contains(obj); }

    public IEnumerator<GoObject> GetEnumerator() { return myObjects.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    // Makes obj the only selected object.
    public void Select(GoObject obj) {
      if (myObjects.Count == 1 && myObjects[0] == obj) return;
      myObjects.Clear();
      if (obj != null) myObjects.Add(obj);
      myView.Invalidate();
      if (obj != null) myView.OnObjectGotSelection(new GoSelectionEventArgs(obj));
    }

    // Adds obj to the selected objects.
    public void Add(GoObject obj) {
      if (obj == null || myObjects.Contains(obj)) return;
      myObjects.Add(obj);
      myView.Invalidate();
      myView.OnObjectGotSelection(new GoSelectionEventArgs(obj));
    }

    public void Remove(GoObject obj) {
      if (myObjects.Remove(obj)) myView.Invalidate();
    }

    public void Clear() {
      if (myObjects.Count == 0) return;
      myObjects.Clear();
      myView.Invalidate();
    }

    private GoView myView;
    private List<GoObject> myObjects = new List<GoObject>();
  }

  public enum GoViewScrollBarVisibility {
    Needed,
    Never,
    Visible
  }

  public class GoObjectEventArgs : EventArgs {
    public GoObjectEventArgs(GoObject obj) { GoObject = obj; }
    public GoObject GoObject { get; }
  }

  public delegate void GoObjectEventHandler(object sender, GoObjectEventArgs e);

  public class GoObjectEnterLeaveEventArgs : EventArgs {
    public GoObjectEnterLeaveEventArgs(GoObject from, GoObject to) { From = from; To = to; }
    public GoObject From { get; }
    public GoObject To { get; }
  }

  public delegate void GoObjectEnterLeaveEventHandler(object sender, GoObjectEnterLeaveEventArgs e);

  public enum GoViewGridStyle {
    None,
    Line
  }

  public class GoInputEventArgs : EventArgs {
    public GoInputEventArgs(PointF docPoint, Point viewPoint, MouseButtons buttons, Keys modifiers) {
      DocPoint = docPoint;
      ViewPoint = viewPoint;
      Buttons = buttons;
      Modifiers = modifiers;
    }
    public PointF DocPoint { get; }
    public Point ViewPoint { get; }
    public MouseButtons Buttons { get; }
    public Keys Modifiers { get; }
  }

  public delegate void GoInputEventHandler(object sender, GoInputEventArgs e);

  public class GoSelectionEventArgs : EventArgs {
    public GoSelectionEventArgs(GoObject obj) { GoObject = obj; }
    public GoObject GoObject { get; }
  }

  public delegate void GoSelectionEventHandler(object sender, GoSelectionEventArgs e);
}
