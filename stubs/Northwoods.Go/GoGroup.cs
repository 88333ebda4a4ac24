// Stand-in for the core diagram library's GoGroup (the library itself is not part of this kit):
// an object made of child objects. Its bounds are the union of its children's; moving or
// resizing it moves or scales them, and a change of a child lets LayoutChildren arrange them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoGroup : GoObject, IEnumerable<GoObject> {
    public const int InsertedObject = 1051;
    public const int RemovedObject = 1052;

    public GoGroup() {}

    public int Count { get { return myObjects.Count; } }

    public GoObject[] CopyArray() { return myObjects.ToArray(); }

    public GoObject this[int index] { get { return myObjects[index]; } }

    // The child painted first (the backmost one), or null.
    public GoObject First { get { return (myObjects.Count > 0 ? myObjects[0] : null); } }

    // The children in painting order, as they are when the enumeration starts.
    public GoGroupEnumerator GetEnumerator() {
      return new GoGroupEnumerator(myObjects.ToArray());
    }

    IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public virtual void Add(GoObject obj) {
      Insert(null, 0, obj);
    }

    // Adds obj just before dest in painting order (on top, at the end, when dest is null or not
    // a child); a null obj is ignored.
    public virtual void InsertBefore(GoObject dest, GoObject obj) {
      Insert(dest, 0, obj);
    }

    // Adds obj just after dest in painting order (on top when dest is null or not a child).
    public virtual void InsertAfter(GoObject dest, GoObject obj) {
      Insert(dest, 1, obj);
    }

    private void Insert(GoObject dest, int after, GoObject obj) {
      if (obj == null || obj.Parent == this) return;
      if (obj.Parent != null) obj.Parent.Remove(obj);
      else if (obj.Layer != null) obj.Layer.Remove(obj);
      obj.Parent = this;
      int i = (dest != null && dest != obj ? myObjects.IndexOf(dest) : -1);
      if (i < 0) myObjects.Add(obj);
      else myObjects.Insert(i + after, obj);
      if (Document != null) Document.AssignPartIDs(obj);
      Changed(InsertedObject, 0, null, NullRect, myObjects.IndexOf(obj), obj, obj.Bounds);
      Relayout(obj);
    }

#if GOWEB
    // The web flavour's Remove tells whether obj was a child.
    public virtual bool Remove(GoObject obj) {
      if (obj == null || obj.Parent != this) return false;
#else
    public virtual void Remove(GoObject obj) {
      if (obj == null || obj.Parent != this) return;
#endif
      int index = myObjects.IndexOf(obj);
      myObjects.Remove(obj);
      obj.Parent = null;
      Changed(RemovedObject, index, obj, obj.Bounds, 0, null, NullRect);
      Relayout(null);
#if GOWEB
      return true;
#endif
    }

    // Arranges the children after childchanged (or, when null, any of them) changed.
    public virtual void LayoutChildren(GoObject childchanged) {}

    // The union of the visible children's bounds.
    public virtual RectangleF ComputeBounds() {
      RectangleF r = RectangleF.Empty;
      bool any = false;
      foreach (GoObject obj in myObjects) {
        if (!obj.Visible) continue;
        r = any ? RectangleF.Union(r, obj.Bounds) : obj.Bounds;
        any = true;
      }
      return any ? r : new RectangleF(Position, SizeF.Empty);
    }

    internal void OnChildBoundsChanged(GoObject child, RectangleF old) {
      if (!mySuspended) Relayout(child);
    }

    internal void Relayout(GoObject child) {
      mySuspended = true;
      try {
        LayoutChildren(child);
        Bounds = ComputeBounds();
      } finally {
        mySuspended = false;
      }
    }

    // A move or resize of the group (not one that follows its children) moves and scales them
    // (texts and ports only move); after a resize LayoutChildren arranges them.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (mySuspended) return;
      RectangleF now = Bounds;
      float sx = (old.Width > 0 ? now.Width / old.Width : 1);
      float sy = (old.Height > 0 ? now.Height / old.Height : 1);
      mySuspended = true;
      try {
        foreach (GoObject obj in myObjects) {
          // A text keeps the size of its string, a port its own size.
          RectangleF r = obj.Bounds;
          SizeF size = (obj is GoText || obj is GoPort ? r.Size : new SizeF(r.Width * sx, r.Height * sy));
          obj.Bounds = new RectangleF(new PointF(now.X + (r.X - old.X) * sx, now.Y + (r.Y - old.Y) * sy), size);
        }
        if (now.Size != old.Size) {
          LayoutChildren(null);
          Bounds = ComputeBounds();
        }
      } finally {
        mySuspended = false;
      }
    }

    // An insertion is undone by removing the child, a removal by putting it back at its index.
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case InsertedObject:
        case RemovedObject: {
          GoObject obj = (GoObject)(e.NewValue ?? e.OldValue);
          int index = (e.SubHint == InsertedObject ? e.NewInt : e.OldInt);
          if (undo == (e.SubHint == InsertedObject)) Remove(obj);
          else Insert(index >= 0 && index < myObjects.Count ? myObjects[index] : null, 0, obj);
          break;
        }
        default: base.ChangeValue(e, undo); break;
      }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoGroup copy = (GoGroup)base.CopyObject(env);
      copy.myObjects = new List<GoObject>();
      CopyChildren(copy, env);
      return copy;
    }

    // Adds a copy of each child to newgroup; env maps each child to its copy.
    protected virtual void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      foreach (GoObject obj in myObjects) {
        GoObject copy = env.CopyComplete(obj);
        copy.Parent = newgroup;
        newgroup.myObjects.Add(copy);
      }
    }

    public override void Paint(Graphics g, GoView view) {
      foreach (GoObject obj in myObjects) {
        if (obj.CanView()) obj.Paint(g, view);
      }
    }

    public override bool ContainsPoint(PointF p) {
      foreach (GoObject obj in myObjects) {
        if (obj.CanView() && obj.ContainsPoint(p)) return true;
      }
      return false;
    }

    // The frontmost child at p; when only selectable objects are wanted, that child or the
    // nearest of its parents that can be selected.
    public override GoObject Pick(PointF p, bool selectableOnly) {
      if (!CanView()) return null;
      for (int i = myObjects.Count - 1; i >= 0; i--) {
        GoObject obj = myObjects[i].Pick(p, false);
        if (obj == null) continue;
        if (!selectableOnly) return obj;
        for (; obj != null; obj = (obj == this ? null : obj.Parent)) {
          if (obj.CanSelect()) return obj;
        }
        return null;
      }
      return null;
    }

    private List<GoObject> myObjects = new List<GoObject>();
    [NonSerialized]
    private bool mySuspended;
  }

  // Goes through a snapshot of a group's children, so the group may change meanwhile.
  public struct GoGroupEnumerator : IEnumerator<GoObject> {
    internal GoGroupEnumerator(GoObject[] objects) {
      myObjects = objects;
      myIndex = -1;
    }

    public GoObject Current { get { return myObjects[myIndex]; } }

    object IEnumerator.Current { get { return Current; } }

    public bool MoveNext() {
      if (myIndex + 1 >= myObjects.Length) return false;
      myIndex++;
      return true;
    }

    public void Reset() { myIndex = -1; }

    public void Dispose() {}

    private GoObject[] myObjects;
    private int myIndex;
  }
}
