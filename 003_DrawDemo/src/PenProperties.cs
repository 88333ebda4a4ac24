using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Draw_Demo {
	/* The PenProperties Dialog is a simple Windows.Forms Form that contains an instance of
	 * GoPenControl.  That control is used to modify a user-selected pen.
	 */

	public class PenProperties : System.Windows.Forms.Form {
		private Northwoods.Go.Draw.GoPenControl goPenControl1;
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing ) {
			// components is never assigned in this class, so this check keeps Dispose from
			// throwing.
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
            this.goPenControl1 = new global::Northwoods.Go.Draw.GoPenControl();
            this.SuspendLayout();
            // 
            // goPenControl1
            // 
            this.goPenControl1.Location = new global::System.Drawing.Point(-2, 0);
            this.goPenControl1.Name = "goPenControl1";
            this.goPenControl1.PropertyChoice = global::Northwoods.Go.Draw.GoPropertyModifierChoice.CustomChoice1;
            this.goPenControl1.Size = new global::System.Drawing.Size(190, 24);
            this.goPenControl1.TabIndex = 0;
            this.goPenControl1.View = null;
            // 
            // PenProperties
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(186, 23);
            this.Controls.Add(this.goPenControl1);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PenProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Pen Properties";
            this.TopMost = true;
            this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.PenProperties_FormClosing);
            this.ResumeLayout(false);

		}
		#endregion

		public PenProperties(GoView view) {
			// Must run first, because it creates goPenControl1 and resets its View to null.
			InitializeComponent();
			// Initialize the GoPenControl with the current view from outside:
			this.goPenControl1.View = view;
			// The GoPenControl also needs a modifier
			GoPropertyModifier mod = new GoPropertyModifier();
			mod.View = view;
			this.goPenControl1.PropertyModifier = mod;
		}

		// Don't Close() the dialog when "X" is pressed; let the main form's window command handle it.
		// Setting Cancel stops the Close operation.
        private void PenProperties_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling keeps the form and its control undisposed, so it can be shown again.
            e.Cancel = true;
            // Both arguments are null, so that handler must not use sender or event args.
            MainForm.App.windowPenProperties_Click(null, null);
        }
	}
}
