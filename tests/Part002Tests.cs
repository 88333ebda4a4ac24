/*
 * Tests the Demo1 code on the GoDiagram library. The first test builds a document of subgraphs,
 * text nodes and links, writes it to XML with XmlSubGraphTextNodeWriter and reads it back with
 * XmlSubGraphTextNodeReader. It compares the two documents through Describe strings and a second
 * write. The other two tests draw one TwoColorLink onto a bitmap and sample its pixel colours by
 * segment, then write the same link through GoSvgWriter and list its line elements.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Demo1;
using Northwoods.Go;
using Northwoods.Go.Svg;
using Xunit;

// 002 Demo1: subgraphs of text nodes to XML and back; the two-colour link painted and in SVG.
public class Part002Tests {
  /// <summary>
  /// Adds the node to sg only when sg is not null, so a null group gives a node for the document's
  /// top level.
  /// </summary>
  static GoTextNode Text(GoGroup sg, string text, float x, float y) {
    var n = new GoTextNode { Text = text, Position = new PointF(x, y) };
    sg?.Add(n);
    return n;
  }

  static string Write(GoDocument doc) {
    var mem = new MemoryStream();
    // The encoding writes no byte-order mark, so the decoded string holds only the XML text.
    using (var f = new StreamWriter(mem, new UTF8Encoding(false))) new XmlSubGraphTextNodeWriter { Objects = doc }.Generate(f);
    return Encoding.UTF8.GetString(mem.ToArray());
  }

  /// <summary>
  /// Yields null when the port is missing or its parent is not an IGoLabeledNode.
  /// </summary>
  static string Name(GoPort p) { return (p?.Parent as IGoLabeledNode)?.Label.Text; }

  // Each object's kind, text and place, with its members; links by their ends' texts.
  static string Describe(GoObject o) {
    // The brush colour is part of the text, so the round trip must keep each node's fill, such as
    // A's yellow and C's red.
    if (o is GoTextNode) return "T(" + ((GoTextNode)o).Text + "@" + o.Position + "#" + ((GoTextNode)o).Shape.BrushColor.ToArgb() + ")";
    if (o is GoLabeledLink) { var l = (GoLabeledLink)o; return "L(" + Name(l.FromPort) + ">" + Name(l.ToPort) + ":" + ((GoText)l.MidLabel).Text + ")"; }
    if (o is GoLink) return "K(" + Name(((GoLink)o).FromPort) + ">" + Name(((GoLink)o).ToPort) + ")";
    // Members of any other kind describe as empty and are filtered out, so only nodes, links and
    // nested subgraphs are listed.
    if (o is GoSubGraph) return "S(" + ((GoSubGraph)o).Text + "[" + string.Join(",", ((GoGroup)o).Select(Describe).Where(s => s != "")) + "])";
    return "";
  }

  static string Describe(GoDocument doc) { return string.Join(";", doc.Select(Describe)); }

  [Fact]
  public void SubGraphsOfTextNodesAndLinksGoToXmlAndBack() {
    var doc = new GoDocument();
    // Only this subgraph gets a port, so that a link can end on the subgraph itself.
    var sg = new GoSubGraph { Text = "G", Port = new GoPort() };
    GoTextNode a = Text(sg, "A", 20, 40), b = Text(sg, "B", 120, 40);
    sg.Add(new GoLink { FromPort = a.Port, ToPort = b.Port });
    doc.Add(sg);
    var shut = new GoSubGraph { Text = "H" };
    GoTextNode d = Text(shut, "D", 300, 40);
    // H is collapsed before it is added, so a collapsed subgraph goes through the round trip, with
    // C linking into its hidden D.
    shut.Collapse();
    doc.Add(shut);
    GoTextNode c = Text(null, "C", 20, 200);
    doc.Add(c);
    a.Shape.BrushColor = Color.Yellow;
    c.Shape.BrushColor = Color.Red;
    doc.Add(new GoLabeledLink { FromPort = b.Port, ToPort = c.Port, MidLabel = new GoText { Text = "bc" } });
    doc.Add(new GoLink { FromPort = c.Port, ToPort = sg.Port });
    doc.Add(new GoLink { FromPort = c.Port, ToPort = d.Port });

    string xml = Write(doc);
    // The root element is expected at the start of a line, not at the very start of the output.
    Assert.Contains("\n<SubGraphsWithTextNodes>", xml);
    var reader = new XmlSubGraphTextNodeReader { RootObject = new GoDocument() };
    var back = (GoDocument)reader.Consume(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
    Assert.Equal(Describe(doc), Describe(back));
    // Writing the read-back document must give identical text, which also covers anything Describe
    // leaves out.
    Assert.Equal(xml, Write(back));
  }

  // A link right, down, right: its middle (vertical) segment splits at y 35.
  static TwoColorLink Link() {
    var l = new TwoColorLink();
    l.SetPoints(new[] { new PointF(10, 10), new PointF(110, 10), new PointF(110, 60), new PointF(210, 60) });
    return l;
  }

  /// <summary>
  /// Bounds are inclusive, so 12..108 by 9..11 samples 97 by 3 pixels.
  /// </summary>
  static int[] Colors(Bitmap bmp, int x0, int y0, int x1, int y1) {
    return (from x in Enumerable.Range(x0, x1 - x0 + 1) from y in Enumerable.Range(y0, y1 - y0 + 1)
            select bmp.GetPixel(x, y).ToArgb()).Distinct().ToArray();
  }

  [Fact]
  public void TwoColorLinkIsBlueDashedToTheMiddleOfItsMiddleSegmentAndRedAfter() {
    int blue = Color.Blue.ToArgb(), red = Color.Red.ToArgb(), black = Color.Black.ToArgb();
    using (var bmp = new Bitmap(230, 80)) {
      using (Graphics g = Graphics.FromImage(bmp)) Link().Paint(g, null);
      // The upper box ends at y 28 and the lower box starts at y 42, leaving out the split at y 35
      // and the arrowhead around it.
      int[] first = Colors(bmp, 12, 9, 108, 11), upper = Colors(bmp, 109, 12, 111, 28);
      int[] lower = Colors(bmp, 109, 42, 111, 58), last = Colors(bmp, 112, 59, 208, 61);
      // Transparent (0) pixels in the first and last segments show the gaps between dashes.
      Assert.Contains(blue, first); Assert.Contains(0, first); Assert.DoesNotContain(red, first);
      Assert.Contains(blue, upper); Assert.DoesNotContain(red, upper);
      Assert.Contains(red, lower); Assert.DoesNotContain(blue, lower);
      Assert.Contains(red, last); Assert.Contains(0, last); Assert.DoesNotContain(blue, last);
      // The arrowhead, black around the middle (tip at y 40, back at 30), nowhere else.
      Assert.Contains(black, Colors(bmp, 104, 29, 116, 41));
      // These rows cover everything above and below the arrowhead box, with two rows of margin on
      // each side.
      Assert.DoesNotContain(black, Colors(bmp, 0, 0, 229, 26).Concat(Colors(bmp, 0, 44, 229, 79)));
    }
  }

  [Fact]
  public void TwoColorLinkGoesToSvgInTheSameTwoColors() {
    var w = new GoSvgWriter { Objects = new GoCollection { Link() }, Fragment = true, Scripting = false, PanAndZoomControls = false };
    w.AddTransformer(new GeneratorTwoColorLink());
    XmlDocument svg = w.Generate();
    var lines = svg.GetElementsByTagName("line").Cast<XmlElement>()
      .Select(e => e.GetAttribute("stroke") + (e.HasAttribute("stroke-dasharray") ? " - " : " ") + string.Join(",", new[] { "x1", "y1", "x2", "y2" }.Select(e.GetAttribute))).ToArray();
    Assert.Equal(new[] { "rgb(0,0,255) - 10,10,110,10", "rgb(0,0,255) - 110,10,110,35", "rgb(255,0,0) - 110,35,110,60", "rgb(255,0,0) - 110,60,210,60" }, lines);
    // Exactly one path must be stroked black, the arrowhead, and its data must pass through the
    // tip at 110 40.
    XmlElement head = svg.GetElementsByTagName("path").Cast<XmlElement>().Single(e => e.GetAttribute("stroke") == "rgb(0,0,0)");
    Assert.Contains("110 40", head.GetAttribute("d"));
  }
}
