/*
 * Hosts a diagram editor for a Huffman tree, with a palette and a property grid over an overview
 * in the left panel and the main view on the right. The Sample1 button clears the view's document,
 * rebuilds a fixed tree of HuffmanNode objects joined by links, and lays it out top-down with
 * rounded links. The Layout button restyles the same links as orthogonal and runs a different tree
 * layout. Selection in the view flows through the Object property, which keeps the combo box and
 * property grid in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Layout;

namespace HuffmanTree
{
  /* 
  Create documents and views for "GoDiagram: Huffman Tree" to show
  an implementation of Huffman tree encoding
  */

  public class Form1 : Form
  {
    /// <summary>
    /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
    /// </summary>
    private IContainer components;
    private ToolStrip toolStrip1;
    private StatusStrip statusStrip1;
    private SplitContainer splitContainer1;
    private TabControl tabControl1;
    private TabPage tabPagePalette;
    private GoPalette goPalette1;
    private TabPage tabPageProps;
    private PropertyGrid propertyGrid1;
    private GoOverview goOverview1;
    private GoView goView1;
    private ComboBox comboBoxProps;
    private ToolStripButton toolStripButtonSample1;
    private ToolStripButton toolStripButtonLayout;

    public Form1()
    {
      this.InitializeComponent();

      this.goOverview1.Observed = this.goView1;

      this.goView1.DragsRealtime = true;
      this.AddSomeNodesToPalette();
      // Assigned after InitializeComponent, so links the user draws in the view are copies of this
      // prototype.
      this.goView1.NewLinkPrototype = NewLink();  // sets orthogonal and obstacle avoidance
    }

    /// <summary>
    /// Sets the link style shared by the prototype and every link AddNode creates; both layout
    /// methods later override Style, Orthogonal and AvoidsNodes on each link.
    /// </summary>
    GoLink NewLink()
    {
      GoLink link = new GoLink();
      link.PenColor = Color.FromArgb(0x33, 0x33, 0xB3);
      link.PenWidth = 3;
      link.Orthogonal = true;
      link.AvoidsNodes = true;  // orthogonal links can be used to avoid nodes 
      return link;
    }
    
    /// <summary>
    /// Adds one internal node, labeled only with a weight, and one leaf, labeled character|weight.
    /// </summary>
    void AddSomeNodesToPalette()
    {
      GoDocument doc = this.goPalette1.Document;

      HuffmanNode node1 = new HuffmanNode();
      node1.Text = "36";
      doc.Add(node1);

      HuffmanNode node2 = new HuffmanNode();
      node2.Text = @"'e'|4";
      doc.Add(node2);
    }

    public object Object
    {
      get { return propertyGrid1.SelectedObject; }
      // Setting the combo box index fires comboBoxProps_SelectedIndexChanged, which sets Object
      // again before the grid is assigned; the index already matches then, so the nested call ends
      // there. A null value, such as no primary selection, matches no branch and clears the grid.
      set {
        if (propertyGrid1.SelectedObject == value) return;
        if (value is GoObject)
        {
          comboBoxProps.SelectedIndex = 0;
        }
        else if (value is GoDocument)
        {
          comboBoxProps.SelectedIndex = 2;
        }
        else if (value is GoView)
        {
          comboBoxProps.SelectedIndex = 3;
        }
        propertyGrid1.SelectedObject = value;
      }
    }

    private void comboBoxProps_SelectedIndexChanged(object sender, EventArgs e)
    {
      int i = comboBoxProps.SelectedIndex;
      // With nothing selected, index 1 falls back to index 0, which re-enters this handler through
      // the default branch.
      switch (i)
      {
        case 1:
          GoObject obj = this.goView1.Selection.Primary;
          if (obj != null)
          {
            Object = obj.Layer;
          }
          else
          {
            this.comboBoxProps.SelectedIndex = 0;
          }
          break;
        case 2:
          Object = this.goView1.Document;
          break;
        case 3:
          Object = this.goView1;
          break;
        default:
          Object = this.goView1.Selection.Primary;
          break;
      }
    }

    private void goView1_ObjectGotSelection(object sender, GoSelectionEventArgs e)
    {
      Object = this.goView1.Selection.Primary;
    }

    private void toolStripButtonSample1_Click(object sender, EventArgs e)
    {
      this.goView1.Document.Clear();
      HuffmanNode cur;
      // Each internal label is the sum of its two children's weights, e.g. 36 = 16 + 20, and 5 = 2
      // ('r' 1 + 'l' 1) + 'f' 3.
      cur = AddNode("36", null);  // ROOT!
      HuffmanNode node20 = AddNode("16", cur);
      HuffmanNode node30 = AddNode("8", node20);
      HuffmanNode node31 = AddNode("8", node20);
      HuffmanNode node40 = AddNode("'e'|4", node30);
      HuffmanNode node41 = AddNode("4", node30);
      AddNode("'n'|2", node41);
      HuffmanNode node50 = AddNode("2", node41);
      AddNode("'o'|1", node50);
      AddNode("'u'|1", node50);
      AddNode("'a'|4", node31);
      HuffmanNode node51 = AddNode("4", node31);
      AddNode("'t'|2", node51);
      AddNode("'m'|2", node51);

      HuffmanNode node21 = AddNode("20", cur);
      HuffmanNode node32 = AddNode("8", node21);
      HuffmanNode node42 = AddNode("4", node32);
      HuffmanNode node43 = AddNode("4", node32);
      HuffmanNode node33 = AddNode("12", node21);
      AddNode("'i'|2", node42);
      HuffmanNode node52 = AddNode("2", node42);
      AddNode("'x'|1", node52);
      AddNode("'p'|1", node52);
      AddNode("'h'|2", node43);
      AddNode("'s'|2", node43);
      HuffmanNode node53 = AddNode("5", node33);
      AddNode("' '|7", node33);
      HuffmanNode node60 = AddNode("2", node53);
      AddNode("'f'|3", node53);
      AddNode("'r'|1", node60);
      AddNode("'l'|1", node60);

      this.TreeLayout();
    }
    /// <summary>
    /// The node joins the document before its link; a null parent makes it a root with no link.
    /// Each link runs from the parent's port to the child's.
    /// </summary>
    private HuffmanNode AddNode(string label, HuffmanNode parent)
    {
      HuffmanNode node = new HuffmanNode();
      node.Text = label;
      GoDocument doc = this.goView1.Document;
      doc.Add(node);
      if (parent != null)
      {
        GoLink lnk = NewLink();  // orthogonal, 3 px wide, dark blue pen color
        lnk.FromPort = parent.Port;
        lnk.ToPort = node.Port;
        doc.Add(lnk);
      }
      return node;
    }

    private void toolStripButtonLayout_Click(object sender, EventArgs e)
    {
      AltTreeLayout();
    }
    private void TreeLayout()
    {
      // Every link is restyled, including user-drawn ones, because links from NewLink are
      // orthogonal and node-avoiding.
      foreach (GoObject obj in this.goView1.Document)
      {
        GoLink lnk = obj as GoLink;
        if (lnk != null)
        {  // assume all links that connect nodes are "tree links"
          lnk.Style = GoStrokeStyle.RoundedLine;
          lnk.Orthogonal = false;
          lnk.AvoidsNodes = false;
        }
      }

      GoLayoutTree lay = new GoLayoutTree();
      lay.Document = this.goView1.Document;
      lay.Angle = 90;  // from top-to-bottom
      lay.PerformLayout();
    }

    private void AltTreeLayout()
    {
      // using orthogonal links
      foreach (GoObject obj in this.goView1.Document)
      {
        GoLink lnk = obj as GoLink;
        if (lnk != null)
        {  // assume all links that connect nodes are "tree links"
          lnk.Style = GoStrokeStyle.Line;
          lnk.Orthogonal = true;
          lnk.AvoidsNodes = true;
        }
      }

      LayoutTreeWithSpecialLayerAssignment lay = new LayoutTreeWithSpecialLayerAssignment();
      lay.Document = this.goView1.Document;
      // Turns off subtree compaction.
      lay.Compaction = GoLayoutTreeCompaction.None;
      lay.Angle = 90;  // from top-to-bottom
      lay.PerformLayout();
    }
  
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and wires four handlers: the combo box change, the view's
    /// ObjectGotSelection and both toolbar clicks.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            toolStrip1 = new ToolStrip();
            statusStrip1 = new StatusStrip();
            splitContainer1 = new SplitContainer();
            tabControl1 = new TabControl();
            tabPagePalette = new TabPage();
            goPalette1 = new GoPalette();
            tabPageProps = new TabPage();
            propertyGrid1 = new PropertyGrid();
            comboBoxProps = new ComboBox();
            goOverview1 = new GoOverview();
            goView1 = new GoView();
            toolStripButtonSample1 = new ToolStripButton();
            toolStripButtonLayout = new ToolStripButton();
            toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPagePalette.SuspendLayout();
            tabPageProps.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonSample1, toolStripButtonLayout });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(900, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // statusStrip1
            // 
            statusStrip1.Location = new Point(0, 527);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(900, 22);
            statusStrip1.TabIndex = 1;
            statusStrip1.Text = "statusStrip1";
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 25);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(goView1);
            splitContainer1.Size = new Size(900, 502);
            splitContainer1.SplitterDistance = 234;
            splitContainer1.TabIndex = 2;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPagePalette);
            tabControl1.Controls.Add(tabPageProps);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(234, 502);
            tabControl1.TabIndex = 0;
            // 
            // tabPagePalette
            // 
            tabPagePalette.Controls.Add(goPalette1);
            tabPagePalette.Location = new Point(4, 22);
            tabPagePalette.Name = "tabPagePalette";
            tabPagePalette.Padding = new Padding(3);
            tabPagePalette.Size = new Size(226, 476);
            tabPagePalette.TabIndex = 0;
            tabPagePalette.Text = @"GoPalette";
            tabPagePalette.UseVisualStyleBackColor = true;
            // 
            // goPalette1
            // 
            goPalette1.AllowDelete = false;
            goPalette1.AllowEdit = false;
            goPalette1.AllowInsert = false;
            goPalette1.AllowLink = false;
            goPalette1.AllowMove = false;
            goPalette1.AllowReshape = false;
            goPalette1.AllowResize = false;
            goPalette1.ArrowMoveLarge = 10F;
            goPalette1.ArrowMoveSmall = 1F;
            goPalette1.AutoScrollRegion = new Size(0, 0);
            goPalette1.BackColor = Color.White;
            goPalette1.Dock = DockStyle.Fill;
            goPalette1.GridCellSizeHeight = 60F;
            goPalette1.GridCellSizeWidth = 60F;
            goPalette1.GridOriginX = 20F;
            goPalette1.GridOriginY = 5F;
            goPalette1.Location = new Point(3, 3);
            goPalette1.Name = "goPalette1";
            goPalette1.ShowsNegativeCoordinates = false;
            goPalette1.Size = new Size(220, 470);
            goPalette1.TabIndex = 0;
            goPalette1.Text = @"goPalette1";
            // 
            // tabPageProps
            // 
            tabPageProps.Controls.Add(propertyGrid1);
            tabPageProps.Controls.Add(comboBoxProps);
            tabPageProps.Controls.Add(goOverview1);
            tabPageProps.Location = new Point(4, 22);
            tabPageProps.Name = "tabPageProps";
            tabPageProps.Padding = new Padding(3);
            tabPageProps.Size = new Size(226, 476);
            tabPageProps.TabIndex = 1;
            tabPageProps.Text = @"Properties";
            tabPageProps.UseVisualStyleBackColor = true;
            // 
            // propertyGrid1
            // 
            propertyGrid1.Dock = DockStyle.Fill;
            propertyGrid1.Location = new Point(3, 24);
            propertyGrid1.Name = "propertyGrid1";
            propertyGrid1.Size = new Size(220, 287);
            propertyGrid1.TabIndex = 0;
            // 
            // comboBoxProps
            // 
            comboBoxProps.Dock = DockStyle.Top;
            comboBoxProps.FormattingEnabled = true;
            comboBoxProps.Items.AddRange(new object[] { @"Primary Selection", @"Layer", @"Document", @"View" });
            comboBoxProps.Location = new Point(3, 3);
            comboBoxProps.Name = "comboBoxProps";
            comboBoxProps.Size = new Size(220, 21);
            comboBoxProps.TabIndex = 2;
            comboBoxProps.SelectedIndexChanged += comboBoxProps_SelectedIndexChanged;
            // 
            // goOverview1
            // 
            goOverview1.AllowCopy = false;
            goOverview1.AllowDelete = false;
            goOverview1.AllowDragOut = false;
            goOverview1.AllowDrop = false;
            goOverview1.AllowEdit = false;
            goOverview1.AllowInsert = false;
            goOverview1.AllowLink = false;
            goOverview1.ArrowMoveLarge = 10F;
            goOverview1.ArrowMoveSmall = 1F;
            goOverview1.BackColor = Color.White;
            goOverview1.Dock = DockStyle.Bottom;
            goOverview1.DocScale = 0.125F;
            goOverview1.DragsRealtime = true;
            goOverview1.Location = new Point(3, 311);
            goOverview1.Name = "goOverview1";
            goOverview1.ShowsNegativeCoordinates = false;
            goOverview1.Size = new Size(220, 162);
            goOverview1.TabIndex = 1;
            goOverview1.Text = @"goOverview1";
            // 
            // goView1
            // 
            goView1.ArrowMoveLarge = 10F;
            goView1.ArrowMoveSmall = 1F;
            goView1.BackColor = Color.White;
            goView1.Dock = DockStyle.Fill;
            goView1.Location = new Point(0, 0);
            goView1.Name = "goView1";
            goView1.Size = new Size(662, 502);
            goView1.TabIndex = 0;
            goView1.Text = @"goView1";
            goView1.ObjectGotSelection += goView1_ObjectGotSelection;
            // 
            // toolStripButtonSample1
            // 
            toolStripButtonSample1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonSample1.Image = (Image)resources.GetObject("toolStripButtonSample1.Image");
            toolStripButtonSample1.ImageTransparentColor = Color.Magenta;
            toolStripButtonSample1.Name = "toolStripButtonSample1";
            toolStripButtonSample1.Size = new Size(23, 22);
            toolStripButtonSample1.Text = "Sample1";
            toolStripButtonSample1.Click += toolStripButtonSample1_Click;
            // 
            // toolStripButtonLayout
            // 
            toolStripButtonLayout.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonLayout.Image = (Image)resources.GetObject("toolStripButtonLayout.Image");
            toolStripButtonLayout.ImageTransparentColor = Color.Magenta;
            toolStripButtonLayout.Name = "toolStripButtonLayout";
            toolStripButtonLayout.Size = new Size(23, 22);
            toolStripButtonLayout.Text = "Layout";
            toolStripButtonLayout.Click += toolStripButtonLayout_Click;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(900, 549);
            Controls.Add(splitContainer1);
            Controls.Add(statusStrip1);
            Controls.Add(toolStrip1);
            Name = "Form1";
            Text = @"GoDiagram Huffman Tree Demo";
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            tabPagePalette.ResumeLayout(false);
            tabPageProps.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
