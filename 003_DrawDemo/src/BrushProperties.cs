using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Draw_Demo {
	/* The BrushProperties Dialog is a simple Windows Form that contains an instance of
	 * GoBrushControl.  That control is used to modify a user-selected brush.
	 */

	public class BrushProperties : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;

		private Northwoods.Go.Draw.GoBrushControl goBrushControl1;

		protected override void Dispose( bool disposing ) {
			// InitializeComponent never assigns components, so it stays null and this check keeps
			// Dispose from throwing.
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.goBrushControl1 = new GoBrushControl();
			this.SuspendLayout();
			// 
			// goBrushControl1
			// 
			this.goBrushControl1.Location = new System.Drawing.Point(0, -1);
			this.goBrushControl1.Name = "goBrushControl1";
			this.goBrushControl1.PropertyChoice = GoPropertyModifierChoice.CustomChoice1;
			this.goBrushControl1.Size = new System.Drawing.Size(116, 48);
			this.goBrushControl1.TabIndex = 0;
			this.goBrushControl1.View = null;
			// 
			// BrushProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
			this.ClientSize = new System.Drawing.Size(115, 46);
			this.Controls.Add(this.goBrushControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "BrushProperties";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Brush Properties";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BrushProperties_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		public BrushProperties(GoView view) {
			// Must run first, because it creates the control and sets its View to null, which
			// would overwrite an earlier assignment.
			InitializeComponent();
			// Initialize the GoBrushControl with the current view from outside:
			this.goBrushControl1.View = view;
			// The GoBrushControl also needs a modifier
			GoPropertyModifier mod = new GoPropertyModifier();
			mod.View = view;
			this.goBrushControl1.PropertyModifier = mod;
		}

		// Don't Close() the dialog when "X" is pressed; let the main form's window command handle it.
		// Setting Cancel stops the Close operation.
        private void BrushProperties_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling keeps this instance alive, so the main form can show it again.
            e.Cancel = true;
            // Sender and args are null, so that handler must not rely on them.
            MainForm.App.windowBrushProperties_Click(null, null);
        }
	}
}
