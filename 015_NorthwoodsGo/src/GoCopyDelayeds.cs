/*
 * Keeps a set of distinct non-null objects in a hashtable whose keys and values are the same
 * objects, and exposes it as an ICollection. Enumeration goes through a snapshot array filled by
 * CopyTo, so the set can change while a caller iterates.
 */
using System;
using System.Collections;

namespace Northwoods.Go {
  [Serializable]
  public class GoCopyDelayeds : ICollection {

    private Hashtable myObjects = new Hashtable();

    public GoCopyDelayeds() {}

    public virtual void Add(object obj) {
      // Adding the same object again leaves one entry, and null is ignored.
      if (obj != null) myObjects[obj] = obj;
    }

    public virtual void Remove(object obj) {
      if (obj != null) myObjects.Remove(obj);
    }

    public virtual bool Contains(object obj) {
      // The == compares references, so an equal but different instance reports false unless it was
      // the last one added.
      return obj != null && myObjects[obj] == obj;
    }

    public virtual void Clear() {
      myObjects.Clear();
    }

    public virtual bool IsEmpty {
      get { return Count == 0; }
    }

    public virtual object[] ArrayCopy {
      get {
        object[] array = new object[Count];
        CopyTo(array,0);
        return array;
      }
    }

    //-- ICollection Properties --
    public virtual int Count {
      get { return myObjects.Count; }
    }

    public virtual bool IsSynchronized {
      get { return myObjects.IsSynchronized; }
    }

    public virtual object SyncRoot {
      get { return myObjects; }
    }

    //-- ICollection Methods --
    public virtual void CopyTo(Array array, int index) {
      IDictionaryEnumerator e = myObjects.GetEnumerator();
      int i = index;
      while (e.MoveNext()) {
        // Keys come out in the hashtable's unspecified order.
        array.SetValue(e.Key,i++);
      }
    }

    public void CopyTo(GoObject[] array, int index) {
      CopyTo((Array) array, index);
    }

    public virtual IEnumerator GetEnumerator() {
      object[] array = ArrayCopy;
      return array.GetEnumerator();
    }
  }
}
