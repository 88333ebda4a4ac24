using System;
using System.Drawing;
using System.Resources;
using Northwoods.Go;

namespace Pipes
{
  /// <summary>
  /// A pipe piece: a picture (the Icon, a drawing from PipeBuilder), a label at LabelOffset from
  /// the picture's top-left corner, and a StickyPort at each open end. The Location is the corner
  /// of the picture that was its top-left corner as drawn; Rotate turns the picture a quarter
  /// turn about it and carries the ports along, so Form1 turns a run rigidly by turning each pipe
  /// and its Location. CheckConnections connects the ports that touch a port of another pipe.
  /// </summary>
  [Serializable]
  public class StickyNode : GoNode, IGoLabeledNode
  {
    // A quarter turn, as Undo and Redo set it back and again: the old and new numbers of turns
    // and the old and new bounds of the picture.
    private const int ChangedTurns = 10101;

    private GoObject icon;
    private GoText label;
    private SizeF labelOffset;
    // How many quarter turns clockwise the pipe is from the way it was drawn.
    private int turns;
    // The drawing's points as fractions of its box, as it was drawn (null for other pictures).
    private PointF[] shape;

    public StickyNode()
    {
      Resizable = false;
    }

    /// <summary>
    /// Gives the pipe its label. Pipes take their picture through Icon, so res and iconname
    /// (an image resource, for other nodes) are not used.
    /// </summary>
    public virtual void Initialize(ResourceManager res, string iconname, string name)
    {
      if (label != null)
      {
        Remove(label);
      }
      label = new GoText();
      label.Selectable = false;
      label.Text = name;
      Add(label);
      LayoutChildren(null);
    }

    /// <summary>
    /// The pipe's picture, as drawn before any turn. A new picture takes the old one's place.
    /// </summary>
    public GoObject Icon
    {
      get { return icon; }
      set
      {
        if (value == icon)
        {
          return;
        }
        GoObject old = icon;
        icon = value;
        shape = null;
        turns = 0;
        if (value != null)
        {
          value.Selectable = false;
          if (old != null)
          {
            value.Position = old.Position;
          }
          GoDrawing drawing = value as GoDrawing;
          if (drawing != null)
          {
            shape = ToFractions(drawing.Points, drawing.Bounds);
          }
          Add(value);
          if (label != null)
          {
            // The label stays in front of the picture.
            Remove(label);
            Add(label);
          }
        }
        if (old != null)
        {
          Remove(old);
        }
        LayoutChildren(null);
      }
    }

    public GoText Label
    {
      get { return label; }
    }

    /// <summary>
    /// Where the label's top-left corner is, from the picture's top-left corner.
    /// </summary>
    public SizeF LabelOffset
    {
      get { return labelOffset; }
      set
      {
        labelOffset = value;
        LayoutChildren(null);
      }
    }

    // The picture shows the selection and takes the resize handles.
    public override GoObject SelectionObject
    {
      get { return (icon != null ? icon : this); }
    }

    internal int Turns
    {
      get { return turns; }
    }

    public override PointF Location
    {
      get { return (icon != null ? icon.GetSpotLocation(Corner(turns)) : base.Location); }
      set
      {
        PointF now = Location;
        Position = new PointF(Position.X + value.X - now.X, Position.Y + value.Y - now.Y);
      }
    }

    // Where the picture's top-left corner as drawn is after the given quarter turns clockwise.
    private static int Corner(int turns)
    {
      switch (turns)
      {
        case 1: return TopRight;
        case 2: return BottomRight;
        case 3: return BottomLeft;
        default: return TopLeft;
      }
    }

    /// <summary>
    /// Adds an open end: offset is its place on the picture as drawn, on the edge of the given
    /// side (a StickyPort side). The id numbers the ends in Form1's listing; a port needs no
    /// number of its own, as its side and place tell it apart.
    /// </summary>
    public void AddPort(int id, SizeF offset, int side)
    {
      RectangleF r = (icon != null ? icon.Bounds : new RectangleF(0, 0, 1, 1));
      PointF place = new PointF(r.Width > 0 ? offset.Width / r.Width : 0, r.Height > 0 ? offset.Height / r.Height : 0);
      Add(new StickyPort(place, side));
      LayoutChildren(null);
    }

