// Stand-in for the core diagram library's GoCopyDictionary (the library itself is not part of
// this kit): maps each object that was copied to its copy.
using System;
using System.Collections;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoCopyDictionary : Hashtable {
    public GoCopyDictionary() {}

    // The copy of key, or null when key (null included) was not copied.
    public override object this[object key] {
      get { return (key != null ? base[key] : null); }
      set { if (key != null) base[key] = value; }
    }

    // The copy of obj, made now if it was not copied yet.
    public GoObject CopyComplete(GoObject obj) {
      if (obj == null) return null;
      GoObject copy = this[obj] as GoObject;
      return copy ?? obj.CopyObject(this);
    }
  }

  public enum GoInputState {
    Cancel,
    Start,
    Continue,
    Finish
  }
}
