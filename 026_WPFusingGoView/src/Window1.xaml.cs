using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

using Northwoods.Go;
using Northwoods.Go.Draw;
using System.Drawing;
using System.Resources;

namespace WPFusingGoView
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>
	public partial class Window1 : Window
	{
		public Window1()
		{
			InitializeComponent();

			GoGeneralNode andnode = MakeNode("And", GoFigure.AndGate, Color.White);
			this.goPalette1.Document.Add(andnode);
			GoGeneralNode ornode = MakeNode("Or", GoFigure.OrGate, Color.White);
			this.goPalette1.Document.Add(ornode);
			GoGeneralNode xornode = MakeNode("Xor", GoFigure.XorGate, Color.White);
			this.goPalette1.Document.Add(xornode);

			// The overview mirrors goView1 and needs the view created by InitializeComponent
			// first.
			this.goOverview1.Observed = this.goView1;

			// set up the GoView to draw stylized links
			goView1.NewGoLink.Orthogonal = true;
			goView1.NewGoLink.Style = GoStrokeStyle.RoundedLineWithJumpOvers;

			// make and display some logic gates in the GoView
			GoGeneralNode node1 = MakeNode("And", GoFigure.AndGate, Color.DarkGreen);
			node1.Location = new PointF(50, 50);
			goView1.Document.Add(node1);
			GoGeneralNode node2 = MakeNode("Or", GoFigure.OrGate, Color.DarkBlue);
			node2.Location = new PointF(150, 50);
			goView1.Document.Add(node2);

			// link the two logic gates
			GoLink link = new GoLink();
			// Matches the NewGoLink settings so this prebuilt link looks and routes like ones
			// users draw.
			link.Orthogonal = true;
			link.AvoidsNodes = true;
			link.Style = GoStrokeStyle.RoundedLineWithJumpOvers;
			// Port index 0 exists on both sides, as MakeNode builds every gate the same way.
			link.FromPort = node1.GetRightPort(0);
			link.ToPort = node2.GetLeftPort(0);
			goView1.Document.Add(link);
			// Set last: edits made before an undo manager exists are not recorded, so users cannot
			// undo away the starting diagram.
			goView1.Document.RoutingTime = GoRoutingTime.MouseUpAndMoves;
			goView1.Document.UndoManager = new GoUndoManager();
		}

		public GoGeneralNode MakeNode(string label, GoFigure figure, Color color)
		{
			GoGeneralNode node = new GoGeneralNode();
			node.Initialize(null, null, label, null, 2, 1);
			node.Figure = figure;
			node.Shape.BrushColor = color;
			for (int i = 0; i < node.RightPortsCount; i++)
			{
				node.GetRightPort(i).Style = GoPortStyle.None;
				node.GetRightPort(i).Width = 2;  // make just slightly oversized
				node.GetRightPort(i).Label = null;  // don't include the default standard "PortLabel"
			}
			for (int j = 0; j < node.LeftPortsCount; j++)
			{
				node.GetLeftPort(j).Style = GoPortStyle.None;
				node.GetLeftPort(j).Width = 2;  // make just slightly oversized
				node.GetLeftPort(j).Label = null;  // don't include the default standard "PortLabel"
				// Each input port accepts at most one link.
				node.GetLeftPort(j).IsValidSingleLink = true;
			}
			return node;
		}

		private void button1_Click(object sender, RoutedEventArgs e)
		{
			// A modal dialog just to show that they work:
			GoBrushForm form = new GoBrushForm();
			form.View = this.goView1;
			form.PropertyChoice = GoPropertyModifierChoice.All;
			form.ShowDialog();
		}

		private void button2_Click(object sender, RoutedEventArgs e)
		{
			// A modeless dialog:
			GoBrushForm form = new GoBrushForm();
			form.View = this.goView1;
			form.PropertyChoice = GoPropertyModifierChoice.All;
			// Show returns at once, leaving the canvas usable while the form is open.
			form.Show();
		}
	}
}
