/*
 * Runs MinimalApp's Main on its own STA thread. An idle handler closes the first MinimalApp form
 * it sees, so Main's message loop can end. The test then checks that the form was shown and that
 * GoView.LicenseKey holds the value Main set.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Northwoods.Go;
using Xunit;

public class Part009Tests {
  [Fact]
  public void MainSetsTheLicenceAndOpensItsWindow() {
    Form shown = null;
    var thread = new Thread(() => {
      // The handler is attached on the new thread before Main runs, so it fires for that thread's
      // message loop.
      Application.Idle += (s, e) => {
        Form app = Application.OpenForms.OfType<MinimalApp.MinimalApp>().FirstOrDefault();
        if (shown == null && app != null) {
          shown = app;
          shown.Close();
        }
      };
      typeof(MinimalApp.MinimalApp).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    });
    // Windows Forms needs a single-threaded apartment on the thread that runs its message loop.
    thread.SetApartmentState(ApartmentState.STA);
    thread.Start();
    // If the window never shows or never closes, the join times out after 30 seconds and the test
    // fails.
    Assert.True(thread.Join(30000));
    Assert.IsType<MinimalApp.MinimalApp>(shown);
    Assert.Equal("YOUR_GO_LICENSE_KEY", GoView.LicenseKey);
  }
}
