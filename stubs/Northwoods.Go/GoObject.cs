// Stand-in for the core diagram library's GoObject (the library itself is not part of this kit):
// only the members that the kit's code calls.
using System;

namespace Northwoods.Go {
  [Serializable]
  public class GoObject {
    public GoObject() {}
  }
}
