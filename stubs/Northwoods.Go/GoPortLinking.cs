// Stand-in for the core diagram library's GoPort (the library itself is not part of this kit),
// continued: which links a port takes, and its part ID.
using System;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public partial class GoPort : IGoIdentifiablePart {
    public int PartID { get; set; } = -1;

    // Whether links may start (IsValidFrom) or end (IsValidTo) here.
    public bool IsValidFrom { get; set; } = true;
    public bool IsValidTo { get; set; } = true;

    // Whether the port takes at most one link.
    public bool IsValidSingleLink { get; set; }

    public virtual bool CanLinkFrom() {
      return IsValidFrom && (!IsValidSingleLink || LinksCount == 0);
    }

    public virtual bool CanLinkTo() {
      return IsValidTo && (!IsValidSingleLink || LinksCount == 0);
    }
  }
}
