// Stand-in for the core diagram library's GoView (the library itself is not part of this kit):
// a WinForms control, with only the members that the kit's code calls.
using System.Windows.Forms;

namespace Northwoods.Go {
  public class GoView : Control {
    public GoView() {}

    // The library's own version, "major.minor.build"; assigning a licence string keeps it as the key.
    public static string VersionName {
      get { return "1.0.0"; }
      set { LicenseKey = value; }
    }

    public static string LicenseKey { get; set; } = "";
  }
}
