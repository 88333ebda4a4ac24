/*
 * Checks GoCopyDelayeds as a set: null is not added, membership is by reference, and enumeration
 * can continue while the set changes.
 */
using System.Collections.Generic;
using Northwoods.Go;
using Xunit;

public class Part015Tests {
  /// <summary>
  /// Every Same equals every other Same and all share one hash code, so only a reference comparison
  /// tells two apart.
  /// </summary>
  class Same {
    public override bool Equals(object o) { return o is Same; }
    public override int GetHashCode() { return 1; }
  }

  [Fact]
  public void AddIgnoresNullAndContainsIsByReference() {
    var set = new GoCopyDelayeds();
    set.Add(null);
    Assert.True(set.IsEmpty);
    var a = new Same();
    set.Add(a);
    Assert.True(set.Contains(a));
    Assert.False(set.Contains(new Same()));
    Assert.False(set.Contains(null));
  }

  [Fact]
  public void EnumerationIsOverASnapshot() {
    var set = new GoCopyDelayeds();
    object a = new object(), b = new object();
    set.Add(a);
    set.Add(b);
    var seen = new List<object>();
    // Removing and adding inside the loop doesn't break the enumeration, which visits only the two
    // items present when it began.
    foreach (object o in set) {
      seen.Add(o);
      set.Remove(o);
      set.Add(new object());
    }
    Assert.Equal(2, seen.Count);
    // Each visited item was replaced by a new object, so the count is back to 2 and a is gone.
    Assert.Equal(2, set.Count);
    Assert.False(set.Contains(a));
  }
}
