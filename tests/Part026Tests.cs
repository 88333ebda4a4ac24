using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

// WPF does not run here: the pages that the build compiled are read from the built assembly.
public class Part026Tests {
  [Fact]
  public void TheStartPageThatAppNamesIsACompiledPage() {
    Assembly app = Assembly.LoadFrom(Path.Combine(Programs.Dir, "../../bin/WPFusingGoView.exe"));
    string[] pages;
    using (var reader = new ResourceReader(app.GetManifestResourceStream("WPFusingGoView.g.resources")))
      pages = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
    string xaml = File.ReadAllText(Path.Combine(Programs.Dir, "../../026_WPFusingGoView/src/App.xaml"));
    string start = Regex.Match(xaml, "StartupUri=\"([^\"]+)\"").Groups[1].Value;
    Assert.Contains(Path.ChangeExtension(start, ".baml").ToLowerInvariant(), pages);
  }
}
