/*
 * Runs InstallHelp.exe as a separate process and checks what it writes. Without arguments it
 * prints usage, with the help registry key missing it reports an error, and with AppRoot set it
 * prints the output lines for an install.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// Mono's registry is file-backed; test.runsettings sets MONO_REGISTRY_PATH, which puts its
// machine hive in a temporary folder for the tests and the programs they start.
public class Part013Tests {
  const string HelpKey = "SOFTWARE\\Microsoft\\Help\\v2.0";
  static readonly string InstallHelp = Path.Combine(Programs.Dir, "InstallHelp.exe");

  [Fact]
  public void NoArgumentsPrintsSyntax() {
    string output = Programs.Run(InstallHelp, "", out string error);
    // Usage goes to standard error, and standard output stays empty.
    Assert.StartsWith("Syntax: InstallHelp2", error);
    Assert.Equal("", output);
  }

  [Fact]
  public void StartsTheContentManagerFromAppRootOrSaysTheKeyIsMissing() {
    // Passing false keeps the delete quiet when the key is already absent.
    Registry.LocalMachine.DeleteSubKeyTree(HelpKey, false);
    Programs.Run(InstallHelp, "/operation install", out string error);
    Assert.Contains("Registry key HKLM/SOFTWARE/Microsoft/Help/v2.0 not found", error);

    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(HelpKey)) {
      // AppRoot points at the test programs' folder without a trailing separator.
      key.SetValue("AppRoot", Programs.Dir.TrimEnd('/', '\\'));
    }
    try {
      string output = Programs.Run(InstallHelp, "/operation install \"C:\\My Documents\\help.msha\"", out error);
      // The quoted path containing spaces comes out as one line, after the fixed catalogue,
      // locale, wait and vendor arguments.
      Assert.Equal(new[] { "/catalogName", "VisualStudio11", "/locale", "en-US", "/wait", "60",
        "/vendor", "Sample Vendor", "/operation", "install", "C:\\My Documents\\help.msha" },
        output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
    } finally {
      // Removed in finally so later runs find the key absent even if the check fails.
      Registry.LocalMachine.DeleteSubKeyTree(HelpKey);
    }
  }
}
