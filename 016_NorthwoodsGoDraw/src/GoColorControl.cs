/*
 * A color picker that keeps a current and an old color, shows both as swatches with hex text, and
 * edits the current one through a solid-color panel and an alpha slider. Every way of setting the
 * color ends in the GoColor setter, which on a real change raises ColorChanged, refreshes the
 * child widgets and then calls ModifyObjects to write the color through the property modifier.
 * UpdateControl runs the other way, reading the property from the modifier into the picker.
 * StartUpdate and FinishUpdate bracket these paths, and the child handlers act only when
 * IsUpdating is false, so widget refreshes are not taken as new edits.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;





namespace Northwoods.Go.Draw
{
    [ToolboxItem(true)]
    public class GoColorControl : GoPropertyUserControl
    {
        #region Constructor

        public GoColorControl()
        {
            InitializeComponent();

            this.myAlphaPanel.MouseScrollStart += new EventHandler(MouseScrollStart);
            this.myAlphaPanel.MouseScrollFinish += new EventHandler(MouseScrollFinish);
            this.mySolidPanel.MouseScrollStart += new EventHandler(MouseScrollStart);
            this.mySolidPanel.MouseScrollFinish += new EventHandler(MouseScrollFinish);

            // Starts opaque mid-gray with the old color equal to it, so both swatches match before
            // any modifier is attached.
            this.Color = System.Drawing.Color.FromArgb(255, 127, 127, 127);
            this.OldColor = this.Color;
        }

        #endregion // Constructor

        #region Properties
        public Color Color
        {
            get { return myColor.Color; }
            set { this.GoColor = GoColor.From(value); }
        }
        public event EventHandler ColorChanged;
        /// <summary>
        /// Order matters: listeners see the new color first, then the widgets are redrawn, then the
        /// value is pushed to the document.
        /// </summary>
        protected virtual void OnColorChanged(EventArgs e)
        {
            if (ColorChanged != null) ColorChanged(this, e);
            UpdateControls();
            this.ModifyObjects();  // mimic changing the value of a property
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal GoColor GoColor
        {
            get { return myColor; }
            set
            {
                // Assigning an equal color fires no event and writes nothing to the document.
                if (myColor != value)
                {
                    myColor = value;
                    OnColorChanged(EventArgs.Empty);
                }
            }
        }
        public Color OldColor
        {
            get { return myOldColor.Color; }
            set
            {
                // Compared as Color and stored through GoColor.From; unlike Color, a change here
                // only redraws and never calls ModifyObjects.
                if (myOldColor.Color != value)
                {
                    myOldColor = GoColor.From(value);
                    UpdateControls();
                }
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal GoColor OldGoColor
        {
            get { return myOldColor; }
            set
            {
                if (myOldColor != value)
                {
                    myOldColor = value;
                    UpdateControls();
                }
            }
        }
        [DefaultValueAttribute(false)]
        public bool SolidOnly
        {
            get { return mySolidOnly; }
            set
            {
                if (mySolidOnly != value)
                {
                    mySolidOnly = value;
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// The edited property defaults to GoShape.ChangedBrush with part Color and choice All;
        /// changing any of the three re-reads the value through UpdateControl.
        /// </summary>
        int myProperty = GoShape.ChangedBrush;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Property
        {
            get { return myProperty; }
            set
            {
                if (myProperty != value)
                {
                    myProperty = value;
                    UpdateControl();
                }
            }
        }
        GoPropertyModifierPart myPropertyPart = GoPropertyModifierPart.Color;
        public GoPropertyModifierPart PropertyPart
        {
            get { return myPropertyPart; }
            set
            {
                if (myPropertyPart != value)
                {
                    myPropertyPart = value;
                    UpdateControl();
                }
            }
        }
        GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
        public GoPropertyModifierChoice PropertyChoice
        {
            get { return myPropertyChoice; }
            set
            {
                if (myPropertyChoice != value)
                {
                    myPropertyChoice = value;
                    UpdateControl();
                }
            }
        }
        #endregion // Properties

        public override void ModifyObjects()
        {
            if (this.PropertyModifier == null || this.IsUpdating ||
                !this.Enabled || !this.Visible)
                return;

            // Bracketed by StartUpdate and FinishUpdate, so if the modifier's write leads back
            // into UpdateControl or here, their IsUpdating checks can stop it.
            this.StartUpdate();
            this.PropertyModifier.StartTransaction();
            this.PropertyModifier.ModifyProperty(this.Property, this.PropertyPart, this.PropertyChoice, this.Color);
            this.PropertyModifier.FinishTransaction("Changed Color");
            this.FinishUpdate();
        }
        public override void UpdateControl()
        {
            // Unlike ModifyObjects there is no Visible check, so a hidden picker still follows the
            // modifier's value.
            if (this.PropertyModifier == null || this.IsUpdating ||
                !this.Enabled)
                return;

            this.StartUpdate();
            object obj = this.PropertyModifier.FindProperty(this.Property, this.PropertyPart, this.PropertyChoice);
            // Any result that is not a Color, including null, leaves the picker as it was.
            if (obj is Color)
            {
                Color c = (Color)obj;
                // This goes through OnColorChanged and so calls ModifyObjects while this method is
                // still between StartUpdate and FinishUpdate.
                this.Color = c;
                // While the document is changing, the fetched color becomes current but the old
                // color is kept; otherwise both take it.
                if (!this.PropertyModifier.IsDocumentChanging)
                    this.OldColor = c;
            }
            this.FinishUpdate();
        }

        void UpdateControls()
        {
            // Opens an update bracket; the child handlers below act only when IsUpdating is false.
            this.StartUpdate();

            // With SolidOnly the alpha slider is hidden and pinned at 1, so later solid-panel
            // picks take alpha 1.
            if (SolidOnly)
            {
                this.myAlphaPanel.Visible = false;
                myAlphaPanel.Alpha = 1f;
            }
            else
            {
                this.myAlphaPanel.Visible = true;
                myAlphaPanel.Alpha = this.GoColor.Alpha;
            }
            myColorPreview.Color = this.GoColor.Color;
            myOldColorPreview.Color = this.OldGoColor.Color;
            mySolidPanel.Color = this.GoColor;
            this.myRgbValueLabel.Text = this.GoColor.ToHex();
            this.myOldRgbValueLabel.Text = this.OldGoColor.ToHex();

            this.FinishUpdate();
        }

        #region Events

        private void mySolidPanel_ColorChanged(object sender, System.EventArgs e)
        {
            if (!this.IsUpdating)
            {
                // Hue comes from the solid panel and opacity from the alpha slider: a red pick
                // with the slider at 0.3 gives red at alpha 0.3.
                GoColor c = mySolidPanel.Color;
                c.Alpha = myAlphaPanel.Alpha;
                Color c2 = myOldColorPreview.Color;
                // All four ARGB components of the old swatch are tested for zero; with an old
                // ARGB(0,0,0,0) and the slider at 0.3, a pick comes out at alpha 1.0.
                if (c2.A == 0 && c2.R == 0 && c2.G == 0 && c2.B == 0)
                {
                    c.Alpha = 1.0f;  // an old color of Transparent implies don't change the alpha value
                }
                this.GoColor = c;
            }
        }

        private void myAlphaPanel_ValueChanged(object sender, System.EventArgs e)
        {
            if (!this.IsUpdating)
            {
                // Only the alpha changes here; the solid panel's color supplies the rest, with no
                // check of the old color.
                GoColor c = mySolidPanel.Color;
                c.Alpha = myAlphaPanel.Alpha;
                this.GoColor = c;
            }
        }

        private void myOldColorPreview_Click(object sender, System.EventArgs e)
        {
            // Restoring the old color also goes through OnColorChanged, so it is written to the
            // document as well.
            this.GoColor = this.OldGoColor;
        }
        private void MouseScrollStart(object sender, System.EventArgs e)
        {
            // A track-bar drag on either panel opens one transaction around the ones each step's
            // ModifyObjects starts; MouseScrollFinish closes it.
            if (this.PropertyModifier != null)
                this.PropertyModifier.StartTransaction();
        }
        private void MouseScrollFinish(object sender, System.EventArgs e)
        {
            if (this.PropertyModifier != null)
                this.PropertyModifier.FinishTransaction("Changed Color");
        }
        #endregion

        #region Private data

        private GoColor myColor;
        private GoColor myOldColor;
        private bool mySolidOnly = false;
        private GoColorPreview myColorPreview;
        private GoColorPreview myOldColorPreview;
        private System.Windows.Forms.Label myRgbLabel;
        /// <summary>
        /// Read-only borderless text boxes, so the hex text can be selected but not edited.
        /// </summary>
        private System.Windows.Forms.TextBox myRgbValueLabel;
        private System.Windows.Forms.Label myOldRgbLabel;
        private System.Windows.Forms.TextBox myOldRgbValueLabel;
        private GoColorSolidPanel mySolidPanel;
        private GoColorAlphaPanel myAlphaPanel;

        #endregion

        private void InitializeComponent()
        {
            this.myRgbLabel = new System.Windows.Forms.Label();
            this.myRgbValueLabel = new System.Windows.Forms.TextBox();
            this.myOldRgbLabel = new System.Windows.Forms.Label();
            this.myOldRgbValueLabel = new System.Windows.Forms.TextBox();
            this.myOldColorPreview = new GoColorPreview();
            this.myColorPreview = new GoColorPreview();
            this.myAlphaPanel = new GoColorAlphaPanel();
            this.mySolidPanel = new GoColorSolidPanel();
            this.SuspendLayout();
            // 
            // myRgbLabel
            // 
            this.myRgbLabel.Location = new System.Drawing.Point(63, 2);
            this.myRgbLabel.Name = "myRgbLabel";
            this.myRgbLabel.Size = new System.Drawing.Size(36, 16);
            this.myRgbLabel.TabIndex = 2;
            this.myRgbLabel.Text = "RGB:";
            this.myRgbLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // myRgbValueLabel
            // 
            this.myRgbValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.myRgbValueLabel.Location = new System.Drawing.Point(99, 2);
            this.myRgbValueLabel.Name = "myRgbValueLabel";
            this.myRgbValueLabel.ReadOnly = true;
            this.myRgbValueLabel.Size = new System.Drawing.Size(70, 13);
            this.myRgbValueLabel.TabIndex = 3;
            // 
            // myOldRgbLabel
            // 
            this.myOldRgbLabel.Location = new System.Drawing.Point(66, 18);
            this.myOldRgbLabel.Name = "myOldRgbLabel";
            this.myOldRgbLabel.Size = new System.Drawing.Size(33, 14);
            this.myOldRgbLabel.TabIndex = 4;
            this.myOldRgbLabel.Text = "OLD:";
            this.myOldRgbLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // myOldRgbValueLabel
            // 
            this.myOldRgbValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.myOldRgbValueLabel.Location = new System.Drawing.Point(99, 18);
            this.myOldRgbValueLabel.Name = "myOldRgbValueLabel";
            this.myOldRgbValueLabel.ReadOnly = true;
            this.myOldRgbValueLabel.Size = new System.Drawing.Size(70, 13);
            this.myOldRgbValueLabel.TabIndex = 5;
            // 
            // myOldColorPreview
            // 
            this.myOldColorPreview.BackColor = System.Drawing.Color.White;
            this.myOldColorPreview.Color = System.Drawing.Color.Transparent;
            this.myOldColorPreview.ForeColor = System.Drawing.Color.Black;
            this.myOldColorPreview.Location = new System.Drawing.Point(34, 2);
            this.myOldColorPreview.Name = "myOldColorPreview";
            this.myOldColorPreview.Size = new System.Drawing.Size(32, 28);
            this.myOldColorPreview.TabIndex = 1;
            this.myOldColorPreview.Orientation = Orientation.Horizontal;
            this.myOldColorPreview.Click += new System.EventHandler(this.myOldColorPreview_Click);
            // 
            // myColorPreview
            // 
            this.myColorPreview.BackColor = System.Drawing.Color.White;
            this.myColorPreview.Color = System.Drawing.Color.Transparent;
            this.myColorPreview.ForeColor = System.Drawing.Color.Black;
            this.myColorPreview.Location = new System.Drawing.Point(2, 2);
            this.myColorPreview.Name = "myColorPreview";
            this.myColorPreview.Size = new System.Drawing.Size(32, 28);
            this.myColorPreview.TabIndex = 0;
            this.myColorPreview.Orientation = Orientation.Horizontal;
            // 
            // myAlphaPanel
            // 
            this.myAlphaPanel.Alpha = 1F;
            this.myAlphaPanel.Location = new System.Drawing.Point(167, 6);
            this.myAlphaPanel.Name = "myAlphaPanel";
            this.myAlphaPanel.Size = new System.Drawing.Size(151, 24);
            this.myAlphaPanel.TabIndex = 7;
            this.myAlphaPanel.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.myAlphaPanel.ValueChanged += new System.EventHandler(this.myAlphaPanel_ValueChanged);
            // 
            // mySolidPanel
            // 
            this.mySolidPanel.Location = new System.Drawing.Point(0, 33);
            this.mySolidPanel.Name = "mySolidPanel";
            this.mySolidPanel.Size = new System.Drawing.Size(317, 220);
            this.mySolidPanel.TabIndex = 6;
            this.mySolidPanel.ColorChanged += new System.EventHandler(this.mySolidPanel_ColorChanged);
            // 
            // GoColorControl
            // 
            this.Controls.Add(this.myOldColorPreview);
            this.Controls.Add(this.myColorPreview);
            this.Controls.Add(this.myRgbValueLabel);
            this.Controls.Add(this.myRgbLabel);
            this.Controls.Add(this.myOldRgbLabel);
            this.Controls.Add(this.myOldRgbValueLabel);
            this.Controls.Add(this.myAlphaPanel);
            this.Controls.Add(this.mySolidPanel);
            this.Name = "GoColorControl";
            this.Size = new System.Drawing.Size(318, 255);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
