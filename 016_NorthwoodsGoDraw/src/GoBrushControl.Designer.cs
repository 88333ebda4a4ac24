using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using Northwoods.Go;

namespace Northwoods.Go.Draw {
  public partial class GoBrushControl {

    private System.EventHandler myCollectionChanged;
    private GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
    private GoBrushStyle myBrushStyle = GoBrushStyle.Solid;

    private GoGradientPalette myGradientPalette;
    private GoHatchPalette myHatchPalette;
    private Form myGradientPaletteForm;
    private Form myHatchPaletteForm;
    private GoColorButton myColorButtonBrush;
    private GoColorButton myColorButtonFore;
    private GoColorButton myColorButtonMid;
    private Panel myBrushTypePanel;
    private RadioButton myButtonBrushNone;
    private RadioButton myButtonBrushGradient;
    private RadioButton myButtonBrushHatch;
    private RadioButton myButtonBrushSolid;

    private int myProperty = GoShape.ChangedBrush;

    public GoBrushControl() {
      this.InitializeComponent();
      myButtonBrushNone.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      myButtonBrushNone.FlatStyle = FlatStyle.Flat;
      myButtonBrushNone.FlatAppearance.BorderSize = 0;
      myButtonBrushNone.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
      myButtonBrushGradient.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      myButtonBrushGradient.FlatStyle = FlatStyle.Flat;
      myButtonBrushGradient.FlatAppearance.BorderSize = 0;
      myButtonBrushGradient.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
      myButtonBrushHatch.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      myButtonBrushHatch.FlatStyle = FlatStyle.Flat;
      myButtonBrushHatch.FlatAppearance.BorderSize = 0;
      myButtonBrushHatch.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
      myButtonBrushSolid.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      myButtonBrushSolid.FlatStyle = FlatStyle.Flat;
      myButtonBrushSolid.FlatAppearance.BorderSize = 0;
      myButtonBrushSolid.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
      myCollectionChanged = new EventHandler(myPropertyModifier_CollectionChanged);
      Property = GoShape.ChangedBrush;
      PropertyChoice = GoPropertyModifierChoice.All;
      myColorButtonBrush.PropertyPart = GoPropertyModifierPart.Color;
      myColorButtonFore.PropertyPart = GoPropertyModifierPart.ForeColor;
      myColorButtonMid.PropertyPart = GoPropertyModifierPart.MidColor;
      myButtonBrushSolid.Tag = GoBrushStyle.Solid;
      myButtonBrushNone.Tag = GoBrushStyle.None;
      myButtonBrushHatch.Tag = GoBrushStyle.HatchBackwardDiagonal;
      myButtonBrushGradient.Tag = GoBrushStyle.GradientCenter;
    }

    private void myPropertyModifier_CollectionChanged(object sender, EventArgs e) {
      UpdateControl();
    }

    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Brush Brush {
      get {
        // Use Brushes.Black in case we the change doesn't modify all selected objects
        Brush result = Brushes.Black;
        object v = PropertyModifier.FindProperty(Property, GoPropertyModifierPart.BrushStyle, PropertyChoice);
        v = PropertyModifier.FindProperty(Property, GoPropertyModifierPart.All, PropertyChoice);
        if (v is Brush) result = (Brush)v;
        return result;
      }
      set {
        if (value != null) {
          StartUpdate();
          PropertyModifier.ModifyProperty(Property, GoPropertyModifierPart.All, PropertyChoice, value);
          FinishUpdate();
          UpdateControl();
          ModifyObjects();
        }
      }
    }

    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GoBrushStyle GoBrushStyle {
      get { return myBrushStyle; }
      set {
        if (myBrushStyle != value) {
          myBrushStyle = value;
          OnBrushChanged(EventArgs.Empty);
          SelectButton();
          ModifyObjects();
        }
      }
    }

    protected void OnBrushChanged(EventArgs e) {
      if (BrushChanged != null) BrushChanged(this, e);
    }
    public event EventHandler BrushChanged;

    private void BrushButton_CheckedChanged(object sender, EventArgs e) {
      RadioButton button = (RadioButton)sender;
      if (button.Checked) this.GoBrushStyle = (GoBrushStyle)button.Tag;
    }

