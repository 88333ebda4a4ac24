using System;
using System.Drawing;
using Northwoods.Go;

namespace Pipes
{
  /// <summary>
  /// Draws the pipe pieces. A pipe is 25 units thick, so a piece fills whole 25-unit grid cells
  /// and each open end is the middle of a cell's side: the places Form1 gives the ports (12.5,
  /// 37.5, ... along an edge). Each picture is the outline of the piece, drawn from its top-left
  /// corner at (0,0), with a flange line across the pipe near each open end.
  /// </summary>
  public static class PipeBuilder
  {
    // The pipe's thickness, and how far inside an open end its flange line is drawn.
    private const float W = 25;
    private const float Flange = 5;

    private static readonly Color PipeColor = Color.LightSteelBlue;
    private static readonly Color LineColor = Color.DimGray;

    /// <summary>
    /// A T with its branch up: ends left, top and right (75 by 50).
    /// </summary>
    public static GoDrawing BuildTUp()
    {
      GoDrawing d = Outline(0, 25, 25, 25, 25, 0, 50, 0, 50, 25, 75, 25, 75, 50, 0, 50);
      Ends(d, StickyPort.LEFT, 0, 37.5f, StickyPort.TOP, 37.5f, 0, StickyPort.RIGHT, 75, 37.5f);
      return d;
    }

    /// <summary>
    /// A T with its branch down: ends left, bottom and right (75 by 50).
    /// </summary>
    public static GoDrawing BuildTDown()
    {
      GoDrawing d = Outline(0, 0, 75, 0, 75, 25, 50, 25, 50, 50, 25, 50, 25, 25, 0, 25);
      Ends(d, StickyPort.LEFT, 0, 12.5f, StickyPort.BOTTOM, 37.5f, 50, StickyPort.RIGHT, 75, 12.5f);
      return d;
    }

    /// <summary>
    /// A T with its branch to the right: ends right, top and bottom (50 by 75).
    /// </summary>
    public static GoDrawing BuildTRight()
    {
      GoDrawing d = Outline(0, 0, 25, 0, 25, 25, 50, 25, 50, 50, 25, 50, 25, 75, 0, 75);
      Ends(d, StickyPort.RIGHT, 50, 37.5f, StickyPort.TOP, 12.5f, 0, StickyPort.BOTTOM, 12.5f, 75);
      return d;
    }

    /// <summary>
    /// A T with its branch to the left: ends left, top and bottom (50 by 75).
    /// </summary>
    public static GoDrawing BuildTLeft()
    {
      GoDrawing d = Outline(25, 0, 50, 0, 50, 75, 25, 75, 25, 50, 0, 50, 0, 25, 25, 25);
      Ends(d, StickyPort.LEFT, 0, 37.5f, StickyPort.TOP, 37.5f, 0, StickyPort.BOTTOM, 37.5f, 75);
      return d;
    }

    /// <summary>
    /// A straight pipe across: ends left and right (100 by 25).
    /// </summary>
    public static GoDrawing BuildHorizontal()
    {
      GoDrawing d = Outline(0, 0, 100, 0, 100, 25, 0, 25);
      Ends(d, StickyPort.LEFT, 0, 12.5f, StickyPort.RIGHT, 100, 12.5f);
      return d;
    }

    /// <summary>
    /// A straight pipe up and down: ends top and bottom (25 by 100).
    /// </summary>
    public static GoDrawing BuildVertical()
    {
      GoDrawing d = Outline(0, 0, 25, 0, 25, 100, 0, 100);
      Ends(d, StickyPort.TOP, 12.5f, 0, StickyPort.BOTTOM, 12.5f, 100);
      return d;
    }

    /// <summary>
    /// A cross: ends on all four sides (75 by 75).
    /// </summary>
    public static GoDrawing BuildT()
    {
      GoDrawing d = Outline(25, 0, 50, 0, 50, 25, 75, 25, 75, 50, 50, 50, 50, 75, 25, 75, 25, 50, 0, 50, 0, 25, 25, 25);
      Ends(d, StickyPort.TOP, 37.5f, 0, StickyPort.BOTTOM, 37.5f, 75, StickyPort.LEFT, 0, 37.5f, StickyPort.RIGHT, 75, 37.5f);
      return d;
    }

    /// <summary>
    /// A corner at the bottom left: ends top and right (50 by 50).
    /// </summary>
    public static GoDrawing BuildBLCorner()
    {
      GoDrawing d = Outline(0, 0, 25, 0, 25, 25, 50, 25, 50, 50, 0, 50);
      Ends(d, StickyPort.TOP, 12.5f, 0, StickyPort.RIGHT, 50, 37.5f);
      return d;
    }

    /// <summary>
    /// A corner at the bottom right: ends top and left (50 by 50).
    /// </summary>
    public static GoDrawing BuildBRCorner()
    {
      GoDrawing d = Outline(25, 0, 50, 0, 50, 50, 0, 50, 0, 25, 25, 25);
      Ends(d, StickyPort.TOP, 37.5f, 0, StickyPort.LEFT, 0, 37.5f);
      return d;
    }

    /// <summary>
    /// A corner at the top right: ends left and bottom (50 by 50).
    /// </summary>
    public static GoDrawing BuildTRCorner()
    {
      GoDrawing d = Outline(0, 0, 50, 0, 50, 50, 25, 50, 25, 25, 0, 25);
      Ends(d, StickyPort.LEFT, 0, 12.5f, StickyPort.BOTTOM, 37.5f, 50);
      return d;
    }

    /// <summary>
    /// A corner at the top left: ends right and bottom (50 by 50).
    /// </summary>
    public static GoDrawing BuildTLCorner()
    {
      GoDrawing d = Outline(0, 0, 50, 0, 50, 25, 25, 25, 25, 50, 0, 50);
      Ends(d, StickyPort.RIGHT, 50, 12.5f, StickyPort.BOTTOM, 12.5f, 50);
      return d;
    }

    // A drawing whose first figure is the closed outline through the points (x, y pairs).
    private static GoDrawing Outline(params float[] xy)
    {
      GoDrawing d = new GoDrawing();
      d.Selectable = false;
      d.BrushColor = PipeColor;
      d.PenColor = LineColor;
      d.PenWidth = 1;
      d.StartAt(xy[0], xy[1]);
      for (int i = 2; i + 1 < xy.Length; i += 2)
      {
        d.LineTo(xy[i], xy[i + 1]);
      }
      d.CloseFigure();
      return d;
    }

    // A flange line across the pipe near each open end, given as side, x, y triples (the middle
    // of the end, on the outline's edge).
    private static void Ends(GoDrawing d, params float[] ends)
    {
      for (int i = 0; i + 2 < ends.Length; i += 3)
      {
        int side = (int)ends[i];
        float x = ends[i + 1];
        float y = ends[i + 2];
        float half = W / 2;
        switch (side)
        {
          case StickyPort.LEFT: d.StartAt(x + Flange, y - half); d.LineTo(x + Flange, y + half); break;
          case StickyPort.RIGHT: d.StartAt(x - Flange, y - half); d.LineTo(x - Flange, y + half); break;
          case StickyPort.TOP: d.StartAt(x - half, y + Flange); d.LineTo(x + half, y + Flange); break;
          default: d.StartAt(x - half, y - Flange); d.LineTo(x + half, y - Flange); break;
        }
      }
    }
  }
}
