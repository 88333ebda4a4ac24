/*
 * Toolbar handlers that act on the diagram shown in goView1: changing link styles, running a
 * layered layout, new/open/save, clipboard and print, rotating nodes, hiding shy output ports,
 * adding the help note and loading embedded samples. Opening and saving go through LoadXml and
 * WriteXml, and both of those set CurrentFile. Save reads CurrentFile to choose between writing in
 * place and Save As. The layout runs inside one document transaction. The port hiding changes
 * SkipsUndoManager for a moment and then restores it, so those changes stay out of the undo
 * history.
 */
using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Resources;
using System.Drawing.Drawing2D;
using Northwoods.Go.Layout;
using System.Linq;
namespace FunctionBlockDiagram {
  public partial class Form1 {

    /// <summary>
    /// Sets the style on the view's link prototype so links drawn later use it, then on each
    /// DotLink found by enumerating the current document. The cast expects the prototype to be the
    /// DotLink set in the constructor.
    /// </summary>
    private void SetLinkStyle(GoStrokeStyle style) {
      (this.goView1.NewLinkPrototype as DotLink).Style = style;
      foreach (GoObject e in this.goView1.Document)
        if (e is DotLink) (e as DotLink).Style = style;
    }

    private void normalLinksToolStripMenuItem_Click(object sender, System.EventArgs e) {
      SetLinkStyle(GoStrokeStyle.Line);
    }
    private void jumpOverLinksToolStripMenuItem_Click(object sender, System.EventArgs e) {
      SetLinkStyle(GoStrokeStyle.RoundedLineWithJumpOvers);
    }
    private void jumpGapLinksToolStripMenuItem_Click(object sender, System.EventArgs e) {
      SetLinkStyle(GoStrokeStyle.RoundedLineWithJumpGaps);
    }


    /// <summary>
    /// Runs a top-to-bottom layered layout inside a transaction, so a single Undo reverts the
    /// layout, the rerouting and the new bounds together.
    /// </summary>
    private void toolStripButtonLayout_Click(object sender, EventArgs e) {
      GoDocument diagram = this.goView1.Document;
      diagram.StartTransaction();

      GoLayout layout = new GoLayoutLayeredDigraph() {
        Document = diagram,

        DirectionOption = GoLayoutDirection.Down,
      };
      layout.PerformLayout();

      // after doing the layout, recalculate the routing of each link
      foreach (GoObject o in diagram) {
        if (o is DotLink) (o as DotLink).CalculateRoute();
      }
      // Resets the bounds to fit the moved objects, so the note placement below uses the laid-out
      // height.
      diagram.Bounds = diagram.ComputeBounds();
      if (firstLayout) {
        GoComment c = new GoComment();
        c.Text = "GoLayoutLayeredDigraph is a uni-directional layout, so\nuse of nodes that are Rotated will probably not be optimal";
        // Places the note 20 units below the bounds height at x = 20; for example, a height of 400
        // puts it at (20, 420). firstLayout keeps this to the first layout run on this form.
        c.Location = new PointF(20, diagram.Bounds.Height + 20);
        diagram.Add(c);
        firstLayout = false;
      }
      diagram.FinishTransaction("Layout");
    }

    /// <summary>
    /// A new GoUndoManager drops the old history, so Undo cannot bring back the cleared objects.
    /// Save is disabled until DocumentChanged reports a modification.
    /// </summary>
    private void newToolStripButton_Click(object sender, EventArgs e) {
      GoDocument doc = this.goView1.Document;
      doc.Clear();
      doc.UndoManager = new GoUndoManager();
      doc.IsModified = false;
      saveToolStripButton.Enabled = goView1.Document.IsModified;
    }

    /// <summary>
    /// Any exception from opening or parsing the file is shown in a message box. Focus returns to
    /// the view whether or not a file was chosen.
    /// </summary>
    private void openToolStripButton_Click(object sender, EventArgs e) {
      OpenFileDialog fd = new OpenFileDialog();
      if (fd.ShowDialog() == DialogResult.OK) {
        try {
          string path = fd.FileName;
          Stream stream = fd.OpenFile();
          LoadXml(stream, path);
        } catch (Exception ex) {
          MessageBox.Show(this, ex.Message, "Error loading graph from a file");
        }
      }
      this.goView1.RequestFocus();
    }

    /// <summary>
    /// Writes the current file when there is one; an embedded sample or a new diagram has none,
    /// so it goes through Save As.
    /// </summary>
    private void saveToolStripButton_Click(object sender, EventArgs e) {
      if (CurrentFile.Length == 0) {
        SaveAs();
        return;
      }
      // WriteXml updates CurrentFile only after generation finishes, so a failed write keeps the
      // previous path.
      try {
        WriteXml(CurrentFile);
      } catch (Exception ex) {
        MessageBox.Show(this, ex.Message, "Error in saving file");
      }
    }

