using System;
using System.Drawing;
using Northwoods.Go;

namespace Pipes
{
  /// <summary>
  /// The grid drawn behind the pipes (Form1 gives it its cells, style, colours and a size far
  /// beyond any layout). It is only a background: it cannot be selected, moved or resized, and
  /// the mouse never picks it, so clicks and drags reach the pipes and the view behind it.
  /// </summary>
  [Serializable]
  public class MyGrid : GoGrid
  {
    public MyGrid()
    {
      Selectable = false;
      Movable = false;
      Resizable = false;
    }

    public override GoObject Pick(PointF p, bool selectableOnly)
    {
      return null;
    }
  }
}
