// Stand-in for the core diagram library's GoObject (the library itself is not part of this kit):
// only the members that the kit's code calls. An object has bounds in document coordinates,
// belongs to a group or a layer, reports its changes to its document, paints itself and says
// whether it contains a point.
using System;
using System.Drawing;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoObject {
    public const int NoSpot = 0;
    public const int Middle = 1;
    public const int TopLeft = 2;
    public const int TopRight = 4;
    public const int BottomRight = 8;
    public const int BottomLeft = 16;
    public const int MiddleTop = 32;
    public const int MiddleRight = 64;
    public const int MiddleBottom = 128;
    public const int MiddleLeft = 256;
    public const int MiddleCenter = Middle;
    public const int TopCenter = MiddleTop;
    public const int BottomCenter = MiddleBottom;

    public const int ChangedBounds = 1001;

    public static readonly RectangleF NullRect = new RectangleF();

    public GoObject() {}

    // Bounds and the values derived from it

    public virtual RectangleF Bounds {
      get { return myBounds; }
      set { SetBounds(value, false); }
    }

    // The NewInt of a ChangedBounds change whose bounds were computed from the object's own
    // geometry (GoShape.InvalidBounds): undo and redo put them back without OnBoundsChanged.
    internal const int ComputedBounds = 1;

    // A move or resize lets OnBoundsChanged follow it; the changes that this object reports
    // meanwhile follow from the new bounds, so undo and redo leave them to the bounds' change.
    internal void SetBounds(RectangleF value, bool computed) {
      RectangleF old = myBounds;
      if (old == value) return;
      myBounds = value;
      Changed(ChangedBounds, 0, null, old, (computed ? ComputedBounds : 0), null, value);
      if (!computed) {
        myFollowingBounds++;
        try { OnBoundsChanged(old); } finally { myFollowingBounds--; }
      }
      if (myObservers != null) {
        foreach (GoObject obj in myObservers.ToArray()) obj.OnObservedChanged(this, ChangedBounds, 0, null, old, 0, null, value);
      }
      if (Parent != null) Parent.OnChildBoundsChanged(this, old);
      else if (Document != null) Document.UpdateBounds(this);
    }

    protected virtual void OnBoundsChanged(RectangleF old) {}

    public PointF Position {
      get { return Bounds.Location; }
      set { Bounds = new RectangleF(value, Bounds.Size); }
    }

    public virtual PointF Location {
      get { return Position; }
      set { Position = value; }
    }

    public SizeF Size {
      get { return Bounds.Size; }
      set { Bounds = new RectangleF(Bounds.Location, value); }
    }

    public float Width {
      get { return Bounds.Width; }
      set { Size = new SizeF(value, Height); }
    }

    public float Height {
      get { return Bounds.Height; }
      set { Size = new SizeF(Width, value); }
    }

    public float Left {
      get { return Bounds.Left; }
      set { Position = new PointF(value, Top); }
    }

    public float Top {
      get { return Bounds.Top; }
      set { Position = new PointF(Left, value); }
    }
    public float Right { get { return Bounds.Right; } }
    public float Bottom { get { return Bounds.Bottom; } }

    public PointF Center {
      get { return GetSpotLocation(Middle); }
      set { SetSpotLocation(Middle, value); }
    }

    public virtual PointF GetSpotLocation(int spot) {
      RectangleF r = Bounds;
      float x = r.X + r.Width / 2, y = r.Y + r.Height / 2;
      if ((spot & (TopLeft | BottomLeft | MiddleLeft)) != 0) x = r.Left;
      else if ((spot & (TopRight | BottomRight | MiddleRight)) != 0) x = r.Right;
      if ((spot & (TopLeft | TopRight | MiddleTop)) != 0) y = r.Top;
      else if ((spot & (BottomLeft | BottomRight | MiddleBottom)) != 0) y = r.Bottom;
      return new PointF(x, y);
    }

    public virtual void SetSpotLocation(int spot, PointF p) {
      PointF now = GetSpotLocation(spot);
      PointF pos = Position;
      Position = new PointF(pos.X + p.X - now.X, pos.Y + p.Y - now.Y);
    }

    public void SetSpotLocation(int spot, GoObject obj, int otherSpot) {
      SetSpotLocation(spot, obj, otherSpot, 0, 0);
    }

    // Puts this object's spot at the other object's spot, offset by dx and dy.
    public void SetSpotLocation(int spot, GoObject obj, int otherSpot, float dx, float dy) {
      PointF p = obj.GetSpotLocation(otherSpot);
      SetSpotLocation(spot, new PointF(p.X + dx, p.Y + dy));
    }

    // Containment

    public GoGroup Parent {
      get { return myParent; }
      internal set { myParent = value; }
    }

    public bool IsTopLevel { get { return Parent == null; } }

    // The text of the tooltip shown while the mouse is over this object, or null.
    public virtual string GetToolTip(GoView view) { return null; }

    public GoObject TopLevelObject {
      get {
        GoObject obj = this;
        while (obj.Parent != null) obj = obj.Parent;
        return obj;
      }
    }

    // The nearest node that holds this object (or is it), else the top-level object.
    public GoObject ParentNode {
      get {
        for (GoObject obj = this; obj != null; obj = obj.Parent) {
          if (obj is GoNode) return obj;
        }
        return TopLevelObject;
      }
    }

    public GoLayer Layer {
      get { return (Parent != null ? Parent.Layer : myLayer); }
    }

    internal void SetLayer(GoLayer layer) { myLayer = layer; }

    public GoDocument Document {
      get { GoLayer layer = Layer; return (layer != null ? layer.Document : null); }
    }

    // In a layer of a document, not of a view's own objects (handles).
    public bool IsInDocument { get { GoLayer layer = Layer; return (layer != null && !layer.IsInView); } }

    // In a layer of a view's own objects.
    public bool IsInView { get { GoLayer layer = Layer; return (layer != null && layer.IsInView); } }

    // The view whose own objects this is one of, or null.
    public GoView View { get { GoLayer layer = Layer; return (layer != null ? layer.Document.ViewOwner : null); } }

    // The cursor over this object: "move" for one that can be selected and moved, else none.
    public virtual string GetCursorName(GoView view) {
      return (CanSelect() && Movable ? "move" : null);
    }

    // The shadow that Shadowed objects cast: offset, grey brush and pen.
    public virtual SizeF GetShadowOffset(GoView view) { return new SizeF(ShadowOffset, ShadowOffset); }

    public virtual Brush GetShadowBrush(GoView view) { return new SolidBrush(ShadowColor); }

    public virtual Pen GetShadowPen(GoView view, float width) { return new Pen(ShadowColor, width); }

    internal const float ShadowOffset = 5;
    internal static readonly Color ShadowColor = Color.FromArgb(80, Color.Black);

    // Flags

    public virtual bool Selectable {
      get { return mySelectable; }
      set { mySelectable = value; }
    }

    public virtual bool Movable {
      get { return myMovable; }
      set { myMovable = value; }
    }

    public virtual bool Visible {
      get { return myVisible; }
      set {
        if (myVisible == value) return;
        myVisible = value;
        Changed(ChangedVisible, 0, !value, NullRect, 0, value, NullRect);
        if (Parent != null) Parent.OnChildBoundsChanged(this, Bounds);
      }
    }

    private const int ChangedVisible = 1003;
    private const int ChangedShadowed = 1004;
    private const int ChangedReshapable = 1005;

    // A shadowed shape paints a grey copy of itself just below and to the right.
    public virtual bool Shadowed {
      get { return myShadowed; }
      set {
        if (myShadowed == value) return;
        myShadowed = value;
        Changed(ChangedShadowed, 0, !value, NullRect, 0, value, NullRect);
      }
    }

    // Whether the handles of a selected object may change its shape, not only its bounds.
    public virtual bool Reshapable {
      get { return myReshapable; }
      set {
        if (myReshapable == value) return;
        myReshapable = value;
        Changed(ChangedReshapable, 0, !value, NullRect, 0, value, NullRect);
      }
    }

    public virtual bool CanReshape() { return Reshapable; }

    // While set, the object's changes are not reported (as while it is being put together).
    public bool Initializing {
      get { return myInitializing; }
      set { myInitializing = value; }
    }

    // While set, the object's changes are reported but not recorded for undo, nor counted as edits.
    public bool SkipsUndoManager {
      get { return mySkipsUndoManager; }
      set { mySkipsUndoManager = value; }
    }

    // A float, a point or a size carried in the rectangle slots of a change (GetFloat, GetPoint
    // and GetSize of GoChangedEventArgs read them back).
    public static RectangleF MakeRect(float v) { return new RectangleF(v, 0, 0, 0); }
    public static RectangleF MakeRect(PointF p) { return new RectangleF(p.X, p.Y, 0, 0); }
    public static RectangleF MakeRect(SizeF s) { return new RectangleF(0, 0, s.Width, s.Height); }

    public virtual bool Resizable {
      get { return myResizable; }
      set { myResizable = value; }
    }

    // Whether a resize by the view's handles changes the bounds while the mouse moves.
    public virtual bool ResizesRealtime {
      get { return myResizesRealtime; }
      set { myResizesRealtime = value; }
    }

    // The part that shows the selection and takes the resize handles.
    public virtual GoObject SelectionObject { get { return this; } }

    public virtual bool CanSelect() { return Selectable; }

    public virtual bool CanResize() { return Resizable; }

    // Resizing: the handle at spot whichHandle of origRect is dragged to newPoint; the new size
    // stays within min and max, and the opposite side stays in place. The bounds change as the
    // mouse moves when ResizesRealtime, else when the resize finishes.
    public virtual void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max) {
      float left = origRect.Left, top = origRect.Top, right = origRect.Right, bottom = origRect.Bottom;
      if ((whichHandle & (TopLeft | BottomLeft | MiddleLeft)) != 0) left = Math.Max(right - max.Width, Math.Min(newPoint.X, right - min.Width));
      if ((whichHandle & (TopRight | BottomRight | MiddleRight)) != 0) right = Math.Min(left + max.Width, Math.Max(newPoint.X, left + min.Width));
      if ((whichHandle & (TopLeft | TopRight | MiddleTop)) != 0) top = Math.Max(bottom - max.Height, Math.Min(newPoint.Y, bottom - min.Height));
      if ((whichHandle & (BottomLeft | BottomRight | MiddleBottom)) != 0) bottom = Math.Min(top + max.Height, Math.Max(newPoint.Y, top + min.Height));
      if ((ResizesRealtime && evttype == GoInputState.Continue) || evttype == GoInputState.Finish)
        Bounds = new RectangleF(left, top, right - left, bottom - top);
    }

    // Selection handles: by default a resizable object gets a handle at each corner and side,
    // sized by the view; obj is the selected object, this its SelectionObject.
    public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObj) {
      RemoveSelectionHandles(sel);
      if (!CanResize() || (sel.View != null && !sel.View.CanResizeObjects())) return;
      foreach (int spot in HandleSpots) sel.CreateResizeHandle(this, selectedObj, GetSpotLocation(spot), spot, true);
    }

    public virtual void RemoveSelectionHandles(GoSelection sel) {
      sel.RemoveHandles(this);
    }

    internal static readonly int[] HandleSpots = {
      TopLeft, MiddleTop, TopRight, MiddleRight, BottomRight, MiddleBottom, BottomLeft, MiddleLeft
    };

    // The area that painting the object covers, from its bounds rect (a pen or labels may reach
    // beyond them).
    public virtual RectangleF ExpandPaintBounds(RectangleF rect, GoView view) {
      return rect;
    }

    // Copying

    public GoObject Copy() {
      return CopyObject(new GoCopyDictionary());
    }

    // A shallow copy of this object, outside any group or layer, recorded in env.
    public virtual GoObject CopyObject(GoCopyDictionary env) {
      GoObject copy = (GoObject)MemberwiseClone();
      copy.myParent = null;
      copy.myLayer = null;
      copy.myObservers = null;
      // A copy is a new part: its document numbers it anew.
      if (copy is IGoIdentifiablePart) ((IGoIdentifiablePart)copy).PartID = -1;
      env[this] = copy;
      return copy;
    }

    // Observers hear of this object's changes of bounds.

    public void AddObserver(GoObject obj) {
      if (myObservers == null) myObservers = new System.Collections.Generic.List<GoObject>();
      if (!myObservers.Contains(obj)) myObservers.Add(obj);
    }

    public void RemoveObserver(GoObject obj) {
      if (myObservers != null) myObservers.Remove(obj);
    }

    // The object (mainObj, the top-level object that holds it) moved from one layer to another.
    protected virtual void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj) {}

    internal void LayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj) {
      OnLayerChanged(oldlayer, newlayer, mainObj);
      GoGroup group = this as GoGroup;
      if (group != null) foreach (GoObject child in group) child.LayerChanged(oldlayer, newlayer, mainObj);
    }

    // The mouse moved from one object to another over view; called for both and their parents.
    public virtual void OnEnterLeave(GoObject from, GoObject to, GoView view) {}

    protected virtual void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {}

    public virtual bool CanView() { return Visible; }

    // Takes this object out of its group, else out of its layer.
    public void Remove() {
      if (Parent != null) Parent.Remove(this);
      else if (Layer != null) Layer.Remove(this);
    }

    // The mouse moves over this object with no button down: true when handled, which stops the
    // view from asking its parents.
    public virtual bool OnMouseOver(GoInputEventArgs evt, GoView view) { return false; }

    // Changes are reported to the document, which raises its Changed event.
    public virtual void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      GoDocument doc = Document;
      if (doc == null || myInitializing) return;
      GoChangedEventArgs e = new GoChangedEventArgs(GoLayer.ChangedObject, subhint, this, oldI, oldVal, oldRect, newI, newVal, newRect);
      e.IsFollowing = (myFollowingBounds > 0 && subhint != ChangedBounds);
      bool skips = doc.SkipsUndoManager;
      if (mySkipsUndoManager) doc.SkipsUndoManager = true;
      try { doc.RaiseChanged(e); } finally { doc.SkipsUndoManager = skips; }
    }

    // Undo and redo: sets back the value that the change e (one that this object reported with
    // Changed) replaced, or, when not undo, sets its new value again. Each class that reports a
    // change with a subhint restores that subhint here and leaves the others to its base class.
    public virtual void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case ChangedBounds: if (e.NewInt == ComputedBounds) SetBounds(e.GetRect(undo), true); else Bounds = e.GetRect(undo); break;
        case ChangedVisible: Visible = (bool)e.GetValue(undo); break;
        case ChangedShadowed: Shadowed = (bool)e.GetValue(undo); break;
        case ChangedReshapable: Reshapable = (bool)e.GetValue(undo); break;
      }
    }

    // Painting and picking

    public virtual void Paint(Graphics g, GoView view) {}

    public virtual bool ContainsPoint(PointF p) {
      return Bounds.Contains(p);
    }

    // The object at p: this one, if it can be seen and (when asked) selected.
    public virtual GoObject Pick(PointF p, bool selectableOnly) {
      if (!CanView() || !ContainsPoint(p)) return null;
      if (selectableOnly && !CanSelect()) return null;
      return this;
    }

    private RectangleF myBounds;
    private GoGroup myParent;
    [NonSerialized]
    private GoLayer myLayer;
    private bool mySelectable = true;
    private bool myMovable = true;
    private bool myVisible = true;
    private bool myResizable = true;
    private bool myResizesRealtime;
    private bool myShadowed;
    private bool myReshapable = true;
    [NonSerialized]
    private bool myInitializing;
    [NonSerialized]
    private bool mySkipsUndoManager;
    [NonSerialized]
    private int myFollowingBounds;
    [NonSerialized]
    private System.Collections.Generic.List<GoObject> myObservers;
  }

  // A part that shows a text (its label's): a labeled node, a comment.
  public interface IGoLabeledPart {
    string Text { get; }
  }
}
