/*
 * Main window for a function block diagram editor. The constructor connects the overview to the
 * view, gives the view a DotLink prototype and the first document its undo and PartID setup, fills
 * the palette with template nodes, loads the first embedded sample and puts the help note under
 * it. The Object property and the combo box keep the property grid showing the primary selection,
 * its layer, the document or the view. View events enable Save from the document's modified state
 * and highlight the link under the mouse without recording undo steps.
 */
using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Layout;

namespace FunctionBlockDiagram
{
  public partial class Form1 : Form
  {
    /// <summary>
    /// An empty string means no file on disk, which makes Save fall back to Save As. firstLayout
    /// limits the layout note to the first layout on this form.
    /// </summary>
    private string CurrentFile = "";
    private bool firstLayout = true;
    // these next members are reassigned in Form1.Designer.cs
    private SplitContainer splitContainer1;
    private ToolStrip toolStrip1;
    private TabControl tabControl1;
    private TabPage tabPagePalette;
    private GoPalette goPalette1;
    private TabPage tabPageProps;
    private PropertyGrid propertyGrid1;
    private GoOverview goOverview1;
    private GoView goView1;
    private ComboBox comboBoxProps;

    /// <summary>
    /// InitializeComponent must run first because it creates the controls used below.
    /// </summary>
    public Form1()
    {
      InitializeComponent();
      goOverview1.Observed = goView1;
      goView1.DragsRealtime = true;

      // The prototype belongs to the view, so it still applies after LoadXml replaces the
      // document. The two document settings that follow apply only to the first document.
      goView1.NewLinkPrototype = new DotLink(); // this gives custom link drawing
      goView1.Document.MaintainsPartID = true;
      goView1.Document.UndoManager = new GoUndoManager();

      this.AddSomeNodesToPalette();

      // Replaces the initial document, and LoadXml repeats the PartID and undo setup on the new
      // one.
      OpenEmbeddedSample("sample1");

      GoObject comment = ShowComment();
      // After the sample is loaded its bounds are known, so the note keeps its x of 50 and moves 5
      // units below the diagram's bottom edge.
      comment.Location = new System.Drawing.PointF(comment.Left, goView1.Document.Bounds.Bottom + 5);
    }

    /// <summary>
    /// The palette's document holds the template nodes the user drags into the view. They are added
    /// in the order listed here.
    /// </summary>
    private void AddSomeNodesToPalette()
    {
      GoDocument pd = goPalette1.Document;

      DotGeneralNode sqnode = new DotGeneralNode();
      // Two input ports and two output ports inside a 40×40 rounded rectangle with a half
      // gradient.
      sqnode.Initialize((System.Resources.ResourceManager)null, (string)null, "", "General", 2, 2);
      sqnode.Figure = GoFigure.RoundedRectangle;
      sqnode.Shape.FillHalfGradient(System.Drawing.Color.LightGray, System.Drawing.Color.DarkGray, GoObject.MiddleTop);
      sqnode.Shape.Size = new System.Drawing.SizeF(40, 40);
      pd.Add(sqnode);

      DotGeneralNode sqnodeFlip = new DotGeneralNode();
      sqnodeFlip.Initialize((System.Resources.ResourceManager)null, (string)null, "", "Flipped", 2, 2);
      sqnodeFlip.Figure = GoFigure.RoundedRectangle;
      sqnodeFlip.Shape.Size = new System.Drawing.SizeF(40, 40);
      sqnodeFlip.Flipped = true;
      pd.Add(sqnodeFlip);

      pd.Add(CreateAirSpeed());

      pd.Add(CreateNodeWithDecorations());

      pd.Add(CreateBar("Demux", 1, 4));

      pd.Add(CreateConstant("1"));
      pd.Add(CreateOutput("1"));
      pd.Add(CreateInput("1"));
      pd.Add(CreateStop("STOP"));
      pd.Add(CreateConverter("Convert"));
      pd.Add(CreateGain("1"));
      pd.Add(Create21("AND"));
      pd.Add(Create21("+"));
      pd.Add(CreateClock("Clock"));
      pd.Add(CreateScope("Scope", 1));
      pd.Add(CreateCustom());
    }

    protected DotGeneralNode CreateAirSpeed()
    {
      DotGeneralNode n = new DotGeneralNode();
      // Three left ports, named α, β and γ below, and one right port, λ. Port labels are drawn
      // inside the node.
      n.Initialize((System.Resources.ResourceManager)null, (string)null, "", "Airspeed", 3, 1);
      n.Figure = GoFigure.CurvedTriangleDown;
      n.Shape.Size = new System.Drawing.SizeF(60, 50);
      n.GetLeftPort(0).Name = "α";
      n.LeftPortLabelsInside = true;
      n.RightPortLabelsInside = true;
      n.GetLeftPort(1).Name = "β";
      n.GetLeftPort(2).Name = "γ";
      n.GetRightPort(0).Name = "λ";
      Decoration deco = new Decoration(GoFigure.Ellipse, new System.Drawing.SizeF(30, 30));
      // The Bisque fill is applied only when the decoration's first child is a GoShape.
      if (deco[0] is GoShape shape) shape.BrushColor = System.Drawing.Color.Bisque;
      deco.XOffset = 0.5f;
      deco.YOffset = 0.5f;
      deco.Spot = 1;
      n.Add(deco);
      return n;
    }

