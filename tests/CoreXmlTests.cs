using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Xunit;

// What GoXmlWriter writes reads back through GoXmlReader with the same transformers (as in 011).
public class CoreXmlTests {
  static void Register(GoXmlReaderWriterBase rw) {
    rw.AddTransformer(new GoXmlBindingTransformer("graph", new GoDocument()));
    var node = new GoXmlBindingTransformer("node", new GoBasicNode()) { HandlesChildren = true, BodyConsumesChildElements = true };
    node.AddBinding("text", "Text");
    node.AddBinding("color", "Shape.BrushColor");
    node.AddBinding("loc", "Location");
    node.AddBinding("nope", "Shape.NoSuchProperty");
    rw.AddTransformer(node);
    var port = new GoXmlBindingTransformer("port", new GoPort()) { IdAttributeUsedForSharedObjects = true };
    port.AddBinding("seg", "EndSegmentLength");
    rw.AddTransformer(port);
    var link = new GoXmlBindingTransformer("link", new GoLink());
    link.AddBinding("from", "FromPort");
    link.AddBinding("to", "ToPort");
    link.AddBinding("pen", "PenColor");
    rw.AddTransformer(link);
    var labeled = new GoXmlBindingTransformer("labeled", new GoLabeledLink { MidLabel = new GoText() });
    labeled.AddBinding("from", "FromPort");
    labeled.AddBinding("to", "ToPort");
    labeled.AddBinding("label", "MidLabel.Text");
    rw.AddTransformer(labeled);
    rw.AddTransformer(new GoXmlBindingTransformer("group", new GoGroup()) { HandlesChildren = true, BodyConsumesChildElements = true });
    var rect = new GoXmlBindingTransformer("rect", new GoRectangle());
    rect.AddBinding("pos", "Position");
    rect.AddBinding("size", "Size");
    rw.AddTransformer(rect);
  }

  static string Write(GoDocument doc) {
    var w = new GoXmlWriter { Objects = doc };
    Register(w);
    var mem = new MemoryStream();
    using (var f = new StreamWriter(mem)) w.Generate(f);
    return Encoding.UTF8.GetString(mem.ToArray());
  }

  static GoDocument Read(string xml) {
    var r = new GoXmlReader();
    Register(r);
    return (GoDocument)r.Consume(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
  }

  static GoBasicNode Node(string text, Color color, float x) {
    var n = new GoBasicNode();
    n.Text = text;
    n.Shape.BrushColor = color;
    n.Location = new PointF(x, 50.5f);
    n.Port.EndSegmentLength = x / 10;
    return n;
  }

  [Fact]
  public void ADocumentReadsBackWithItsValuesAndLinks() {
    var doc = new GoDocument();
    GoBasicNode a = Node("A", Color.LightBlue, 100), b = Node("B", Color.FromArgb(200, 1, 2, 3), 300);
    // Links come before their ports.
    doc.Add(new GoLink { FromPort = a.Port, ToPort = b.Port, PenColor = Color.Red });
    var labeled = new GoLabeledLink { MidLabel = new GoText { Text = "ba" } };
    doc.Add(labeled);
    labeled.FromPort = b.Port;
    labeled.ToPort = a.Port;
    doc.Add(a);
    doc.Add(b);
    var group = new GoGroup();
    group.Add(new GoRectangle { Bounds = new RectangleF(10, 20, 30, 40) });
    group.Add(new GoRectangle { Bounds = new RectangleF(50, 60, 7, 8) });
    doc.Add(group);

    string xml = Write(doc);
    Assert.Contains("<port id=\"1\" seg=\"10\" />", xml);
    Assert.Contains("<link from=\"1\" to=\"2\" pen=\"Red\" />", xml);
    GoDocument back = Read(xml);

    Assert.Equal(doc.Select(o => o.GetType()), back.Select(o => o.GetType()));
    GoBasicNode[] nodes = back.OfType<GoBasicNode>().ToArray();
    Assert.Equal(new[] { "A", "B" }, nodes.Select(n => n.Text));
    Assert.Equal(Color.LightBlue, nodes[0].Shape.BrushColor);
    Assert.Equal(Color.FromArgb(200, 1, 2, 3), nodes[1].Shape.BrushColor);
    Assert.Equal(a.Location, nodes[0].Location);
    Assert.Equal(b.Location, nodes[1].Location);
    Assert.Equal(30, nodes[1].Port.EndSegmentLength);
    Assert.Single(nodes[0].Ports);
    GoLink link = back.OfType<GoLink>().Single();
    Assert.Same(nodes[0].Port, link.FromPort);
    Assert.Same(nodes[1].Port, link.ToPort);
    Assert.Equal(Color.Red, link.PenColor);
    GoLabeledLink lab = back.OfType<GoLabeledLink>().Single();
    Assert.Same(nodes[1].Port, lab.FromPort);
    Assert.Same(nodes[0].Port, lab.ToPort);
    Assert.Equal("ba", ((GoText)lab.MidLabel).Text);
    GoGroup g = back.OfType<GoGroup>().Last();
    Assert.Equal(group.Select(r => r.Bounds), g.Select(r => r.Bounds));
  }

  [Fact]
  public void APathThatCannotBeReadWritesNothingAndReadsBack() {
    var doc = new GoDocument();
    doc.Add(new GoLabeledLink());  // no MidLabel: "MidLabel.Text" has a null on the way
    doc.Add(new GoBasicNode());    // no "Shape.NoSuchProperty"
    string xml = Write(doc);
    Assert.DoesNotContain("label=", xml);
    Assert.DoesNotContain("nope=", xml);
    GoDocument back = Read(xml.Replace("<labeled", "<labeled from=\"99\" nope=\"x\""));
    Assert.Equal(doc.Select(o => o.GetType()), back.Select(o => o.GetType()));
    Assert.Null(back.OfType<GoLabeledLink>().Single().FromPort);
  }
}
