// Stand-in for the core diagram library's sheet and grid (the library itself is not part of
// this kit): a GoSheet is the paper a view can draw behind its document, a letter page at 100
// units an inch with a shadow and its own GoGrid; a GoGrid draws lines every CellSize from its
// Origin over its bounds (over the whole visible part of the view when it has no size).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go {
  [Serializable]
  public class GoGrid : GoObject {
    public GoGrid() {
      Selectable = false;
    }

    public GoViewGridStyle Style { get; set; } = GoViewGridStyle.None;

    public SizeF CellSize { get; set; } = new SizeF(50, 50);

    public PointF Origin { get; set; }

    public Color LineColor { get; set; } = Color.LightGray;

    // Every this many units a line is drawn darker (none when empty).
    public Size MajorLineFrequency { get; set; }

    public override void Paint(Graphics g, GoView view) {
      if (Style != GoViewGridStyle.Line || CellSize.Width <= 0 || CellSize.Height <= 0) return;
      RectangleF r = (Width > 0 && Height > 0 ? Bounds : view.DocExtent);
      float w = CellSize.Width, h = CellSize.Height;
      float x0 = Origin.X + (float)Math.Ceiling((r.Left - Origin.X) / w) * w;
      float y0 = Origin.Y + (float)Math.Ceiling((r.Top - Origin.Y) / h) * h;
      using (Pen pen = new Pen(LineColor, 0))
      using (Pen major = new Pen(ControlPaint.Dark(LineColor), 0)) {
        for (float x = x0; x <= r.Right; x += w) g.DrawLine(IsMajor(x - Origin.X, MajorLineFrequency.Width) ? major : pen, x, r.Top, x, r.Bottom);
        for (float y = y0; y <= r.Bottom; y += h) g.DrawLine(IsMajor(y - Origin.Y, MajorLineFrequency.Height) ? major : pen, r.Left, y, r.Right, y);
      }
    }

    private static bool IsMajor(float offset, int frequency) {
      return frequency > 0 && Math.Abs(Math.IEEERemainder(offset, frequency)) < 0.5f;
    }
  }

  [Serializable]
  public class GoSheet : GoObject {
    public GoSheet() {
      Selectable = false;
      Bounds = new RectangleF(0, 0, 850, 1100);
      myGrid.Bounds = Bounds;
    }

    public GoGrid Grid { get { return myGrid; } }

    public Color PaperColor { get; set; } = Color.White;

    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myGrid != null) myGrid.Bounds = Bounds;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      using (Brush shadow = new SolidBrush(Color.FromArgb(80, Color.Black))) g.FillRectangle(shadow, r.X + 6, r.Y + 6, r.Width, r.Height);
      using (Brush paper = new SolidBrush(PaperColor)) g.FillRectangle(paper, r);
      myGrid.Paint(g, view);
      g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
    }

    private GoGrid myGrid = new GoGrid();
  }
}
