/*
 * Tests the evaluation launcher against a temporary kit folder. The kit holds empty docs,
 * solutions and libraries, plus real copies of the launcher, its helper programs and the System
 * assemblies next to them. The form's menu and icons are then driven with clicks and mouse events
 * on its view. Any message box raised during setup or a click is closed and counted in
 * messageBoxes, so a test can assert how many appeared. The icons are read back as the labels of
 * the objects on the view's default layer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using GoDiagramEvaluation;
using Northwoods.Go;
using Xunit;
using MenuItem = GoDiagramEvaluation.MenuItem;

// The launcher in a temporary kit: Form1 is built as its constructor builds it, with the kit
// root it would take from a bin folder, and driven through its view's mouse events.
public class Part004Tests {
  /// <summary>
  /// Covers public and non-public instance members, to reach Form1's private fields and methods.
  /// </summary>
  const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
  /// <summary>
  /// Each test instance gets its own new kit folder, so the files a test adds or deletes do not
  /// reach other tests.
  /// </summary>
  readonly string kit = Programs.TempFolder();
  readonly Form1 form;
  readonly GoView view;
  int messageBoxes;

  public Part004Tests() {
    // samples/Demo is where the CopySampleBins run is expected to copy Go.dll into a bin folder.
    foreach (string dir in new[] { "docs", "Samples", "SamplesVB", "bin", "lib", "samples/Demo" })
      Directory.CreateDirectory(Path.Combine(kit, dir));
    // The icon is the only docs file with real content. The files written next are empty, because
    // only their names and extensions matter to the listings.
    File.Copy(Path.Combine(Programs.Dir, "../../docs/go.ico"), Path.Combine(kit, "docs/go.ico"));
    foreach (string file in new[] { "docs/Guide.pdf", "docs/Notes.rtf", "docs/other.txt", "Samples/A.sln", "SamplesVB/B.sln", "lib/Go.dll" })
      File.WriteAllText(Path.Combine(kit, file), "");
    // The System.*.dll files go with the two programs into kit/bin, so that the programs can run
    // from there.
    foreach (string exe in new[] { "Evaluation.exe", "CopySampleBins.exe" }.Concat(Directory.GetFiles(Programs.Dir, "System.*.dll").Select(Path.GetFileName)))
      File.Copy(Path.Combine(Programs.Dir, exe), Path.Combine(kit, "bin", exe));
    File.Copy(Path.Combine(Programs.Dir, "Northwoods.Go.dll"), Path.Combine(kit, "bin", "Northwoods.Go.dll"));
    // InstallHelp.exe is copied as licensemanager.exe. That name appears as an icon label under
    // Buy.
    File.Copy(Path.Combine(Programs.Dir, "InstallHelp.exe"), Path.Combine(kit, "bin/licensemanager.exe"));

    // GetUninitializedObject skips Form1's constructor. Invoking Form's parameterless constructor
    // on the object then sets up the base Form state before the private setup methods run.
    form = (Form1)FormatterServices.GetUninitializedObject(typeof(Form1));
    typeof(Form).GetConstructor(Type.EmptyTypes).Invoke(form, null);
    // RootDir ends in "/", which the window title check expects to see after the kit path.
    typeof(Form1).GetField("RootDir", Any).SetValue(form, kit + "/");
    // Dialogs shown while building the form are counted too, so the first test can assert that
    // opening raised none.
    WithMessageBoxesClosed(() => {
      typeof(Form1).GetMethod("InitializeComponent", Any).Invoke(form, null);
      typeof(Form1).GetMethod("InitView", Any).Invoke(form, null);
    });
    view = (GoView)typeof(Form1).GetField("goView1", Any).GetValue(form);
  }

  GoListGroup Menu => (GoListGroup)typeof(Form1).GetField("MenuGroup", Any).GetValue(form);
  /// <summary>
  /// Single throws if no menu item, or more than one, has the label.
  /// </summary>
  MenuItem Item(string label) => Menu.Cast<MenuItem>().Single(m => m.Label.Text == label);
  GoObject[] Icons => view.Document.Layers.Default.ToArray();
  /// <summary>
  /// Each default-layer object is cast to GoIconicNode, so these helpers work only while the menu
  /// stays off the default layer.
  /// </summary>
  string[] IconLabels => Icons.Select(n => ((GoIconicNode)n).Label.Text).ToArray();

  void WithMessageBoxesClosed(Action action) {
    messageBoxes += Forms.WithDialogsClosed(action);
  }

  void Mouse(string name, PointF doc, int delta = 0) {
    Forms.Mouse(view, name, doc, delta);
  }

  void Click(GoObject obj) {
    WithMessageBoxesClosed(() => Forms.Click(view, obj.Center));
  }

  [Fact]
  public void OpensWithTheMenuAndTheDocumentation() {
    Assert.Equal("GoDiagram Evaluation Explorer for evaluation in " + kit + "/", form.Text);
    Assert.Equal(Color.FromArgb(50, 50, 50), view.BackColor);
    Assert.Equal(view.DocPosition, Menu.Position);
    Assert.Equal(new[] { "Documentation", "Sample Projects", "Run Samples", "Support", "Buy" }, Menu.Select(m => ((MenuItem)m).Label.Text));
    float widest = Menu.Max(m => ((MenuItem)m).Label.Width);
    for (int i = 0; i < Menu.Count; i++) {
      MenuItem item = (MenuItem)Menu[i];
      // Every item background is 90 wider than the widest label. Items share the menu's left edge,
      // and each one starts where the one above ends.
      Assert.Equal(widest + 90, item.Background.Width, 3);
      Assert.Equal(Menu.Left, item.Left);
      if (i > 0) Assert.Equal(Menu[i - 1].Bottom, item.Top, 3);
    }
    Assert.Equal(Color.FromArgb(65, 65, 65), Item("Documentation").Background.BrushColor);
    // Documentation is selected at start. It lists the .pdf and the .rtf but not other.txt,
    // followed by two fixed entries.
    Assert.Equal(new[] { "Guide.pdf", "Notes.rtf", "API Reference", "GoDiagram FAQ" }, IconLabels);
    Assert.Equal(0, messageBoxes);
  }

  [Fact]
  public void MenuClicksHighlightTheItemAndShowItsIcons() {
    // A click on an item's label or on its background both select it. The previously selected
    // item's background brush is cleared.
    Click(Item("Sample Projects").Label);
    Assert.Equal(new[] { "A.sln", "B.sln" }, IconLabels);
    Assert.Null(Item("Documentation").Background.Brush);
    Assert.Equal(Color.FromArgb(65, 65, 65), Item("Sample Projects").Background.BrushColor);

    Click(Item("Run Samples").Background);
    // Of the programs in kit/bin, only CopySampleBins is listed, and its label drops the .exe.
    Assert.Equal(new[] { "CopySampleBins" }, IconLabels);
    Assert.Null(Item("Sample Projects").Background.Brush);

    Click(Item("Support").Label);
    Assert.Equal(new[] { "GoDiagram FAQ", "Contact Support", "Support Forums", "News (twitter)" }, IconLabels);
    Click(Item("Buy").Label);
    Assert.Equal(new[] { "Buy Now", "Contact Sales", "licensemanager", "Software License Agreement" }, IconLabels);
    Assert.Equal(0, messageBoxes);
  }

  [Fact]
  public void AMissingSamplesFolderShowsAMessageAndTheOthersStillList() {
    // With SamplesVB gone, one message box appears and the Samples solution is still listed.
    Directory.Delete(Path.Combine(kit, "SamplesVB"), true);
    Click(Item("Sample Projects").Label);
    Assert.Equal(1, messageBoxes);
    Assert.Equal(new[] { "A.sln" }, IconLabels);
  }

  [Fact]
  public void IconsRunLeftToRightAndWrapAtTheViewsRightEdge() {
    // Twelve more programs and a 600-wide window give more icons than fit on one row.
    for (int i = 0; i < 12; i++) File.WriteAllText(Path.Combine(kit, "bin", "Sample" + i + ".exe"), "");
    form.ClientSize = new Size(600, 400);
    Click(Item("Run Samples").Label);
    GoObject[] icons = Icons;
    // Icons start 20 right of the menu and 20 below its top. Each icon sits 20 right of the
    // previous one. A new row goes back to the menu's right plus 20, and 20 below the previous
    // icon's bottom.
    Assert.Equal(Menu.Right + 20, icons[0].Left);
    Assert.Equal(Menu.Top + 20, icons[0].Top);
    int rows = 1;
    for (int i = 1; i < icons.Length; i++) {
      if (icons[i].Top == icons[i - 1].Top) {
        Assert.Equal(icons[i - 1].Right + 20, icons[i].Left);
      } else {
        rows++;
        Assert.Equal(Menu.Right + 20, icons[i].Left);
        Assert.Equal(icons[i - 1].Top + icons[i - 1].Height + 20, icons[i].Top);
      }
      // No icon may reach past the right edge of the visible document area.
      Assert.True(icons[i].Right <= view.DocExtent.Right);
    }
    Assert.True(rows > 1);
  }

  [Fact]
  public void ClickingARunSamplesIconStartsTheProgram() {
    Click(Item("Run Samples").Label);
    GoIconicNode node = (GoIconicNode)Icons.Single();
    Click(node.Icon);
    string copied = Path.Combine(kit, "samples/Demo/bin/Go.dll");
    // The program runs on its own, so the test polls for the copied Go.dll for up to 100 × 100 ms,
    // ten seconds, before failing.
    for (int i = 0; i < 100 && !File.Exists(copied); i++) Thread.Sleep(100);
    Assert.True(File.Exists(copied));
    // a program that is gone: a message, and the wait cursor ends
    File.Delete(Path.Combine(kit, "bin/CopySampleBins.exe"));
    int shown = messageBoxes;
    Click(node.Icon);
    // The click on a deleted program must raise exactly one message box.
    Assert.Equal(shown + 1, messageBoxes);
    Assert.False(view.UseWaitCursor);
  }

  [Fact]
  public void HoveringOverTextTurnsItYellowAndLeavingTurnsItWhite() {
    GoText label = Item("Support").Label;
    GoText icon = ((GoIconicNode)Icons[0]).Label;
    Mouse("OnMouseMove", label.Center);
    Assert.Equal(Color.Yellow, label.TextColor);
    // Moving onto the icon label restores the menu label to white, so only the text under the
    // mouse is yellow.
    Mouse("OnMouseMove", icon.Center);
    Assert.Equal(Color.White, label.TextColor);
    Assert.Equal(Color.Yellow, icon.TextColor);
    // A point near the bottom-right corner of the visible area is taken as empty space.
    Mouse("OnMouseMove", new PointF(view.DocExtent.Right - 5, view.DocExtent.Bottom - 5));
    Assert.Equal(Color.White, icon.TextColor);
  }

  [Fact]
  public void ScrollingKeepsTheMenuAtTheViewsTopLeft() {
    // Forty programs and a 200-high window make the document taller than the view, so the wheel
    // can scroll it.
    for (int i = 0; i < 40; i++) File.WriteAllText(Path.Combine(kit, "bin", "Sample" + i + ".exe"), "");
    form.ClientSize = new Size(600, 200);
    Click(Item("Run Samples").Label);
    // A delta of -240 scrolls down. The menu's position is then expected to equal the new
    // DocPosition.
    Mouse("OnMouseWheel", new PointF(10, 10), -240);
    float down = view.DocPosition.Y;
    Assert.True(down > 0);
    Assert.Equal(view.DocPosition, Menu.Position);
    Mouse("OnMouseWheel", new PointF(10, 10), 240);
    Assert.True(view.DocPosition.Y < down);
    Assert.Equal(view.DocPosition, Menu.Position);
  }

  [Fact]
  public void InstallerArgumentStartsTheLauncherAgainAndExits() {
    // Starts Evaluation.exe with the INSTALLER argument and waits up to 30 seconds for it to exit.
    string exe = Path.Combine(kit, "bin", "Evaluation.exe");
    // The launcher started again keeps the streams it inherits open, so none are read here.
    using (var first = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(exe, "INSTALLER") { UseShellExecute = false }))
      Assert.True(first.WaitForExit(30000));
    // The one-second sleep gives the relaunched copy time to appear before the scan.
    Thread.Sleep(1000);
    // Finds processes by reading /proc/<pid>/cmdline, so this check runs only where /proc exists.
    // Entries that cannot be read count as no match.
    var started = Directory.GetDirectories("/proc").Where(d => {
      try { return File.ReadAllText(d + "/cmdline").Contains(exe); } catch { return false; }
    }).Select(d => int.Parse(Path.GetFileName(d))).ToArray();
    // Every match is killed before the count is asserted, so a failing run leaves no launcher
    // running.
    foreach (int pid in started) System.Diagnostics.Process.GetProcessById(pid).Kill();
    Assert.Single(started);
  }
}
