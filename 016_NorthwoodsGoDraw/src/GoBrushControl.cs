using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;

namespace Northwoods.Go.Draw {
  // Defines a typical control for modifying the Brush property of a selected objects.
  [ToolboxItem(true)]
  public partial class GoBrushControl : GoPropertyUserControl {
    /// <summary>
    /// Inset in pixels for the icons drawn inside each brush-type button.
    /// </summary>
    int offset = 5;
  }
}
