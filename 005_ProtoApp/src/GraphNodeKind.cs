/*
 * Declares an enum whose three members name kinds of graph node.
 */
using System;
using Northwoods.Go;
using Northwoods.Go.Layout;

namespace ProtoApp
{
  public enum GraphNodeKind
  {
    /// <summary>
    /// Action has underlying value zero, so it is the enum's default.
    /// </summary>
    Action,
    Start,
    Stop
  }
}
