/*
 * Defines a Windows Forms menu item created hidden and disabled.
 */
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go {
  public class GoMenuItem : MenuItem {
    public GoMenuItem(string s, string script) {
      this.Visible = false;
      this.Enabled = false;
    }
  }
}