    /// <summary>
    /// Turns the picture a quarter turn (clockwise or not) about its Location; the ports
    /// keep their places on it and face their new sides. One change, which Undo reverses.
    /// </summary>
    public void Rotate(bool clockwise)
    {
      if (icon == null)
      {
        return;
      }
      int newTurns = (turns + (clockwise ? 1 : 3)) % 4;
      SizeF size = new SizeF(icon.Height, icon.Width);
      RectangleF r = new RectangleF(Location, size);
      if (newTurns == 1 || newTurns == 2)
      {
        r.X -= size.Width;
      }
      if (newTurns >= 2)
      {
        r.Y -= size.Height;
      }
      Changed(ChangedTurns, turns, null, icon.Bounds, newTurns, null, r);
      Turn(newTurns, r);
    }

    /// <summary>
    /// Connects each port to the port of another pipe in the document that it touches, and
    /// disconnects it (at both ends) from one it no longer touches.
    /// </summary>
    public void CheckConnections()
    {
      foreach (GoPort p in Ports)
      {
        StickyPort port = p as StickyPort;
        if (port == null)
        {
          continue;
        }
        StickyPort other = FindTouchingPort(port);
        if (port.ConnectedTo == other)
        {
          continue;
        }
        if (port.ConnectedTo != null && port.ConnectedTo.ConnectedTo == port)
        {
          port.ConnectedTo.ConnectedTo = null;
        }
        if (other != null)
        {
          if (other.ConnectedTo != null && other.ConnectedTo.ConnectedTo == other)
          {
            other.ConnectedTo.ConnectedTo = null;
          }
          other.ConnectedTo = port;
        }
        port.ConnectedTo = other;
      }
    }

    // A port of another pipe of the document that touches port and is not held by a third port
    // that still touches it.
    private StickyPort FindTouchingPort(StickyPort port)
    {
      if (Document == null)
      {
        return null;
      }
      foreach (GoObject obj in Document)
      {
        StickyNode node = obj as StickyNode;
        if (node == null || node == this)
        {
          continue;
        }
        foreach (GoPort p in node.Ports)
        {
          StickyPort other = p as StickyPort;
          if (other == null || !port.Touches(other))
          {
            continue;
          }
          StickyPort holder = other.ConnectedTo;
          if (holder == null || holder == port || !holder.Touches(other))
          {
            return other;
          }
        }
      }
      return null;
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      if (e.SubHint == ChangedTurns)
      {
        Turn(e.GetInt(undo), e.GetRect(undo));
      }
      else
      {
        base.ChangeValue(e, undo);
      }
    }

    // Puts the picture, turned by newTurns quarter turns, at r, and the ports on it. The drawing is made again from its shape as drawn, so the
    // result does not depend on how the picture was stretched before.
    private void Turn(int newTurns, RectangleF r)
    {
      turns = newTurns;
      GoDrawing drawing = icon as GoDrawing;
      if (drawing != null && shape != null)
      {
        drawing.Points = FromFractions(shape, turns, r);
      }
      icon.Bounds = r;
      LayoutChildren(null);
    }

    private static PointF[] ToFractions(PointF[] points, RectangleF r)
    {
      PointF[] result = new PointF[points.Length];
      for (int i = 0; i < points.Length; i++)
      {
        result[i] = new PointF(r.Width > 0 ? (points[i].X - r.X) / r.Width : 0, r.Height > 0 ? (points[i].Y - r.Y) / r.Height : 0);
      }
      return result;
    }

    private static PointF[] FromFractions(PointF[] fractions, int turns, RectangleF r)
    {
      PointF[] result = new PointF[fractions.Length];
      for (int i = 0; i < fractions.Length; i++)
      {
        PointF f = fractions[i];
        for (int t = 0; t < turns; t++)
        {
          f = new PointF(1 - f.Y, f.X);
        }
        result[i] = new PointF(r.X + f.X * r.Width, r.Y + f.Y * r.Height);
      }
      return result;
    }

    /// <summary>
    /// The label at LabelOffset from the picture, the ports at their places on it.
    /// </summary>
    public override void LayoutChildren(GoObject childchanged)
    {
      if (icon == null)
      {
        return;
      }
      RectangleF r = icon.Bounds;
      if (label != null)
      {
        label.Position = new PointF(r.X + labelOffset.Width, r.Y + labelOffset.Height);
      }
      foreach (GoObject obj in this)
      {
        StickyPort port = obj as StickyPort;
        if (port != null)
        {
          port.Place(r, turns);
        }
      }
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
    {
      base.CopyChildren(newgroup, env);
      StickyNode copy = (StickyNode)newgroup;
      copy.icon = (icon != null ? (GoObject)env[icon] : null);
      copy.label = (label != null ? (GoText)env[label] : null);
    }
  }
}
