using System;
using System.Drawing;
using Northwoods.Go;

namespace Northwoods.Go.Draw
{

// A dragging tool that shows and updates the mouse cursors
// of the selected objects.
[Serializable]
public class GoDrawToolDragging : GoToolDragging
{
  public GoDrawToolDragging(GoView v) : base(v) {}  // regular Tool constructor

  public override void Start()
  {
    var v = View as GoDrawView;
    // Cursors are added before the base starts dragging, so they are present for the first drag
    // update.
    if (v != null) v.AddObjectCursors();
    base.Start();
  }

  public override void Stop()
  {
    // The base stops first, and only then are cursors removed, reversing the order used in Start.
    base.Stop();
    var v = View as GoDrawView;
    if (v != null) v.RemoveObjectCursors();
  }

  public override void DoDragging(GoInputState evttype)
  {
    base.DoDragging(evttype);
    GoSelection sel = DragSelection;
    // If there is no drag selection, the effective selection is used. The code assumes it is never
    // null.
    if (sel == null) sel = EffectiveSelection;
    if (sel.Count > 0) {
      var v = View as GoDrawView;
      if (v != null) {
        // Use the union of all of the selected objects' bounding boxes
        float left = sel.Primary.Left;
        float top = sel.Primary.Top;
        float right = sel.Primary.Right;
        float bottom = sel.Primary.Bottom;
        foreach (GoObject obj in sel) {
          left = Math.Min(left, obj.Left);
          top = Math.Min(top, obj.Top);
          right = Math.Max(right, obj.Right);
          bottom = Math.Max(bottom, obj.Bottom);
        }
        v.UpdateObjectCursors(new RectangleF(left, top, right-left, bottom-top));
      }
    }
  }
}

// A tool manager that shows and updates the mouse cursors.
[Serializable]
public class GoDrawToolManager : GoToolManager
{
  public GoDrawToolManager(GoView v) : base(v) {}

  /// <summary>
  /// Mouse cursors are added before the base starts and removed after it stops, so they exist for
  /// the tool manager's whole run.
  /// </summary>
  public override void Start()
  {
    var v = View as GoDrawView;
    if (v != null) v.AddMouseCursors();
    base.Start();
  }

  public override void Stop()
  {
    base.Stop();
    var v = View as GoDrawView;
    if (v != null) v.RemoveMouseCursors();
  }

  public override void DoMouseMove()
  {
    base.DoMouseMove();
    var v = View as GoDrawView;
    // The cursors follow the document point of the latest input, which after a wheel scroll can
    // move without the mouse moving.
    if (v != null) v.UpdateMouseCursors(LastInput.DocPoint);
  }

  public override void DoMouseWheel()
  {
    base.DoMouseWheel();
    var v = View as GoDrawView;
    if (v != null) v.UpdateMouseCursors(LastInput.DocPoint);
  }
}

}  // end Northwoods.Go.Draw namespace
