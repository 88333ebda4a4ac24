using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Shaper {
/// <summary>
/// A dialog that shows the properties of one object in a property grid for editing. The edits
/// made while it is open are one step for Undo.
/// </summary>
public class ObjectPropsForm : Form {

  private PropertyGrid myGrid;
  private Button myCloseButton;
  private GoObject myObject = null;
  private GoDocument myDocument = null;

  public ObjectPropsForm() {
    InitializeComponent();
  }

  private void InitializeComponent() {
    this.myGrid = new PropertyGrid();
    this.myCloseButton = new Button();
    // 
    // myGrid
    // 
    this.myGrid.Dock = DockStyle.Fill;
    // 
    // myCloseButton
    // 
    this.myCloseButton.Text = "Close";
    this.myCloseButton.Dock = DockStyle.Bottom;
    this.myCloseButton.DialogResult = DialogResult.OK;
    // 
    // ObjectPropsForm
    // 
    this.AcceptButton = this.myCloseButton;
    this.CancelButton = this.myCloseButton;
    this.ClientSize = new Size(320, 420);
    this.Controls.Add(this.myGrid);
    this.Controls.Add(this.myCloseButton);
    this.StartPosition = FormStartPosition.CenterParent;
    this.Text = "Properties";
  }

  /// <summary>
  /// The object whose properties are shown.
  /// </summary>
  public GoObject GoObject {
    get { return myObject; }
    set {
      myObject = value;
      myGrid.SelectedObject = value;
      this.Text = (value != null ? "Properties: " + value.GetType().Name : "Properties");
    }
  }

  protected override void OnLoad(EventArgs e) {
    base.OnLoad(e);
    myDocument = (myObject != null ? myObject.Document : null);
    if (myDocument != null) myDocument.StartTransaction();
  }

  protected override void OnFormClosed(FormClosedEventArgs e) {
    if (myDocument != null) myDocument.FinishTransaction("Properties");
    myDocument = null;
    base.OnFormClosed(e);
  }
}
}
