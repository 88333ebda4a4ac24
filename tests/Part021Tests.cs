using System.ComponentModel;
using Northwoods.GoWeb.Layout;
using Xunit;

// 021 WebLayout: with no key the web layout's licence check refuses, and writes nothing.
public class Part021Tests {
  [Fact]
  public void AWebLayoutRefusesWithNoKey() {
    var e = Assert.Throws<LicenseException>(() => new GoLayout().PerformLayout());
    Assert.Contains("invalid or has expired", e.Message);
  }
}
