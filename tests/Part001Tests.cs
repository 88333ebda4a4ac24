/*
 * Checks the CopySampleBins program against a throwaway kit folder laid out the way it expects:
 * the program under the kit's bin, an optional lib folder, and one sample each under samples and
 * samplesvb. Each test builds a fresh kit with MakeKit, runs the program from its bin through Run,
 * then checks which sample bin folders and files exist.
 */
using System.IO;
using Xunit;

public class Part001Tests {
  static string MakeKit(bool withLib) {
    string kit = Programs.TempFolder();
    Directory.CreateDirectory(Path.Combine(kit, "bin"));
    File.Copy(Path.Combine(Programs.Dir, "CopySampleBins.exe"), Path.Combine(kit, "bin", "CopySampleBins.exe"));
    if (withLib) {
      Directory.CreateDirectory(Path.Combine(kit, "lib"));
      // The contents are markers, so each copy can be recognised by reading it back; readme.txt
      // shows that not every lib file is copied.
      File.WriteAllText(Path.Combine(kit, "lib", "Go.dll"), "dll");
      File.WriteAllText(Path.Combine(kit, "lib", "Go.xml"), "xml");
      File.WriteAllText(Path.Combine(kit, "lib", "readme.txt"), "txt");
    }
    Directory.CreateDirectory(Path.Combine(kit, "samples", "Demo"));
    Directory.CreateDirectory(Path.Combine(kit, "samplesvb", "DemoVB"));
    return kit;
  }

  static void Run(string kit, string args) {
    Programs.Run(Path.Combine(kit, "bin", "CopySampleBins.exe"), args, out _);
  }

  [Fact]
  public void CopiesLibIntoEverySampleBinThenDeletes() {
    string kit = MakeKit(true);
    Run(kit, "");
    // The test checks one sample under each of the two sample trees, because both must get the
    // copies.
    foreach (string sample in new[] { "samples/Demo", "samplesvb/DemoVB" }) {
      string bin = Path.Combine(kit, sample, "bin");
      Assert.Equal("dll", File.ReadAllText(Path.Combine(bin, "Go.dll")));
      Assert.Equal("xml", File.ReadAllText(Path.Combine(bin, "Go.xml")));
      Assert.False(File.Exists(Path.Combine(bin, "readme.txt")));
    }
    // Delete removes each sample's bin folder but keeps the sample folder itself.
    Run(kit, "Delete");
    Assert.False(Directory.Exists(Path.Combine(kit, "samples", "Demo", "bin")));
    Assert.False(Directory.Exists(Path.Combine(kit, "samplesvb", "DemoVB", "bin")));
    Assert.True(Directory.Exists(Path.Combine(kit, "samples", "Demo")));
  }

  [Fact]
  public void MissingLibCopiesNothing() {
    string kit = MakeKit(false);
    // With no lib folder, even an argument other than Delete leaves the samples without a bin
    // folder.
    Run(kit, "anything");
    Assert.False(Directory.Exists(Path.Combine(kit, "samples", "Demo", "bin")));
  }
}
