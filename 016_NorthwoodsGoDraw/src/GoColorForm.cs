/*
 * A property window holding one GoColorControl and passing its color, old color, SolidOnly flag,
 * property id, part, choice and modifier through to it; the form stores none of them itself. Its
 * ModifyObjects and UpdateControl overrides hand off to the control, which does all reading and
 * writing. GoColorButton shows it as a drop-down and hides it again when it is deactivated.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Northwoods.Go.Draw
{
    [ToolboxItem(false)]
    public class GoColorForm : GoPropertyForm
    {
        #region Constructor

        public GoColorForm()
        {
            // Creates myPropertyControl; every member below dereferences it, so this must run
            // first.
            InitializeComponent();
        }

        #endregion // Constructor

        #region Properties
        public Color Color
        {
            get
            {
                // Read straight from the inner control, so the value reflects edits made in the
                // picker even while the form is hidden.
                return myPropertyControl.Color;
            }
            set
            {
                myPropertyControl.Color = value;
            }
        }
        public Color OldColor
        {
            get { return myPropertyControl.OldColor; }
            set { myPropertyControl.OldColor = value; }
        }
        [DefaultValueAttribute(false)]
        public bool SolidOnly
        {
            get { return myPropertyControl.SolidOnly; }
            set { myPropertyControl.SolidOnly = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Property
        {
            get { return myPropertyControl.Property; }
            set { myPropertyControl.Property = value; }
        }
        public GoPropertyModifierPart PropertyPart
        {
            get { return myPropertyControl.PropertyPart; }
            set { myPropertyControl.PropertyPart = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GoPropertyModifierChoice PropertyChoice
        {
            get { return myPropertyControl.PropertyChoice; }
            set { myPropertyControl.PropertyChoice = value; }
        }
        public GoColorControl ColorControl
        {
            get { return myPropertyControl; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override GoPropertyModifier PropertyModifier
        {
            get { return myPropertyControl.PropertyModifier; }
            set { myPropertyControl.PropertyModifier = value; }
        }
        #endregion  // Properties

        /// <summary>
        /// Both hooks rely on the control's own guards, so a missing modifier or an update in
        /// progress makes them do nothing.
        /// </summary>
        protected override void ModifyObjects()
        {
            myPropertyControl.ModifyObjects();
        }

        protected override void UpdateControl()
        {
            myPropertyControl.UpdateControl();
        }

        GoColorControl myPropertyControl;

        /// <summary>
        /// The control sits at 4,4 at 320x256 inside a 326x263 client area and is moved to the
        /// front of the child order; no title is set here, and GoColorButton supplies border,
        /// control box and taskbar settings when it creates the form.
        /// </summary>
        private void InitializeComponent()
        {
            myPropertyControl = new GoColorControl();
            SuspendLayout();
            // 
            // myPropertyControl
            // 
            myPropertyControl.Location = new System.Drawing.Point(4, 4);
            myPropertyControl.Name = "myPropertyControl";
            myPropertyControl.Size = new System.Drawing.Size(320, 256);
            myPropertyControl.TabIndex = 0;
            // 
            // GoColorForm
            // 
            AutoScaleBaseSize = new Size(5, 13);
            // do this AFTER setting AutoScaleBaseSize:
            this.ClientSize = new System.Drawing.Size(326, 263);
            Controls.Add(myPropertyControl);
            this.Name = "GoColorForm";
            base.Controls.SetChildIndex(myPropertyControl, 0);
            ResumeLayout(false);
        }
    }
}
