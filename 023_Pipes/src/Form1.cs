/*
 * Main window of a pipe-layout editor: a palette of pipe-shaped StickyNode templates on the left
 * and a drawing view with a snapping background grid and an undo manager on the right. Users drag
 * shapes from the palette into the view. Drops, pastes, deletions and rotations each move nodes
 * onto the grid and call CheckConnections so their ports pair up again. Deletion runs in two
 * phases: SelectionDeleting unlinks ports and records the neighbouring nodes in lastColl, then
 * SelectionDeleted rechecks those neighbours. The drag-all checkbox sets a static flag exposed
 * through DragAll, and both its handler and the selection handler pass the current selection to
 * StickyDraggingTool.AddStickies.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using Northwoods.Go;

namespace Pipes
{
  public class Form1 : System.Windows.Forms.Form
  {  // Designer fields
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private GoView goDrawView1;
    private GoPalette goPalette1;
    /// <summary>
    /// Nodes whose ports were unlinked by SelectionDeleting; SelectionDeleted reads them back once
    /// the deletion has finished, so both handlers share this field and must run in that order.
    /// </summary>
    private GoCollection lastColl;
    private Panel panel1;
    private CheckBox chkDragAll;
    private CheckBox chkGrid;
    private Button btnRotateCW;
    private Button btnUndo;
    private Button btnRedo;
    private Button btnRotateCCW;
    /// <summary>
    /// Welcome note placed on the view; a click on the view hides it and F1 toggles it.
    /// </summary>
    private GoComment c = new GoComment();

    //----------------Designer Code-------------------------
    #region Designer Code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The palette has every edit permission turned off, so it serves only as a source of shapes to
    /// drag; the view snaps after a drag and accepts external drops as soon as they enter.
    /// </summary>
    private void InitializeComponent()
    {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.goPalette1 = new Northwoods.Go.GoPalette();
            this.btnRedo = new System.Windows.Forms.Button();
            this.btnUndo = new System.Windows.Forms.Button();
            this.btnRotateCCW = new System.Windows.Forms.Button();
            this.btnRotateCW = new System.Windows.Forms.Button();
            this.chkGrid = new System.Windows.Forms.CheckBox();
            this.chkDragAll = new System.Windows.Forms.CheckBox();
            this.goDrawView1 = new Northwoods.Go.GoView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.goPalette1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnRedo);
            this.splitContainer1.Panel2.Controls.Add(this.btnUndo);
            this.splitContainer1.Panel2.Controls.Add(this.btnRotateCCW);
            this.splitContainer1.Panel2.Controls.Add(this.btnRotateCW);
            this.splitContainer1.Panel2.Controls.Add(this.chkGrid);
            this.splitContainer1.Panel2.Controls.Add(this.chkDragAll);
            this.splitContainer1.Panel2.Controls.Add(this.goDrawView1);
            this.splitContainer1.Size = new System.Drawing.Size(808, 552);
            this.splitContainer1.SplitterDistance = 159;
            this.splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(808, 29);
            this.panel1.TabIndex = 1;
            // 
            // goPalette1
            // 
            this.goPalette1.AllowDelete = false;
            this.goPalette1.AllowEdit = false;
            this.goPalette1.AllowInsert = false;
            this.goPalette1.AllowLink = false;
            this.goPalette1.AllowMove = false;
            this.goPalette1.AllowReshape = false;
            this.goPalette1.AllowResize = false;
            this.goPalette1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.goPalette1.ArrowMoveLarge = 10F;
            this.goPalette1.ArrowMoveSmall = 1F;
            this.goPalette1.AutoScrollRegion = new System.Drawing.Size(0, 0);
            this.goPalette1.BackColor = System.Drawing.Color.LightGreen;
            this.goPalette1.GridCellSizeHeight = 60F;
            this.goPalette1.GridCellSizeWidth = 60F;
            this.goPalette1.GridOriginX = 20F;
            this.goPalette1.GridOriginY = 5F;
            this.goPalette1.Location = new System.Drawing.Point(0, 26);
            this.goPalette1.Name = "goPalette1";
            this.goPalette1.ShowsNegativeCoordinates = false;
            this.goPalette1.Size = new System.Drawing.Size(159, 526);
            this.goPalette1.TabIndex = 0;
            this.goPalette1.Text = "goPalette1";
            // 
            // btnRedo
            // 
            this.btnRedo.Location = new System.Drawing.Point(479, 2);
            this.btnRedo.Name = "btnRedo";
            this.btnRedo.Size = new System.Drawing.Size(49, 23);
            this.btnRedo.TabIndex = 6;
            this.btnRedo.Text = "Redo";
            this.btnRedo.UseVisualStyleBackColor = true;
            this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
            // 
            // btnUndo
            // 
            this.btnUndo.Location = new System.Drawing.Point(427, 2);
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.Size = new System.Drawing.Size(47, 23);
            this.btnUndo.TabIndex = 5;
            this.btnUndo.Text = "Undo";
            this.btnUndo.UseVisualStyleBackColor = true;
            this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
            // 
            // btnRotateCCW
            // 
            this.btnRotateCCW.Location = new System.Drawing.Point(333, 2);
            this.btnRotateCCW.Name = "btnRotateCCW";
            this.btnRotateCCW.Size = new System.Drawing.Size(75, 23);
            this.btnRotateCCW.TabIndex = 4;
            this.btnRotateCCW.Text = "Rotate CCW";
            this.btnRotateCCW.UseVisualStyleBackColor = true;
            this.btnRotateCCW.Click += new System.EventHandler(this.btnRotateCCW_Click);
            // 
            // btnRotateCW
            // 
            this.btnRotateCW.Location = new System.Drawing.Point(252, 2);
            this.btnRotateCW.Name = "btnRotateCW";
            this.btnRotateCW.Size = new System.Drawing.Size(75, 23);
            this.btnRotateCW.TabIndex = 3;
            this.btnRotateCW.Text = "Rotate CW";
            this.btnRotateCW.UseVisualStyleBackColor = true;
            this.btnRotateCW.Click += new System.EventHandler(this.btnRotateCW_Click);
            // 
            // chkGrid
            // 
            this.chkGrid.AutoSize = true;
            this.chkGrid.Location = new System.Drawing.Point(165, 5);
            this.chkGrid.Name = "chkGrid";
            this.chkGrid.Size = new System.Drawing.Size(71, 17);
            this.chkGrid.TabIndex = 2;
            this.chkGrid.Text = "View Grid";
            this.chkGrid.UseVisualStyleBackColor = true;
            this.chkGrid.CheckedChanged += new System.EventHandler(this.chkGrid_CheckedChanged);
            // 
            // chkDragAll
            // 
            this.chkDragAll.AutoSize = true;
            this.chkDragAll.Location = new System.Drawing.Point(3, 6);
            this.chkDragAll.Name = "chkDragAll";
            this.chkDragAll.Size = new System.Drawing.Size(147, 17);
            this.chkDragAll.TabIndex = 1;
            this.chkDragAll.Text = "Drag All Connected Pipes";
            this.chkDragAll.UseVisualStyleBackColor = true;
            this.chkDragAll.CheckedChanged += new System.EventHandler(this.chkDragAll_CheckedChanged);
            // 
            // goDrawView1
            // 
            this.goDrawView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.goDrawView1.ArrowMoveLarge = 10F;
            this.goDrawView1.ArrowMoveSmall = 1F;
            this.goDrawView1.BackColor = System.Drawing.Color.White;
            this.goDrawView1.DragsRealtime = true;
            this.goDrawView1.ExternalDragDropsOnEnter = true;
            this.goDrawView1.GridCellSizeHeight = 25F;
            this.goDrawView1.GridCellSizeWidth = 25F;
            this.goDrawView1.GridLineColor = System.Drawing.Color.White;
            this.goDrawView1.GridMajorLineFrequency = new System.Drawing.Size(125, 125);
            this.goDrawView1.GridOriginRelative = true;
            this.goDrawView1.GridSnapCellSpot = Northwoods.Go.GoObject.NoSpot;
            this.goDrawView1.GridSnapDrag = Northwoods.Go.GoViewSnapStyle.After;
            this.goDrawView1.GridStyle = Northwoods.Go.GoViewGridStyle.Line;
            this.goDrawView1.GridUnboundedSpots = 0;
            this.goDrawView1.Location = new System.Drawing.Point(0, 26);
            this.goDrawView1.Name = "goDrawView1";
            this.goDrawView1.Size = new System.Drawing.Size(645, 526);
            this.goDrawView1.TabIndex = 0;
            this.goDrawView1.Text = "goView1";
            this.goDrawView1.Click += new System.EventHandler(this.goDrawView1_Click);
            this.goDrawView1.ObjectGotSelection += new Northwoods.Go.GoSelectionEventHandler(this.goDrawView1_ObjectGotSelection);
            this.goDrawView1.ClipboardCopied += new System.EventHandler(this.goDrawView1_ClipboardCopied);
            this.goDrawView1.ClipboardPasted += new System.EventHandler(this.goDrawView1_ClipboardPasted);
            this.goDrawView1.SelectionDeleted += new System.EventHandler(this.goDrawView1_SelectionDeleted);
            this.goDrawView1.ExternalObjectsDropped += new Northwoods.Go.GoInputEventHandler(this.goDrawView1_ExternalObjectsDropped);
            this.goDrawView1.SelectionDeleting += new System.ComponentModel.CancelEventHandler(this.goDrawView1_SelectionDeleting);
            this.goDrawView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.goDrawView1_KeyUp);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(808, 552);
            this.Controls.Add(this.splitContainer1);
            this.Name = "Form1";
            this.Text = "Pipes";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

    }
    #endregion 	Designer Code
    //----------------End of Designer Code-------------------------

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      // Must run before any window is created, so it comes before the form is constructed.
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new Form1());
    }

    public Form1()
    {
      InitializeComponent();

      // The background grid uses 25-unit cells drawn as lines and spans 9999999 units from the
      // origin. Together with ShowsNegativeCoordinates set to false, this lets snapping apply
      // anywhere a node can be placed. SnapCellSpot TopLeft snaps a node by its top-left corner.
      GoGrid grid = new MyGrid();
      grid.CellSize = new SizeF(25, 25);
      grid.SnapDrag = GoViewSnapStyle.After;
      grid.Style = GoViewGridStyle.Line;
      grid.LineColor = Color.LightGray;
      grid.Pen = new Pen(Color.Black, 0);
      grid.Top = 0;
      grid.Left = 0;
      grid.Size = new SizeF(9999999, 9999999);
      grid.Selectable = false;
      grid.SnapCellSpot = GoObject.TopLeft;

      goDrawView1.BackgroundGrid = grid;

      // The grid stays visible but is drawn with style None, so nothing shows until the View Grid
      // checkbox switches it to Line.
      goDrawView1.Grid.Visible = true;
      goDrawView1.Grid.Style = GoViewGridStyle.None;

      goDrawView1.ShowsNegativeCoordinates = false;

      // Every shape template below is added to the palette's document, not the view's.
      GoDocument palDoc = goPalette1.Document;

      // The undo manager is what backs the Undo and Redo buttons and the transactions opened by
      // the rotate handlers.
      goDrawView1.Document = new GoDocument();
      goPalette1.Sorting = SortOrder.None;
      goDrawView1.Document.UndoManager = new GoUndoManager();

      // Shape 1
      StickyNode node1 = new StickyNode();
      // Each shape follows the same pattern: a labelled node, an icon from PipeBuilder, then one
      // port per pipe end, given as an id, an offset and the side it faces. All port offsets here
      // are multiples of 12.5, half a grid cell.
      node1.Initialize(null, null, "T up");
      node1.Icon = PipeBuilder.BuildTUp();
      node1.AddPort(1, new SizeF(0, 37.5f), StickyPort.LEFT);
      node1.AddPort(2, new SizeF(37.5f, 0), StickyPort.TOP);
      node1.AddPort(3, new SizeF(75, 37.5f), StickyPort.RIGHT);
      node1.LabelOffset = new SizeF(20, 30);
      palDoc.Add(node1);

      // Shape 2
      StickyNode node2 = new StickyNode();
      node2.Initialize(null, null, "T down");
      node2.Icon = PipeBuilder.BuildTDown();
      node2.AddPort(1, new SizeF(0, 12.5f), StickyPort.LEFT);
      node2.AddPort(2, new SizeF(37.5f, 50), StickyPort.BOTTOM);
      node2.AddPort(3, new SizeF(75, 12.5f), StickyPort.RIGHT);
      node2.LabelOffset = new SizeF(15, 7);
      palDoc.Add(node2);

      // Shape 3
      StickyNode node3 = new StickyNode();
      node3.Initialize(null, null, "T right");
      node3.Icon = PipeBuilder.BuildTRight();
      node3.AddPort(1, new SizeF(50, 37.5f), StickyPort.RIGHT);
      node3.AddPort(2, new SizeF(12.5f, 0), StickyPort.TOP);
      node3.AddPort(3, new SizeF(12.5f, 75), StickyPort.BOTTOM);
      node3.LabelOffset = new SizeF(5, 30);
      palDoc.Add(node3);

      // Shape 4
      StickyNode node4 = new StickyNode();
      node4.Initialize(null, null, "T left");
      node4.Icon = PipeBuilder.BuildTLeft();
      node4.AddPort(1, new SizeF(0, 37.5f), StickyPort.LEFT);
      node4.AddPort(2, new SizeF(37.5f, 0), StickyPort.TOP);
      node4.AddPort(3, new SizeF(37.5f, 75), StickyPort.BOTTOM);
      node4.LabelOffset = new SizeF(13, 30);
      palDoc.Add(node4);

      // Shape 5
      StickyNode node5 = new StickyNode();
      node5.Initialize(null, null, "H Pipe");
      node5.Icon = PipeBuilder.BuildHorizontal();
      node5.AddPort(1, new SizeF(0, 12.5f), StickyPort.LEFT);
      node5.AddPort(2, new SizeF(100, 12.5f), StickyPort.RIGHT);
      node5.LabelOffset = new SizeF(30, 6);
      // Only the two straight pipes are marked resizable; the vertical one also makes its
      // selection object resizable.
      node5.Resizable = true;
      palDoc.Add(node5);

      // Shape 6
      StickyNode node6 = new StickyNode();
      node6.Initialize(null, null, "V Pipe");
      node6.Icon = PipeBuilder.BuildVertical();
      node6.AddPort(1, new SizeF(12.5f, 0), StickyPort.TOP);
      node6.AddPort(2, new SizeF(12.5f, 100), StickyPort.BOTTOM);
      node6.LabelOffset = new SizeF(28, 39);
      node6.Resizable = true;
      node6.SelectionObject.Resizable = true;
      palDoc.Add(node6);

      // Shape 7
      StickyNode node7 = new StickyNode();
      node7.Initialize(null, null, "Plus");
      node7.Icon = PipeBuilder.BuildT();
      node7.AddPort(1, new SizeF(37.5f, 0), StickyPort.TOP);
      node7.AddPort(2, new SizeF(37.5f, 75), StickyPort.BOTTOM);
      node7.AddPort(3, new SizeF(0, 37.5f), StickyPort.LEFT);
      node7.AddPort(4, new SizeF(75, 37.5f), StickyPort.RIGHT);
      node7.LabelOffset = new SizeF(25, 33);
      palDoc.Add(node7);

      // Shape 8
      StickyNode node8 = new StickyNode();
      node8.Initialize(null, null, "Bot-Left Corner");
      node8.Icon = PipeBuilder.BuildBLCorner();
      node8.AddPort(1, new SizeF(12.5f, 0), StickyPort.TOP);
      node8.AddPort(2, new SizeF(50, 37.5f), StickyPort.RIGHT);
      node8.LabelOffset = new SizeF(5, 55);
      palDoc.Add(node8);

      // Shape 9
      StickyNode node9 = new StickyNode();
      node9.Initialize(null, null, "Bot-Right Corner");
      node9.Icon = PipeBuilder.BuildBRCorner();
      node9.AddPort(1, new SizeF(37.5f, 0), StickyPort.TOP);
      node9.AddPort(2, new SizeF(0, 37.5f), StickyPort.LEFT);
      node9.LabelOffset = new SizeF(5, 55);
      palDoc.Add(node9);

      // Shape 10
      StickyNode node10 = new StickyNode();
      node10.Initialize(null, null, "Top-Right Corner");
      node10.Icon = PipeBuilder.BuildTRCorner();
      node10.AddPort(1, new SizeF(0, 12.5f), StickyPort.LEFT);
      node10.AddPort(2, new SizeF(37.5f, 50), StickyPort.BOTTOM);
      node10.LabelOffset = new SizeF(5, 55);
      palDoc.Add(node10);

      // Shape 11
      StickyNode node11 = new StickyNode();
      node11.Initialize(null, null, "Top-Left Corner");
      node11.Icon = PipeBuilder.BuildTLCorner();
      node11.AddPort(1, new SizeF(50, 12.5f), StickyPort.RIGHT);
      node11.AddPort(2, new SizeF(12.5f, 50), StickyPort.BOTTOM);
      node11.LabelOffset = new SizeF(5, 55);
      palDoc.Add(node11);

      c.Text = "Welcome to Pipes!\nDrag pipes from the palette onto the view and "
        + "connect them by aligning the ports. Once connected, you can move all "
        + "connected pipes by checking the 'Drag All Selected Pipes' checkbox. "
        + "Display the grid by clicking the 'View Grid' checkbox. Undo/Redo/Cut/Paste/Delete/Copy "
        + "are all working commands. Ports disappear when they are connected to something." 
        + "\n\n Press F1 to toggle this message.";
      c.Location = new PointF(10, 10);
      c.Selectable = false;
      c.Label.Multiline = true;
      c.Label.Wrapping = true;
      c.Label.WrappingWidth = 400;
      c.Label.Alignment = GoObject.MiddleCenter;
      goDrawView1.Layers.Default.Add(c);


      // hook up our custom tool:
      goDrawView1.ReplaceMouseTool(typeof(GoToolDragging), new StickyDraggingTool(goDrawView1));

      goPalette1.BackColor = Color.FromArgb(116, 194, 172);
    }

    /// <summary>
    /// After a drop, the handler walks the default layer from the topmost object down, visiting as
    /// many objects as are selected, and hides the label of each StickyNode it finds. This relies
    /// on the dropped objects being the most recently added ones; for example, dropping two shapes
    /// hides the labels of the top two objects.
    /// </summary>
    private void goDrawView1_ExternalObjectsDropped(object sender, GoInputEventArgs e)
    {
      goDrawView1.Focus();

      GoLayerEnumerator lenum = goDrawView1.Document.Layers.Default.Backwards.GetEnumerator();
      for (int i = 0; i < goDrawView1.Selection.Count; i++)
      {
        if (lenum.MoveNext())
        {
          if (lenum.Current is StickyNode)
          {
            ((StickyNode)lenum.Current).Label.Visible = false;
          }
        }
      }
    }

    /// <summary>
    /// Only the drawing style changes: Line shows the grid and None hides it.
    /// </summary>
    private void chkGrid_CheckedChanged(object sender, System.EventArgs e)
    {
      goDrawView1.Focus();
      if (chkGrid.Checked)
      {
        goDrawView1.Grid.Style = GoViewGridStyle.Line;
      }
      else
      {
        goDrawView1.Grid.Style = GoViewGridStyle.None;
      }
    }

    /// <summary>
    /// Rotates the selection 90 degrees clockwise as one undoable transaction. The first pass
    /// records the selection's top-left corner and sums the locations, rotating each node in place.
    /// The second pass rotates each location about the mean location and tracks the new top-left
    /// corner. The last pass shifts everything so the old corner is restored, then snaps each node
    /// and rechecks its connections.
    /// </summary>
    private void btnRotateCW_Click(object sender, System.EventArgs e)
    {
      goDrawView1.Focus();
      PointF oTempPoint = new PointF();
      bool bFirstTime = true;
      GoSelection oSelection = goDrawView1.Selection;

      float fTempX = 0;
      float fTempY = 0;
      goDrawView1.StartTransaction();

      foreach (GoObject oGoObject in oSelection)
      {
        if (bFirstTime)
        {
          oTempPoint = new PointF(oGoObject.Left, oGoObject.Top);
          bFirstTime = false;
        }
        else
        {
          if (oGoObject.Left < oTempPoint.X)
          {
            oTempPoint.X = oGoObject.Left;
          }
          if (oGoObject.Top < oTempPoint.Y)
          {
            oTempPoint.Y = oGoObject.Top;
          }
        }

        StickyNode oSelNode = oGoObject as StickyNode;

        // Each location is read into the sum before that node's own Rotate call.
        fTempX += oGoObject.Location.X;
        fTempY += oGoObject.Location.Y;
        if (oSelNode != null)
        {
          oSelNode.Rotate(true);
        }
      }

      // With an empty selection these divisions yield NaN, but the loops below have nothing to
      // visit, so nothing moves.
      fTempX = fTempX / oSelection.Count;
      fTempY = fTempY / oSelection.Count;
      PointF oPointReference = new PointF(fTempX, fTempY);

      PointF oTopLeftPoint = new PointF();

      bFirstTime = true;

      foreach (GoObject oGoObject in goDrawView1.Selection)
      { //Rotates grouping
        // The mapping is (x, y) to (cx - (y - cy), cy + (x - cx)). For example, about (100, 100)
        // the point (150, 100) becomes (100, 150). Because y grows downward, an object to the
        // right of the centre ends up below it, which is a clockwise turn on screen.
        oGoObject.Location = new PointF(oPointReference.X - (oGoObject.Location.Y - oPointReference.Y), 
          oPointReference.Y + (oGoObject.Location.X - oPointReference.X));

        if (bFirstTime)
        {
          oTopLeftPoint = new PointF(oGoObject.Left, oGoObject.Top);
          bFirstTime = false;
        }
        else
        {
          if (oGoObject.Left < oTopLeftPoint.X)
          {
            oTopLeftPoint.X = oGoObject.Left;
          }
          if (oGoObject.Top < oTopLeftPoint.Y)
          {
            oTopLeftPoint.Y = oGoObject.Top;
          }
        }
      }

      // Every selected object is cast to StickyNode here.
      foreach (StickyNode oStickyNode in goDrawView1.Selection)
      { //Checking and Connecting
        // This restores the pre-rotation top-left corner. For example, an old corner of (50, 50)
        // and a new corner of (40, 60) shift each node by +10 in x and -10 in y.
        oStickyNode.Top -= (oTopLeftPoint.Y - oTempPoint.Y);
        oStickyNode.Left -= (oTopLeftPoint.X - oTempPoint.X);
        // Snapping happens before CheckConnections so ports are compared at their final grid
        // positions.
        oStickyNode.Location = goDrawView1.Grid.FindNearestGridPoint(oStickyNode.Location, oStickyNode);
        oStickyNode.CheckConnections();
      }
      goDrawView1.FinishTransaction("rotated object");
    }

    /// <summary>
    /// Mirror of the clockwise handler: the same three passes, with the opposite rotation in each
    /// node and in the group mapping.
    /// </summary>
    private void btnRotateCCW_Click(object sender, System.EventArgs e)
    {
      goDrawView1.Focus();
      PointF oTempPoint = new PointF();
      bool bFirstTime = true;
      GoSelection oSelection = goDrawView1.Selection;

      float fTempX = 0;
      float fTempY = 0;
      goDrawView1.StartTransaction();

      foreach (GoObject oGoObject in oSelection)
      {
        if (bFirstTime)
        {
          oTempPoint = new PointF(oGoObject.Left, oGoObject.Top);
          bFirstTime = false;
        }
        else
        {
          if (oGoObject.Left < oTempPoint.X)
          {
            oTempPoint.X = oGoObject.Left;
          }
          if (oGoObject.Top < oTempPoint.Y)
          {
            oTempPoint.Y = oGoObject.Top;
          }
        }

        StickyNode oSelNode = oGoObject as StickyNode;

        fTempX += oGoObject.Location.X;
        fTempY += oGoObject.Location.Y;
        if (oSelNode != null)
        {
          oSelNode.Rotate(false);
        }
      }

      fTempX = fTempX / oSelection.Count;
      fTempY = fTempY / oSelection.Count;
      PointF oPointReference = new PointF(fTempX, fTempY);

      PointF oTopLeftPoint = new PointF();

      bFirstTime = true;

      foreach (GoObject oGoObject in goDrawView1.Selection)
      { //Rotates grouping
        // The mapping is (x, y) to (cx + (y - cy), cy - (x - cx)). For example, about (100, 100)
        // the point (150, 100) becomes (100, 50), so an object to the right of the centre moves
        // above it.
        oGoObject.Location = new PointF(oPointReference.X + (oGoObject.Location.Y - oPointReference.Y), 
          oPointReference.Y - (oGoObject.Location.X - oPointReference.X));

        if (bFirstTime)
        {
          oTopLeftPoint = new PointF(oGoObject.Left, oGoObject.Top);
          bFirstTime = false;
        }
        else
        {
          if (oGoObject.Left < oTopLeftPoint.X)
          {
            oTopLeftPoint.X = oGoObject.Left;
          }
          if (oGoObject.Top < oTopLeftPoint.Y)
          {
            oTopLeftPoint.Y = oGoObject.Top;
          }
        }
      }

      foreach (StickyNode oStickyNode in goDrawView1.Selection)
      { //Checking and Connecting
        oStickyNode.Top -= (oTopLeftPoint.Y - oTempPoint.Y);
        oStickyNode.Left -= (oTopLeftPoint.X - oTempPoint.X);
        oStickyNode.Location = goDrawView1.Grid.FindNearestGridPoint(oStickyNode.Location, oStickyNode);
        oStickyNode.CheckConnections();
      }
      goDrawView1.Document.FinishTransaction("rotated object");
    }

    private void btnUndo_Click(object sender, System.EventArgs e)
    {
      // Focus goes back to the view before undoing, as in every button handler here, so keyboard
      // commands keep working.
      goDrawView1.Focus();
      goDrawView1.Undo();
    }

    private void btnRedo_Click(object sender, System.EventArgs e)
    {
      goDrawView1.Focus();
      goDrawView1.Redo();
    }

    /// <summary>
    /// Before the selected nodes are removed, each connected port is unlinked on both sides. The
    /// node on the far side is recorded so it can be rechecked once the deletion has finished.
    /// </summary>
    private void goDrawView1_SelectionDeleting(object sender, System.ComponentModel.CancelEventArgs e)
    {
      lastColl = new GoCollection();

      foreach (GoObject obj in goDrawView1.Selection)
      {
        foreach (IGoPort x in ((StickyNode)obj).Ports)
        {
          StickyPort port = (StickyPort)x;
          if (port.ConnectedTo != null)
          {
            port.ConnectedTo.ConnectedTo = null;
            lastColl.Add(port.ConnectedTo.Node);
            port.ConnectedTo = null;
          }
        }
      }
    }

    /// <summary>
    /// Runs after the deletion and asks each recorded neighbour to re-evaluate its now unlinked
    /// ports.
    /// </summary>
    private void goDrawView1_SelectionDeleted(object sender, System.EventArgs e)
    {
      foreach (GoObject g in lastColl)
      {
        ((StickyNode)g).CheckConnections();
      }
    }

    private void goDrawView1_ClipboardPasted(object sender, System.EventArgs e)
    {
      // Pasted copies are offset by one grid cell, 25 units in each direction, then snapped and
      // checked. The layer walk that follows hides their labels the same way the drop handler
      // does.
      goDrawView1.MoveSelection(goDrawView1.Selection, new SizeF(25, 25), true);
      foreach (StickyNode s in goDrawView1.Selection)
      {
        s.Location = goDrawView1.Grid.FindNearestGridPoint(s.Location, s);
        s.CheckConnections();
      }
      int count = 0;
      GoLayerEnumerator lenum = goDrawView1.Document.Layers.Default.Backwards.GetEnumerator();
      for (; count < goDrawView1.Selection.Count; count++)
      {
        if (lenum.MoveNext())
        {
          StickyNode node = lenum.Current as StickyNode;
          if (node != null)
          {
            node.Label.Visible = false;
          }
        }
      }
    }

    /// <summary>
    /// Static so that DragAll can expose it without a form instance.
    /// </summary>
    static bool dragAll = false;
    /// <summary>
    /// Guards ObjectGotSelection against re-entering itself while AddStickies works on the
    /// selection.
    /// </summary>
    bool selecting = false;

    public static bool DragAll 
    { 
      get { return dragAll; }
    }

    /// <summary>
    /// AddStickies is called with the current selection whether the box was checked or cleared.
    /// </summary>
    private void chkDragAll_CheckedChanged(object sender, System.EventArgs e)
    {
      goDrawView1.Focus();
      dragAll = chkDragAll.Checked;
      //when this button is checked, the current selection will be checked.
      StickyDraggingTool.AddStickies(goDrawView1.Selection);
    }

    /// <summary>
    /// Only acts while drag-all is on; the guard flag brackets the call so any selection events it
    /// raises do not recurse into this handler.
    /// </summary>
    private void goDrawView1_ObjectGotSelection(object sender, GoSelectionEventArgs e)
    {
      if (DragAll && ! selecting)
      {
        selecting = true;
        StickyDraggingTool.AddStickies(goDrawView1.Selection);
        selecting = false;
      }
    }

    /// <summary>
    /// Rechecks the connections of every copied node.
    /// </summary>
    private void goDrawView1_ClipboardCopied(object sender, System.EventArgs e)
    {
      foreach (StickyNode s in goDrawView1.Selection)
      {
        s.CheckConnections();
      }
    }

    /// <summary>
    /// Any click on the view dismisses the welcome note; only F1 brings it back.
    /// </summary>
    private void goDrawView1_Click(object sender, System.EventArgs e)
    {
      if (c.Visible)
      {
        c.Visible = false;
      }
    }

    private void goDrawView1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // F1 toggles the note, so pressing it twice returns it to its previous state.
      if (e.KeyCode.Equals(Keys.F1))
      {
        c.Visible = !c.Visible;
      }
    }

    /// <summary>
    /// Rechecks the connections of every selected node, in the same way as the clipboard-copied
    /// handler.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
      foreach (StickyNode s in goDrawView1.Selection)
      {
        s.CheckConnections();
      }
    }
  }
}
