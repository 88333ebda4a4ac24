/*
 * A color swatch that opens a GoColorForm as a drop-down when clicked and writes the chosen color
 * to the view's objects through that form's property modifier. Color, old color, property id,
 * part, choice and modifier all live in the form, so the button only forwards them. Each change in
 * the form's color control repaints the swatch; when the form loses activation the current color
 * becomes the old color and the form is hidden until the next click.
 */
using System;

using System.Windows.Forms;
using System.ComponentModel;

using System.Drawing;

namespace Northwoods.Go.Draw
{
    [ToolboxItem(true)]
    internal class GoColorButton : GoPropertyUserControl
    {
        #region Constructor

        public GoColorButton()
        {
            InitializeComponent();

            myColorForm.ColorControl.ColorChanged += new EventHandler(ColorControl_ColorChanged);
            myColorForm.Deactivate += new EventHandler(myColorForm_Deactivate);
            this.SizeChanged += new EventHandler(GoColorButton_SizeChanged);

            // Manual placement lets the Location computed in myButton_Click take effect instead of
            // a system default position.
            myColorForm.StartPosition = FormStartPosition.Manual;

        }
        #endregion // Constructor

        #region Properties
        public Color Color
        {
            get { return myColorForm.Color; }
            set { myColorForm.Color = value; }
        }
        public Color OldColor
        {
            get { return myColorForm.OldColor; }
            set { myColorForm.OldColor = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Property
        {
            get { return myColorForm.Property; }
            set { myColorForm.Property = value; }
        }
        public GoPropertyModifierPart PropertyPart
        {
            get { return myColorForm.PropertyPart; }
            set { myColorForm.PropertyPart = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GoPropertyModifierChoice PropertyChoice
        {
            get { return myColorForm.PropertyChoice; }
            set { myColorForm.PropertyChoice = value; }
        }
        #endregion // Properties

        public override void ModifyObjects()
        {
            // Does nothing without a modifier, while an update is in progress, or when the button
            // is disabled or hidden.
            if (this.PropertyModifier == null || this.IsUpdating ||
                !this.Enabled || !this.Visible)
                return;

            this.PropertyModifier.StartTransaction();
            this.PropertyModifier.ModifyProperty(this.Property, this.PropertyPart, this.PropertyChoice, this.Color);
            this.PropertyModifier.FinishTransaction("modified color properties");
        }

        #region Form
        public GoColorForm ColorForm { get { return myColorForm; } }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override GoPropertyModifier PropertyModifier
        {
            get { return myColorForm.PropertyModifier; }
            set { myColorForm.PropertyModifier = value; }
        }
        #endregion

        #region Events

        private void myButton_Click(object sender, System.EventArgs e)
        {
            // The form is moved on every click to the point GetDropdownLocation computes from the
            // form and this button, then shown.
            myColorForm.Location = GetDropdownLocation(myColorForm, this);
            myColorForm.Show();
        }

        private void myColorForm_Deactivate(object sender, System.EventArgs e)
        {
            // Storing the color as OldColor here makes the form's old-color swatch show the last
            // picked value when it opens again.
            OldColor = Color;
            myColorForm.Hide();
        }
        private void ColorControl_ColorChanged(object sender, System.EventArgs e)
        {
            myColorPreview.Color = myColorForm.Color;
        }

        private void GoColorButton_SizeChanged(object sender, System.EventArgs e)
        {
            // Keeps the swatch filling the whole button.
            myColorPreview.Size = this.Size;
        }


        #endregion

        GoColorPreview myColorPreview;
        /// <summary>
        /// Created in InitializeComponent but never added to Controls, so it stays a separate
        /// top-level window rather than a child of the button.
        /// </summary>
        GoColorForm myColorForm;

        private void InitializeComponent()
        {
            this.myColorPreview = new GoColorPreview();
            this.myColorForm = new GoColorForm();
            this.SuspendLayout();
            // 
            // myColorPreview
            // 
            this.myColorPreview.BackColor = System.Drawing.Color.White;
            this.myColorPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.myColorPreview.Color = System.Drawing.Color.White;
            this.myColorPreview.ForeColor = System.Drawing.Color.Black;
            this.myColorPreview.Location = new System.Drawing.Point(0, 0);
            this.myColorPreview.Name = "myColorPreview";
            this.myColorPreview.Size = new System.Drawing.Size(48, 24);
            this.myColorPreview.TabIndex = 1;
            this.myColorPreview.Text = "myColorPreview";
            this.myColorPreview.Click += new System.EventHandler(this.myButton_Click);
            // 
            // myColorForm
            // 
            this.myColorForm.Color = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.myColorForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.myColorForm.ControlBox = false;
            this.myColorForm.Location = new System.Drawing.Point(0, 0);
            this.myColorForm.Name = "myColorForm";
            this.myColorForm.OldColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.myColorForm.PropertyPart = GoPropertyModifierPart.Color;
            this.myColorForm.ShowInTaskbar = false;
            this.myColorForm.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.myColorForm.View = null;
            this.myColorForm.Visible = false;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.myColorPreview);
            this.Name = "GoColorButton";
            this.Size = new System.Drawing.Size(51, 27);
            this.ResumeLayout(false);
        }
    }
}
