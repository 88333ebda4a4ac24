using System.Linq;
using Northwoods.Go;

namespace FunctionBlockDiagram
{
  /// <summary>
  /// The links the user draws: orthogonal, with an arrowhead. A second link drawn from an output
  /// port that already has a link does not leave the port itself: it starts from a dot on the
  /// port's first link (FromDotPort), halfway along that link's middle segment.
  /// </summary>
  [Serializable]
  public class DotLink : GoLabeledLink
  {
    private DotLinkPort myFromDotPort;
    [NonSerialized]
    private bool myRouting;

    public DotLink()
    {
      Orthogonal = true;
      ToArrow = true;
      BrushColor = Color.Black;
      myFromDotPort = new DotLinkPort();
      Add(myFromDotPort);
    }

    /// <summary>
    /// The dot this link starts from; its Segment is -1 while the link leaves its port directly.
    /// </summary>
    public DotLinkPort FromDotPort
    {
      get { return myFromDotPort; }
    }

    public PointF[] Points
    {
      get { return RealLink.CopyPointsArray(); }
      set { RealLink.SetPoints(value); }
    }

    /// <summary>
    /// The first link that leaves the same port and does not itself start from a dot.
    /// </summary>
    public GoLink DottedLink
    {
      get
      {
        if (FromPort == null) return null;
        return FromPort.Links.FirstOrDefault(l => l != RealLink && l.FromPort == FromPort
          && !(l.Parent is DotLink && ((DotLink)l.Parent).FromDotPort.Segment >= 0));
      }
    }

    /// <summary>
    /// Drawn by the user from a port that already has a link, this link takes a dot on that link.
    /// </summary>
    protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
    {
      base.OnLayerChanged(oldlayer, newlayer, mainObj);
      if (newlayer == null || myFromDotPort.Segment >= 0) return;
      GoLink first = DottedLink;
      if (first == null || first.PointsCount < 2) return;
      myFromDotPort.Segment = (first.PointsCount - 1) / 2;
      myFromDotPort.SegmentPercentage = 50;
      CalculateRoute();
    }

    public void CalculateRoute()
    {
      RealLink.CalculateStroke();
      LayoutChildren(RealLink);
    }

    /// <summary>
    /// From a dot, the route goes across to halfway, then along to the target port's end segment.
    /// </summary>
    public override void LayoutChildren(GoObject childchanged)
    {
      base.LayoutChildren(childchanged);
      if (myRouting || myFromDotPort == null) return;
      GoLink first = myFromDotPort.Segment >= 0 ? DottedLink : null;
      myFromDotPort.Visible = first != null;
      if (first == null || RealLink.PointsCount < 2 || myFromDotPort.Segment >= first.PointsCount - 1) return;
      first.AddObserver(this);
      PointF a = first.GetPoint(myFromDotPort.Segment), b = first.GetPoint(myFromDotPort.Segment + 1);
      float f = myFromDotPort.SegmentPercentage / 100;
      PointF dot = new PointF(a.X + (b.X - a.X) * f, a.Y + (b.Y - a.Y) * f);
      int n = RealLink.PointsCount;
      PointF end = RealLink.GetPoint(n - 1), before = RealLink.GetPoint(n - 2);
      float x = (dot.X + before.X) / 2;
      myRouting = true;
      try
      {
        myFromDotPort.Center = dot;
        RealLink.SetPoints(new PointF[] { dot, new PointF(x, dot.Y), new PointF(x, before.Y), before, end });
      }
      finally
      {
        myRouting = false;
      }
    }

    protected override void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
    {
      base.OnObservedChanged(observed, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
      if (observed == DottedLink) LayoutChildren(RealLink);
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
    {
      base.CopyChildren(newgroup, env);
      ((DotLink)newgroup).myFromDotPort = (DotLinkPort)env[myFromDotPort];
    }
  }

  /// <summary>
  /// The dot a DotLink starts from: SegmentPercentage percent along segment Segment of the link it
  /// sits on.
  /// </summary>
  [Serializable]
  public class DotLinkPort : GoEllipse
  {
    public DotLinkPort()
    {
      Selectable = false;
      Size = new SizeF(6, 6);
      Brush = Brushes.Black;
      Visible = false;
      Segment = -1;
    }

    public int Segment { get; set; }

    public float SegmentPercentage { get; set; }
  }
}
