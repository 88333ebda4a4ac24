// Stand-in for the core diagram library's document model (the library itself is not part of
// this kit): a document holds layers of objects, keeps bounds that grow to take in its objects,
// and raises Changed for every change of its objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public class GoDocument : IEnumerable<GoObject> {
    private const int ChangedDocumentBounds = 204;

    public GoDocument() {
      myLayers = new GoLayerCollection(this);
    }

    [field: NonSerialized]
    public event GoChangedEventHandler Changed;

    public GoLayerCollection Layers { get { return myLayers; } }

    public GoLayer DefaultLayer { get { return myLayers.Default; } }

    // The top-level objects of all the layers, in painting order (a snapshot).
    public IEnumerator<GoObject> GetEnumerator() {
      var all = new List<GoObject>();
      foreach (GoLayer layer in myLayers) all.AddRange(layer);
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

    public GoUndoManager UndoManager { get; set; }

    // Changes made while this is set are not edits: they are not recorded and leave IsModified.
    public bool SkipsUndoManager { get; set; }

    // Whether the document was edited since this was last cleared.
    public bool IsModified { get; set; }

    public const int StartedTransaction = 104;
    public const int FinishedTransaction = 105;

    public bool StartTransaction() {
      RaiseChanged(StartedTransaction, 0, null, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect);
      return true;
    }

    public bool FinishTransaction(string name) {
      RaiseChanged(FinishedTransaction, 0, null, 0, name, GoObject.NullRect, 0, name, GoObject.NullRect);
      return true;
    }

    public virtual void Remove(GoObject obj) {
      if (obj != null && obj.Layer != null && obj.Layer.Document == this) obj.Layer.Remove(obj);
    }

    // Removes every object from every layer.
    public virtual void Clear() {
      foreach (GoLayer layer in myLayers) layer.Clear();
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

    // The union of the bounds of all the objects in all the layers.
    public virtual RectangleF ComputeBounds() {
      RectangleF r = RectangleF.Empty;
      bool any = false;
      foreach (GoLayer layer in myLayers) {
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

    protected virtual void OnChanged(GoChangedEventArgs e) {
      if (!SkipsUndoManager && (e.Hint == GoLayer.ChangedObject || e.Hint == GoLayer.InsertedObject || e.Hint == GoLayer.RemovedObject))
        IsModified = true;
      if (Changed != null) Changed(this, e);
    }

    private GoLayerCollection myLayers;
    private RectangleF myBounds;
    private bool myMaintainsPartID;
  }

  // A part with a number that identifies it within its document.
  public interface IGoIdentifiablePart {
    int PartID { get; set; }
  }

  // Holds a document's edit history.
  [Serializable]
  public class GoUndoManager {
    public GoUndoManager() {}
  }

  // A list of top-level objects, painted in order; the layers of a document are painted in order.
  [Serializable]
  public class GoLayer : IEnumerable<GoObject> {
    public const int ChangedObject = 901;
    public const int InsertedObject = 902;
    public const int RemovedObject = 903;

    internal GoLayer(GoDocument doc) { myDocument = doc; }

    public GoDocument Document { get { return myDocument; } }

    public int Count { get { return myObjects.Count; } }

    public IEnumerator<GoObject> GetEnumerator() {
      return myObjects.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public virtual void Add(GoObject obj) {
      if (obj == null || obj.Layer == this && obj.Parent == null) return;
      if (obj.Parent != null) obj.Parent.Remove(obj);
      else if (obj.Layer != null) obj.Layer.Remove(obj);
      GoLayer old = obj.Layer;
      myObjects.Add(obj);
      obj.SetLayer(this);
      myDocument.AssignPartIDs(obj);
      obj.LayerChanged(old, this, obj);
      myDocument.RaiseChanged(InsertedObject, 0, obj, 0, null, GoObject.NullRect, 0, null, obj.Bounds);
      myDocument.UpdateBounds(obj);
    }

    public virtual void Remove(GoObject obj) {
      if (obj == null || obj.Parent != null || !myObjects.Remove(obj)) return;
      obj.SetLayer(null);
      obj.LayerChanged(this, null, obj);
      myDocument.RaiseChanged(RemovedObject, 0, obj, 0, null, obj.Bounds, 0, null, GoObject.NullRect);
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

    public IEnumerator<GoLayer> GetEnumerator() {
      return myLayers.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    // A new layer painted just behind dest.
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

  [Serializable]
  public class GoChangedEventArgs : EventArgs {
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
  }

  public delegate void GoChangedEventHandler(object sender, GoChangedEventArgs e);
}
