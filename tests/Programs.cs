using System;
using System.Diagnostics;
using System.IO;

// The window tests share one GDI+ (libgdiplus is not safe for text work on two threads at once).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs a program of the kit as its own process (Mono runs a .exe) and returns what it printed.
static class Programs {
  public static string Dir => AppDomain.CurrentDomain.BaseDirectory;

  public static string Run(string exe, string args, out string error) {
    var info = new ProcessStartInfo(exe, args) {
      UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
    };
    using (var p = Process.Start(info)) {
      var err = p.StandardError.ReadToEndAsync();
      string output = p.StandardOutput.ReadToEnd();
      p.WaitForExit();
      error = err.Result;
      return output;
    }
  }

  public static string TempFolder() {
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    return dir;
  }
}
