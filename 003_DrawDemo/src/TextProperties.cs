using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Draw_Demo {
	/* The TextProperties Dialog is a simple Windows Form that contains an instance of
	 * GoTextControl.  That control is used to modify user-selected text.
	 */

	public class TextProperties : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;

		private Northwoods.Go.Draw.GoTextControl goTextControl1;

		protected override void Dispose( bool disposing ) {
			// components stays null here, so Dispose relies on this check to avoid throwing.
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
			this.goTextControl1 = new GoTextControl();
			this.SuspendLayout();
			// 
			// goTextControl1
			// 
			this.goTextControl1.Location = new System.Drawing.Point(0, 0);
			this.goTextControl1.Name = "goTextControl1";
			this.goTextControl1.PropertyChoice = GoPropertyModifierChoice.CustomChoice1;
			this.goTextControl1.Size = new System.Drawing.Size(264, 48);
			this.goTextControl1.TabIndex = 0;
			this.goTextControl1.View = null;
			// 
			// TextProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(262, 47);
			this.Controls.Add(this.goTextControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TextProperties";
			this.ShowInTaskbar = false;
			this.Text = "Text Properties";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TextProperties_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		public TextProperties(GoView view) {
			// Must come first, because it creates goTextControl1 and sets its View to null.
			InitializeComponent();
			// Initialize the GoTextControl with the current view from outside:
			this.goTextControl1.View = view;
			// The GoTextControl also needs a modifier
			GoPropertyModifier mod = new GoPropertyModifier();
			mod.View = view;
			this.goTextControl1.PropertyModifier = mod;
		}

		// Don't Close() the dialog when "X" is pressed; let the main form's window command handle it.
		// Setting Cancel stops the Close operation.
        private void TextProperties_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling keeps this instance undisposed, so the main form can show it again.
            e.Cancel = true;
            // Sender and args are passed as null, so that handler must not depend on them.
            MainForm.App.windowTextProperties_Click(null, null);
        }
	}
}
