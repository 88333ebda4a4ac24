using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Svg;
using Xunit;

// 020 Svg: documents as SVG, each object type as its shape, brushes defined once, the script
// options, a custom generator; the writer's rules (base-type fallback, shared definitions).
public class Part020Tests {
  static GoDocument Doc() {
    var doc = new GoDocument { Name = "demo" };
    doc.Add(new GoBasicNode { Text = "A", Location = new PointF(50, 50) });
    return doc;
  }

  static XmlElement[] All(XmlDocument svg, string name) { return svg.GetElementsByTagName(name).Cast<XmlElement>().ToArray(); }

  static XmlDocument Svg(params GoObject[] objs) {
    var coll = new GoCollection();
    foreach (GoObject o in objs) coll.Add(o);
    return new GoSvgWriter { Objects = coll, Scripting = false }.Generate();
  }

  [Fact]
  public void AViewsDocumentGoesToAFileStreamTextWriterAndXmlDocument() {
    var view = new GoView { Document = Doc() };
    string path = Path.Combine(Path.GetTempPath(), "part020.svg");
    new GoSvgWriter { View = view }.Generate(path);
    string file = File.ReadAllText(path);
    Assert.StartsWith("<?xml", file);
    Assert.Contains("<!DOCTYPE svg PUBLIC", file);
    var svg = new XmlDocument { XmlResolver = null };
    svg.LoadXml(file);
    Assert.Equal("demo", All(svg, "title")[0].InnerText);
    Assert.Single(All(svg, "ellipse"));  // the node's shape, from the view's document layer
    Assert.Empty(All(svg, "line"));
    // With PaintView, the view's grid is written from its view layer, behind the document.
    view.Grid.Style = GoViewGridStyle.Line;
    XmlDocument painted = new GoSvgWriter { View = view, PaintView = true }.Generate();
    XmlElement[] lines = All(painted, "line");
    Assert.NotEmpty(lines);
    var order = painted.SelectNodes("//*").Cast<XmlNode>().ToList();
    Assert.True(order.IndexOf(lines.Last()) < order.IndexOf(All(painted, "ellipse")[0]));

    var mem = new MemoryStream();
    new GoSvgWriter { Objects = Doc() }.Generate(new RectangleF(10, 20, 300, 200), 2, mem);
    string text = System.Text.Encoding.UTF8.GetString(mem.ToArray());
    Assert.Contains("scale(2) translate(-10,-20)", text);
    Assert.Contains("id=\"GoSvgClipRect\" x=\"10\" y=\"20\" width=\"300\" height=\"200\"", text);

    var sw = new StringWriter();
    new GoSvgWriter { Objects = Doc(), Fragment = true }.Generate(new RectangleF(0, 0, 100, 100), 1, sw);
    Assert.StartsWith("<svg", sw.ToString());  // no declaration, no DOCTYPE
    Assert.Equal("svg", new GoSvgWriter { Objects = Doc() }.Generate().DocumentElement.Name);
  }

  [Fact]
  public void EachObjectTypeComesOutAsItsShape() {
    var img = new GoImage { Image = new Bitmap(4, 2), Bounds = new RectangleF(0, 0, 8, 4) };
    var a = new GoBasicNode { Text = "A" };
    var b = new GoTextNode { Text = "B", Position = new PointF(200, 0) };
    var link = new GoLink { FromPort = a.Port, ToPort = b.Port, ToArrow = true };
    var labeled = new GoLabeledLink { FromPort = b.Port, ToPort = a.Port, MidLabel = new GoText { Text = "mid" } };
    var star = new GoEllipse { Size = new SizeF(6, 6) };
    Func<float, GoPort> port = x => new GoPort { Style = GoPortStyle.Object, PortObject = star, Bounds = new RectangleF(x, 99, 9, 9) };
    var text = new GoText { Text = "bold words that wrap", Bold = true, Wrapping = true, WrappingWidth = 40, Alignment = GoObject.TopCenter };
    var grid = new GoGrid { Style = GoViewGridStyle.Line, Bounds = new RectangleF(0, 0, 100, 100), CellSize = new SizeF(25, 25) };
    var size = new SizeF(30, 20);
    XmlDocument svg = Svg(new GoRectangle { Brush = Brushes.Red, Size = size }, new GoRoundedRectangle { Size = size }, new GoTriangle { Size = size },
      text, a, b, link, labeled, new GoComment { Text = "note" }, img, port(0), port(20), grid, new GoSheet(), new GoIconicNode());
    Assert.Contains(All(svg, "rect"), e => e.GetAttribute("fill") == "rgb(255,0,0)");
    Assert.Contains(All(svg, "rect"), e => e.GetAttribute("rx") == "10");
    Assert.Contains(All(svg, "text"), e => e.GetAttribute("font-weight") == "bold" && e.ChildNodes.Count > 1);
    Assert.Contains(All(svg, "desc"), e => e.InnerText == "note");
    Assert.True(All(svg, "path").Length >= 3);  // triangle, link, arrowhead
    Assert.Contains(All(svg, "image"), e => e.GetAttribute("xlink:href").StartsWith("data:image/png;base64,"));
    Assert.Equal(2, All(svg, "symbol").Length);  // the image and the one shared port object
    Assert.Equal(2, All(svg, "use").GroupBy(e => e.GetAttribute("xlink:href")).Max(g => g.Count()));
    Assert.True(All(svg, "line").Length >= 8);  // the grids' lines
  }

