using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace UpdateDemo
{
	/// <summary>
	/// The two tables and a view of the Document that keeps the diagram in step with them; the
	/// first rows are inserted through the tables, so their events build the diagram.
	/// </summary>
	public class Form1 : Form
	{
		public readonly EntityTable Entities = new EntityTable();
		public readonly RelationshipTable Relationships = new RelationshipTable();
		public readonly GoView View = new GoView();

		public Form1()
		{
			Text = "UpdateDemo";
			ClientSize = new Size(600, 400);
			Document doc = new Document();
			doc.UndoManager = new GoUndoManager();
			doc.Init(Entities, Relationships);
			View.Document = doc;
			View.Dock = DockStyle.Fill;
			Controls.Add(View);

			Entity a = Entities.NewEntity();
			a.X = 100; a.Y = 100;
			Entity b = Entities.NewEntity();
			b.X = 350; b.Y = 100;
			Entity c = Entities.NewEntity();
			c.X = 225; c.Y = 250;
			Relate(a, b, "knows");
			Relate(b, c, "owns");
		}

		private void Relate(Entity from, Entity to, string label)
		{
			Relationship r = Relationships.NewRelationship();
			r.From = from.ID;
			r.To = to.ID;
			r.Label = label;
		}

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new Form1());
		}
	}
}