    private void toolStripButtonSaveAs_Click(object sender, EventArgs e) {
      SaveAs();
    }

    /// <summary>
    /// CurrentFile seeds the suggested name. DefaultExt adds ".xml" when the user types no
    /// extension. A successful WriteXml makes the chosen path the target for later plain Saves.
    /// </summary>
    protected void SaveAs() {
      SaveFileDialog sfd = new SaveFileDialog();
      sfd.DefaultExt = "XML";
      sfd.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
      sfd.FileName = CurrentFile; // used as suggested filename if the file does not yet exist
      if (sfd.ShowDialog() == DialogResult.OK) {
        try {
          WriteXml(sfd.FileName); // can write now becaused OverwritePrompt is true
        } catch (Exception ex) {
          MessageBox.Show(this, ex.Message, "Error in saving file");
        }
      }
    }

    private void printButton_Click(object sender, EventArgs e) {
      this.goView1.Print();
    }

    /// <summary>
    /// Clipboard commands are handed to the view, which acts on its current selection.
    /// </summary>
    private void cutToolStripButton_Click(object sender, EventArgs e) {
      this.goView1.EditCut();
    }

    private void copyToolStripButton_Click(object sender, EventArgs e) {
      this.goView1.EditCopy();
    }

    private void pasteToolStripButton_Click(object sender, EventArgs e) {
      this.goView1.EditPaste();

    }

    /// <summary>
    /// Each selected DotGeneralNode moves one step through four states: horizontal → vertical →
    /// horizontal flipped → vertical flipped → horizontal unflipped. Other selected objects are
    /// ignored.
    /// </summary>
    private void toolStripButtonRotateNode_Click(object sender, System.EventArgs e) {
      foreach (GoObject n in goView1.Selection) {
        DotGeneralNode dn = n as DotGeneralNode;
        if (dn != null) {
          if (dn.Orientation == Orientation.Horizontal) {
            dn.Orientation = Orientation.Vertical;
          }
          else {
            dn.Orientation = Orientation.Horizontal;
            dn.Flipped = !dn.Flipped;
          }
        }
      }
    }

    /// <summary>
    /// When shy output ports are on, hovering the background shrinks to zero size each port that
    /// has a destination link, is currently 8 wide and can link from. The undo-skip flag is saved
    /// and put back, so an outer setting is kept.
    /// </summary>
    private void goView1_BackgroundHover(object sender, GoInputEventArgs e) {
      if (DotGeneralNodePort.ShyOutputPorts) {
        bool skip = goView1.Document.SkipsUndoManager;
        goView1.Document.SkipsUndoManager = true;
        foreach (GoObject o in goView1.Document) {
          DotGeneralNode dn = o as DotGeneralNode;
          if (dn != null) {
            foreach (GoPort port in dn.Ports) {
              if (port.DestinationLinksCount > 0) {
                if (port.Size.Width == 8 && port.CanLinkFrom()) {
                  port.Size = new SizeF(0, 0);
                }
              }
            }
          }
        }
        goView1.Document.SkipsUndoManager = skip;
      }
    }

    private void helpToolStripButton_Click(object sender, EventArgs e) {
      ShowComment();
    }

    /// <summary>
    /// Builds a read-only note at (50, 50) with a fill at alpha 220 of 255, and adds it to the
    /// current document. It is returned so the constructor can move it; the Help button ignores the
    /// return value.
    /// </summary>
    private GoObject ShowComment() {
      GoComment comment = new GoComment();
      string nl = System.Environment.NewLine;
      comment.Text = "Function Block Diagram Sample"
                     + nl + nl +
                     "Things to note:"
                     + nl +
                     "- Second link created FROM a port will create a \"DotLink\" which connects from a dot on the link"
                     + nl +
                     "- nodes can rotate to move ports around edge"
                     + nl +
                     "- Shy ports: output ports hide after first link created. popup on mouse over node";
      comment.Editable = false;
      comment.Location = new PointF(50, 50);
      comment.Shape.BrushColor = Color.FromArgb(220, Color.LightGoldenrodYellow);
      comment.Shadowed = false;
      this.goView1.Document.Add(comment);
      return comment;
    }

    /// <summary>
    /// Builds the manifest resource name from the sample, for example "sample2" →
    /// "FunctionBlockDiagram.FunctionBlock.sample2.xml".
    /// </summary>
    private void OpenEmbeddedSample(string sample) {
      var assembly = typeof(Form1).Assembly;
      var fqname = "FunctionBlockDiagram.FunctionBlock." + sample + ".xml";
      var str = assembly.GetManifestResourceStream(fqname);
      this.LoadXml(str, sample + " Sample - Embedded XML resource");
      // LoadXml stored a descriptive title as CurrentFile. Clearing it makes Save go through Save
      // As rather than treating the title as a path.
      CurrentFile = "";
    }
  }
}
