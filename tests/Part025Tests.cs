/*
 * Checks that Form1 keeps its entity and relationship tables and its diagram in step in both
 * directions. Each test builds its own form, reads the nodes and links back from the view's
 * document by type, and matches them to rows through UserFlags, which holds the row ID. Table-side
 * edits are made straight on the rows and then checked in the diagram. Diagram-side edits are
 * wrapped in StartTransaction and FinishTransaction so each becomes one undo step, and the last
 * test walks those steps back and forward.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.Go;
using UpdateDemo;
using Xunit;

// 025 UpdateDemo: two tables and a diagram kept in step both ways, with undo and redo.
public class Part025Tests {
  /// <summary>
  /// Returns the nodes in document order, which is why callers sort them or pick them by text
  /// rather than by index.
  /// </summary>
  static EntityNode[] Nodes(GoView v) { return v.Document.OfType<EntityNode>().ToArray(); }
  static RelationshipLink[] Links(GoView v) { return v.Document.OfType<RelationshipLink>().ToArray(); }
  /// <summary>
  /// Assumes each link's middle label is a GoText; the cast throws for any other kind.
  /// </summary>
  static string Label(RelationshipLink l) { return ((GoText)l.MidLabel).Text; }

  [Fact]
  public void TheStartShowsTheEntitiesAsNodesAndTheRelationshipsAsLabelledLinks() {
    using (var f = new Form1()) {
      EntityNode[] nodes = Nodes(f.View);
      Assert.Equal(new[] { "1000", "1001", "1002" }, nodes.Select(n => n.Text).OrderBy(t => t));
      Assert.Equal(new PointF(350, 100), nodes.Single(n => n.Text == "1001").Location);
      RelationshipLink knows = Links(f.View).Single(l => Label(l) == "knows");
      Assert.Equal("1000", ((EntityNode)knows.FromNode).Text);
      Assert.Equal("1001", ((EntityNode)knows.ToNode).Text);
      Assert.Equal(2, Links(f.View).Length);
    }
  }

  [Fact]
  public void ARowInsertedUpdatedOrDeletedAppearsInTheDiagram() {
    using (var f = new Form1()) {
      Entity e = f.Entities.NewEntity();
      e.Name = "New"; e.X = 500; e.Y = 300;
      // The node already exists and carries the new fields once they are set on the row, with no
      // refresh step between the assignments and this lookup.
      EntityNode node = Nodes(f.View).Single(n => n.UserFlags == e.ID);
      Assert.Equal("New", node.Text);
      Assert.Equal(new PointF(500, 300), node.Location);
      Relationship r = f.Relationships.FindRelationship(2000);
      r.Label = "likes";
      // Changing To on the row re-ends the existing link at the new node, which the Same check
      // below confirms by identity rather than by text.
      r.To = e.ID;
      RelationshipLink link = Links(f.View).Single(l => l.UserFlags == 2000);
      Assert.Equal("likes", Label(link));
      Assert.Same(node, link.ToNode);
      f.Relationships.DeleteRelationship(2000);
      Assert.DoesNotContain(link, Links(f.View));
      f.Entities.DeleteEntity(e.ID);
      Assert.DoesNotContain(node, Nodes(f.View));
      // the table's own changes are not written back, and not undone by the diagram's undo of them
      Assert.Null(f.Entities.FindEntity(e.ID));
    }
  }

  [Fact]
  public void MovingEditingRelinkingAndDeletingInTheDiagramChangeTheRowsAndUndoRedoFollow() {
    using (var f = new Form1()) {
      f.Show();
      GoDocument doc = f.View.Document;
      // Clears the history so the four undos below reach back to the move and no further.
      doc.UndoManager.Clear();
      EntityNode a = Nodes(f.View).Single(n => n.Text == "1000");
      EntityNode c = Nodes(f.View).Single(n => n.Text == "1002");
      Entity ea = f.Entities.FindEntity(1000);

      doc.StartTransaction();
      a.Position = new PointF(10, 20);
      doc.FinishTransaction("move");
      Assert.Equal(10, ea.X);
      Assert.Equal(20, ea.Y);

      // the user edits the node's label in place and confirms with Enter
      f.View.EditText(a.Label);
      TextBox box = f.View.Controls.OfType<TextBox>().Single();
      box.Text = "Alpha";
      // OnKeyDown is protected, so reflection delivers the Enter key the editor would get from the
      // user; the editor then commits the text and removes its box.
      typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
      Assert.Equal("Alpha", ea.Name);
      Assert.Empty(f.View.Controls.OfType<TextBox>());

      RelationshipLink knows = Links(f.View).Single(l => Label(l) == "knows");
      doc.StartTransaction();
      ((GoText)knows.MidLabel).Text = "met";
      knows.ToPort = c.Port;
      doc.FinishTransaction("relink");
      Relationship rk = f.Relationships.FindRelationship(knows.UserFlags);
      Assert.Equal("met", rk.Label);
      Assert.Equal(1002, rk.To);

      doc.StartTransaction();
      // The links into c go together with c in one transaction, so a single undo brings back the
      // node and all their rows; the relinked knows link is among them.
      foreach (RelationshipLink l in Links(f.View).Where(l => l.ToNode == c)) l.Remove();
      c.Remove();
      doc.FinishTransaction("delete");
      Assert.Null(f.Entities.FindEntity(1002));
      Assert.Null(f.Relationships.FindRelationship(knows.UserFlags));

      // undo goes back step by step, the newest first; redo forward again
      doc.Undo();
      Assert.NotNull(f.Entities.FindEntity(1002));
      Assert.Equal(1002, f.Relationships.FindRelationship(knows.UserFlags).To);
      doc.Undo();
      rk = f.Relationships.FindRelationship(knows.UserFlags);   // the row put back by the first undo
      Assert.Equal(1001, rk.To);
      Assert.Equal("knows", rk.Label);
      doc.Undo();
      Assert.Equal("1000", ea.Name);
      doc.Undo();
      // After the move is undone, the row's coordinates match the node's Left and Top again rather
      // than the moved values.
      Assert.Equal(new PointF(a.Left, a.Top), new PointF(ea.X, ea.Y));
      Assert.NotEqual(10, ea.X);
      doc.Redo();
      Assert.Equal(10, ea.X);
      doc.Redo();
      Assert.Equal("Alpha", ea.Name);
      Assert.Equal(a.Left, ea.X);        // the wider label widened the node
    }
  }
}
