using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Shaper {
/// <summary>
/// Draws a new polygon. Each click adds a corner (with the Bezier style, a point that the smooth
/// outline passes through) and the outline follows the mouse to the next one. A second click on
/// the last corner (a double click) or a right click finishes the polygon, which stays in the
/// polygon layer of the window's MainForm, selected; with fewer than three corners it is taken
/// away again. The whole drawing is one step for Undo.
/// </summary>
public class PolygonDrawingTool : GoTool {

  public PolygonDrawingTool(GoView view) : base(view) {
  }

  private GoPolygonStyle myStyle = GoPolygonStyle.Line;
  private PolygonShape myPolygon = null;
  // The corners clicked so far, and last the one that follows the mouse.
  private List<PointF> myCorners = new List<PointF>();

  public GoPolygonStyle Style {
    get { return myStyle; }
    set { myStyle = value; }
  }

  public override void Start() {
    View.Cursor = Cursors.Cross;
  }

  public override void DoMouseDown() {
    PointF p = LastInput.DocPoint;
    if ((LastInput.Buttons & MouseButtons.Right) != 0) {
      StopTool();
      return;
    }
    if (myPolygon == null) {
      View.StartTransaction();
      myPolygon = new PolygonShape();
      myPolygon.Style = myStyle;
      MainForm form = View.FindForm() as MainForm;
      myPolygon.Brush = (form != null ? form.RandomBrush() : new SolidBrush(Color.LightBlue));
      myCorners.Add(p);
      myCorners.Add(p);
      Update();
      GoLayer layer = (form != null ? form.PolygonLayer : View.Document.DefaultLayer);
      layer.Add(myPolygon);
      return;
    }
    // A click within a few pixels of the last corner finishes the polygon.
    PointF last = myCorners[myCorners.Count-2];
    float near = 4 / View.DocScale;
    if (Math.Abs(p.X - last.X) <= near && Math.Abs(p.Y - last.Y) <= near) {
      StopTool();
      return;
    }
    myCorners[myCorners.Count-1] = p;
    myCorners.Add(p);
    Update();
  }

  public override void DoMouseMove() {
    if (myPolygon == null) return;
    myCorners[myCorners.Count-1] = LastInput.DocPoint;
    Update();
  }

  public override void Stop() {
    View.Cursor = Cursors.Default;
    if (myPolygon == null) return;
    // The corner that followed the mouse goes.
    myCorners.RemoveAt(myCorners.Count-1);
    List<PointF> distinct = new List<PointF>();
    foreach (PointF c in myCorners)
      if (!distinct.Contains(c)) distinct.Add(c);
    if (distinct.Count < 3) {
      myPolygon.Layer.Remove(myPolygon);
    } else {
      Update();
      View.Selection.Select(myPolygon);
    }
    View.FinishTransaction("New Polygon");
    myPolygon = null;
    myCorners.Clear();
  }

  // The polygon's points from the corners: the corners themselves, or for the Bezier style the
  // corners and the first one again as anchors of a smooth closed curve.
  private void Update() {
    if (myStyle != GoPolygonStyle.Bezier) {
      myPolygon.SetPoints(myCorners.ToArray());
      return;
    }
    List<PointF> pts = new List<PointF>();
    List<PointF> anchors = new List<PointF>(myCorners);
    anchors.Add(myCorners[0]);
    for (int i = 0; i < anchors.Count; i++) {
      if (i > 0) {
        pts.Add(anchors[i-1]);
        pts.Add(anchors[i]);
      }
      pts.Add(anchors[i]);
    }
    myPolygon.SetPoints(pts.ToArray());
    myPolygon.MakeSmooth();
  }
}
}
