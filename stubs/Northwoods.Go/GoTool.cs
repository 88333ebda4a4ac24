// Stand-in for the core diagram library's mouse tools (the library itself is not part of this
// kit). A view hands each mouse event to its current Tool, which is its DefaultTool, a
// GoToolManager, until that manager starts another tool: on a press, the first of the view's
// MouseDownTools that can start (GoToolContext for the right button, GoToolResizing on a handle);
// once a pressed mouse moves, the first of its MouseMoveTools (GoToolLinkingNew from a port,
// GoToolDragging on a selectable object, GoToolRubberBanding on the background); on a release,
// its MouseUpTools (GoToolSelecting). A tool ends with StopTool, which brings the manager back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public abstract class GoTool {
    protected GoTool(GoView view) { myView = view; }

    public GoView View { get { return myView; } }

    public GoSelection Selection { get { return myView.Selection; } }

    public GoInputEventArgs FirstInput { get { return myView.FirstInput; } }

    public GoInputEventArgs LastInput { get { return myView.LastInput; } }

    // The object the tool works on.
    public GoObject CurrentObject { get; set; }

    public virtual bool CanStart() { return true; }

    public virtual void Start() {}

    public virtual void Stop() {}

    public virtual void DoMouseDown() {}

    public virtual void DoMouseMove() {}

    public virtual void DoMouseUp() {}

    public virtual void DoMouseWheel() {}

    public virtual void DoMouseHover() {}

    public virtual void DoCancelMouse() { StopTool(); }

    // Ends this tool: the view goes back to its default tool.
    public void StopTool() {
      if (myView.Tool == this) myView.Tool = null;
    }

    [NonSerialized]
    private GoView myView;
  }

  // The default tool: hovers, scrolls with the wheel, and starts the other tools.
  [Serializable]
  public class GoToolManager : GoTool {
    public GoToolManager(GoView view) : base(view) {}

    public override void DoMouseDown() {
      StartFirst(View.MouseDownTools, t => t.DoMouseDown());
    }

    public override void DoMouseMove() {
      if (View.IsMousePressed && View.IsDragged && StartFirst(View.MouseMoveTools, t => t.DoMouseMove())) return;
      View.DoHover(LastInput.DocPoint);
    }

    public override void DoMouseUp() {
      StartFirst(View.MouseUpTools, t => t.DoMouseUp());
    }

    public override void DoMouseWheel() {
      View.DocPosition = new PointF(View.DocPosition.X, View.DocPosition.Y - LastInput.Delta / 120f * 48 / View.DocScale);
    }

    private bool StartFirst(List<GoTool> tools, Action<GoTool> then) {
      foreach (GoTool tool in tools) {
        if (!tool.CanStart()) continue;
        View.Tool = tool;
        then(tool);
        return true;
      }
      return false;
    }
  }

  // A press on an ActionEnabled IGoActionObject (or a part of one) works it: the object hears
  // of the press, of each move and of the release (or of a cancel), instead of being dragged.
  [Serializable]
  public class GoToolAction : GoTool {
    public GoToolAction(GoView view) : base(view) {}

    public IGoActionObject ActionObject { get; set; }

    private IGoActionObject Find(PointF p) {
      for (GoObject obj = View.PickObject(p, false); obj != null; obj = obj.Parent) {
        IGoActionObject action = obj as IGoActionObject;
        if (action != null && action.ActionEnabled) return action;
      }
      return null;
    }

    public override bool CanStart() {
      return (FirstInput.Buttons & MouseButtons.Left) != 0 && Find(FirstInput.DocPoint) != null;
    }

    public override void Start() {
      ActionObject = Find(FirstInput.DocPoint);
      ActionObject.ActionActivated = true;
      ActionObject.OnActionActivated(View, LastInput);
    }

    public override void Stop() {
      if (ActionObject != null) ActionObject.ActionActivated = false;
      ActionObject = null;
    }

    public override void DoMouseMove() {
      if (ActionObject != null) ActionObject.OnActionAdjusted(View, LastInput);
    }

    public override void DoMouseUp() {
      if (ActionObject != null) ActionObject.OnAction(View, LastInput);
      StopTool();
    }

    public override void DoCancelMouse() {
      if (ActionObject != null) ActionObject.OnActionCancelled(View);
      StopTool();
    }
  }

  // A right-button click selects the object under the mouse; with SingleSelection off, a click
  // on the background leaves the selection as it is.
  [Serializable]
  public class GoToolContext : GoTool {
    public GoToolContext(GoView view) : base(view) {}

    public bool SingleSelection { get; set; } = true;

    public override bool CanStart() { return (FirstInput.Buttons & MouseButtons.Right) != 0; }

    public override void DoMouseUp() {
      GoObject obj = View.PickObject(LastInput.DocPoint, true);
      if (obj != null) { if (!Selection.Contains(obj)) Selection.Select(obj); }
      else if (SingleSelection) Selection.Clear();
      StopTool();
      View.RaiseContextClicked(View.PickObject(LastInput.DocPoint, false));
    }
  }

  // A press on a handle of the selected object resizes it.
  [Serializable]
  public class GoToolResizing : GoTool {
    public GoToolResizing(GoView view) : base(view) {}

    public int Handle { get; set; }

    public RectangleF OriginalBounds { get; set; }

    public SizeF MinimumSize { get; set; } = new SizeF(1, 1);

    public SizeF MaximumSize { get; set; } = new SizeF(1e6f, 1e6f);

    public override bool CanStart() {
      return (FirstInput.Buttons & MouseButtons.Left) != 0 && View.PickHandle(FirstInput.DocPoint) != null;
    }

    public override void Start() {
      GoHandle handle = View.PickHandle(FirstInput.DocPoint);
      Handle = handle.HandleID;
      CurrentObject = handle.HandledObject;
      OriginalBounds = CurrentObject.Bounds;
      View.StartTransaction();
      DoResizing(GoInputState.Start);
    }

    public override void Stop() {
      View.FinishTransaction("Resize");
      CurrentObject = null;
    }

    public override void DoMouseMove() { DoResizing(GoInputState.Continue); }

    public override void DoMouseUp() {
      DoResizing(GoInputState.Finish);
      StopTool();
    }

    public virtual void DoResizing(GoInputState evttype) {
      if (CurrentObject == null) return;
      CurrentObject.DoResize(View, OriginalBounds, LastInput.DocPoint, Handle, evttype, MinimumSize, MaximumSize);
    }
  }

  // Dragging from a port draws a new link to another port: a copy of the view's
  // NewLinkPrototype (a plain GoLink without one).
  [Serializable]
  public class GoToolLinkingNew : GoTool {
    public GoToolLinkingNew(GoView view) : base(view) {}

    public GoPort OriginalStartPort { get; set; }

    public override bool CanStart() {
      if (!View.AllowLink || (FirstInput.Buttons & MouseButtons.Left) == 0) return false;
      GoPort port = View.PickObject(FirstInput.DocPoint, false) as GoPort;
      return port != null && port.CanLinkFrom();
    }

    public override void Start() {
      OriginalStartPort = (GoPort)View.PickObject(FirstInput.DocPoint, false);
    }

    public override void Stop() {
      OriginalStartPort = null;
      View.Invalidate();
    }

    public override void DoMouseMove() { View.Invalidate(); }

    public override void DoMouseUp() {
      GoPort to = View.PickObject(LastInput.DocPoint, false) as GoPort;
      if (to != null && to != OriginalStartPort && to.CanLinkTo()) View.CreateLink(OriginalStartPort, to);
      StopTool();
    }
  }

  // Dragging a selectable object moves the selection (as the mouse moves when the view
  // DragsRealtime, else on release); where moving is off, it drags a copy out to another view.
  [Serializable]
  public class GoToolDragging : GoTool {
    public GoToolDragging(GoView view) : base(view) {}

    // The objects being moved.
    public GoSelection DragSelection { get; set; }

    public GoSelection EffectiveSelection { get { return Selection; } }

    public override bool CanStart() {
      if ((FirstInput.Buttons & MouseButtons.Left) == 0) return false;
      GoObject obj = View.PickObject(FirstInput.DocPoint, true);
      return obj != null && ((View.AllowMove && obj.Movable) || View.AllowDragOut);
    }

    // Moves the object under the mouse, or the one it was given (a drop's copy).
    public override void Start() {
      if (CurrentObject == null) CurrentObject = View.PickObject(FirstInput.DocPoint, true);
      if (!Selection.Contains(CurrentObject)) Selection.Select(CurrentObject);
      if (!View.AllowMove || !CurrentObject.Movable) {
        // Out to another view, as a copy.
        GoObject obj = CurrentObject;
        StopTool();
        View.IsMousePressed = false;
        View.DoDragDrop(new DataObject(typeof(GoObject).FullName, obj), DragDropEffects.Copy);
        return;
      }
      DragSelection = new GoSelection(View, false);
      foreach (GoObject obj in Selection) if (obj.Movable) DragSelection.Add(obj);
      myLast = FirstInput.DocPoint;
      myMoved.Clear();
      View.StartTransaction();
      DoDragging(GoInputState.Start);
    }

    public override void Stop() {
      if (DragSelection != null) View.FinishTransaction("Move");
      DragSelection = null;
      CurrentObject = null;
    }

    public override void DoMouseMove() { DoDragging(GoInputState.Continue); }

    public override void DoMouseUp() {
      DoDragging(GoInputState.Finish);
      StopTool();
    }

    // Moves the drag selection with the mouse; a grid that snaps puts each object on the grid
    // as it moves (Jump) or when it is dropped (After).
    public virtual void DoDragging(GoInputState evttype) {
      if (DragSelection == null || (!View.DragsRealtime && evttype != GoInputState.Finish)) return;
      PointF p = LastInput.DocPoint;
      float dx = p.X - myLast.X, dy = p.Y - myLast.Y;
      myLast = p;
      foreach (GoObject obj in DragSelection) myMoved[obj] = new PointF((myMoved.ContainsKey(obj) ? myMoved[obj].X : obj.Location.X) + dx, (myMoved.ContainsKey(obj) ? myMoved[obj].Y : obj.Location.Y) + dy);
      GoGrid grid = View.Grid;
      foreach (GoObject obj in DragSelection) {
        PointF loc = myMoved[obj];
        bool snap = grid.SnapDrag == GoViewSnapStyle.Jump || (grid.SnapDrag == GoViewSnapStyle.After && evttype == GoInputState.Finish);
        if (snap) {
          obj.Location = loc;
          loc = grid.FindNearestGridPoint(loc, obj);
        }
        obj.Location = loc;
      }
      if (evttype == GoInputState.Finish) myMoved.Clear();
    }

    private Dictionary<GoObject, PointF> myMoved = new Dictionary<GoObject, PointF>();

    private PointF myLast;
  }

  // Dragging on the background draws a box; releasing selects the objects inside it.
  [Serializable]
  public class GoToolRubberBanding : GoTool {
    public GoToolRubberBanding(GoView view) : base(view) {}

    public RectangleF Box {
      get {
        PointF a = FirstInput.DocPoint, b = LastInput.DocPoint;
        return RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
      }
    }

    public override bool CanStart() {
      return (FirstInput.Buttons & MouseButtons.Left) != 0 && View.PickObject(FirstInput.DocPoint, false) == null;
    }

    public override void Stop() { View.Invalidate(); }

    public override void DoMouseMove() { View.Invalidate(); }

    public override void DoMouseUp() {
      RectangleF box = Box;
      View.RaiseSelectionStarting();
      Selection.Clear();
      foreach (GoObject obj in View.Document) {
        if (obj.CanSelect() && obj.CanView() && box.Contains(obj.Bounds)) Selection.Add(obj);
      }
      View.RaiseSelectionFinished();
      StopTool();
    }
  }

  // A release without a drag selects the object under the mouse (or clears the selection) and
  // reports the click.
  [Serializable]
  public class GoToolSelecting : GoTool {
    public GoToolSelecting(GoView view) : base(view) {}

    public override bool CanStart() { return (FirstInput.Buttons & MouseButtons.Left) != 0 && !View.IsDragged; }

    public override void DoMouseUp() {
      PointF p = LastInput.DocPoint;
      GoObject selectable = View.PickObject(p, true);
      if (selectable != null) Selection.Select(selectable);
      else Selection.Clear();
      GoObject obj = View.PickObject(p, false);
      if (obj != null) View.RaiseObjectSingleClicked(obj);
      StopTool();
    }
  }
}