  [Fact]
  public void BrushesAreDefinedOnceAndReferenced() {
    var lin = new LinearGradientBrush(new RectangleF(0, 0, 50, 50), Color.White, Color.Blue, 0f);
    var path = new GraphicsPath();
    path.AddEllipse(0, 0, 50, 50);
    Brush[] brushes = { lin, lin, new PathGradientBrush(path) { CenterColor = Color.Red, SurroundColors = new[] { Color.Blue } },
      new HatchBrush(HatchStyle.Cross, Color.Black, Color.White), new TextureBrush(new Bitmap(3, 3)) };
    XmlDocument svg = Svg(brushes.Select(b => (GoObject)new GoRectangle { Brush = b, Size = new SizeF(50, 50) }).ToArray());
    XmlElement grad = All(svg, "linearGradient").Single();
    Assert.Equal(2, grad.ChildNodes.Count);
    string url = "url(#" + grad.GetAttribute("id") + ")";
    Assert.Equal(2, All(svg, "rect").Count(e => e.GetAttribute("fill") == url));
    Assert.Single(All(svg, "radialGradient"));
    Assert.Equal(2, All(svg, "pattern").Length);
    Assert.All(All(svg, "pattern"), p => Assert.Contains(All(svg, "rect"), r => r.GetAttribute("fill") == "url(#" + p.GetAttribute("id") + ")"));

    // A gradient away from the origin spans its own rectangle; a path gradient's blend runs from the centre out.
    var blend = new ColorBlend { Colors = new[] { Color.Blue, Color.Red }, Positions = new[] { 0f, 1f } };
    svg = Svg(new GoRectangle { Brush = new LinearGradientBrush(new RectangleF(100, 100, 50, 50), Color.White, Color.Blue, 0f), Bounds = new RectangleF(100, 100, 50, 50) },
      new GoRectangle { Brush = new PathGradientBrush(path) { InterpolationColors = blend }, Size = new SizeF(50, 50) });
    grad = All(svg, "linearGradient").Single();
    Assert.Equal(new[] { "0", "1" }, new[] { grad.GetAttribute("x1"), grad.GetAttribute("x2") });
    XmlElement first = (XmlElement)All(svg, "radialGradient").Single().FirstChild;
    Assert.Equal(new[] { "0", "rgb(255,0,0)" }, new[] { first.GetAttribute("offset"), first.GetAttribute("stop-color") });
  }

  [Fact]
  public void ScriptTooltipsSelectionAndPanZoomComeWithTheirOptions() {
    var doc = Doc();
    doc.MaintainsPartID = true;
    var node = new GoBasicNode { Text = "B", ToolTipText = "tip\nline" };
    doc.Add(node);
    var view = new GoView { Document = doc };
    view.Selection.Select(node);
    XmlDocument on = new GoSvgWriter { View = view }.Generate();
    Assert.Contains("goSvgInit", All(on, "script").Single().InnerText);
    Assert.StartsWith("goSvgInit(evt,", on.DocumentElement.GetAttribute("onload"));
    foreach (string id in new[] { "GoSvgPanZoom", "GoSvgToolTip", "GoSvgRubberBand" }) Assert.Contains(All(on, "g"), g => g.GetAttribute("id") == id);
    Assert.Contains(All(on, "title"), t => t.InnerText == "tip line");
    XmlElement handles = All(on, "g").Single(g => g.GetAttribute("id") == "H" + node.PartID);
    Assert.False(handles.HasAttribute("display"));
    Assert.NotEmpty(handles.ChildNodes);

    XmlDocument off = new GoSvgWriter { View = view, Scripting = false }.Generate();
    Assert.Empty(All(off, "script"));
    Assert.DoesNotContain(All(off, "g"), g => g.GetAttribute("id").StartsWith("GoSvgPan") || g.GetAttribute("id").StartsWith("H"));
  }

  class Star : GoRectangle {}

  class StarGenerator : GoSvgGenerator {
    public StarGenerator() { TransformerType = typeof(Star); }
    public override void GenerateBody(object obj) {
      base.GenerateBody(obj);
      WriteStartElement("circle");
      WriteAttrVal("r", ((Star)obj).Width / 2);
      WriteEndElement();
    }
  }

  [Fact]
  public void ACustomGeneratorWritesItsTypeInsideTheBaseTypesElement() {
    var w = new GoSvgWriter { Objects = new GoCollection { new Star { Size = new SizeF(8, 8) } }, Scripting = false };
    w.AddTransformer(new StarGenerator());
    XmlDocument svg = w.Generate();
    XmlElement circle = All(svg, "circle").Single();
    Assert.Equal("4", circle.GetAttribute("r"));
    Assert.Equal("g", circle.ParentNode.Name);  // GeneratorGoObject's group around it
  }

  class Oval : GoEllipse {}

  [Fact]
  public void RulesTransformerFallbackAndSharedDefinitions() {
    var w = new GoSvgWriter();
    w.AddTransformer(new StarGenerator());
    Assert.Equal(typeof(GoShape), w.FindTransformer(typeof(Oval)).TransformerType);
    Assert.Equal(typeof(GoObject), w.FindTransformer(typeof(GoGroup)).TransformerType);
    Assert.Equal(typeof(Star), w.FindTransformer(typeof(Star)).TransformerType);
    // An Oval is not a plain GoEllipse: GeneratorGoShape writes it as its path.
    XmlDocument svg = Svg(new Oval { Size = new SizeF(10, 10) });
    Assert.Empty(All(svg, "ellipse"));
    Assert.Single(All(svg, "path"));

    Brush brush = Brushes.Red;
    Assert.Null(w.FindShared(brush));
    Assert.Equal(w.MakeShared(brush), w.FindShared(brush));
    Assert.NotEqual(w.FindShared(brush), w.MakeShared(new SolidBrush(Color.Red)));
  }
}
