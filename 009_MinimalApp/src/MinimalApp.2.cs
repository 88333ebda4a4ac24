using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Northwoods.Go;


namespace MinimalApp {
public class MinimalApp : Form {
  /// <summary>
  /// Windows Forms requires a single-threaded apartment.
  /// </summary>
  [STAThread]
  static void Main() {
    // The project that this file is included in has a reference to a full version of Go Pocket.
    Northwoods.Go.GoView.VersionName = "YOUR_GO_LICENSE_KEY";
    // Runs the message loop until this window closes.
    Application.Run(new MinimalApp());
  }
}

}
