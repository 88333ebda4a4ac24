/*
 * Declares the assembly metadata for the instruments library and a static class whose version
 * properties forward to GoView, so the instruments report the same version as the GoView library
 * used for painting.
 */
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Northwoods.GoWeb.Instruments")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Northwoods Software Corporation")]
[assembly: AssemblyProduct("Northwoods.GoWeb.Instruments")]
[assembly: AssemblyCopyright("Copyright © 2005-2017 Northwoods Software Corporation")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("5.2.0.46")]
[assembly: AssemblyInformationalVersion("5.2.0.46")]

namespace Northwoods.GoWeb.Instruments {
  /// <summary>An assembly-wide class for managing installation information and other meta-data.</summary>
  /// <category>Assembly</category>
  public class GoInstruments {
    /// <summary>
    /// Returns GoView.Version unchanged; no separate version number is kept here.
    /// </summary>
    static public float Version { get { return GoView.Version; } }

    /// <summary>
    /// Likewise forwards GoView.VersionName instead of building a name from the assembly attributes
    /// above.
    /// </summary>
    static public string VersionName { get { return GoView.VersionName; } }
  }
}
