// Stand-in for the core diagram library's document model (the library itself is not part of
// this kit): a document holds layers of objects, keeps bounds that grow to take in its objects,
// and raises Changed for every change of its objects. With an UndoManager, the changes made
// between StartTransaction and FinishTransaction become one edit that Undo and Redo reverse and
// repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoDocument : IEnumerable<GoObject> {
    private const int ChangedDocumentBounds = 204;

    public GoDocument() {
      myLayers = new GoLayerCollection(this);
    }

    [field: NonSerialized]
    public event GoChangedEventHandler Changed;

    public GoLayerCollection Layers { get { return myLayers; } }

    // The document's name (a title when it is written as SVG).
    public string Name { get; set; } = "";

    // The colour behind the objects (Empty: the view's).
    public Color PaperColor { get; set; } = Color.Empty;

    // The view whose own objects (handles) this document holds, or null for a document.
    internal GoView ViewOwner { get; set; }

    public GoLayer DefaultLayer { get { return myLayers.Default; } }

    // The top-level objects of all the layers, in painting order (a snapshot).
    public IEnumerator<GoObject> GetEnumerator() {
      var all = new List<GoObject>();
      foreach (GoLayer layer in myLayers.Own) all.AddRange(layer);
      return all.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public virtual void Add(GoObject obj) {
      myLayers.Default.Add(obj);
    }

    // Part IDs: while MaintainsPartID, each identifiable part added (and each one inside an added
    // group) without an ID gets the next number after LastPartID.
    public bool MaintainsPartID {
      get { return myMaintainsPartID; }
      set {
        myMaintainsPartID = value;
        if (value) foreach (GoObject obj in this) AssignPartIDs(obj);
      }
    }

    public int LastPartID { get; set; }

    internal void AssignPartIDs(GoObject obj) {
      if (!myMaintainsPartID) return;
      IGoIdentifiablePart part = obj as IGoIdentifiablePart;
      if (part != null && part.PartID < 0) part.PartID = ++LastPartID;
      GoGroup group = obj as GoGroup;
      if (group != null) foreach (GoObject child in group) AssignPartIDs(child);
    }

    // Records the changes of the document's objects from the time it is set.
    public GoUndoManager UndoManager {
      get { return myUndoManager; }
      set {
        if (myUndoManager == value) return;
        if (myUndoManager != null) myUndoManager.Document = null;
        myUndoManager = value;
        if (value != null) value.Document = this;
      }
    }

    // Changes made while this is set are not edits: they are not recorded and leave IsModified.
    public bool SkipsUndoManager { get; set; }

    // Whether the document was edited since this was last cleared.
    public bool IsModified { get; set; }

    public const int StartedTransaction = 104;
    public const int FinishedTransaction = 105;
    public const int FinishedUndo = 108;
    public const int FinishedRedo = 110;

    // Transactions nest; the changes up to the outermost FinishTransaction are one edit, which
    // the FinishedTransaction change carries as its Object (null without an undo manager).
    public bool StartTransaction() {
      if (myTransactionLevel == 0) myNodesMoved = false;
      myTransactionLevel++;
      if (myUndoManager != null) myUndoManager.StartTransaction();
      RaiseChanged(StartedTransaction, 0, null, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect);
      return true;
    }

    public bool FinishTransaction(string name) {
      if (myTransactionLevel == 0) return false;
      if (myTransactionLevel == 1 && myNodesMoved) {
        myNodesMoved = false;
        if (RoutingTime == GoRoutingTime.MouseUpAndMoves) RerouteAvoidingLinks();
      }
      myTransactionLevel--;
      GoUndoManagerCompoundEdit edit = (myUndoManager != null ? myUndoManager.FinishTransaction(name) : null);
      RaiseChanged(FinishedTransaction, 0, edit, 0, name, GoObject.NullRect, 0, name, GoObject.NullRect);
      return true;
    }

    public bool CanUndo() { return myUndoManager != null && myUndoManager.CanUndo(); }
    public bool CanRedo() { return myUndoManager != null && myUndoManager.CanRedo(); }
    public void Undo() { if (myUndoManager != null) myUndoManager.Undo(); }
    public void Redo() { if (myUndoManager != null) myUndoManager.Redo(); }

    // When links that avoid nodes find their routes again: with MouseUpAndMoves, also when a
    // transaction in which nodes moved finishes (as after dragging), so that they go around the
    // nodes' new places; with Immediate only when their own ports move.
    public GoRoutingTime RoutingTime { get; set; }

    private void RerouteAvoidingLinks() {
      foreach (GoObject obj in this) {
        GoLink link = (obj as GoLink) ?? (obj is GoLabeledLink ? ((GoLabeledLink)obj).RealLink : null);
        if (link != null && link.AvoidsNodes) link.CalculateStroke();
      }
    }

    public virtual void Remove(GoObject obj) {
      if (obj != null && obj.Layer != null && obj.Layer.Document == this) obj.Layer.Remove(obj);
    }

    // Removes every object from every layer.
    public virtual void Clear() {
      foreach (GoLayer layer in myLayers.Own) layer.Clear();
    }

    public RectangleF Bounds {
      get { return myBounds; }
      set {
        RectangleF old = myBounds;
        if (old == value) return;
        myBounds = value;
        RaiseChanged(ChangedDocumentBounds, 0, null, 0, null, old, 0, null, value);
      }
    }

    // The union of the bounds of the objects of coll.
    public static RectangleF ComputeBounds(IGoCollection coll, GoView view) {
      RectangleF r = RectangleF.Empty;
      bool any = false;
      foreach (GoObject obj in coll) {
        r = any ? RectangleF.Union(r, obj.Bounds) : obj.Bounds;
        any = true;
      }
      return r;
    }

    // The union of the bounds of all the objects in all the layers.
    public virtual RectangleF ComputeBounds() {
      RectangleF r = RectangleF.Empty;
      bool any = false;
      foreach (GoLayer layer in myLayers.Own) {
        foreach (GoObject obj in layer) {
          r = any ? RectangleF.Union(r, obj.Bounds) : obj.Bounds;
          any = true;
        }
      }
      return r;
    }

    // The bounds grow to take in a top-level object that was added or moved.
    internal void UpdateBounds(GoObject obj) {
      Bounds = RectangleF.Union(myBounds, obj.Bounds);
    }

    public void RaiseChanged(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      OnChanged(new GoChangedEventArgs(hint, subhint, obj, oldI, oldVal, oldRect, newI, newVal, newRect));
    }

    internal void RaiseChanged(GoChangedEventArgs e) { OnChanged(e); }

    protected virtual void OnChanged(GoChangedEventArgs e) {
      if (!SkipsUndoManager && (e.Hint == GoLayer.ChangedObject || e.Hint == GoLayer.InsertedObject || e.Hint == GoLayer.RemovedObject)) {
        IsModified = true;
        if (myUndoManager != null) myUndoManager.DocumentChanged(e);
      }
      if (e.Hint == GoLayer.ChangedObject && e.SubHint == GoObject.ChangedBounds && e.Object is IGoNode && e.GoObject.Parent == null)
        myNodesMoved = true;
      if (Changed != null) Changed(this, e);
    }

    private GoLayerCollection myLayers;
    private RectangleF myBounds;
    private bool myMaintainsPartID;
    private GoUndoManager myUndoManager;
    [NonSerialized]
    private int myTransactionLevel;
    [NonSerialized]
    private bool myNodesMoved;
  }

  public enum GoRoutingTime {
    Immediate,
    MouseUpAndMoves
  }

  // Goes over a snapshot of a layer's objects.
  public class GoLayerEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject> {
    internal GoLayerEnumerator(List<GoObject> objects) { myObjects = objects; }

    public GoObject Current { get { return myObjects[myIndex]; } }
    object IEnumerator.Current { get { return Current; } }
    public bool MoveNext() { return ++myIndex < myObjects.Count; }
    public void Reset() { myIndex = -1; }
    public void Dispose() {}
    public GoLayerEnumerator GetEnumerator() { return this; }
    IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return this; }
    IEnumerator IEnumerable.GetEnumerator() { return this; }

    private List<GoObject> myObjects;
    private int myIndex = -1;
  }

  // A part with a number that identifies it within its document.
  public interface IGoIdentifiablePart {
    int PartID { get; set; }
  }

  // Holds a document's edit history: a list of edits, each the changes of one transaction (or,
  // outside transactions, the changes since the last one), and the place in it that Undo goes
  // back from and Redo forward to. A new edit drops the ones that were undone.
  [Serializable]
  public class GoUndoManager {
    public GoUndoManager() {}

    public GoDocument Document { get; internal set; }

    // While an edit is undone or redone its changes are not recorded.
    public bool IsUndoing { get { return myUndoing; } }
    public bool IsRedoing { get { return myRedoing; } }

    public bool CanUndo() {
      return !myUndoing && !myRedoing && myLevel == 0 && (myIndex >= 0 || HasPending);
    }

    public bool CanRedo() {
      return !myUndoing && !myRedoing && myLevel == 0 && !HasPending && myIndex < myEdits.Count - 1;
    }

    public void Undo() {
      Commit();
      if (!CanUndo()) return;
      GoUndoManagerCompoundEdit edit = myEdits[myIndex--];
      myUndoing = true;
      try { edit.Undo(); } finally { myUndoing = false; }
      if (Document != null) Document.RaiseChanged(GoDocument.FinishedUndo, 0, edit, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect);
    }

    public void Redo() {
      if (!CanRedo()) return;
      GoUndoManagerCompoundEdit edit = myEdits[++myIndex];
      myRedoing = true;
      try { edit.Redo(); } finally { myRedoing = false; }
      if (Document != null) Document.RaiseChanged(GoDocument.FinishedRedo, 0, edit, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect);
    }

    public void Clear() {
      myEdits.Clear();
      myIndex = -1;
      myCurrent = null;
    }

    // The edit that Undo would undo, and the one Redo would redo.
    public GoUndoManagerCompoundEdit EditToUndo { get { Commit(); return (myIndex >= 0 ? myEdits[myIndex] : null); } }
    public GoUndoManagerCompoundEdit EditToRedo { get { return (myLevel == 0 && myIndex < myEdits.Count - 1 ? myEdits[myIndex + 1] : null); } }

    private bool HasPending { get { return myCurrent != null && myCurrent.AllEdits.Count > 0; } }

    internal void StartTransaction() {
      if (myLevel == 0) Commit();
      myLevel++;
    }

    // The edit that the outermost transaction made (null when it changed nothing).
    internal GoUndoManagerCompoundEdit FinishTransaction(string name) {
      if (myLevel == 0) return null;
      myLevel--;
      if (myLevel > 0 || !HasPending) return null;
      myCurrent.PresentationName = name;
      GoUndoManagerCompoundEdit edit = myCurrent;
      Commit();
      return edit;
    }

    internal void DocumentChanged(GoChangedEventArgs e) {
      if (myUndoing || myRedoing) return;
      if (e.Hint == GoLayer.ChangedObject && (e.SubHint == 0 || !(e.Object is GoObject))) return;
      if (myCurrent == null) myCurrent = new GoUndoManagerCompoundEdit();
      myCurrent.AllEdits.Add(e);
    }

    // At most this many steps are kept; the oldest go first (none are dropped when negative).
    public int MaximumEditCount { get; set; } = -1;

    private void Commit() {
      if (!HasPending) return;
      myEdits.RemoveRange(myIndex + 1, myEdits.Count - myIndex - 1);
      myEdits.Add(myCurrent);
      if (MaximumEditCount >= 0 && myEdits.Count > MaximumEditCount) myEdits.RemoveRange(0, myEdits.Count - MaximumEditCount);
      myIndex = myEdits.Count - 1;
      myCurrent = null;
    }

    private List<GoUndoManagerCompoundEdit> myEdits = new List<GoUndoManagerCompoundEdit>();
    private int myIndex = -1;
    [NonSerialized]
    private GoUndoManagerCompoundEdit myCurrent;
    [NonSerialized]
    private int myLevel;
    [NonSerialized]
    private bool myUndoing;
    [NonSerialized]
    private bool myRedoing;
  }

  // The changes of one edit, in the order they were made: an object's change is reversed by its
  // ChangeValue, an insertion into or removal from a layer by removing or putting back the object.
  [Serializable]
  public class GoUndoManagerCompoundEdit {
    public GoUndoManagerCompoundEdit() {}

    public string PresentationName { get; set; }

    public IList<GoChangedEventArgs> AllEdits { get { return myEdits; } }

    public void Undo() { Apply(true); }

    public void Redo() { Apply(false); }

    // A move of a group moves its children: their own moves in the same edit are left to it. So
    // are the changes that an object reported while following a change of its own bounds.
    private void Apply(bool undo) {
      var moved = new HashSet<GoObject>();
      foreach (GoChangedEventArgs e in myEdits) {
        if (IsBoundsChange(e) && e.OldRect.Size == e.NewRect.Size) moved.Add(e.GoObject);
      }
      for (int n = 0; n < myEdits.Count; n++) {
        GoChangedEventArgs e = myEdits[undo ? myEdits.Count - 1 - n : n];
        GoObject obj = e.GoObject;
        if (e.Hint == GoLayer.ChangedObject) {
          if (e.IsFollowing || IsBoundsChange(e) && HasMovedAncestor(obj, moved)) continue;
          obj.ChangeValue(e, undo);
        } else if (e.Hint == GoLayer.InsertedObject || e.Hint == GoLayer.RemovedObject) {
          bool inserted = (e.Hint == GoLayer.InsertedObject);
          GoLayer layer = (GoLayer)(inserted ? e.NewValue : e.OldValue);
          if (undo == inserted) layer.Remove(obj);
          else layer.Insert(inserted ? e.NewInt : e.OldInt, obj);
        }
      }
    }

    private static bool IsBoundsChange(GoChangedEventArgs e) {
      return e.Hint == GoLayer.ChangedObject && e.SubHint == GoObject.ChangedBounds && e.GoObject != null;
    }

    private static bool HasMovedAncestor(GoObject obj, HashSet<GoObject> moved) {
      for (GoObject p = obj.Parent; p != null; p = p.Parent) {
        if (moved.Contains(p)) return true;
      }
      return false;
    }

    private List<GoChangedEventArgs> myEdits = new List<GoChangedEventArgs>();
  }

  // A list of top-level objects, painted in order; the layers of a document are painted in order.
  [Serializable]
  public class GoLayer : IEnumerable<GoObject> {
    public const int ChangedObject = 901;
    public const int InsertedObject = 902;
    public const int RemovedObject = 903;

    internal GoLayer(GoDocument doc) { myDocument = doc; }

    public GoDocument Document { get { return myDocument; } }

    // A layer of a view's own objects, not of a document.
    public bool IsInView { get { return myDocument.ViewOwner != null; } }

    // A layer of a document's objects.
    public bool IsInDocument { get { return myDocument.ViewOwner == null; } }

    public int Count { get { return myObjects.Count; } }

    public IEnumerator<GoObject> GetEnumerator() {
      return myObjects.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    // Whether the views paint and pick this layer's objects.
    public bool AllowView {
      get { return myAllowView; }
      set { myAllowView = value; myDocument.RaiseChanged(ChangedObject, 0, null, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect); }
    }

    private bool myAllowView = true;

    // The objects from the front (last painted) to the back.
    public GoLayerEnumerator Backwards {
      get {
        var list = new List<GoObject>(myObjects);
        list.Reverse();
        return new GoLayerEnumerator(list);
      }
    }

    public virtual void Add(GoObject obj) {
      Insert(-1, obj);
    }

    // Adds obj at index in painting order (at the end when index is out of range). The change
    // carries this layer as its new value and index as its new int.
    internal void Insert(int index, GoObject obj) {
      if (obj == null || obj.Layer == this && obj.Parent == null) return;
      if (obj.Parent != null) obj.Parent.Remove(obj);
      else if (obj.Layer != null) obj.Layer.Remove(obj);
      GoLayer old = obj.Layer;
      if (index < 0 || index > myObjects.Count) index = myObjects.Count;
      myObjects.Insert(index, obj);
      obj.SetLayer(this);
      myDocument.AssignPartIDs(obj);
      obj.LayerChanged(old, this, obj);
      myDocument.RaiseChanged(InsertedObject, 0, obj, 0, null, GoObject.NullRect, index, this, obj.Bounds);
      myDocument.UpdateBounds(obj);
    }

    // The change carries this layer as its old value and the object's index as its old int.
    public virtual void Remove(GoObject obj) {
      if (obj == null || obj.Parent != null) return;
      int index = myObjects.IndexOf(obj);
      if (index < 0) return;
      myObjects.RemoveAt(index);
      obj.SetLayer(null);
      obj.LayerChanged(this, null, obj);
      myDocument.RaiseChanged(RemovedObject, 0, obj, index, this, obj.Bounds, 0, null, GoObject.NullRect);
    }

    public virtual void Clear() {
      for (int i = myObjects.Count - 1; i >= 0; i--) Remove(myObjects[i]);
    }

    // Moves obj, an object of this layer, just before dest in painting order (to the very first
    // place when dest is null).
    public void MoveBefore(GoObject dest, GoObject obj) {
      if (obj == null || obj == dest || !myObjects.Remove(obj)) return;
      int i = (dest != null ? myObjects.IndexOf(dest) : 0);
      myObjects.Insert(i < 0 ? 0 : i, obj);
      myDocument.RaiseChanged(ChangedObject, 0, obj, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect);
    }

    private GoDocument myDocument;
    private List<GoObject> myObjects = new List<GoObject>();
  }

  [Serializable]
  public class GoLayerCollection : IEnumerable<GoLayer> {
    internal GoLayerCollection(GoDocument doc) {
      myDocument = doc;
      myDefault = new GoLayer(doc);
      myLayers.Add(myDefault);
    }

    public GoLayer Default { get { return myDefault; } }

    public int Count { get { return myLayers.Count; } }

    // The layers in painting order; a view's own layers come after those of the view's document,
    // but for those before its Default layer, which come first.
    public IEnumerator<GoLayer> GetEnumerator() {
      GoView view = myDocument.ViewOwner;
      if (view == null || view.Document == null) return myLayers.GetEnumerator();
      int i = myLayers.IndexOf(myDefault);
      return myLayers.Take(i).Concat(view.Document.Layers.Own).Concat(myLayers.Skip(i)).GetEnumerator();
    }

    // This collection's own layers.
    internal List<GoLayer> Own { get { return myLayers; } }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    // A new layer painted just behind dest.
    // A new layer painted just in front of dest.
    public GoLayer CreateNewLayerAfter(GoLayer dest) {
      GoLayer layer = new GoLayer(myDocument);
      int i = myLayers.IndexOf(dest);
      myLayers.Insert(i < 0 ? myLayers.Count : i + 1, layer);
      return layer;
    }

    public GoLayer CreateNewLayerBefore(GoLayer dest) {
      GoLayer layer = new GoLayer(myDocument);
      int i = myLayers.IndexOf(dest);
      myLayers.Insert(i < 0 ? 0 : i, layer);
      return layer;
    }

    private GoDocument myDocument;
    private GoLayer myDefault;
    private List<GoLayer> myLayers = new List<GoLayer>();
  }

  // A change: Hint says what kind (a change of an object, 901, names its kind in SubHint), and
  // the old and new values go in the int, object and rectangle slots that the change uses.
  [Serializable]
  public class GoChangedEventArgs : EventArgs {
    public GoChangedEventArgs() {}

    public GoChangedEventArgs(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      Hint = hint;
      SubHint = subhint;
      Object = obj;
      OldInt = oldI;
      OldValue = oldVal;
      OldRect = oldRect;
      NewInt = newI;
      NewValue = newVal;
      NewRect = newRect;
    }

    public int Hint { get; set; }
    public int SubHint { get; set; }
    public object Object { get; set; }
    public GoObject GoObject { get { return Object as GoObject; } }
    public int OldInt { get; set; }
    public object OldValue { get; set; }
    public RectangleF OldRect { get; set; }
    public int NewInt { get; set; }
    public object NewValue { get; set; }
    public RectangleF NewRect { get; set; }

    // Reported by an object while it followed a change of its own bounds (see GoObject.SetBounds).
    internal bool IsFollowing { get; set; }

    // The value before the change (undo) or after it.
    public object GetValue(bool undo) { return (undo ? OldValue : NewValue); }
    public int GetInt(bool undo) { return (undo ? OldInt : NewInt); }
    public RectangleF GetRect(bool undo) { return (undo ? OldRect : NewRect); }

    // A float, point or size carried in the rectangle slots (see GoObject.MakeRect).
    public float GetFloat(bool undo) { return GetRect(undo).X; }
    public PointF GetPoint(bool undo) { return GetRect(undo).Location; }
    public SizeF GetSize(bool undo) { return GetRect(undo).Size; }
  }

  public delegate void GoChangedEventHandler(object sender, GoChangedEventArgs e);
}
