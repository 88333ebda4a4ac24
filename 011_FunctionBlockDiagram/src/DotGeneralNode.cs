using System.Resources;
using Northwoods.Go;

namespace FunctionBlockDiagram
{
  /// <summary>
  /// A function block: a GoGeneralNode whose icon is a figure drawing (its Shape), with a label in
  /// the middle, input ports on the left and output ports on the right. Flipped swaps the two
  /// sides, and Orientation Vertical puts the ports on the top and bottom instead.
  /// </summary>
  [Serializable]
  public class DotGeneralNode : GoGeneralNode
  {
    private GoText myMidLabel;
    private bool myFlipped;

    public DotGeneralNode()
    {
    }

    public override void Initialize(ResourceManager res, string iconname, string toptext, string bottomtext, int numinports, int numoutports)
    {
      base.Initialize(res, iconname, toptext, bottomtext, numinports, numoutports);
      for (int i = 0; i < LeftPortsCount; i++) GetLeftPort(i).Name = "in" + (i + 1);
      for (int i = 0; i < RightPortsCount; i++) GetRightPort(i).Name = "out" + (i + 1);
      myMidLabel = new GoText();
      myMidLabel.Selectable = false;
      myMidLabel.Alignment = GoObject.Middle;
      myMidLabel.Multiline = true;
      Add(myMidLabel);
    }

    /// <summary>
    /// The text above the block, the text below it, and the text in its middle.
    /// </summary>
    public void Initialize(string toptext, string bottomtext, string midtext, int numinports, int numoutports)
    {
      Initialize((ResourceManager)null, (string)null, toptext, bottomtext, numinports, numoutports);
      MidText = midtext ?? "";
    }

    protected override GoObject CreateIcon(ResourceManager res, string iconname)
    {
      if (res != null && iconname != null) return base.CreateIcon(res, iconname);
      GoDrawing body = new GoDrawing(GoFigure.Rectangle);
      body.Selectable = false;
      body.Size = new SizeF(40, 40);
      body.BrushColor = Color.White;
      return body;
    }

    protected override GoGeneralNodePort CreatePort()
    {
      return new DotGeneralNodePort();
    }

    public GoShape Shape
    {
      get { return Icon as GoShape; }
    }

    public GoFigure Figure
    {
      get { return Icon is GoDrawing d ? d.Figure : GoFigure.None; }
      set { if (Icon is GoDrawing d) d.Figure = value; }
    }

    public bool Flipped
    {
      get { return myFlipped; }
      set { myFlipped = value; LayoutChildren(null); }
    }

    protected override int GetSideSpot(bool left)
    {
      return base.GetSideSpot(myFlipped ? !left : left);
    }

    public GoText MidLabel
    {
      get { return myMidLabel; }
    }

    public string MidText
    {
      get { return myMidLabel != null ? myMidLabel.Text : ""; }
      set { if (myMidLabel != null) myMidLabel.Text = value; }
    }

    /// <summary>
    /// Hides the labels of all the ports.
    /// </summary>
    public void RemovePortLabels()
    {
      foreach (GoPort port in Ports)
      {
        GoGeneralNodePort p = port as GoGeneralNodePort;
        if (p != null && p.Label != null) p.Label.Visible = false;
      }
    }

    /// <summary>
    /// The middle label sits in the middle of the icon, and each decoration at its offsets (as
    /// fractions of the icon's size) from the icon's top-left corner.
    /// </summary>
    public override void LayoutChildren(GoObject childchanged)
    {
      base.LayoutChildren(childchanged);
      if (Icon == null) return;
      RectangleF r = Icon.Bounds;
      if (myMidLabel != null) myMidLabel.Center = Icon.Center;
      foreach (GoObject obj in this)
      {
        Decoration deco = obj as Decoration;
        if (deco != null) deco.SetSpotLocation(deco.Spot, new PointF(r.X + deco.XOffset * r.Width, r.Y + deco.YOffset * r.Height));
      }
    }

    /// <summary>
    /// Shy output ports that were hidden come back while the mouse is over the block.
    /// </summary>
    public override void OnEnterLeave(GoObject from, GoObject to, GoView view)
    {
      base.OnEnterLeave(from, to, view);
      if (to == null || to.ParentNode != this) return;
      foreach (GoPort port in Ports)
      {
        if (port.Size.Width == 0) port.Size = new SizeF(8, 8);
      }
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
    {
      base.CopyChildren(newgroup, env);
      DotGeneralNode n = (DotGeneralNode)newgroup;
      n.myMidLabel = myMidLabel != null ? (GoText)env[myMidLabel] : null;
    }
  }

  /// <summary>
  /// A port of a function block. With ShyOutputPorts, output ports that have a link hide when the
  /// mouse rests on the background, and come back when it is over their block.
  /// </summary>
  [Serializable]
  public class DotGeneralNodePort : GoGeneralNodePort
  {
    public static bool ShyOutputPorts = true;

    public DotGeneralNodePort()
    {
    }
  }
}
