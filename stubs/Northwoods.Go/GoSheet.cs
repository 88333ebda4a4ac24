// Stand-in for the core diagram library's sheet and grid (the library itself is not part of
// this kit): a GoSheet is the paper a view can draw behind its document, a letter page at 100
// units an inch with a shadow and its own GoGrid; a GoGrid draws lines every CellSize from its
// Origin over its bounds (over the whole visible part of the view when it has no size).
using System;
using System.Drawing;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoGrid : GoObject {
    public GoGrid() {
      Selectable = false;
    }

    // A change of Style is reported, so the view that shows the grid repaints it.
    public const int ChangedStyle = 2601;

    public GoViewGridStyle Style {
      get { return myStyle; }
      set {
        GoViewGridStyle old = myStyle;
        myStyle = value;
        if (old != value) Changed(ChangedStyle, 0, old, NullRect, 0, value, NullRect);
      }
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedStyle) Style = (GoViewGridStyle)e.GetValue(undo);
      else base.ChangeValue(e, undo);
    }

    private GoViewGridStyle myStyle = GoViewGridStyle.None;

    public SizeF CellSize { get; set; } = new SizeF(50, 50);

    public PointF Origin { get; set; }

    public Color LineColor { get; set; } = Color.LightGray;

    // Every this many units a line is drawn darker (none when empty).
    public Size MajorLineFrequency { get; set; }

    // The pen of the darker lines (a darker LineColor when none).
    public Pen Pen { get; set; }

    // Whether a dragged object snaps to the grid as it moves (Jump) or when it is dropped (After).
    public GoViewSnapStyle SnapDrag { get; set; } = GoViewSnapStyle.None;

    // The spot of a snapped object that lands on the grid point (its Location for NoSpot).
    public int SnapCellSpot { get; set; } = NoSpot;

    // Whether Origin is taken from the grid's own top-left corner.
    public bool OriginRelative { get; set; }

    // Spots where the grid goes on beyond its bounds (kept as given).
    public int UnboundedSpots { get; set; }

    // Unbounded on some side: the grid goes on past its bounds there.
    public bool IsUnbounded { get { return UnboundedSpots != 0; } }

    // The fill under the cells and lines (none when null).
    public Brush Brush { get; set; }

    // The colours of the cells, repeated from Origin (an Empty colour leaves a cell unfilled).
    public Color[,] CellColors { get; set; } = new Color[1, 1];

    public float LineWidth { get; set; }

    // The lines every MajorLineFrequency cells, and the dash patterns of both kinds of line.
    public Color MajorLineColor { get; set; } = Color.Gray;
    public float MajorLineWidth { get; set; }
    public float[] MajorLineDashPattern { get; set; } = new float[0];
    public float[] LineDashPattern { get; set; } = new float[0];

    public System.Drawing.Drawing2D.DashStyle LineDashStyle { get; set; } = System.Drawing.Drawing2D.DashStyle.Solid;

    private PointF GridOrigin { get { return (OriginRelative ? new PointF(Left + Origin.X, Top + Origin.Y) : Origin); } }

    // The grid point nearest p; for obj, the place where obj's snap spot then lies is what moves
    // it there (so the result is a new Location for obj).
    public virtual PointF FindNearestGridPoint(PointF p, GoObject obj) {
      PointF o = GridOrigin;
      float w = CellSize.Width, h = CellSize.Height;
      if (w <= 0 || h <= 0) return p;
      PointF spot = p, loc = p;
      if (obj != null && SnapCellSpot != NoSpot) {
        spot = obj.GetSpotLocation(SnapCellSpot);
        loc = obj.Location;
      }
      PointF snapped = new PointF(o.X + (float)Math.Round((spot.X - o.X) / w) * w, o.Y + (float)Math.Round((spot.Y - o.Y) / h) * h);
      return new PointF(loc.X + snapped.X - spot.X, loc.Y + snapped.Y - spot.Y);
    }

    public override void Paint(Graphics g, GoView view) {
      if (Brush != null && Width > 0 && Height > 0) g.FillRectangle(Brush, Bounds);
      if (Style != GoViewGridStyle.Line || CellSize.Width <= 0 || CellSize.Height <= 0) return;
      RectangleF r = (Width > 0 && Height > 0 ? RectangleF.Intersect(Bounds, view.DocExtent) : view.DocExtent);
      if (r.Width <= 0 || r.Height <= 0) return;
      PointF Origin = GridOrigin;
      float w = CellSize.Width, h = CellSize.Height;
      float x0 = Origin.X + (float)Math.Ceiling((r.Left - Origin.X) / w) * w;
      float y0 = Origin.Y + (float)Math.Ceiling((r.Top - Origin.Y) / h) * h;
      using (Pen pen = new Pen(LineColor, LineWidth) { DashStyle = LineDashStyle })
      using (Pen major = (Pen != null ? (Pen)Pen.Clone() : new Pen(ControlPaint.Dark(LineColor), 0))) {
        for (float x = x0; x <= r.Right; x += w) g.DrawLine(IsMajor(x - Origin.X, MajorLineFrequency.Width) ? major : pen, x, r.Top, x, r.Bottom);
        for (float y = y0; y <= r.Bottom; y += h) g.DrawLine(IsMajor(y - Origin.Y, MajorLineFrequency.Height) ? major : pen, r.Left, y, r.Right, y);
      }
    }

    private static bool IsMajor(float offset, int frequency) {
      return frequency > 0 && Math.Abs(Math.IEEERemainder(offset, frequency)) < 0.5f;
    }
  }

  public enum GoViewSnapStyle {
    None,
    Jump,
    After
  }

  [Serializable]
  public class GoSheet : GoObject {
    public GoSheet() {
      Selectable = false;
      Bounds = new RectangleF(0, 0, 850, 1100);
      myGrid.Bounds = Bounds;
    }

    public GoGrid Grid { get { return myGrid; } }

    // The paper: a rectangle of PaperColor over the sheet's bounds.
    public GoShape Paper {
      get {
        myPaper.Bounds = Bounds;
        myPaper.BrushColor = PaperColor;
        return myPaper;
      }
    }

    // An image over the paper, stretched to the sheet's bounds (none when null).
    public GoImage BackgroundImage {
      get { return myBackgroundImage; }
      set { myBackgroundImage = value; if (value != null) value.Bounds = Bounds; }
    }

    public Color PaperColor { get; set; } = Color.White;

    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myGrid != null) myGrid.Bounds = Bounds;
      if (myBackgroundImage != null) myBackgroundImage.Bounds = Bounds;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      using (Brush shadow = new SolidBrush(Color.FromArgb(80, Color.Black))) g.FillRectangle(shadow, r.X + 6, r.Y + 6, r.Width, r.Height);
      using (Brush paper = new SolidBrush(PaperColor)) g.FillRectangle(paper, r);
      if (myBackgroundImage != null) myBackgroundImage.Paint(g, view);
      myGrid.Paint(g, view);
      g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
    }

    private GoGrid myGrid = new GoGrid();
    private GoRectangle myPaper = new GoRectangle { Selectable = false, Pen = null };
    private GoImage myBackgroundImage;
  }
}
