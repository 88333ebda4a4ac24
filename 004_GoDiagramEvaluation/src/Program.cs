/*
 * Sets the diagram library's license key. Given the single argument INSTALLER, it relaunches its
 * own executable in a new process and exits; otherwise it runs Form1.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Northwoods.Go;

namespace GoDiagramEvaluation
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args) {
      GoView.LicenseKey = "YOUR-LICENSE-KEY";
      if (args.Length == 1 && args[0] == "INSTALLER") {
        Process.Start(Application.ExecutablePath);
        return;
      }

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new Form1());
    }
  }
}
