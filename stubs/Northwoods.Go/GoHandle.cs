// Stand-in for the core diagram library's selection handles (the library itself is not part of
// this kit): a handle is a small shape that a view's selection shows on a selected object; its
// HandleID tells DoResize which handle the user drags (a spot for the usual resize handles, or a
// number of the object's own, as 010's scales use 8192 and 8193).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public enum GoHandleStyle {
    None,
    Rectangle,
    Ellipse,
    Diamond,
    TriangleTopLeft,
    TriangleTopRight,
    TriangleBottomRight,
    TriangleBottomLeft
  }

  public interface IGoHandle {
    // The handle as an object (a GoHandle for the selections of this library).
    GoObject GoObject { get; }
    int HandleID { get; }
    // The object whose bounds or shape the handle changes (a SelectionObject).
    GoObject HandledObject { get; }
    // The selected object that the handle belongs to.
    GoObject SelectedObject { get; }
  }

  [Serializable]
  public class GoHandle : GoShape, IGoHandle {
    public GoHandle() {
      Selectable = false;
      Resizable = false;
    }

    // A handle of id for obj (its SelectionObject) of selectedObj, centred at loc, size units
    // wide and high with a pen of penWidth; a filled one is white inside, else hollow.
    public static GoHandle Create(GoObject obj, GoObject selectedObj, PointF loc, int id, bool filled, SizeF size, float penWidth) {
      GoHandle h = new GoHandle();
      h.HandledObject = obj;
      h.SelectedObject = selectedObj;
      h.HandleID = id;
      h.Pen = new Pen(Color.Black, penWidth);
      if (filled) h.Brush = new SolidBrush(Color.White);
      h.Bounds = new RectangleF(loc.X - size.Width / 2, loc.Y - size.Height / 2, size.Width, size.Height);
      return h;
    }

    public GoObject GoObject { get { return this; } }

    public int HandleID { get; set; }

    public GoObject HandledObject { get; set; }

    public GoObject SelectedObject { get; set; }

    public GoHandleStyle Style {
      get { return myStyle; }
      set {
        if (myStyle == value) return;
        myStyle = value;
        ResetPath();
      }
    }

    // The outline of the style over the bounds.
    public override GraphicsPath MakePath() {
      GraphicsPath path = new GraphicsPath();
      RectangleF r = Bounds;
      float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
      switch (myStyle) {
        case GoHandleStyle.None: break;
        case GoHandleStyle.Ellipse: path.AddEllipse(r); break;
        case GoHandleStyle.Diamond:
          path.AddPolygon(new PointF[] { new PointF(cx, r.Top), new PointF(r.Right, cy), new PointF(cx, r.Bottom), new PointF(r.Left, cy) });
          break;
        case GoHandleStyle.TriangleTopLeft:
          path.AddPolygon(new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Left, r.Bottom) });
          break;
        case GoHandleStyle.TriangleTopRight:
          path.AddPolygon(new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom) });
          break;
        case GoHandleStyle.TriangleBottomRight:
          path.AddPolygon(new PointF[] { new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) });
          break;
        case GoHandleStyle.TriangleBottomLeft:
          path.AddPolygon(new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) });
          break;
        default: path.AddRectangle(r); break;
      }
      return path;
    }

    public override bool ContainsPoint(PointF p) {
      if (myStyle == GoHandleStyle.None) return false;
      RectangleF r = Bounds;
      r.Inflate(1, 1);
      return r.Contains(p);
    }

    private GoHandleStyle myStyle = GoHandleStyle.Rectangle;
  }

  // The handles that a selection shows, and the view's permissions that AddSelectionHandles
  // reads. These belong to GoSelection and GoView (GoView.cs); until they are there, this keeps
  // each selection's handles: an instance member of the same name, once added, takes over.
  public static class GoSelectionHandles {
    // A handle of id for obj (the SelectionObject of selectedObj), centred at loc and sized by the
    // selection's view (6 by 6 without one); a filled handle is white inside.
    public static IGoHandle CreateResizeHandle(this GoSelection sel, GoObject obj, GoObject selectedObj, PointF loc, int id, bool filled) {
      GoView view = sel.View;
      SizeF size = (view != null ? new SizeF(view.ResizeHandleWidth, view.ResizeHandleHeight) : new SizeF(6, 6));
      GoHandle h = GoHandle.Create(obj, selectedObj, loc, id, filled, size, (view != null ? view.ResizeHandlePenWidth : 1));
      HandlesOf(sel).Add(h);
      if (view != null) view.Invalidate();
      return h;
    }

    // Takes away the handles of obj.
    public static void RemoveHandles(this GoSelection sel, GoObject obj) {
      if (HandlesOf(sel).RemoveAll(h => h.HandledObject == obj) > 0 && sel.View != null) sel.View.Invalidate();
    }

    // The handles of the selection (of obj alone, unless obj is null), in the order made.
    public static GoHandle[] GetHandles(this GoSelection sel, GoObject obj) {
      return HandlesOf(sel).FindAll(h => obj == null || h.HandledObject == obj).ToArray();
    }

    // The frontmost handle at p, or null.
    public static GoHandle PickHandle(this GoSelection sel, PointF p) {
      List<GoHandle> list = HandlesOf(sel);
      for (int i = list.Count - 1; i >= 0; i--) if (list[i].ContainsPoint(p)) return list[i];
      return null;
    }

    public static bool CanResizeObjects(this GoView view) { return view.AllowEdit && view.AllowResize; }

    public static bool CanReshapeObjects(this GoView view) { return view.AllowEdit && view.AllowReshape; }

    // The document rectangle that a rectangle of the view shows.
    public static RectangleF ConvertViewToDoc(this GoView view, Rectangle r) {
      PointF a = view.ConvertViewToDoc(r.Location), b = view.ConvertViewToDoc(new Point(r.Right, r.Bottom));
      return RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
    }

    private static List<GoHandle> HandlesOf(GoSelection sel) {
      return ourHandles.GetValue(sel, s => new List<GoHandle>());
    }

    private static readonly ConditionalWeakTable<GoSelection, List<GoHandle>> ourHandles = new ConditionalWeakTable<GoSelection, List<GoHandle>>();
  }

  // An object that the user adjusts by dragging it in a view, while its ActionEnabled is set
  // (010's indicators): the view calls OnActionActivated when the mouse goes down on it,
  // OnActionAdjusted as the mouse moves, and OnAction when the mouse goes up there, or
  // OnActionCancelled when the drag is cancelled (Escape); ActionActivated is set in between.
  public interface IGoActionObject {
    bool ActionEnabled { get; set; }
    bool ActionActivated { get; set; }
    void OnActionActivated(GoView view, GoInputEventArgs e);
    void OnActionAdjusted(GoView view, GoInputEventArgs e);
    void OnAction(GoView view, GoInputEventArgs e);
    void OnActionCancelled(GoView view);
  }
}
