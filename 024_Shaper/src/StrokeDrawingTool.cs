using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Shaper {
/// <summary>
/// Draws a new stroke. Each click adds a point and the last segment follows the mouse to the next
/// one. A second click on the last point (a double click) or a right click finishes the stroke,
/// which stays in the stroke layer of the window's MainForm, selected; with fewer than two points
/// it is taken away again. The whole drawing is one step for Undo.
/// </summary>
public class StrokeDrawingTool : GoTool {

  public StrokeDrawingTool(GoView view) : base(view) {
  }

  private GoStroke myStroke = null;
  // The points clicked so far, and last the one that follows the mouse.
  private List<PointF> myPoints = new List<PointF>();

  public override void Start() {
    View.Cursor = Cursors.Cross;
  }

  public override void DoMouseDown() {
    PointF p = LastInput.DocPoint;
    if ((LastInput.Buttons & MouseButtons.Right) != 0) {
      StopTool();
      return;
    }
    if (myStroke == null) {
      View.StartTransaction();
      myStroke = new GoStroke();
      MainForm form = View.FindForm() as MainForm;
      myStroke.Pen = (form != null ? form.RandomPen() : new Pen(Color.Black));
      myStroke.PenWidth = 2;
      myPoints.Add(p);
      myPoints.Add(p);
      myStroke.SetPoints(myPoints.ToArray());
      GoLayer layer = (form != null ? form.StrokeLayer : View.Document.DefaultLayer);
      layer.Add(myStroke);
      return;
    }
    // A click within a few pixels of the last point finishes the stroke.
    PointF last = myPoints[myPoints.Count-2];
    float near = 4 / View.DocScale;
    if (Math.Abs(p.X - last.X) <= near && Math.Abs(p.Y - last.Y) <= near) {
      StopTool();
      return;
    }
    myPoints[myPoints.Count-1] = p;
    myPoints.Add(p);
    myStroke.SetPoints(myPoints.ToArray());
  }

  public override void DoMouseMove() {
    if (myStroke == null) return;
    myPoints[myPoints.Count-1] = LastInput.DocPoint;
    myStroke.SetPoints(myPoints.ToArray());
  }

  public override void Stop() {
    View.Cursor = Cursors.Default;
    if (myStroke == null) return;
    // The point that followed the mouse goes.
    myPoints.RemoveAt(myPoints.Count-1);
    if (myPoints.Count < 2) {
      myStroke.Layer.Remove(myStroke);
    } else {
      myStroke.SetPoints(myPoints.ToArray());
      View.Selection.Select(myStroke);
    }
    View.FinishTransaction("New Stroke");
    myStroke = null;
    myPoints.Clear();
  }
}
}
