// Stand-in for the core diagram library's GoToolPanning (the library itself is not part of this
// kit). Started at a point of the view (Origin), it scrolls the view toward the mouse, the faster
// the farther the mouse is from Origin (not at all within a few pixels of it), until a button is
// pressed again. The release of the press that started it is let go. Only the members the kit
// calls.
using System;
using System.Drawing;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoToolPanning : GoTool {
    public GoToolPanning(GoView view) : base(view) {}

    // Where panning started, in view coordinates.
    public Point Origin { get; set; }

    public override void Start() {
      myMouse = Origin;
      View.Cursor = Cursors.SizeAll;
      myTimer = new Timer();
      myTimer.Interval = 50;
      myTimer.Tick += (s, e) => Pan();
      myTimer.Start();
    }

    public override void Stop() {
      if (myTimer != null) {
        myTimer.Stop();
        myTimer.Dispose();
        myTimer = null;
      }
      View.Cursor = Cursors.Default;
    }

    public override void DoMouseMove() { myMouse = LastInput.ViewPoint; }

    public override void DoMouseDown() { StopTool(); }

    // Scrolls by a quarter of how far the mouse is beyond the still zone around Origin.
    private void Pan() {
      float dx = Beyond(myMouse.X - Origin.X), dy = Beyond(myMouse.Y - Origin.Y);
      if (dx == 0 && dy == 0) return;
      float scale = View.DocScale;
      View.DocPosition = new PointF(View.DocPosition.X + dx / 4 / scale, View.DocPosition.Y + dy / 4 / scale);
    }

    private const int StillZone = 8;

    private static float Beyond(int d) {
      return (Math.Abs(d) <= StillZone ? 0 : d - Math.Sign(d) * StillZone);
    }

    [NonSerialized]
    private Timer myTimer;
    private Point myMouse;
  }
}
