/*
 * Builds a shape-editing window around one GoView: the constructor adds two extra document layers
 * and an undo manager, then seeds a few sample nodes. Menu and mouse handlers either add shapes at
 * the centre of the visible area, switch the view's active tool for drawing polygons, strokes or
 * rotation, or wrap document edits in transactions so that each action undoes as one step. A
 * second GoOverview control can take the view's place, and while it shows, the Edit and Insert
 * menus are disabled. A one-shot System.Threading.Timer re-arms itself after each tick to animate
 * pie shapes on the UI thread. Random colours come from one shared Random instance.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Layout;
using Northwoods.Go.Instruments;
using PointF = System.Drawing.PointF;

namespace Shaper {
public class MainForm : Form {

  private MainMenu mainMenu1;
  private MenuItem TriangleMenuItem;
  private MenuItem RectangleMenuItem;
  private MenuItem ParallelogramMenuItem;
  private MenuItem HexagonMenuItem;
  private MenuItem OctagonMenuItem;
  private MenuItem RoundedRectMenuItem;
  private MenuItem TrapezoidMenuItem;
  private MenuItem CubeMenuItem;
  private MenuItem CylinderMenuItem;
  private MenuItem DiamondMenuItem;
  private MenuItem PieMenuItem;
  private MenuItem menuItem10;
  private MenuItem menuItem11;
  private MenuItem CutMenuItem;
  private MenuItem CopyMenuItem;
  private MenuItem PasteMenuItem;
  private MenuItem UndoMenuItem;
  private MenuItem RedoMenuItem;
  private MenuItem GroupMenuItem;
  private MenuItem UngroupMenuItem;
  private MenuItem ZoomInMenuItem;
  private MenuItem ZoomOutMenuItem;
  private MenuItem ZoomNormalMenuItem;
  private MenuItem OverviewMenuItem;

  private GoView goView1 = null;
  private MenuItem EditMenu;
  private MenuItem InsertMenu;
  private MenuItem ViewMenu;
  private GoOverview goOverview1;
  private MenuItem BezierPolygonMenuItem;
  private MenuItem LinePolygonMenuItem;
  private MenuItem PropertiesMenuItem;
  private MenuItem RotateDocMenuItem;
  private MenuItem TestMenuItem;
  private MenuItem PolygonLayerMenuItem;
  private MenuItem StrokeLayerMenuItem;
  private MenuItem menuItem1;
  private MenuItem AnimationMenuItem;
  private MenuItem ExitMenuItem;
  private MenuItem menuItem3;
  private MenuItem StrokeMenuItem;

  /// <summary>
  /// Shared by every random colour, brush, pen and test-geometry call, so all of them draw from one
  /// sequence.
  /// </summary>
  private Random myRandom = new Random();
  /// <summary>
  /// Set to whichever of the canvas or the overview is currently shown.
  /// </summary>
  private GoView myCurrentView = null;
  /// <summary>
  /// Created in the constructor just before the default layer, so polygons sit behind ordinary
  /// shapes; the stroke layer is created just after it.
  /// </summary>
  private GoLayer myPolygonLayer = null;
  private GoLayer myStrokeLayer = null;

  /// <summary>
  /// Captured while the form is constructed, so it holds the thread that owns the form; timer
  /// callbacks compare against it before touching controls.
  /// </summary>
  private Thread myOriginalThread = Thread.CurrentThread;
  /// <summary>
  /// Null while the animation is stopped; timer_Tick checks this so a callback that was already
  /// queued does nothing after a stop.
  /// </summary>
  private System.Threading.Timer myTimer = null;
  /// <summary>
  /// Ticks left before the animation stops itself; it is counted down once per tick.
  /// </summary>
  private int myTimerCount = 0;
  private Brush[] myBrushes = null;
  private GoRectangle myRectangle = new GoRectangle();
  private Brush myBrush = new SolidBrush(Color.White);
  private Font myFont = new Font("Microsoft Sans Serif", 12, FontStyle.Regular);


  public MainForm() {
    Northwoods.Go.GoView.VersionName = "GOVIEW_LICENSE_KEY";
    Northwoods.Go.Layout.GoLayout.VersionName = "GOLAYOUT_LICENSE_KEY";
    Northwoods.Go.Instruments.GoInstruments.VersionName = "GOINSTRUMENTS_LICENSE_KEY";

    InitializeComponent();

    this.goView1 = new GoView();
    // The view is docked to fill the form, so it resizes along with the window.
    this.goView1.Bounds = this.ClientRectangle;
    this.goView1.Dock = DockStyle.Fill;
    this.goView1.DragsRealtime = true;
    this.goView1.BackgroundDoubleClicked += new GoInputEventHandler(goView1_BackgroundDoubleClicked);
    this.goView1.BackgroundContextClicked += new GoInputEventHandler(goView1_BackgroundContextClicked);
    this.goView1.ObjectDoubleClicked += new GoObjectEventHandler(goView1_ObjectDoubleClicked);
    this.goView1.ObjectContextClicked += new GoObjectEventHandler(goView1_ObjectContextClicked);
    this.Controls.Add(goView1);

    GoDocument doc = goView1.Document;

    // The polygon layer is placed before the default layer and the stroke layer after it, giving a
    // back-to-front order of polygons, ordinary objects, then strokes.
    myPolygonLayer = doc.Layers.CreateNewLayerBefore(doc.DefaultLayer);
    myStrokeLayer = doc.Layers.CreateNewLayerAfter(doc.DefaultLayer);

    // to try using an undo manager
    doc.UndoManager = new GoUndoManager();
    // With the limit at 20, edits beyond the twentieth most recent can no longer be undone.
    doc.UndoManager.MaximumEditCount = 20;

    // install tool tips on some objects
    GoBasicNode n1 = new GoBasicNode();
    n1.Text = "with tooltip";
    n1.Label.Editable = true;
    n1.Label.Wrapping = true;
    n1.Location = new PointF(100, 100);
    n1.ToolTipText = "a ToolTip!";
    doc.Add(n1);
    
    GoTextNode n2 = new GoTextNode();
    n2.Text = "longer tooltip";
    n2.Label.Editable = true;
    n2.Label.Wrapping = true;
    n2.Location = new PointF(100, 200);
    n2.ToolTipText = "another ToolTip, that is much longer";
    doc.Add(n2);
    
    GoBasicNode n3 = new GoBasicNode();
    n3.Text = "no tooltip";
    n3.Label.Editable = true;
    n3.Location = new PointF(50, 150);
    doc.Add(n3);

    // Added like any other object, so it lands in the default layer between the polygon and stroke
    // layers.
    NeedleMeterElliptical n4 = new NeedleMeterElliptical();
    n4.Bounds = new RectangleF(170, 240, 200, 200);
    doc.Add(n4);
  }

  protected override void Dispose(bool disposing) {
    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    this.mainMenu1 = new MainMenu();
    this.EditMenu = new MenuItem();
    this.TestMenuItem = new MenuItem();
    this.RotateDocMenuItem = new MenuItem();
    this.GroupMenuItem = new MenuItem();
    this.UngroupMenuItem = new MenuItem();
    this.menuItem10 = new MenuItem();
    this.UndoMenuItem = new MenuItem();
    this.RedoMenuItem = new MenuItem();
    this.menuItem11 = new MenuItem();
    this.CutMenuItem = new MenuItem();
    this.CopyMenuItem = new MenuItem();
    this.PasteMenuItem = new MenuItem();
    this.PropertiesMenuItem = new MenuItem();
    this.InsertMenu = new MenuItem();
    this.CylinderMenuItem = new MenuItem();
    this.CubeMenuItem = new MenuItem();
    this.OctagonMenuItem = new MenuItem();
    this.HexagonMenuItem = new MenuItem();
    this.PieMenuItem = new MenuItem();
    this.TrapezoidMenuItem = new MenuItem();
    this.ParallelogramMenuItem = new MenuItem();
    this.DiamondMenuItem = new MenuItem();
    this.RoundedRectMenuItem = new MenuItem();
    this.RectangleMenuItem = new MenuItem();
    this.TriangleMenuItem = new MenuItem();
    this.StrokeMenuItem = new MenuItem();
    this.BezierPolygonMenuItem = new MenuItem();
    this.LinePolygonMenuItem = new MenuItem();
    this.ViewMenu = new MenuItem();
    this.AnimationMenuItem = new MenuItem();
    this.PolygonLayerMenuItem = new MenuItem();
    this.StrokeLayerMenuItem = new MenuItem();
    this.menuItem1 = new MenuItem();
    this.ZoomInMenuItem = new MenuItem();
    this.ZoomOutMenuItem = new MenuItem();
    this.ZoomNormalMenuItem = new MenuItem();
    this.OverviewMenuItem = new MenuItem();
    this.ExitMenuItem = new MenuItem();
    this.menuItem3 = new MenuItem();
    // 
    // mainMenu1
    // 
    this.mainMenu1.MenuItems.Add(this.EditMenu);
    this.mainMenu1.MenuItems.Add(this.InsertMenu);
    this.mainMenu1.MenuItems.Add(this.ViewMenu);
    // 
    // EditMenu
    // 
    this.EditMenu.MenuItems.Add(this.ExitMenuItem);
    this.EditMenu.MenuItems.Add(this.menuItem3);
    this.EditMenu.MenuItems.Add(this.TestMenuItem);
    this.EditMenu.MenuItems.Add(this.RotateDocMenuItem);
    this.EditMenu.MenuItems.Add(this.GroupMenuItem);
    this.EditMenu.MenuItems.Add(this.UngroupMenuItem);
    this.EditMenu.MenuItems.Add(this.menuItem10);
    this.EditMenu.MenuItems.Add(this.UndoMenuItem);
    this.EditMenu.MenuItems.Add(this.RedoMenuItem);
    this.EditMenu.MenuItems.Add(this.menuItem11);
    this.EditMenu.MenuItems.Add(this.CutMenuItem);
    this.EditMenu.MenuItems.Add(this.CopyMenuItem);
    this.EditMenu.MenuItems.Add(this.PasteMenuItem);
    this.EditMenu.MenuItems.Add(this.PropertiesMenuItem);
    this.EditMenu.Text = "Edit";
    this.EditMenu.Popup += new EventHandler(this.EditMenu_Popup);
    // 
    // TestMenuItem
    // 
    this.TestMenuItem.Text = "Test";
    this.TestMenuItem.Click += new EventHandler(this.TestMenuItem_Click);
    // 
    // RotateDocMenuItem
    // 
    this.RotateDocMenuItem.Text = "Rotate Doc";
    this.RotateDocMenuItem.Click += new EventHandler(this.RotateDocMenuItem_Click);
    // 
    // GroupMenuItem
    // 
    this.GroupMenuItem.Text = "Group";
    this.GroupMenuItem.Click += new EventHandler(this.GroupMenuItem_Click);
    // 
    // UngroupMenuItem
    // 
    this.UngroupMenuItem.Text = "Ungroup";
    this.UngroupMenuItem.Click += new EventHandler(this.UngroupMenuItem_Click);
    // 
    // menuItem10
    // 
    this.menuItem10.Text = "-";
    // 
    // UndoMenuItem
    // 
    this.UndoMenuItem.Text = "Undo";
    this.UndoMenuItem.Click += new EventHandler(this.UndoMenuItem_Click);
    // 
    // RedoMenuItem
    // 
    this.RedoMenuItem.Text = "Redo";
    this.RedoMenuItem.Click += new EventHandler(this.RedoMenuItem_Click);
    // 
    // menuItem11
    // 
    this.menuItem11.Text = "-";
    // 
    // CutMenuItem
    // 
    this.CutMenuItem.Text = "Cut";
    this.CutMenuItem.Click += new EventHandler(this.CutMenuItem_Click);
    // 
    // CopyMenuItem
    // 
    this.CopyMenuItem.Text = "Copy";
    this.CopyMenuItem.Click += new EventHandler(this.CopyMenuItem_Click);
    // 
    // PasteMenuItem
    // 
    this.PasteMenuItem.Text = "Paste";
    this.PasteMenuItem.Click += new EventHandler(this.PasteMenuItem_Click);
    // 
    // PropertiesMenuItem
    // 
    this.PropertiesMenuItem.Text = "Properties";
    this.PropertiesMenuItem.Click += new EventHandler(this.PropertiesMenuItem_Click);
    // 
    // InsertMenu
    // 
    this.InsertMenu.MenuItems.Add(this.CylinderMenuItem);
    this.InsertMenu.MenuItems.Add(this.CubeMenuItem);
    this.InsertMenu.MenuItems.Add(this.OctagonMenuItem);
    this.InsertMenu.MenuItems.Add(this.HexagonMenuItem);
    this.InsertMenu.MenuItems.Add(this.PieMenuItem);
    this.InsertMenu.MenuItems.Add(this.TrapezoidMenuItem);
    this.InsertMenu.MenuItems.Add(this.ParallelogramMenuItem);
    this.InsertMenu.MenuItems.Add(this.DiamondMenuItem);
    this.InsertMenu.MenuItems.Add(this.RoundedRectMenuItem);
    this.InsertMenu.MenuItems.Add(this.RectangleMenuItem);
    this.InsertMenu.MenuItems.Add(this.TriangleMenuItem);
    this.InsertMenu.MenuItems.Add(this.StrokeMenuItem);
    this.InsertMenu.MenuItems.Add(this.BezierPolygonMenuItem);
    this.InsertMenu.MenuItems.Add(this.LinePolygonMenuItem);
    this.InsertMenu.Text = "Insert";
    // 
    // CylinderMenuItem
    // 
    this.CylinderMenuItem.Text = "Cylinder";
    this.CylinderMenuItem.Click += new EventHandler(this.CylinderMenuItem_Click);
    // 
    // CubeMenuItem
    // 
    this.CubeMenuItem.Text = "Cube";
    this.CubeMenuItem.Click += new EventHandler(this.CubeMenuItem_Click);
    // 
    // OctagonMenuItem
    // 
    this.OctagonMenuItem.Text = "Octagon";
    this.OctagonMenuItem.Click += new EventHandler(this.OctagonMenuItem_Click);
    // 
    // HexagonMenuItem
    // 
    this.HexagonMenuItem.Text = "Hexagon";
    this.HexagonMenuItem.Click += new EventHandler(this.HexagonMenuItem_Click);
    // 
    // PieMenuItem
    // 
    this.PieMenuItem.Text = "Pie";
    this.PieMenuItem.Click += new EventHandler(this.PieMenuItem_Click);
    // 
    // TrapezoidMenuItem
    // 
    this.TrapezoidMenuItem.Text = "Trapezoid";
    this.TrapezoidMenuItem.Click += new EventHandler(this.TrapezoidMenuItem_Click);
    // 
    // ParallelogramMenuItem
    // 
    this.ParallelogramMenuItem.Text = "Parallelogram";
    this.ParallelogramMenuItem.Click += new EventHandler(this.ParallelogramMenuItem_Click);
    // 
    // DiamondMenuItem
    // 
    this.DiamondMenuItem.Text = "Diamond";
    this.DiamondMenuItem.Click += new EventHandler(this.DiamondMenuItem_Click);
    // 
    // RoundedRectMenuItem
    // 
    this.RoundedRectMenuItem.Text = "Rounded Rect";
    this.RoundedRectMenuItem.Click += new EventHandler(this.RoundedRectMenuItem_Click);
    // 
    // RectangleMenuItem
    // 
    this.RectangleMenuItem.Text = "Rectangle";
    this.RectangleMenuItem.Click += new EventHandler(this.RectangleMenuItem_Click);
    // 
    // TriangleMenuItem
    // 
    this.TriangleMenuItem.Text = "Triangle";
    this.TriangleMenuItem.Click += new EventHandler(this.TriangleMenuItem_Click);
    // 
    // StrokeMenuItem
    // 
    this.StrokeMenuItem.Text = "Stroke";
    this.StrokeMenuItem.Click += new EventHandler(this.StrokeMenuItem_Click);
    // 
    // BezierPolygonMenuItem
    // 
    this.BezierPolygonMenuItem.Text = "Bezier Polygon";
    this.BezierPolygonMenuItem.Click += new EventHandler(this.BezierPolygonMenuItem_Click);
    // 
    // LinePolygonMenuItem
    // 
    this.LinePolygonMenuItem.Text = "Line Polygon";
    this.LinePolygonMenuItem.Click += new EventHandler(this.LinePolygonMenuItem_Click);
    // 
    // ViewMenu
    // 
    this.ViewMenu.MenuItems.Add(this.AnimationMenuItem);
    this.ViewMenu.MenuItems.Add(this.PolygonLayerMenuItem);
    this.ViewMenu.MenuItems.Add(this.StrokeLayerMenuItem);
    this.ViewMenu.MenuItems.Add(this.menuItem1);
    this.ViewMenu.MenuItems.Add(this.ZoomInMenuItem);
    this.ViewMenu.MenuItems.Add(this.ZoomOutMenuItem);
    this.ViewMenu.MenuItems.Add(this.ZoomNormalMenuItem);
    this.ViewMenu.MenuItems.Add(this.OverviewMenuItem);
    this.ViewMenu.Text = "View";
    // 
    // AnimationMenuItem
    // 
    this.AnimationMenuItem.Text = "Start Animation";
    this.AnimationMenuItem.Click += new EventHandler(this.AnimationMenuItem_Click);
    // 
    // PolygonLayerMenuItem
    // 
    this.PolygonLayerMenuItem.Checked = true;
    this.PolygonLayerMenuItem.Text = "Polygon Layer";
    this.PolygonLayerMenuItem.Click += new EventHandler(this.PolygonLayerMenuItem_Click);
    // 
    // StrokeLayerMenuItem
    // 
    this.StrokeLayerMenuItem.Checked = true;
    this.StrokeLayerMenuItem.Text = "Stroke Layer";
    this.StrokeLayerMenuItem.Click += new EventHandler(this.StrokeLayerMenuItem_Click);
    // 
    // menuItem1
    // 
    this.menuItem1.Text = "-";
    // 
    // ZoomInMenuItem
    // 
    this.ZoomInMenuItem.Text = "Zoom In";
    this.ZoomInMenuItem.Click += new EventHandler(this.ZoomInMenuItem_Click);
    // 
    // ZoomOutMenuItem
    // 
    this.ZoomOutMenuItem.Text = "Zoom Out";
    this.ZoomOutMenuItem.Click += new EventHandler(this.ZoomOutMenuItem_Click);
    // 
    // ZoomNormalMenuItem
    // 
    this.ZoomNormalMenuItem.Text = "Zoom Normal";
    this.ZoomNormalMenuItem.Click += new EventHandler(this.ZoomNormalMenuItem_Click);
    // 
    // OverviewMenuItem
    // 
    this.OverviewMenuItem.Text = "Overview";
    this.OverviewMenuItem.Click += new EventHandler(this.OverviewMenuItem_Click);
    // 
    // ExitMenuItem
    // 
    this.ExitMenuItem.Text = "Exit";
    this.ExitMenuItem.Click += new EventHandler(this.ExitMenuItem_Click);
    // 
    // menuItem3
    // 
    this.menuItem3.Text = "-";
    // 
    // MainForm
    // 
    this.Menu = this.mainMenu1;
    this.Text = "Shaper";
    this.WindowState = FormWindowState.Maximized;
  }

  [STAThread]
  private static void Main() {
    // Stored in the static App field before the message loop starts, so other code can reach the
    // running form through MainForm.App.
    App = new MainForm();
    Application.Run(App);
  }
  public static MainForm App = null;

  public GoLayer PolygonLayer {
    get { return myPolygonLayer; }
  }
  public GoLayer StrokeLayer {
    get { return myStrokeLayer; }
  }

  private void goView1_BackgroundDoubleClicked(object sender,
                                               GoInputEventArgs evt) {
    // A double-click on empty space starts panning from the clicked view point instead of changing
    // the selection.
    GoToolPanning panningtool = new GoToolPanning(this.goView1);
    panningtool.Origin = evt.ViewPoint;
    this.goView1.Tool = panningtool;
  }

  private void goView1_BackgroundContextClicked(object sender,
                                                GoInputEventArgs evt) {
    // The menu is rebuilt on every right-click, and each entry reuses an existing handler.
    GoContextMenu contextMenu = new GoContextMenu(this.goView1);

    // background paste
    MenuItem item = new MenuItem();
    item.Text = "Paste";
    item.Click += new EventHandler(PasteHereMenuItem_Click);
    contextMenu.MenuItems.Add(item);

    // background create polygon
    item = new MenuItem();
    item.Text = "New Polygon";
    item.Click += new EventHandler(BezierPolygonMenuItem_Click);
    contextMenu.MenuItems.Add(item);

    // background create stroke
    item = new MenuItem();
    item.Text = "New Stroke";
    item.Click += new EventHandler(StrokeMenuItem_Click);
    contextMenu.MenuItems.Add(item);

    contextMenu.Show(this.goView1, evt.ViewPoint);
  }

  private void PasteHereMenuItem_Click(Object sender, EventArgs evt) {
    // Captured before pasting, so it is the document point of the right-click that opened the
    // menu.
    PointF here = this.goView1.LastInput.DocPoint;
    this.goView1.StartTransaction();
    this.goView1.EditPaste();
    RectangleF bounds = GoDocument.ComputeBounds(this.goView1.Selection, this.goView1);
    // The offset moves the centre of the selection's bounds onto the click point. For example,
    // with the click at (300,200) and bounds (100,100,40,60), the centre is (120,130) and the
    // offset is (180,70).
    SizeF deltaSize = new SizeF(here.X - (bounds.X + bounds.Width/2), here.Y - (bounds.Y + bounds.Height/2));
    // Runs inside the same transaction as the paste, so one undo removes both the paste and the
    // move.
    this.goView1.MoveSelection(this.goView1.Selection, deltaSize, true);
    this.goView1.FinishTransaction("Context Paste");
  }

  private void goView1_ObjectDoubleClicked(object sender,
                                           GoObjectEventArgs evt) {
    RandomizeColor(evt.GoObject);
  }

  private void goView1_ObjectContextClicked(object sender,
                                            GoObjectEventArgs evt) {
    GoContextMenu contextMenu = new GoContextMenu(this.goView1);

    // object properties
    MenuItem item = new MenuItem();
    item.Text = "Properties";
    item.Click += new EventHandler(PropertiesMenuItem_Click);
    contextMenu.MenuItems.Add(item);

    // object copy
    item = new MenuItem();
    item.Text = "Copy";
    item.Click += new EventHandler(CopyMenuItem_Click);
    contextMenu.MenuItems.Add(item);

    // object cut
    item = new MenuItem();
    item.Text = "Cut";
    item.Click += new EventHandler(CutMenuItem_Click);
    contextMenu.MenuItems.Add(item);

    contextMenu.Show(this.goView1, evt.ViewPoint);
  }

// demo helper methods.

  public Color RandomColor() {
    return Color.FromArgb(myRandom.Next(255), myRandom.Next(255), myRandom.Next(255));
  }

  public Brush RandomBrush() {
    return new SolidBrush(RandomColor());
  }

  public Pen RandomPen() {
    return new Pen(RandomColor());
  }

  public void RandomizeColor(GoObject obj) {
    // The shape is looked up in turn as the clicked object, then its parent node, then the parent
    // node's selection object; if none of these is a GoShape, nothing changes.
    GoShape shape = obj as GoShape;
    if (shape == null)
      shape = obj.ParentNode as GoShape;
    if (shape == null && obj.ParentNode != null)
      shape = obj.ParentNode.SelectionObject as GoShape;
    if (shape != null) {
      goView1.StartTransaction();
      // Strokes get a new pen because they are drawn by their outline; every other shape gets a
      // new fill brush.
      if (shape is GoStroke) {
        shape.Pen = RandomPen();
      } else {
        shape.Brush = RandomBrush();
      }
      goView1.FinishTransaction("color change");
    }
  }

  public GoShape InsertShape(GoShape shape) {
    // Each inserted shape is 40 by 40 and centred on the document area currently visible in the
    // view.
    shape.Size = new SizeF(40, 40);
    RectangleF b = goView1.DocExtent;
    shape.Center = new PointF(b.X + b.Width/2, b.Y + b.Height/2);
    shape.Brush = RandomBrush();
    shape.ResizesRealtime = true;

    // Document.Add places the shape in the default layer, which is the layer the animation scans
    // for pies.
    this.goView1.Document.Add(shape);

    // Selecting the new shape replaces any earlier selection, which is the state Properties and
    // the Edit menu act on.
    this.goView1.Selection.Select(shape);
    return shape;
  }

  private void TriangleMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoTriangle());
  }
  private void RectangleMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoRectangle());
  }
  private void RoundedRectMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoRoundedRectangle());
  }
  private void DiamondMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoDiamond());
  }
  private void ParallelogramMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoParallelogram());
  }
  private void TrapezoidMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoTrapezoid());
  }
  private void PieMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoPie());
  }
  private void HexagonMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoHexagon());
  }
  private void OctagonMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoOctagon());
  }
  private void CubeMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoCube());
  }
  private void CylinderMenuItem_Click(object sender, System.EventArgs e) {
    InsertShape(new GoCylinder());
  }

  private void BezierPolygonMenuItem_Click(object sender,
                                           System.EventArgs e) {
    PolygonDrawingTool pdt = new PolygonDrawingTool(goView1);
    // Polygon and line drawing use the same tool class and differ only in the style it is given.
    pdt.Style = GoPolygonStyle.Bezier;
    goView1.Tool = pdt;
  }
  private void LinePolygonMenuItem_Click(object sender,
                                         System.EventArgs e) {
    PolygonDrawingTool pdt = new PolygonDrawingTool(goView1);
    pdt.Style = GoPolygonStyle.Line;
    goView1.Tool = pdt;
  }
  private void StrokeMenuItem_Click(object sender, System.EventArgs e) {
    StrokeDrawingTool sdt = new StrokeDrawingTool(goView1);
    goView1.Tool = sdt;
  }

  private void CutMenuItem_Click(object sender, System.EventArgs e) {
    goView1.EditCut();
  }
  private void CopyMenuItem_Click(object sender, System.EventArgs e) {
    goView1.EditCopy();
  }
  private void PasteMenuItem_Click(object sender, System.EventArgs e) {
    goView1.EditPaste();
  }

  private void GroupMenuItem_Click(object sender, System.EventArgs e) {
    GoDocument doc = goView1.Document;
    GoSelection sel = goView1.Selection;

    // The whole regrouping is one transaction, so a single undo restores the separate objects.
    doc.StartTransaction();
    GoGroup group = new GoGroup();
    doc.Add(group);

    // A copy is iterated because removing objects from the document changes the live selection.
    GoObject[] array = sel.CopyArray();
    for (int i = 0; i < array.Length; i++) {
      GoObject obj = array[i];
      // Grouping works on top-level objects. When two selected parts share a top-level object, the
      // second visit finds it already moved out of the document and skips it.
      GoObject o = obj.TopLevelObject;
      if (o.Document != doc)
        continue;  // may have been removed from doc already
      doc.Remove(o);
      group.Add(o);
      // Members are made unselectable, so clicks pick the group rather than its parts.
      o.Selectable = false;
    }

    sel.Select(group);
    doc.FinishTransaction("Group");
  }

  private void UngroupMenuItem_Click(object sender, System.EventArgs e) {
    GoDocument doc = goView1.Document;
    GoSelection sel = goView1.Selection;

    doc.StartTransaction();

    GoObject obj = sel.Primary;
    // Only a top-level group that is the primary selection is split. Otherwise the transaction
    // finishes with no changes.
    if (obj != null && obj is GoGroup && obj.IsTopLevel) {
      GoGroup group = (GoGroup)obj;
      GoLayer layer = group.Layer;
      sel.Clear();
      // Copied before the loop because each Remove shrinks the group's own collection.
      GoObject[] array = group.CopyArray();
      for (int i = 0; i < array.Length; i++) {
        GoObject o = array[i];
        group.Remove(o);
        // Members return to the group's layer, not the default layer, so their drawing order is
        // kept.
        layer.Add(o);
        o.Selectable = true;
        sel.Add(o);
      }
      layer.Remove(group);
    }

    doc.FinishTransaction("Ungroup");
  }

  private void UndoMenuItem_Click(object sender, System.EventArgs e) {
    goView1.Undo();
  }
  private void RedoMenuItem_Click(object sender, System.EventArgs e) {
    goView1.Redo();
  }

  private void ZoomInMenuItem_Click(object sender, System.EventArgs e) {
    // Each step scales by 1.1, so two zoom-ins from 1 give 1.21 and a zoom-out then divides that
    // by 1.1.
    goView1.DocScale = goView1.DocScale * 1.1f;
  }
  private void ZoomOutMenuItem_Click(object sender, System.EventArgs e) {
    goView1.DocScale = goView1.DocScale / 1.1f;
  }
  private void ZoomNormalMenuItem_Click(object sender, System.EventArgs e) {
    goView1.DocScale = 1;
  }

  private void OverviewMenuItem_Click(object sender, System.EventArgs e) {
    if (this.goOverview1 == null) {
      ViewOverview();
    } else {
      HideOverview();
    }
  }

  public void ViewOverview() {
    // The overview control is created on demand and destroyed again in HideOverview, so it exists
    // only while it is shown.
    if (this.goOverview1 == null) {
      OverviewMenuItem.Text = "Canvas";
      this.goOverview1 = new GoOverview();
      this.goOverview1.Observed = this.goView1;
      this.goOverview1.Bounds = this.goView1.Bounds;
      this.goOverview1.Dock = DockStyle.Fill;
      this.goOverview1.BackgroundDoubleClicked += new GoInputEventHandler(overview_BackgroundDoubleClicked);
      // Right-clicking the overview background also hides it, because both events go to the same
      // handler.
      this.goOverview1.BackgroundContextClicked += new GoInputEventHandler(overview_BackgroundDoubleClicked);
      this.Controls.Add(this.goOverview1);
    }
    this.goView1.Visible = false;
    this.myCurrentView = this.goOverview1;
    // Editing and inserting are disabled while the canvas is hidden, since those actions act on
    // the hidden view.
    EditMenu.Enabled = false;
    InsertMenu.Enabled = false;
  }

  public void HideOverview() {
    if (this.goOverview1 != null) {
      OverviewMenuItem.Text = "Overview";
      this.Controls.Remove(this.goOverview1);
      this.goOverview1.Dispose();
      this.goOverview1 = null;
    }
    this.goView1.Visible = true;
    this.myCurrentView = this.goView1;
    EditMenu.Enabled = true;
    InsertMenu.Enabled = true;
  }

  private void overview_BackgroundDoubleClicked(object sender,
                                                GoInputEventArgs evt) {
    HideOverview();
  }

  private void EditMenu_Popup(object sender, System.EventArgs e) {
    // All enable states are recomputed each time the menu opens, so they match the current
    // selection and undo history. Grouping needs at least two selected objects.
    PropertiesMenuItem.Enabled = goView1.Selection.Count >= 1;
    UndoMenuItem.Enabled = goView1.CanUndo();
    RedoMenuItem.Enabled = goView1.CanRedo();
    GroupMenuItem.Enabled = goView1.Selection.Count > 1;
    UngroupMenuItem.Enabled = (goView1.Selection.Primary is GoGroup);
    CutMenuItem.Enabled = goView1.CanEditCut();
    CopyMenuItem.Enabled = goView1.CanEditCopy();
    PasteMenuItem.Enabled = goView1.CanEditPaste();
  }

  private void PropertiesMenuItem_Click(object sender, System.EventArgs e) {
    GoObject obj = goView1.Selection.Primary;
    if (obj != null)
    {
      ObjectPropsForm props = new ObjectPropsForm();
      props.GoObject = obj;
      props.ShowDialog();
      // The selection handles are rebuilt after the modal dialog closes, so they match any size or
      // position it changed.
      goView1.Selection.AddAllSelectionHandles();
    }
    // Focus goes back to the view whether or not a dialog was shown.
    goView1.Focus();
  }

  private void RotateDocMenuItem_Click(object sender, System.EventArgs e) {
    goView1.Tool = new DocumentRotatingTool(goView1);
  }

  private void TestMenuItem_Click(object sender, System.EventArgs e) {
    for (int x = 0; x < 5; x++) {
      for (int y = 0; y < 5; y++) {
        GoShape flake = InsertShape(new GoPie());
        // The pies are laid out in a 5 by 5 grid 50 units apart, starting at (10,10).
        flake.Position = new PointF(10 + x*50, 10 + y*50);
      }
    }

    this.goView1.StartTransaction();
    for (int q = 0; q < 200; q++) {
      PolygonShape pgon = new PolygonShape();
      int x = myRandom.Next(1000);
      int y = myRandom.Next(1000);
      // The values run from 1 to 40 in steps of 3. The four loops split the points into quarters
      // that turn down-right, down-left, up-left and up-right. For example, with n=10 the points
      // fall into the counts 2, 3, 2 and 3.
      int n = myRandom.Next(14)*3 + 1;
      int i;
      // The index i carries over between the four loops, so every polygon gets exactly n points.
      for (i = 0; i < n/4; i++) {
        pgon.AddPoint(x, y);
        x += myRandom.Next(10);
        y += myRandom.Next(10);
      }
      for (; i < n/2; i++) {
        pgon.AddPoint(x, y);
        x -= myRandom.Next(10);
        y += myRandom.Next(10);
      }
      for (; i < n*3/4; i++) {
        pgon.AddPoint(x, y);
        x -= myRandom.Next(10);
        y -= myRandom.Next(10);
      }
      for (; i < n; i++) {
        pgon.AddPoint(x, y);
        x += myRandom.Next(10);
        y -= myRandom.Next(10);
      }
      pgon.Brush = RandomBrush();
      pgon.Pen = RandomPen();
      if (myRandom.Next(2) == 0) {
        pgon.Style = GoPolygonStyle.Bezier;
        // Half of the polygons, on average, become smoothed Bezier shapes.
        pgon.MakeSmooth();
      }
      this.PolygonLayer.Add(pgon);
    }

    for (int q = 0; q < 100; q++) {
      GoStroke stroke = new GoStroke();
      int x = myRandom.Next(1000);
      int y = myRandom.Next(1000);
      // The stroke's points use the same four-quarter pattern as the polygons, but with larger
      // steps and a point count between 0 and 19.
      int n = myRandom.Next(20);
      for (int i = 0; i < n/4; i++) {
        stroke.AddPoint(x, y);
        x += myRandom.Next(20);
        y += myRandom.Next(20);
      }
      for (int i = n/4; i < n/2; i++) {
        stroke.AddPoint(x, y);
        x -= myRandom.Next(20);
        y += myRandom.Next(20);
      }
      for (int i = n/2; i < n*3/4; i++) {
        stroke.AddPoint(x, y);
        x -= myRandom.Next(20);
        y -= myRandom.Next(20);
      }
      for (int i = n*3/4; i < n; i++) {
        stroke.AddPoint(x, y);
        x += myRandom.Next(20);
        y -= myRandom.Next(20);
      }
      stroke.Pen = RandomPen();
      stroke.PenWidth = myRandom.Next(10);
      stroke.Brush = RandomBrush();
      stroke.Highlight = false;
      stroke.HighlightPen = RandomPen();
      stroke.HighlightPenWidth = stroke.PenWidth + 4;
      stroke.ToArrow = false;
      // The arrowheads are at least 10 wide. With a pen width of 2 the width is 10, and with a
      // width of 5 it is 15. Both arrows are turned off here, so these sizes only take effect if
      // an arrow is enabled later.
      stroke.ToArrowWidth = Math.Max(stroke.PenWidth*3, 10);
      stroke.ToArrowLength = stroke.ToArrowWidth;
      stroke.FromArrow = false;
      stroke.FromArrowWidth = Math.Max(stroke.PenWidth*3, 10);
      stroke.FromArrowLength = stroke.FromArrowWidth;
      StrokeLayer.Add(stroke);
    }
    this.goView1.FinishTransaction("test");
  }

  private void PolygonLayerMenuItem_Click(object sender, System.EventArgs e) {
    // Undo recording is switched off around the visibility change, so hiding a layer is not an
    // undoable edit.
    PolygonLayer.Document.SkipsUndoManager = true;
    PolygonLayerMenuItem.Checked = !PolygonLayerMenuItem.Checked;
    PolygonLayer.AllowView = PolygonLayerMenuItem.Checked;
    PolygonLayer.Document.SkipsUndoManager = false;
  }
  private void StrokeLayerMenuItem_Click(object sender, System.EventArgs e) {
    // PolygonLayer.Document is the same document the stroke layer belongs to, so this also keeps
    // the stroke toggle out of the undo history.
    PolygonLayer.Document.SkipsUndoManager = true;
    StrokeLayerMenuItem.Checked = !StrokeLayerMenuItem.Checked;
    StrokeLayer.AllowView = StrokeLayerMenuItem.Checked;
    PolygonLayer.Document.SkipsUndoManager = false;
  }

  private void AnimationMenuItem_Click(object sender, System.EventArgs e) {
    if (myTimer == null) {
      // The brush array and the rectangle are set up only on the first start; later starts reuse
      // them.
      if (myBrushes == null) {
        myBrushes = new Brush[10];
        for (int i = 0; i < myBrushes.Length; i++)
          myBrushes[i] = RandomBrush();
        goView1.Document.Add(myRectangle);
        myRectangle.Bounds = new RectangleF(100, 100, 50, 50);
      }
      AnimationMenuItem.Text = "Stop Animation";
      // The count is large enough that, in practice, the animation runs until the menu item stops
      // it.
      myTimerCount = 999999999;
      // The timer fires once after 333 ms with no period, and each tick schedules the next one.
      myTimer = new System.Threading.Timer(new TimerCallback(timer_Callback), null, 333, Timeout.Infinite);
    } else {
      AnimationMenuItem.Text = "Start Animation";
      myTimerCount = 0;
      // Stopping sets the count to zero and cancels the pending callback before disposing the
      // timer.
      myTimer.Change(Timeout.Infinite, Timeout.Infinite);
      myTimer.Dispose();
      myTimer = null;
    }
  }
  private void timer_Callback(object target) {
    // Callbacks from System.Threading.Timer run on a pool thread, and controls may only be changed
    // on the thread that created them, so the work is marshalled through Invoke.
    if (Thread.CurrentThread != myOriginalThread) {
      // must execute on original thread if Invoking on Form:
      this.Invoke(new EventHandler(timer_Tick));
    } else {
      timer_Tick(null, EventArgs.Empty);
    }
  }
  private void timer_Tick(object sender, EventArgs evt) {
    if (myTimer == null) return;
    GoDocument doc = goView1.Document;
    // Animation changes bypass the undo manager, so they never fill the 20-edit history.
    doc.SkipsUndoManager = true;
    // Only pies in the default layer are animated; polygons and strokes in the other layers are
    // never changed here.
    foreach (GoObject obj in doc.DefaultLayer) {
      GoPie pie = obj as GoPie;
      if (pie != null) {
        pie.StartAngle = myRandom.Next(360);
        pie.Brush = RandomBrush();
      }
    }
    doc.SkipsUndoManager = false;

    myTimerCount--;
    // The timer is disposed once the count runs out; otherwise it is armed for one more shot 333
    // ms later.
    if (myTimerCount <= 0) {
      myTimer.Change(Timeout.Infinite, Timeout.Infinite);
      myTimer.Dispose();
      myTimer = null;
    } else {
      myTimer.Change(333, Timeout.Infinite);
    }
  }

  private void ExitMenuItem_Click(object sender, System.EventArgs e) {
    this.Close();
  }
}
}
