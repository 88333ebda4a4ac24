using System.Drawing;
using System.Linq;
using System.Xml;
using Northwoods.GoWeb;
using Northwoods.GoWeb.Svg;
using Xunit;

// 022 WebSvg: a web view's document as SVG through the web generators.
public class Part022Tests {
  [Fact]
  public void AWebViewsDocumentIsWrittenAsSvg() {
    var view = new GoView();
    view.Grid.Style = GoViewGridStyle.Lines;
    view.GridUnboundedSpots = GoObject.TopLeft | GoObject.BottomRight;
    var doc = view.Document;
    var a = new GoBasicNode { Text = "A", Location = new PointF(50, 50) };
    var b = new GoBasicNode { Text = "B", Location = new PointF(250, 50) };
    doc.Add(a); doc.Add(b);
    doc.Add(new GoLink { FromPort = a.Port, ToPort = b.Port });
    doc.Add(new GoImage { Image = new Bitmap(2, 2), Bounds = new RectangleF(0, 150, 20, 20) });
    doc.Add(new GoBoxPort { Bounds = new RectangleF(100, 150, 10, 10) });
    doc.Add(new GoButton { Bounds = new RectangleF(150, 150, 40, 20) });
    doc.Add(new GoControl { Bounds = new RectangleF(200, 150, 40, 20) });
    var list = new GoListGroup();
    list.Add(new GoText { Text = "item" });
    doc.Add(list);

    XmlDocument svg = new GoSvgWriter { View = view }.Generate();
    XmlElement root = svg.DocumentElement;
    Assert.Equal("svg", root.LocalName);
    Assert.Equal("http://www.w3.org/2000/svg", root.NamespaceURI);
    string[] box = root.GetAttribute("viewBox").Split(' ');
    Assert.Equal(doc.ComputeBounds().Width + 20, float.Parse(box[2]), 1);
    string[] texts = svg.GetElementsByTagName("text").Cast<XmlElement>().Select(t => t.InnerText).ToArray();
    Assert.Contains("A", texts);
    Assert.Contains("item", texts);
    Assert.Contains("a GoControl", svg.OuterXml);          // the control's placeholder
    Assert.NotEmpty(svg.GetElementsByTagName("image"));
    Assert.Contains(svg.GetElementsByTagName("path").Cast<XmlElement>(), p => p.GetAttribute("stroke") == "rgb(0,0,0)");
    Assert.True(svg.GetElementsByTagName("line").Count > 2);  // grid lines and the button's bevel
  }
}
