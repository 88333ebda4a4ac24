using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;

namespace Pipes
{
  /// <summary>
  /// Moves the dragged pipes with the mouse. When a free port of a dragged pipe comes within
  /// StickDistance of a free port of another pipe that faces it, the pipes jump so that the two
  /// ends meet; otherwise they snap to the view's grid as its GridSnapDrag says. When the drag
  /// finishes, the dragged pipes check their connections. With "Drag All Connected Pipes" on
  /// (Form1.DragAll), every pipe connected to a dragged one is dragged along.
  /// </summary>
  [Serializable]
  public class StickyDraggingTool : GoToolDragging
  {
    // How near (in document units) the ends of two ports must come for them to stick.
    private const float StickDistance = 20;

    // Where each dragged object was when the drag started.
    [NonSerialized]
    private Dictionary<GoObject, PointF> starts;

    public StickyDraggingTool(GoView view) : base(view)
    {
    }

    /// <summary>
    /// With Form1.DragAll on, adds to sel every pipe that is connected, through any number of
    /// other pipes, to a pipe in it.
    /// </summary>
    public static void AddStickies(GoSelection sel)
    {
      if (!Form1.DragAll || sel == null)
      {
        return;
      }
      Queue<StickyNode> todo = new Queue<StickyNode>();
      foreach (GoObject obj in new List<GoObject>(sel))
      {
        StickyNode node = obj as StickyNode;
        if (node != null)
        {
          todo.Enqueue(node);
        }
      }
      while (todo.Count > 0)
      {
        foreach (GoPort p in todo.Dequeue().Ports)
        {
          StickyPort port = p as StickyPort;
          StickyNode next = (port != null && port.ConnectedTo != null ? port.ConnectedTo.Node as StickyNode : null);
          if (next != null && next.Document != null && !sel.Contains(next))
          {
            sel.Add(next);
            todo.Enqueue(next);
          }
        }
      }
    }

    public override void DoDragging(GoInputState evttype)
    {
      if (DragSelection == null)
      {
        return;
      }
      if (evttype == GoInputState.Start || starts == null)
      {
        Begin();
        if (evttype == GoInputState.Start)
        {
          return;
        }
      }
      if (evttype == GoInputState.Cancel)
      {
        MoveBy(SizeF.Empty);
        starts = null;
        return;
      }
      if (evttype != GoInputState.Finish && !View.DragsRealtime)
      {
        return;
      }
      PointF from = FirstInput.DocPoint;
      PointF to = LastInput.DocPoint;
      SizeF delta = new SizeF(to.X - from.X, to.Y - from.Y);
      SizeF? stick = FindStick(delta);
      if (stick.HasValue)
      {
        delta += stick.Value;
      }
      MoveBy(delta);
      if (!stick.HasValue && (View.GridSnapDrag == GoViewSnapStyle.Jump || (View.GridSnapDrag == GoViewSnapStyle.After && evttype == GoInputState.Finish)))
      {
        SizeF snap = GridSnap();
        if (!snap.IsEmpty)
        {
          MoveBy(delta + snap);
        }
      }
      if (evttype == GoInputState.Finish)
      {
        foreach (GoObject obj in DragSelection)
        {
          StickyNode node = obj as StickyNode;
          if (node != null)
          {
            node.CheckConnections();
          }
        }
        starts = null;
      }
    }

    // Takes in the connected pipes (with DragAll) and notes where everything starts.
    private void Begin()
    {
      AddStickies(DragSelection);
      starts = new Dictionary<GoObject, PointF>();
      foreach (GoObject obj in DragSelection)
      {
        starts[obj] = obj.Position;
      }
    }

    private void MoveBy(SizeF delta)
    {
      foreach (KeyValuePair<GoObject, PointF> start in starts)
      {
        start.Key.Position = new PointF(start.Value.X + delta.Width, start.Value.Y + delta.Height);
      }
    }

    // Whether the port is free to stick: connected to nothing, or to a pipe on the other side of
    // the drag (a connection that the drag is about to break).
    private bool IsFree(StickyPort port)
    {
      StickyPort other = port.ConnectedTo;
      return other == null || DragSelection.Contains(port.Node) != DragSelection.Contains(other.Node);
    }

    // With the dragged objects moved by delta from their starts, how much farther they must move
    // so that the nearest pair of facing free ports (one dragged, one not) within StickDistance
    // meet; null when there is none.
    private SizeF? FindStick(SizeF delta)
    {
      SizeF? stick = null;
      float best = StickDistance;
      foreach (KeyValuePair<GoObject, PointF> start in starts)
      {
        StickyNode node = start.Key as StickyNode;
        if (node == null)
        {
          continue;
        }
        // The dragged ports' ends are taken where the move by delta puts them.
        float dx = start.Value.X + delta.Width - node.Position.X;
        float dy = start.Value.Y + delta.Height - node.Position.Y;
        foreach (GoPort p in node.Ports)
        {
          StickyPort port = p as StickyPort;
          if (port == null || !IsFree(port))
          {
            continue;
          }
          PointF end = new PointF(port.End.X + dx, port.End.Y + dy);
          foreach (GoObject obj in View.Document)
          {
            StickyNode other = obj as StickyNode;
            if (other == null || DragSelection.Contains(other))
            {
              continue;
            }
            foreach (GoPort q in other.Ports)
            {
              StickyPort target = q as StickyPort;
              if (target == null || target.Side != (port.Side + 2) % 4 || !IsFree(target))
              {
                continue;
              }
              PointF there = target.End;
              float distance = (float)Math.Sqrt((there.X - end.X) * (there.X - end.X) + (there.Y - end.Y) * (there.Y - end.Y));
              if (distance <= best)
              {
                best = distance;
                stick = new SizeF(there.X - end.X, there.Y - end.Y);
              }
            }
          }
        }
      }
      return stick;
    }

    // How much farther the dragged objects must move for the one under the mouse to sit on the
    // view's grid.
    private SizeF GridSnap()
    {
      GoObject primary = CurrentObject;
      if (primary == null || !starts.ContainsKey(primary))
      {
        primary = null;
        foreach (GoObject obj in starts.Keys)
        {
          primary = obj;
          break;
        }
      }
      if (primary == null)
      {
        return SizeF.Empty;
      }
      PointF location = primary.Location;
      PointF snapped = View.Grid.FindNearestGridPoint(location, primary);
      return new SizeF(snapped.X - location.X, snapped.Y - location.Y);
    }
  }
}
