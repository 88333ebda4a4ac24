// Stand-in for the core diagram library's collections and part interfaces (the library itself is
// not part of this kit): only the members that the kit's code calls. IGoCollection is a list of
// objects (the view's selection is one); GoCollection is a plain one, in the order the objects
// were added, each object at most once. IGoLink, IGoPort and IGoLabeledNode mark the kinds of
// parts that 016's modifiers walk through.
using System;
using System.Collections;
using System.Collections.Generic;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public interface IGoCollection : IEnumerable<GoObject> {
    int Count { get; }
  }

  [Serializable]
  public class GoCollection : IGoCollection {
    public GoCollection() {}

    public int Count { get { return myObjects.Count; } }

    // Adds obj unless it is null or already here.
    public void Add(GoObject obj) {
      if (obj != null && !myObjects.Contains(obj)) myObjects.Add(obj);
    }

    public bool Remove(GoObject obj) {
      return myObjects.Remove(obj);
    }

    public bool Contains(GoObject obj) {
      return myObjects.Contains(obj);
    }

    public void Clear() {
      myObjects.Clear();
    }

    // A snapshot: objects may be added or removed while it runs.
    public IEnumerator<GoObject> GetEnumerator() {
      return ((IEnumerable<GoObject>)myObjects.ToArray()).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    private List<GoObject> myObjects = new List<GoObject>();
  }

  // A part of a graph that carries user flags (nodes).
  public interface IGoGraphPart {
    int UserFlags { get; set; }
  }

  // Goes over a snapshot of some objects.
  public class GoCollectionEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject> {
    public GoCollectionEnumerator(IEnumerable<GoObject> objects) { myObjects = new List<GoObject>(objects); }

    public GoObject Current { get { return myObjects[myIndex]; } }
    object IEnumerator.Current { get { return Current; } }
    public bool MoveNext() { return ++myIndex < myObjects.Count; }
    public void Reset() { myIndex = -1; }
    public void Dispose() {}
    public GoCollectionEnumerator GetEnumerator() { return this; }
    IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return this; }
    IEnumerator IEnumerable.GetEnumerator() { return this; }

    private List<GoObject> myObjects;
    private int myIndex = -1;
  }

  // A link between two ports (GoLink, GoLabeledLink).
  public interface IGoLink {}

  // A place on a node where links connect (GoPort).
  public interface IGoPort {}

  // A node with a text label (GoBasicNode, GoIconicNode, GoSubGraph).
  public interface IGoLabeledNode {
    GoText Label { get; }
  }
}