    private void SelectButton() {
      GoBrushStyle style = this.GoBrushStyle;
      if (style == (GoBrushStyle)myButtonBrushSolid.Tag) {
        myButtonBrushSolid.Checked = true;
        myColorButtonBrush.Enabled = true;
        myColorButtonFore.Enabled = false;
        myColorButtonMid.Enabled = false;
      }
      else if (style == (GoBrushStyle)myButtonBrushNone.Tag) {
        myButtonBrushNone.Checked = true;
        myColorButtonBrush.Enabled = false;
        myColorButtonFore.Enabled = false;
        myColorButtonMid.Enabled = false;
      }
      else if (style >= GoBrushStyle.HatchHorizontal) {
        myButtonBrushHatch.Tag = style;
        myButtonBrushHatch.Checked = true;
        myColorButtonBrush.Enabled = true;
        myColorButtonFore.Enabled = true;
        myColorButtonMid.Enabled = false;
      }
      else {
        myButtonBrushGradient.Tag = style;
        myButtonBrushGradient.Checked = true;
        myColorButtonBrush.Enabled = true;
        myColorButtonFore.Enabled = true;
        if (style == GoBrushStyle.GradientVertical ||
            style == GoBrushStyle.GradientHorizontal ||
            style == GoBrushStyle.GradientBackwardDiagonal ||
            style == GoBrushStyle.GradientForwardDiagonal ||
            style == GoBrushStyle.GradientTopLeftCorner ||
            style == GoBrushStyle.GradientBottomRightCorner) {
          myColorButtonMid.Enabled = false;
        }
        else {
          myColorButtonMid.Enabled = true;
        }
      }
    }

    private void myGradientPalette_ItemSelected(object sender, EventArgs e) {
      if (myGradientPalette.SelectedItem is GoBrushStyle) {
        this.GoBrushStyle = (GoBrushStyle)myGradientPalette.SelectedItem;
        myGradientPaletteForm.Hide();
      }
    }

    private void myGradientPaletteForm_Deactivate(object sender, EventArgs e) {
      myGradientPaletteForm.Hide();
    }

    private void myHatchPalette_ItemSelected(object sender, EventArgs e) {
      if (myHatchPalette.SelectedItem is HatchStyle) {
        this.GoBrushStyle = GoShape.ToBrushStyle((HatchStyle)myHatchPalette.SelectedItem);
        myHatchPaletteForm.Hide();
      }
    }

    private void myHatchPaletteForm_Deactivate(object sender, EventArgs e) {
      myHatchPaletteForm.Hide();
    }

    public override GoPropertyModifier PropertyModifier {
      get { return base.PropertyModifier; }
      set {
        myColorButtonBrush.PropertyModifier = value;
        myColorButtonFore.PropertyModifier = value;
        myColorButtonMid.PropertyModifier = value;
        base.PropertyModifier = value;
      }
    }

    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Property {
      get { return myProperty; }
      set {
        if (myProperty != value) {
          myColorButtonBrush.Property = value;
          myColorButtonFore.Property = value;
          myColorButtonMid.Property = value;
          myProperty = value;
        }
      }
    }

    public GoPropertyModifierChoice PropertyChoice {
      get { return myPropertyChoice; }
      set {
        if (myPropertyChoice != value) {
          myPropertyChoice = value;
          myColorButtonBrush.PropertyChoice = value;
          myColorButtonFore.PropertyChoice = value;
          myColorButtonMid.PropertyChoice = value;
        }
      }
    }

    public override void ModifyObjects() {
      if (PropertyModifier == null || IsUpdating || !this.Enabled || !this.Visible) return;
      PropertyModifier.StartTransaction();
      StartUpdate();
      PropertyModifier.ModifyProperty(Property, GoPropertyModifierPart.BrushStyle, PropertyChoice, this.GoBrushStyle);
      // ColorButtons are independent of go modifier, but just to be consistent...
      myColorButtonBrush.FinishUpdate();
      myColorButtonBrush.ModifyObjects();
      myColorButtonBrush.StartUpdate();
      myColorButtonFore.FinishUpdate();
      myColorButtonFore.ModifyObjects();
      myColorButtonFore.StartUpdate();
      myColorButtonMid.FinishUpdate();
      myColorButtonMid.ModifyObjects();
      myColorButtonMid.StartUpdate();
      FinishUpdate();
      PropertyModifier.FinishTransaction("modified brush properties");
    }

