using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Northwoods.GoWeb.Layout {
  // The base of the web layouts, as far as this part holds them: the version statics that
  // GoLayoutLicenseProvider reads, and PerformLayout, which checks the licence first.
  [LicenseProvider(typeof(GoLayoutLicenseProvider))]
  public class GoLayout {
    internal static string myVersionName = "";
    internal static string myVersionCallingAssembly = "";
    internal static string myVersionAssembly = "";
    internal static int myVersionMajor;
    internal static int myVersionMinor;

    private const string myVersionString = "1.0.0";

    // The major and minor numbers.
    public static float Version {
      get { return float.Parse(VersionName.Substring(0, VersionName.LastIndexOf('.')), NumberFormatInfo.InvariantInfo); }
    }

    // Reads the version; a licence key is assigned here, and the assembly that assigns it is kept.
    public static string VersionName {
      get {
        if (myVersionAssembly.Length == 0) {
          myVersionAssembly = typeof(GoLayout).Assembly.GetName().Name;
          Version v = new Version(myVersionString);
          myVersionMajor = v.Major;
          myVersionMinor = v.Minor;
        }
        return myVersionString;
      }
      set {
        myVersionName = value;
        myVersionCallingAssembly = Assembly.GetCallingAssembly().GetName().Name;
      }
    }

    // Without a valid licence the provider throws a LicenseException.
    public void PerformLayout() {
      License license = LicenseManager.Validate(typeof(GoLayout), this);
      if (license != null) license.Dispose();
    }
  }

  // A node and a link of an IGoLayoutNetwork.
  public interface IGoLayoutNetworkNode {}

  public interface IGoLayoutNetworkLink {}
}
