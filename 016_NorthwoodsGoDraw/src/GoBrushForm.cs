/*
 * A small property window that holds one GoBrushControl and passes its brush, property modifier,
 * property id and choice straight through to it, keeping no state of its own. The base form's
 * ModifyObjects and UpdateControl hooks are overridden to hand off to the same inner control, so
 * both writing a brush to the view and reading it back happen there.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Northwoods.Go.Draw
{
    [ToolboxItem(false)]
    public class GoBrushForm : GoPropertyForm
    {
        #region Constructor

        public GoBrushForm()
        {
            // Creates myPropertyControl; every property and override below dereferences it, so
            // nothing may touch them before this runs.
            InitializeComponent();
        }

        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Hidden from the designer so the brush is never written into designer code; the only copy
        /// lives in the inner control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush Brush
        {
            get { return myPropertyControl.Brush; }
            set { myPropertyControl.Brush = value; }
        }
        public GoBrushControl BrushControl
        {
            get { return myPropertyControl; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override GoPropertyModifier PropertyModifier
        {
            get { return myPropertyControl.PropertyModifier; }
            set { myPropertyControl.PropertyModifier = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Property
        {
            get { return myPropertyControl.Property; }
            set { myPropertyControl.Property = value; }
        }
        public GoPropertyModifierChoice PropertyChoice
        {
            get { return myPropertyControl.PropertyChoice; }
            set { myPropertyControl.PropertyChoice = value; }
        }
        #endregion  // Properties

        protected override void ModifyObjects()
        {
            myPropertyControl.ModifyObjects();
        }

        protected override void UpdateControl()
        {
            myPropertyControl.UpdateControl();
        }

        GoBrushControl myPropertyControl;

        /// <summary>
        /// The inner control starts with PropertyChoice All and no View, and SetChildIndex moves it
        /// to the front of the child order.
        /// </summary>
        private void InitializeComponent()
        {
            myPropertyControl = new GoBrushControl();
            SuspendLayout();
            // 
            // myPropertyControl
            // 
            myPropertyControl.Location = new System.Drawing.Point(6, 4);
            myPropertyControl.Name = "myPropertyControl";
            myPropertyControl.PropertyChoice = GoPropertyModifierChoice.All;
            myPropertyControl.Size = new System.Drawing.Size(167, 66);
            myPropertyControl.TabIndex = 0;
            myPropertyControl.View = null;
            // 
            // GoBrushForm
            // 
            AutoScaleBaseSize = new Size(5, 13);
            // do this AFTER setting AutoScaleBaseSize:
            this.ClientSize = new System.Drawing.Size(174, 70);
            Controls.Add(myPropertyControl);
            this.Name = "GoBrushForm";
            this.Text = "Choose Brush Properties";
            base.Controls.SetChildIndex(myPropertyControl, 0);
            ResumeLayout(false);
        }
    }
}
