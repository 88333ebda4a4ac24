using Northwoods.Go;
using Northwoods.Go.Layout;

namespace FunctionBlockDiagram
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            toolStrip1 = new ToolStrip();
            newToolStripButton = new ToolStripButton();
            openToolStripButton = new ToolStripButton();
            saveToolStripButton = new ToolStripButton();
            toolStripButtonSaveAs = new ToolStripButton();
            printToolStripButton = new ToolStripButton();
            toolStripSeparator = new ToolStripSeparator();
            cutToolStripButton = new ToolStripButton();
            copyToolStripButton = new ToolStripButton();
            pasteToolStripButton = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            toolStripSplitButtonLinkStyle = new ToolStripSplitButton();
            normalLinksToolStripMenuItem = new ToolStripMenuItem();
            jumpOverLinksToolStripMenuItem = new ToolStripMenuItem();
            jumpGapLinksToolStripMenuItem = new ToolStripMenuItem();
            toolStripButtonRotateNode = new ToolStripButton();
            toolStripButtonLayout = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            helpToolStripButton = new ToolStripButton();
            toolStripButtonSample1 = new ToolStripButton();
            toolStripButtonSample2 = new ToolStripButton();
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
            toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            toolStrip1.Items.AddRange(new ToolStripItem[] { newToolStripButton, openToolStripButton, saveToolStripButton, toolStripButtonSaveAs, printToolStripButton, toolStripSeparator, cutToolStripButton, copyToolStripButton, pasteToolStripButton, toolStripSeparator2, toolStripSplitButtonLinkStyle, toolStripButtonRotateNode, toolStripButtonLayout, toolStripSeparator1, helpToolStripButton, toolStripButtonSample1, toolStripButtonSample2 });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Padding = new Padding(0, 0, 2, 0);
            toolStrip1.Size = new System.Drawing.Size(1350, 32);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // newToolStripButton
            // 
            newToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            newToolStripButton.Image = (System.Drawing.Image)resources.GetObject("newToolStripButton.Image");
            newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            newToolStripButton.Name = "newToolStripButton";
            newToolStripButton.Size = new System.Drawing.Size(28, 29);
            newToolStripButton.Text = "&New";
            newToolStripButton.Click += newToolStripButton_Click;
            // 
            // openToolStripButton
            // 
            openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            openToolStripButton.Image = (System.Drawing.Image)resources.GetObject("openToolStripButton.Image");
            openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            openToolStripButton.Name = "openToolStripButton";
            openToolStripButton.Size = new System.Drawing.Size(28, 29);
            openToolStripButton.Text = "&Open";
            openToolStripButton.Click += openToolStripButton_Click;
            // 
            // saveToolStripButton
            // 
            saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            saveToolStripButton.Image = (System.Drawing.Image)resources.GetObject("saveToolStripButton.Image");
            saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            saveToolStripButton.Name = "saveToolStripButton";
            saveToolStripButton.Size = new System.Drawing.Size(28, 29);
            saveToolStripButton.Text = "&Save";
            saveToolStripButton.Click += saveToolStripButton_Click;
            // 
            // toolStripButtonSaveAs
            // 
            toolStripButtonSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonSaveAs.Image = Properties.Resources.saveAsToolbar;
            toolStripButtonSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSaveAs.Name = "toolStripButtonSaveAs";
            toolStripButtonSaveAs.Size = new System.Drawing.Size(28, 29);
            toolStripButtonSaveAs.Text = "Save As";
            toolStripButtonSaveAs.ToolTipText = "Save As";
            toolStripButtonSaveAs.Click += toolStripButtonSaveAs_Click;
            // 
            // printToolStripButton
            // 
            printToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            printToolStripButton.Image = (System.Drawing.Image)resources.GetObject("printToolStripButton.Image");
            printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            printToolStripButton.Name = "printToolStripButton";
            printToolStripButton.Size = new System.Drawing.Size(28, 29);
            printToolStripButton.Text = "&Print";
            printToolStripButton.Click += printButton_Click;
            // 
            // toolStripSeparator
            // 
            toolStripSeparator.Name = "toolStripSeparator";
            toolStripSeparator.Size = new System.Drawing.Size(6, 32);
            // 
            // cutToolStripButton
            // 
            cutToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            cutToolStripButton.Image = (System.Drawing.Image)resources.GetObject("cutToolStripButton.Image");
            cutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            cutToolStripButton.Name = "cutToolStripButton";
            cutToolStripButton.Size = new System.Drawing.Size(28, 29);
            cutToolStripButton.Text = "C&ut";
            cutToolStripButton.Click += cutToolStripButton_Click;
            // 
            // copyToolStripButton
            // 
            copyToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            copyToolStripButton.Image = (System.Drawing.Image)resources.GetObject("copyToolStripButton.Image");
            copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            copyToolStripButton.Name = "copyToolStripButton";
            copyToolStripButton.Size = new System.Drawing.Size(28, 29);
            copyToolStripButton.Text = "&Copy";
            copyToolStripButton.Click += copyToolStripButton_Click;
            // 
            // pasteToolStripButton
            // 
            pasteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            pasteToolStripButton.Image = (System.Drawing.Image)resources.GetObject("pasteToolStripButton.Image");
            pasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            pasteToolStripButton.Name = "pasteToolStripButton";
            pasteToolStripButton.Size = new System.Drawing.Size(28, 29);
            pasteToolStripButton.Text = "&Paste";
            pasteToolStripButton.Click += pasteToolStripButton_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripSplitButtonLinkStyle
            // 
            toolStripSplitButtonLinkStyle.DropDownItems.AddRange(new ToolStripItem[] { normalLinksToolStripMenuItem, jumpOverLinksToolStripMenuItem, jumpGapLinksToolStripMenuItem });
            toolStripSplitButtonLinkStyle.Image = Properties.Resources.GotoNextRow_289_color_24;
            toolStripSplitButtonLinkStyle.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripSplitButtonLinkStyle.Name = "toolStripSplitButtonLinkStyle";
            toolStripSplitButtonLinkStyle.Size = new System.Drawing.Size(130, 29);
            toolStripSplitButtonLinkStyle.Text = "Link Style";
            toolStripSplitButtonLinkStyle.ToolTipText = "Link Style";
            // 
            // normalLinksToolStripMenuItem
            // 
            normalLinksToolStripMenuItem.Name = "normalLinksToolStripMenuItem";
            normalLinksToolStripMenuItem.Size = new System.Drawing.Size(226, 30);
            normalLinksToolStripMenuItem.Text = "Normal Links";
            normalLinksToolStripMenuItem.Click += normalLinksToolStripMenuItem_Click;
            // 
            // jumpOverLinksToolStripMenuItem
            // 
            jumpOverLinksToolStripMenuItem.Name = "jumpOverLinksToolStripMenuItem";
            jumpOverLinksToolStripMenuItem.Size = new System.Drawing.Size(226, 30);
            jumpOverLinksToolStripMenuItem.Text = "Jump Over Links";
            jumpOverLinksToolStripMenuItem.Click += jumpOverLinksToolStripMenuItem_Click;
            // 
            // jumpGapLinksToolStripMenuItem
            // 
            jumpGapLinksToolStripMenuItem.Name = "jumpGapLinksToolStripMenuItem";
            jumpGapLinksToolStripMenuItem.Size = new System.Drawing.Size(226, 30);
            jumpGapLinksToolStripMenuItem.Text = "Jump Gap Links";
            jumpGapLinksToolStripMenuItem.Click += jumpGapLinksToolStripMenuItem_Click;
            // 
            // toolStripButtonRotateNode
            // 
            toolStripButtonRotateNode.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonRotateNode.Image = Properties.Resources.Rotate_24;
            toolStripButtonRotateNode.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRotateNode.Name = "toolStripButtonRotateNode";
            toolStripButtonRotateNode.Size = new System.Drawing.Size(28, 29);
            toolStripButtonRotateNode.Text = "Rotate Node";
            toolStripButtonRotateNode.Click += toolStripButtonRotateNode_Click;
            // 
            // toolStripButtonLayout
            // 
            toolStripButtonLayout.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonLayout.Image = Properties.Resources.ShowDiagramPane_280_32;
            toolStripButtonLayout.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayout.Name = "toolStripButtonLayout";
            toolStripButtonLayout.Size = new System.Drawing.Size(28, 29);
            toolStripButtonLayout.Text = "Layout";
            toolStripButtonLayout.ToolTipText = "Layout";
            toolStripButtonLayout.Click += toolStripButtonLayout_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 32);
            // 
            // helpToolStripButton
            // 
            helpToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            helpToolStripButton.Image = (System.Drawing.Image)resources.GetObject("helpToolStripButton.Image");
            helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            helpToolStripButton.Name = "helpToolStripButton";
            helpToolStripButton.Size = new System.Drawing.Size(28, 29);
            helpToolStripButton.Text = "He&lp";
            helpToolStripButton.Click += helpToolStripButton_Click;
            // 
            // toolStripButtonSample1
            // 
            toolStripButtonSample1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonSample1.Image = (System.Drawing.Image)resources.GetObject("toolStripButtonSample1.Image");
            toolStripButtonSample1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSample1.Name = "toolStripButtonSample1";
            toolStripButtonSample1.Size = new System.Drawing.Size(90, 29);
            toolStripButtonSample1.Text = "Sample 1";
            toolStripButtonSample1.ToolTipText = "Open Sample 1";
            toolStripButtonSample1.Click += toolStripButtonSample1_Click;
            // 
            // toolStripButtonSample2
            // 
            toolStripButtonSample2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonSample2.Image = (System.Drawing.Image)resources.GetObject("toolStripButtonSample2.Image");
            toolStripButtonSample2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSample2.Name = "toolStripButtonSample2";
            toolStripButtonSample2.Size = new System.Drawing.Size(90, 29);
            toolStripButtonSample2.Text = "Sample 2";
            toolStripButtonSample2.ToolTipText = "Open Sample 2";
            toolStripButtonSample2.Click += toolStripButtonSample2_Click;
            // 
            // statusStrip1
            // 
            statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            statusStrip1.Location = new System.Drawing.Point(0, 823);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Padding = new Padding(2, 0, 21, 0);
            statusStrip1.Size = new System.Drawing.Size(1350, 22);
            statusStrip1.TabIndex = 1;
            statusStrip1.Text = "statusStrip1";
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 32);
            splitContainer1.Margin = new Padding(4, 5, 4, 5);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(goView1);
            splitContainer1.Size = new System.Drawing.Size(1350, 791);
            splitContainer1.SplitterDistance = 321;
            splitContainer1.SplitterWidth = 6;
            splitContainer1.TabIndex = 2;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPagePalette);
            tabControl1.Controls.Add(tabPageProps);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Margin = new Padding(4, 5, 4, 5);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(321, 791);
            tabControl1.TabIndex = 0;
            // 
            // tabPagePalette
            // 
            tabPagePalette.Controls.Add(goPalette1);
            tabPagePalette.Location = new System.Drawing.Point(4, 29);
            tabPagePalette.Margin = new Padding(4, 5, 4, 5);
            tabPagePalette.Name = "tabPagePalette";
            tabPagePalette.Padding = new Padding(4, 5, 4, 5);
            tabPagePalette.Size = new System.Drawing.Size(313, 758);
            tabPagePalette.TabIndex = 0;
            tabPagePalette.Text = "GoPalette";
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
            goPalette1.AutoScrollRegion = new System.Drawing.Size(0, 0);
            goPalette1.BackColor = System.Drawing.Color.White;
            goPalette1.Dock = DockStyle.Fill;
            goPalette1.GridCellSizeHeight = 100F;
            goPalette1.GridCellSizeWidth = 100F;
            goPalette1.GridOriginX = 20F;
            goPalette1.GridOriginY = 10F;
            goPalette1.GridStyle = GoViewGridStyle.Line;
            goPalette1.Location = new System.Drawing.Point(4, 5);
            goPalette1.Margin = new Padding(4, 5, 4, 5);
            goPalette1.Name = "goPalette1";
            goPalette1.ShowsNegativeCoordinates = false;
            goPalette1.Size = new System.Drawing.Size(305, 748);
            goPalette1.TabIndex = 0;
            goPalette1.Text = "goPalette1";
            // 
            // tabPageProps
            // 
            tabPageProps.Controls.Add(propertyGrid1);
            tabPageProps.Controls.Add(comboBoxProps);
            tabPageProps.Controls.Add(goOverview1);
            tabPageProps.Location = new System.Drawing.Point(4, 29);
            tabPageProps.Margin = new Padding(4, 5, 4, 5);
            tabPageProps.Name = "tabPageProps";
            tabPageProps.Padding = new Padding(4, 5, 4, 5);
            tabPageProps.Size = new System.Drawing.Size(313, 758);
            tabPageProps.TabIndex = 1;
            tabPageProps.Text = "Properties";
            tabPageProps.UseVisualStyleBackColor = true;
            // 
            // propertyGrid1
            // 
            propertyGrid1.Dock = DockStyle.Fill;
            propertyGrid1.Location = new System.Drawing.Point(4, 33);
            propertyGrid1.Margin = new Padding(4, 5, 4, 5);
            propertyGrid1.Name = "propertyGrid1";
            propertyGrid1.Size = new System.Drawing.Size(305, 471);
            propertyGrid1.TabIndex = 0;
            // 
            // comboBoxProps
            // 
            comboBoxProps.Dock = DockStyle.Top;
            comboBoxProps.FormattingEnabled = true;
            comboBoxProps.Items.AddRange(new object[] { "Primary Selection", "Layer", "Document", "View" });
            comboBoxProps.Location = new System.Drawing.Point(4, 5);
            comboBoxProps.Margin = new Padding(4, 5, 4, 5);
            comboBoxProps.Name = "comboBoxProps";
            comboBoxProps.Size = new System.Drawing.Size(305, 28);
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
            goOverview1.BackColor = System.Drawing.Color.White;
            goOverview1.Dock = DockStyle.Bottom;
            goOverview1.DocScale = 0.125F;
            goOverview1.DragsRealtime = true;
            goOverview1.Location = new System.Drawing.Point(4, 504);
            goOverview1.Margin = new Padding(4, 5, 4, 5);
            goOverview1.Name = "goOverview1";
            goOverview1.ShowsNegativeCoordinates = false;
            goOverview1.Size = new System.Drawing.Size(305, 249);
            goOverview1.TabIndex = 1;
            goOverview1.Text = "goOverview1";
            // 
            // goView1
            // 
            goView1.ArrowMoveLarge = 10F;
            goView1.ArrowMoveSmall = 1F;
            goView1.BackColor = System.Drawing.Color.White;
            goView1.Dock = DockStyle.Fill;
            goView1.GridCellSizeHeight = 100F;
            goView1.GridCellSizeWidth = 100F;
            goView1.Location = new System.Drawing.Point(0, 0);
            goView1.Margin = new Padding(4, 5, 4, 5);
            goView1.Name = "goView1";
            goView1.Size = new System.Drawing.Size(1023, 791);
            goView1.TabIndex = 0;
            goView1.Text = "goView1";
            goView1.ObjectGotSelection += goView1_ObjectGotSelection;
            goView1.DocumentChanged += goView1_DocumentChanged;
            goView1.ObjectEnterLeave += goView1_ObjectEnterLeave;
            goView1.BackgroundHover += goView1_BackgroundHover;
            // 
            // Form1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1350, 845);
            Controls.Add(splitContainer1);
            Controls.Add(statusStrip1);
            Controls.Add(toolStrip1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 5, 4, 5);
            Name = "Form1";
            Text = "GoDiagram Function Block Diagram Sample";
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

        private StatusStrip statusStrip1;
        private ToolStripSplitButton toolStripSplitButtonLinkStyle;
        private ToolStripMenuItem normalLinksToolStripMenuItem;
        private ToolStripMenuItem jumpOverLinksToolStripMenuItem;
        private ToolStripMenuItem jumpGapLinksToolStripMenuItem;
        private ToolStripButton toolStripButtonLayout;
        private ToolStripButton newToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton printToolStripButton;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton cutToolStripButton;
        private ToolStripButton copyToolStripButton;
        private ToolStripButton pasteToolStripButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton helpToolStripButton;
        private ToolStripButton toolStripButtonRotateNode;
        private ToolStripButton toolStripButtonSample1;
        private ToolStripButton toolStripButtonSaveAs;
        private ToolStripButton toolStripButtonSample2;
    }
}
