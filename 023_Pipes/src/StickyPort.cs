using System;
using System.Drawing;
using Northwoods.Go;

namespace Pipes
{
  /// <summary>
  /// An open end of a pipe. It sits on one side of its node's picture, just inside the edge, and
  /// meets the port of another pipe when their ends are at the same point and they face each
  /// other (a LEFT port meets a RIGHT one, a TOP port a BOTTOM one). A connected port is hidden.
  /// Links are not drawn between these ports: pipes join by touching.
  /// </summary>
  [Serializable]
  public class StickyPort : GoPort
  {
    // The sides, in clockwise order: a quarter turn clockwise adds one, the opposite side is two
    // away.
    public const int LEFT = 0;
    public const int TOP = 1;
    public const int RIGHT = 2;
    public const int BOTTOM = 3;

    // A change of ConnectedTo, as Undo and Redo set it back and again.
    private const int ChangedConnectedTo = 10201;

    // Ends closer than this are at the same point.
    private const float Tolerance = 0.5f;

    private static readonly SizeF PortSize = new SizeF(8, 8);

    // The side and the place on the picture's box (as fractions of its width and height) that
    // the port has while its node is not turned.
    private int side;
    private PointF place;
    private StickyPort connectedTo;

    internal StickyPort(PointF place, int side)
    {
      this.place = place;
      this.side = ((side % 4) + 4) % 4;
      Size = PortSize;
      Style = GoPortStyle.Ellipse;
      Brush = new SolidBrush(Color.OrangeRed);
      PenColor = Color.DarkRed;
      IsValidFrom = false;
      IsValidTo = false;
    }

    /// <summary>
    /// The port of another pipe that this one touches, or null. Setting it hides the port while
    /// it is connected and shows it again when it is not.
    /// </summary>
    public StickyPort ConnectedTo
    {
      get { return connectedTo; }
      set
      {
        StickyPort old = connectedTo;
        if (old == value)
        {
          return;
        }
        connectedTo = value;
        Changed(ChangedConnectedTo, 0, old, NullRect, 0, value, NullRect);
        Visible = (value == null);
      }
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      if (e.SubHint == ChangedConnectedTo)
      {
        // The port's visibility has a change of its own.
        connectedTo = (StickyPort)e.GetValue(undo);
      }
      else
      {
        base.ChangeValue(e, undo);
      }
    }

    /// <summary>
    /// A copy is a free port: it touches nothing until its node checks its connections.
    /// </summary>
    public override GoObject CopyObject(GoCopyDictionary env)
    {
      StickyPort copy = (StickyPort)base.CopyObject(env);
      copy.connectedTo = null;
      copy.Visible = true;
      return copy;
    }

    /// <summary>
    /// The side the port faces now, after its node's quarter turns.
    /// </summary>
    internal int Side
    {
      get
      {
        StickyNode node = Parent as StickyNode;
        return (side + (node != null ? node.Turns : 0)) % 4;
      }
    }

    /// <summary>
    /// The point on the picture's edge where this pipe ends, the middle of the port's outer side.
    /// </summary>
    internal PointF End
    {
      get { return GetSpotLocation(SpotOf(Side)); }
    }

    /// <summary>
    /// Whether the two ports face each other with their ends at the same point.
    /// </summary>
    internal bool Touches(StickyPort other)
    {
      if (other == null || other == this || other.Side != (Side + 2) % 4)
      {
        return false;
      }
      PointF a = End;
      PointF b = other.End;
      return Math.Abs(a.X - b.X) < Tolerance && Math.Abs(a.Y - b.Y) < Tolerance;
    }

    /// <summary>
    /// Puts the port at its place on the picture's box r, turned clockwise by turns quarter turns
    /// with the picture.
    /// </summary>
    internal void Place(RectangleF r, int turns)
    {
      PointF f = place;
      for (int i = 0; i < turns; i++)
      {
        // A quarter turn clockwise (y points down): the top middle goes to the right middle.
        f = new PointF(1 - f.Y, f.X);
      }
      PointF p = new PointF(r.X + f.X * r.Width, r.Y + f.Y * r.Height);
      float w = PortSize.Width;
      float h = PortSize.Height;
      switch ((side + turns) % 4)
      {
        case LEFT: Bounds = new RectangleF(p.X, p.Y - h / 2, w, h); break;
        case TOP: Bounds = new RectangleF(p.X - w / 2, p.Y, w, h); break;
        case RIGHT: Bounds = new RectangleF(p.X - w, p.Y - h / 2, w, h); break;
        default: Bounds = new RectangleF(p.X - w / 2, p.Y - h, w, h); break;
      }
    }

    private static int SpotOf(int side)
    {
      switch (side)
      {
        case LEFT: return MiddleLeft;
        case TOP: return MiddleTop;
        case RIGHT: return MiddleRight;
        default: return MiddleBottom;
      }
    }
  }
}