    protected DotGeneralNode CreateNodeWithDecorations()
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize((System.Resources.ResourceManager)null, (string)null, "", "Decorations", 2, 2);
      n.Shape.Size = new System.Drawing.SizeF(50, 50);
      n.Shape.FillShapeFringe(System.Drawing.Color.OrangeRed);
      n.Shape.Pen = System.Drawing.Pens.OrangeRed;
      Decoration deco = new Decoration(GoFigure.Diamond, new System.Drawing.SizeF(30, 30));
      deco.YOffset = 0.52f;
      DecorationText decoText = new DecorationText();
      decoText.FontSize = 6;
      decoText.Text = "decor label";
      // Puts the label's bottom middle on the diamond's top middle, so the text sits just above
      // it. Adding it to the decoration makes it move with the diamond.
      decoText.SetSpotLocation(GoObject.MiddleBottom, deco, GoObject.MiddleTop);
      deco.Add(decoText);
      n.Add(deco);
      return n;
    }

    protected DotGeneralNode CreateConstant(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize("", "Constant", val, 0, 1);
      (n.MidLabel).Editable = true;
      n.MidLabel.Multiline = false;
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateOutput(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize("", "Out1", val, 1, 0);
      n.Icon = new GoDrawing(GoFigure.Circle);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateInput(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize("", "In1", val, 0, 1);
      n.Icon = new GoDrawing(GoFigure.Circle);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateStop(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize("", val, "", 1, 0);
      n.Icon = new GoDrawing(GoFigure.Stop);
      n.Icon.Size = new System.Drawing.SizeF(30, 30);
      n.Shape.FillSimpleGradient(System.Drawing.Color.Red, GoObject.TopLeft);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateConverter(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize(null, null, val, 1, 1);
      n.LeftPortLabelsInside = true;
      n.RightPortLabelsInside = true;
      return n;
    }

    protected DotGeneralNode CreateGain(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize(null, "Gain", val, 1, 1);
      n.Icon = new GoDrawing(GoFigure.UpArrow);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode Create21(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize(null, null, val, 2, 1);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateClock(string val)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize(null, val, null, 0, 1);
      n.Icon = new GoDrawing(GoFigure.Ellipse);
      n.Icon.Size = new System.Drawing.SizeF(25, 25);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateBar(string val, int inp, int outp)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize((System.Resources.ResourceManager)null, (string)null, "", val, inp, outp);
      n.Figure = GoFigure.CurvedTriangleDown;
      // Turning off auto-rescaling keeps the bar at the fixed 6×60 size given below. "Demux" is
      // built with one input and four outputs.
      n.Shape.AutoRescales = false;
      n.Shape.BrushColor = System.Drawing.Color.Black;
      n.Shape.Size = new System.Drawing.SizeF(6, 60);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateScope(string val, int inp)
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize(null, "Scope", "", inp, 0);
      n.Figure = GoFigure.CurvedTriangleDown;
      n.Shape.Size = new System.Drawing.SizeF(30, 40);
      // A small curved triangle inset 0.08 from the top-left of the node body.
      Decoration deco = new Decoration(GoFigure.CurvedTriangleDown, new System.Drawing.SizeF(25, 20), 0.08f, 0.08f, GoObject.TopLeft);
      n.Add(deco);
      n.RemovePortLabels();
      return n;
    }

    protected DotGeneralNode CreateCustom()
    {
      DotGeneralNode n = new DotGeneralNode();
      n.Initialize("", "Custom GoDrawing", null, 1, 1); // one input and one output port
      n.Shape.Pen = null; // no border pen around DotGeneralNode body shape
      n.Shape.Size = new System.Drawing.SizeF(70, 35);
      DecorationDrawing draw = new DecorationDrawing();
      draw.Selectable = false;
      // The outline is drawn in unit coordinates spanning x 0 to 3.5 and y −0.25 to 1. The Size
      // set after all shapes are added brings it to 70×35, matching the node shape.
      draw.StartAt(0, 0);
      draw.LineTo(0, 1);
      draw.LineTo(1.5f, 0.7f);
      draw.LineTo(1.5f, 0.3f);
      draw.CloseFigure();
      GoDrawing poly = new GoDrawing();
      poly.StartAt(3.5f, 0);
      poly.LineTo(3.5f, 1);
      poly.LineTo(2, 0.7f);
      poly.LineTo(2, 0.3f);
      poly.CloseFigure();
      draw.InsertShape(0, poly);
      GoDrawing ell = new GoDrawing(GoFigure.CurvedTriangleDown);
      ell.Bounds = new System.Drawing.RectangleF(1.5f, 0.42f, 0.5f, 0.16f);
      draw.InsertShape(0, ell);
      GoDrawing eb = new GoDrawing(GoFigure.BottomHalfEllipse);
      eb.Bounds = new System.Drawing.RectangleF(1.5f, -0.25f, 0.5f, 0.5f);
      draw.InsertShape(0, eb);
      draw.StartAt(1.5f, -0.25f);
      draw.LineTo(2, 0.25f);
      draw.StartAt(1.5f, 0.25f);
      draw.LineTo(2, -0.25f);
      draw.StartAt(1, 0.3f);
      draw.LineTo(1, 0);
      draw.LineTo(1.5f, 0);
      draw.StartAt(2, 0);
      draw.LineTo(2.5f, 0);
      draw.LineTo(2.5f, 0.3f);
      draw.FillMiddleGradient(System.Drawing.Color.Gray, System.Drawing.Color.White, System.Drawing.Color.Gray, GoObject.MiddleTop);
      draw.ReshapablePoints = false;
      draw.Size = new System.Drawing.SizeF(70, 35);
      Decoration deco = new Decoration();
      deco.Add(draw);
      n.Add(deco);
      return n;
    }

    /// <summary>
    /// Setting the property also moves the combo box to the matching entry: 0 for a GoObject, 2 for
    /// a document and 3 for a view. A layer matches none of these, so the combo stays at 1. The
    /// early return stops the combo's change handler from feeding the same value back in.
    /// </summary>
    public object Object
    {
      get { return propertyGrid1.SelectedObject; }
      set
      {
        if (propertyGrid1.SelectedObject == value) return;
        if (value is GoObject)
          comboBoxProps.SelectedIndex = 0;
        else if (value is GoDocument)
          comboBoxProps.SelectedIndex = 2;
        else if (value is GoView)
          comboBoxProps.SelectedIndex = 3;
        propertyGrid1.SelectedObject = value;
      }
    }

    /// <summary>
    /// Index 1 shows the primary selection's layer. With nothing selected it falls back to index 0,
    /// which runs this handler again and shows the primary selection, here null. Index −1 also
    /// reaches the last branch.
    /// </summary>
    private void comboBoxProps_SelectedIndexChanged(object sender, EventArgs e)
    {
      int i = comboBoxProps.SelectedIndex;
      if (i == 1)
      {
        GoObject obj = goView1.Selection.Primary;
        if (obj != null) this.Object = obj.Layer;
        else comboBoxProps.SelectedIndex = 0;
      }
      else if (i == 2)
      {
        this.Object = goView1.Document;
      }
      else if (i == 3)
      {
        this.Object = goView1;
      }
      else
      {
        this.Object = goView1.Selection.Primary;
      }
    }

    private void goView1_ObjectGotSelection(object sender, GoSelectionEventArgs e)
    {
      // Each selection change shows the primary object in the grid, and the setter switches the
      // combo to "Primary Selection".
      this.Object = goView1.Selection.Primary;
    }

    private void goView1_DocumentChanged(object sender, GoChangedEventArgs e)
    {
      // Keeps the Save button's enabled state in line with IsModified after every document change.
      saveToolStripButton.Enabled = goView1.Document.IsModified;
    }

    /// <summary>
    /// e.From is the object the mouse left and e.To the one it entered. Only links are highlighted.
    /// The highlight flags are set outside the undo history, and the previous skip setting is
    /// restored afterward.
    /// </summary>
    private void goView1_ObjectEnterLeave(object sender, GoObjectEnterLeaveEventArgs e)
    {
      GoLink fromLink = e.From as GoLink;
      GoLink toLink = e.To as GoLink;
      bool skip = goView1.Document.SkipsUndoManager;
      goView1.Document.SkipsUndoManager = true; // don't record these changes in UndoManager
      if (fromLink != null && fromLink.Highlight)
      {
        fromLink.Highlight = false;
      }
      if (toLink != null)
      {
        toLink.Highlight = true;
      }
      goView1.Document.SkipsUndoManager = skip;
    }

    /// <summary>
    /// Both sample buttons load through OpenEmbeddedSample, which leaves CurrentFile empty so the
    /// next Save asks for a path.
    /// </summary>
    private void toolStripButtonSample1_Click(object sender, EventArgs e)
    {
      OpenEmbeddedSample("sample1");
    }

    private void toolStripButtonSample2_Click(object sender, EventArgs e)
    {
      OpenEmbeddedSample("sample2");
    }
  }
}
