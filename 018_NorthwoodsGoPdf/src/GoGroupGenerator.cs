/*
 * Renders a group to PDF by passing each child to the writer with the current shadowing flag, so
 * the child's own generator draws it.
 */
using System;
using Nw = Northwoods.Go;

namespace Northwoods.Go.Pdf
{
internal class GoGroupGenerator : GoPdfGenerator
{
  public override Type Type { get { return typeof(GoGroup); } }

  protected override void RenderObject(GoObject obj)
  {
    GoGroup Node = obj as GoGroup;
    foreach (GoObject child in Node)
    {
      DrawGoObject(child);
    }
  }
}
}