    public override void UpdateControl() {
      if (PropertyModifier == null || IsUpdating || !this.Enabled) return;
      this.StartUpdate();
      object v = PropertyModifier.FindProperty(Property, GoPropertyModifierPart.BrushStyle, PropertyChoice);
      if (v is GoBrushStyle) {
        this.GoBrushStyle = (GoBrushStyle)v;
        if (myButtonBrushHatch.Checked) {
          myHatchPalette.SelectedItem = GoShape.ToHatchStyle(this.GoBrushStyle);
        }
        else if (myButtonBrushGradient.Checked) {
          myGradientPalette.SelectedItem = this.GoBrushStyle;
          myGradientPalette.SelectedItem = this.GoBrushStyle;
        }
      }
      else {
        this.GoBrushStyle = GoBrushStyle.None;
      }
      this.FinishUpdate();
    }

    public override bool StartUpdate() {
      if (!base.StartUpdate()) return false;
      myColorButtonBrush.StartUpdate();
      myColorButtonFore.StartUpdate();
      myColorButtonMid.StartUpdate();
      return true;
    }

    public override bool FinishUpdate() {
      if (!base.FinishUpdate()) return false;
      myColorButtonBrush.FinishUpdate();
      myColorButtonFore.FinishUpdate();
      myColorButtonMid.FinishUpdate();
      return true;
    }

    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GoBrushControl));
      this.myColorButtonBrush = new GoColorButton();
      this.myColorButtonFore = new GoColorButton();
      this.myColorButtonMid = new GoColorButton();
      this.myBrushTypePanel = new Panel();
      this.myButtonBrushNone = new RadioButton();
      this.myButtonBrushGradient = new RadioButton();
      this.myButtonBrushHatch = new RadioButton();
      this.myButtonBrushSolid = new RadioButton();
      this.myGradientPalette = new GoGradientPalette();
      this.myHatchPalette = new GoHatchPalette();
      this.myGradientPaletteForm = new Form();
      this.myHatchPaletteForm = new Form();
      this.myBrushTypePanel.SuspendLayout();
      this.myGradientPaletteForm.SuspendLayout();
      this.myHatchPaletteForm.SuspendLayout();
      this.SuspendLayout();

      // 
      // myColorButtonBrush
      // 
      this.myColorButtonBrush.BackColor = System.Drawing.SystemColors.Control;
      this.myColorButtonBrush.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      this.myColorButtonBrush.Location = new System.Drawing.Point(0, 24);
      this.myColorButtonBrush.Name = "myColorButtonBrush";
      this.myColorButtonBrush.OldColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
      this.myColorButtonBrush.PropertyPart = GoPropertyModifierPart.Color;
      this.myColorButtonBrush.Size = new System.Drawing.Size(38, 24);
      this.myColorButtonBrush.TabIndex = 0;
      this.myColorButtonBrush.View = null;

      // 
      // myColorButtonFore
      // 
      this.myColorButtonFore.BackColor = System.Drawing.SystemColors.Control;
      this.myColorButtonFore.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      this.myColorButtonFore.Location = new System.Drawing.Point(78, 24);
      this.myColorButtonFore.Name = "myColorButtonFore";
      this.myColorButtonFore.OldColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
      this.myColorButtonFore.PropertyPart = GoPropertyModifierPart.ForeColor;
      this.myColorButtonFore.Size = new System.Drawing.Size(38, 24);
      this.myColorButtonFore.TabIndex = 4;
      this.myColorButtonFore.View = null;

      // 
      // myColorButtonMid
      // 
      this.myColorButtonMid.BackColor = System.Drawing.SystemColors.Control;
      this.myColorButtonMid.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      this.myColorButtonMid.Location = new System.Drawing.Point(39, 24);
      this.myColorButtonMid.Name = "myColorButtonMid";
      this.myColorButtonMid.OldColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
      this.myColorButtonMid.PropertyPart = GoPropertyModifierPart.MidColor;
      this.myColorButtonMid.Size = new System.Drawing.Size(38, 24);
      this.myColorButtonMid.TabIndex = 5;
      this.myColorButtonMid.View = null;

      // 
      // myBrushTypePanel
      // 
      this.myBrushTypePanel.Controls.Add(this.myButtonBrushNone);
      this.myBrushTypePanel.Controls.Add(this.myButtonBrushGradient);
      this.myBrushTypePanel.Controls.Add(this.myButtonBrushHatch);
      this.myBrushTypePanel.Controls.Add(this.myButtonBrushSolid);
      this.myBrushTypePanel.Location = new System.Drawing.Point(0, 0);
      this.myBrushTypePanel.Name = "myBrushTypePanel";
      this.myBrushTypePanel.Size = new System.Drawing.Size(116, 24);
      this.myBrushTypePanel.TabIndex = 11;
      // 
      // myButtonBrushNone
      // 
      this.myButtonBrushNone.Appearance = System.Windows.Forms.Appearance.Button;
      this.myButtonBrushNone.Image = ((System.Drawing.Image)(resources.GetObject("myButtonBrushNone.Image")));
      this.myButtonBrushNone.Location = new System.Drawing.Point(92, 0);
      this.myButtonBrushNone.Name = "myButtonBrushNone";
      this.myButtonBrushNone.Size = new System.Drawing.Size(24, 24);
      this.myButtonBrushNone.TabIndex = 20;
      this.myButtonBrushNone.Paint += new System.Windows.Forms.PaintEventHandler(this.myButtonBrushNone_Paint);
      this.myButtonBrushNone.CheckedChanged += new System.EventHandler(this.BrushButton_CheckedChanged);

      // 
      // myButtonBrushGradient
      // 
      this.myButtonBrushGradient.Appearance = System.Windows.Forms.Appearance.Button;
      this.myButtonBrushGradient.Location = new System.Drawing.Point(24, 0);
      this.myButtonBrushGradient.Name = "myButtonBrushGradient";
      this.myButtonBrushGradient.Size = new System.Drawing.Size(34, 24);
      this.myButtonBrushGradient.TabIndex = 16;
      this.myButtonBrushGradient.Paint += new System.Windows.Forms.PaintEventHandler(this.myButtonBrushGradient_Paint);
      this.myButtonBrushGradient.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myButtonBrushGradient_MouseDown);
      this.myButtonBrushGradient.CheckedChanged += new System.EventHandler(this.BrushButton_CheckedChanged);

      // 
      // myButtonBrushHatch
      // 
      this.myButtonBrushHatch.Appearance = System.Windows.Forms.Appearance.Button;
      this.myButtonBrushHatch.Location = new System.Drawing.Point(58, 0);
      this.myButtonBrushHatch.Name = "myButtonBrushHatch";
      this.myButtonBrushHatch.Size = new System.Drawing.Size(34, 24);
      this.myButtonBrushHatch.TabIndex = 17;
      this.myButtonBrushHatch.Paint += new System.Windows.Forms.PaintEventHandler(this.myButtonBrushHatch_Paint);
      this.myButtonBrushHatch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myButtonBrushHatch_MouseDown);
      this.myButtonBrushHatch.CheckedChanged += new System.EventHandler(this.BrushButton_CheckedChanged);

      // 
      // myButtonBrushSolid
      // 
      this.myButtonBrushSolid.Appearance = System.Windows.Forms.Appearance.Button;
      this.myButtonBrushSolid.Location = new System.Drawing.Point(0, 0);
      this.myButtonBrushSolid.Name = "myButtonBrushSolid";
      this.myButtonBrushSolid.Size = new System.Drawing.Size(24, 24);
      this.myButtonBrushSolid.TabIndex = 19;
      this.myButtonBrushSolid.TabStop = true;
      this.myButtonBrushSolid.Text = "S";
      this.myButtonBrushSolid.Paint += new System.Windows.Forms.PaintEventHandler(this.myButtonBrushSolid_Paint);
      this.myButtonBrushSolid.CheckedChanged += new System.EventHandler(this.BrushButton_CheckedChanged);

      // 
      // myGradientPalette
      // 
      this.myGradientPalette.BrushColor = System.Drawing.Color.Empty;
      this.myGradientPalette.BrushForeColor = System.Drawing.Color.Empty;
      this.myGradientPalette.BrushMidColor = System.Drawing.Color.Empty;
      this.myGradientPalette.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myGradientPalette.HighlightedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
      this.myGradientPalette.IntegralSize = true;
      this.myGradientPalette.ItemSize = new System.Drawing.Size(35, 35);
      this.myGradientPalette.ItemSpacing = new System.Drawing.Size(3, 3);
      this.myGradientPalette.Location = new System.Drawing.Point(0, 0);
      this.myGradientPalette.Name = "myGradientPalette";
      this.myGradientPalette.Orientation = Orientation.Vertical;
      this.myGradientPalette.ScrollBarVisibility = GoViewScrollBarVisibility.HorizontalOnly;
      this.myGradientPalette.SelectedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
      this.myGradientPalette.Size = new System.Drawing.Size(270, 117);
      this.myGradientPalette.TabIndex = 0;
      this.myGradientPalette.ItemSelected += new System.EventHandler(this.myGradientPalette_ItemSelected);

      // 
      // myHatchPalette
      // 
      this.myHatchPalette.BrushColor = System.Drawing.Color.Empty;
      this.myHatchPalette.BrushForeColor = System.Drawing.Color.Empty;
      this.myHatchPalette.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myHatchPalette.HighlightedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
      this.myHatchPalette.IntegralSize = true;
      this.myHatchPalette.ItemSize = new System.Drawing.Size(24, 24);
      this.myHatchPalette.ItemSpacing = new System.Drawing.Size(3, 3);
      this.myHatchPalette.Location = new System.Drawing.Point(0, 0);
      this.myHatchPalette.Name = "myHatchPalette";
      this.myHatchPalette.Orientation = Orientation.Vertical;
      this.myHatchPalette.ScrollBarVisibility = GoViewScrollBarVisibility.HorizontalOnly;
      this.myHatchPalette.SelectedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
      this.myHatchPalette.Size = new System.Drawing.Size(220, 192);
      this.myHatchPalette.TabIndex = 0;
      this.myHatchPalette.ItemSelected += new System.EventHandler(this.myHatchPalette_ItemSelected);

      // 
      // myGradientPaletteForm
      // 
      this.myGradientPaletteForm.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.myGradientPaletteForm.ClientSize = new System.Drawing.Size(270, 116);
      this.myGradientPaletteForm.ControlBox = false;
      this.myGradientPaletteForm.Controls.Add(this.myGradientPalette);
      this.myGradientPaletteForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.myGradientPaletteForm.Location = new System.Drawing.Point(142, 3);
      this.myGradientPaletteForm.Name = "myGradientPaletteForm";
      this.myGradientPaletteForm.Visible = false;
      this.myGradientPaletteForm.Deactivate += new System.EventHandler(this.myGradientPaletteForm_Deactivate);

      // 
      // myHatchPaletteForm
      // 
      this.myHatchPaletteForm.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.myHatchPaletteForm.ClientSize = new System.Drawing.Size(220, 192);
      this.myHatchPaletteForm.ControlBox = false;
      this.myHatchPaletteForm.Controls.Add(this.myHatchPalette);
      this.myHatchPaletteForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.myHatchPaletteForm.Location = new System.Drawing.Point(142, 3);
      this.myHatchPaletteForm.Name = "myHatchPaletteForm";
      this.myHatchPaletteForm.Visible = false;
      this.myHatchPaletteForm.Deactivate += new System.EventHandler(this.myHatchPaletteForm_Deactivate);

      // 
      // GoBrushControl
      // 
      this.Controls.Add(this.myColorButtonMid);
      this.Controls.Add(this.myColorButtonFore);
      this.Controls.Add(this.myColorButtonBrush);
      this.Controls.Add(this.myBrushTypePanel);
      this.Name = "GoBrushControl";
      this.Size = new System.Drawing.Size(116, 48);
      this.myBrushTypePanel.ResumeLayout(false);
      this.myGradientPaletteForm.ResumeLayout(false);
      this.myHatchPaletteForm.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private void DrawBorder(RadioButton b, Graphics g) {
      Rectangle r = b.ClientRectangle;
      ButtonRenderer.DrawButton(g, r, b.Checked ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed : System.Windows.Forms.VisualStyles.PushButtonState.Normal);
    }
    private void DrawDropArrow(RadioButton b, Graphics g) {
      Point p = new Point(b.Width - 9, Convert.ToInt32(b.Top + (b.Height/2)));
      Point[] a = new Point[] { new Point(p.X - 2 , p.Y - 1),
                                new Point(p.X + 3, p.Y - 1),
                                new Point(p.X, p.Y + 2) };
      g.FillPolygon(System.Drawing.SystemBrushes.ControlText, a);
    }
    private void myButtonBrushSolid_Paint(object sender, PaintEventArgs e) {
      DrawBorder(myButtonBrushSolid, e.Graphics);
      e.Graphics.FillRectangle(Brushes.Blue,
                               offset, offset,
                               myButtonBrushSolid.Height - (offset * 2),
                               myButtonBrushSolid.Height - (offset * 2));
    }
    private void myButtonBrushGradient_Paint(object sender, PaintEventArgs e) {
      DrawBorder(myButtonBrushGradient, e.Graphics);
      Rectangle r = new Rectangle(offset, offset,
                                  myButtonBrushSolid.Height - (offset * 2),
                                  myButtonBrushGradient.Height - (offset * 2));
      LinearGradientBrush brush = new LinearGradientBrush(r, Color.White, Color.Blue, LinearGradientMode.ForwardDiagonal);
      brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
      e.Graphics.FillRectangle(brush, r);
      brush.Dispose();
      DrawDropArrow(myButtonBrushGradient, e.Graphics);
    }
    private void myButtonBrushHatch_Paint(object sender, PaintEventArgs e) {
      DrawBorder(myButtonBrushHatch, e.Graphics);
      Rectangle r = new Rectangle(offset, offset,
                                  myButtonBrushHatch.Height - (offset * 2),
                                  myButtonBrushHatch.Height - (offset * 2));
      HatchBrush brush = new HatchBrush(HatchStyle.DiagonalBrick, Color.White, Color.Blue);
      e.Graphics.FillRectangle(brush, r);
      brush.Dispose();
      DrawDropArrow(myButtonBrushHatch, e.Graphics);
    }
    private void myButtonBrushGradient_MouseDown(object sender, MouseEventArgs e) {
      if (e.X > myButtonBrushGradient.Height) {
        myGradientPaletteForm.Location = GetDropdownLocation(myGradientPaletteForm, myButtonBrushGradient);
        myGradientPalette.BrushColor = myColorButtonBrush.Color;
        myGradientPalette.BrushForeColor = myColorButtonFore.Color;
        myGradientPalette.BrushMidColor = myColorButtonMid.Color;
        myGradientPaletteForm.Show();
      }
    }
    private void myButtonBrushHatch_MouseDown(object sender, MouseEventArgs e) {
      if (e.X > myButtonBrushHatch.Height) {
        myHatchPaletteForm.Location = GetDropdownLocation(myHatchPaletteForm, myButtonBrushHatch);
        myHatchPalette.BrushColor = myColorButtonBrush.Color;
        myHatchPalette.BrushForeColor = myColorButtonFore.Color;
        myHatchPaletteForm.Show();
      }
    }
    private void myButtonBrushNone_Paint(object sender, PaintEventArgs e) {
      DrawBorder(myButtonBrushNone, e.Graphics);
      Rectangle r = new Rectangle(offset, offset,
                                  myButtonBrushSolid.Height - (offset * 2),
                                  myButtonBrushGradient.Height - (offset * 2));
      e.Graphics.DrawImage(myButtonBrushNone.Image, r);
    }
  }
}
