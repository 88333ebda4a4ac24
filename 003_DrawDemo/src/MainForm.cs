/*
 * Builds the demo's main window: a drawing view filling the form, a Window menu, and a rectangle,
 * an ellipse and a text added to the view's document. The constructor creates the three property
 * windows once, each bound to the same view, and keeps them in fields. Each menu click then shows
 * or hides that same instance rather than making a new one. Main enables visual styles before the
 * form is created, then runs the message loop until it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Draw_Demo {
	/* The main window: a GoDrawView holding a rectangle, an ellipse and a text, and a Window menu
	 * whose items show or hide the brush, pen and text property windows.
	 */
	public class MainForm : Form {
		/// <summary>
		/// Set first thing in the constructor, so it refers to the most recently constructed
		/// MainForm and is null before one exists.
		/// </summary>
		public static MainForm App;

		private GoDrawView goDrawView1;
		private BrushProperties brushProperties;
		private PenProperties penProperties;
		private TextProperties textProperties;

		public MainForm() {
			App = this;
			this.Text = "Draw Demo";
			this.ClientSize = new Size(800, 600);
			this.goDrawView1 = new GoDrawView();
			this.goDrawView1.Dock = DockStyle.Fill;
			this.Controls.Add(this.goDrawView1);
			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem window = new ToolStripMenuItem("Window");
			window.DropDownItems.Add("Brush Properties", null, windowBrushProperties_Click);
			window.DropDownItems.Add("Pen Properties", null, windowPenProperties_Click);
			window.DropDownItems.Add("Text Properties", null, windowTextProperties_Click);
			menu.Items.Add(window);
			this.MainMenuStrip = menu;
			this.Controls.Add(menu);

			GoRectangle rect = new GoRectangle();
			rect.Bounds = new RectangleF(50, 50, 120, 80);
			rect.BrushColor = Color.LightBlue;
			this.goDrawView1.Document.Add(rect);
			GoEllipse ellipse = new GoEllipse();
			ellipse.Bounds = new RectangleF(220, 60, 100, 100);
			ellipse.BrushColor = Color.LightGreen;
			this.goDrawView1.Document.Add(ellipse);
			GoText text = new GoText();
			text.Text = "Draw Demo";
			text.FontSize = 14;
			text.Position = new PointF(60, 200);
			this.goDrawView1.Document.Add(text);

			// Created here but not shown; a Form stays hidden until Show is called, so the Window
			// menu is what first displays each one.
			this.brushProperties = new BrushProperties(this.goDrawView1);
			this.penProperties = new PenProperties(this.goDrawView1);
			this.textProperties = new TextProperties(this.goDrawView1);
		}

		// Each Window item shows its property window, or hides it when it is showing.
		public void windowBrushProperties_Click(object sender, EventArgs e) {
			Toggle(this.brushProperties);
		}

		public void windowPenProperties_Click(object sender, EventArgs e) {
			Toggle(this.penProperties);
		}

		public void windowTextProperties_Click(object sender, EventArgs e) {
			Toggle(this.textProperties);
		}

		private void Toggle(Form window) {
			// Show(this) makes the main form the owner, so the property window stays in front of
			// it; Hide keeps the instance and its state for the next toggle.
			if (window.Visible) window.Hide();
			else window.Show(this);
		}

		[STAThread]
		static void Main() {
			// Must run before any control is created, which is why it comes before new MainForm().
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
