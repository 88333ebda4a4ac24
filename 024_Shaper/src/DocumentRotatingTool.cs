using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Shaper {
/// <summary>
/// Rotates the whole document while the user drags: about the center of the document's objects,
/// by the angle that the mouse sweeps around that center from where it was pressed. Polygons and
/// strokes turn their points; every other top-level object keeps its shape and its center goes
/// round (links follow their nodes). Releasing the mouse ends the tool; the rotation is one step
/// for Undo.
/// </summary>
public class DocumentRotatingTool : GoTool {

  public DocumentRotatingTool(GoView view) : base(view) {
  }

  private PointF myPivot;
  private double myStartAngle;
  // Each object, and as it was when the mouse was pressed: its points, or its center.
  private Dictionary<GoObject, PointF[]> myOriginals = null;

  public override void Start() {
    View.Cursor = Cursors.Hand;
  }

  public override void DoMouseDown() {
    GoDocument doc = View.Document;
    RectangleF b = doc.ComputeBounds();
    myPivot = new PointF(b.X + b.Width/2, b.Y + b.Height/2);
    myStartAngle = AngleAt(LastInput.DocPoint);
    myOriginals = new Dictionary<GoObject, PointF[]>();
    foreach (GoObject obj in doc) {
      if (obj is IGoLink) continue;
      if (obj is GoPolygon)
        myOriginals[obj] = ((GoPolygon)obj).CopyPointsArray();
      else if (obj is GoStroke)
        myOriginals[obj] = ((GoStroke)obj).CopyPointsArray();
      else
        myOriginals[obj] = new PointF[] { obj.Center };
    }
    View.StartTransaction();
  }

  public override void DoMouseMove() {
    if (myOriginals == null) return;
    Rotate(AngleAt(LastInput.DocPoint) - myStartAngle);
  }

  public override void DoMouseUp() {
    if (myOriginals == null) return;
    Rotate(AngleAt(LastInput.DocPoint) - myStartAngle);
    StopTool();
  }

  public override void Stop() {
    View.Cursor = Cursors.Default;
    if (myOriginals == null) return;
    myOriginals = null;
    View.FinishTransaction("Rotate Doc");
  }

  private double AngleAt(PointF p) {
    return Math.Atan2(p.Y - myPivot.Y, p.X - myPivot.X);
  }

  // Puts every object at its original place turned by angle (radians) about the pivot.
  private void Rotate(double angle) {
    float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
    foreach (KeyValuePair<GoObject, PointF[]> entry in myOriginals) {
      PointF[] pts = new PointF[entry.Value.Length];
      for (int i = 0; i < pts.Length; i++) {
        float dx = entry.Value[i].X - myPivot.X, dy = entry.Value[i].Y - myPivot.Y;
        pts[i] = new PointF(myPivot.X + dx*cos - dy*sin, myPivot.Y + dx*sin + dy*cos);
      }
      GoObject obj = entry.Key;
      if (obj is GoPolygon)
        ((GoPolygon)obj).SetPoints(pts);
      else if (obj is GoStroke)
        ((GoStroke)obj).SetPoints(pts);
      else
        obj.Center = pts[0];
    }
  }
}
}
