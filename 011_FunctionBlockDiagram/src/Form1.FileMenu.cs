/*
 * Moves the view's document to and from XML with GoDiagram binding transformers. Reading and
 * writing both call RegisterTransformers, so each XML element and attribute maps to the same
 * object property in both directions. LoadXml swaps in a whole new document and then redoes the
 * per-document setup that the constructor applied to the original one. Both methods record the
 * path in CurrentFile, which the Save command reads.
 */
using Northwoods.Go;
using Northwoods.Go.Layout;
using Northwoods.Go.Xml;
namespace FunctionBlockDiagram {

  public partial class Form1 {

    /// <summary>
    /// The StreamWriter is disposed by the using block even if Generate throws. CurrentFile is set
    /// only after a complete write.
    /// </summary>
    private void WriteXml(string path) {
      GoXmlWriter r = new GoXmlWriter();
      RegisterTransformers(r);
      r.Objects = this.goView1.Document;
      using (StreamWriter f = new StreamWriter(path)) { r.Generate(f); }
      CurrentFile = path;
    }

    /// <summary>
    /// The root object is cast to GoDocument, so it must come from the "graph" element. The new
    /// document lacks the PartID and undo setup the constructor gave the old one, so those are
    /// applied again here.
    /// </summary>
    private void LoadXml(Stream ifile, string path) {
      GoXmlReader r = new GoXmlReader();
      RegisterTransformers(r);
      goView1.Document = (GoDocument)r.Consume(ifile);
      CurrentFile = path;
      goView1.Document.MaintainsPartID = true;
      goView1.Document.UndoManager = new GoUndoManager();
      // Cleared after loading so the load itself does not count as an unsaved change. Save stays
      // disabled until the next edit.
      goView1.Document.IsModified = false;
      saveToolStripButton.Enabled = goView1.Document.IsModified;
    }

    /// <summary>
    /// Registers one transformer for each of eight element names: graph, node, port, decoration,
    /// decorationFigure, decorationDrawing, decorationText and link. Each binding pairs an XML
    /// attribute with a property path on that element's prototype object. Because both reader and
    /// writer use this method, renaming an attribute changes the format in both directions, and
    /// older files lose that value.
    /// </summary>
    private void RegisterTransformers(GoXmlReaderWriterBase rw) {
      GoDocument doc = new GoDocument();
      GoXmlBindingTransformer tr1 = new GoXmlBindingTransformer("graph", doc);
      // Saves and restores the document's LastPartID together with the parts.
      tr1.AddBinding("lastpartid", "LastPartID");
      rw.AddTransformer(tr1);

      DotGeneralNode node = new DotGeneralNode();
      // Node prototype with empty texts, zero ports and a circle figure as defaults. The two flags
      // below let nested elements, such as ports and decorations, be handled as the node's
      // children.
      node.Initialize("", "", "", 0, 0);
      node.Figure = GoFigure.Circle;
      tr1 = new GoXmlBindingTransformer("node", node);
      tr1.BodyConsumesChildElements = true;
      tr1.HandlesChildren = true;
      //  binding expressions are evaluated in the context of the Node
      tr1.AddBinding("lplin", "LeftPortLabelsInside");
      tr1.AddBinding("rplin", "RightPortLabelsInside");
      tr1.AddBinding("toptext", "TopText");
      tr1.AddBinding("midtext", "MidText");
      tr1.AddBinding("bottomtext", "BottomText");
      tr1.AddBinding("partid", "PartID");
      tr1.AddBinding("size", "Icon.Size");
      tr1.AddBinding("figure", "Figure");
      tr1.AddBinding("ori", "Orientation");
      tr1.AddBinding("flip", "Flipped");
      tr1.AddBinding("loc", "Location");
      AddBrushBindings(tr1, "brush", "Shape");
      AddPenBindings(tr1, "pen", "Shape");
      rw.AddTransformer(tr1);

      GoGeneralNodePort port = node.MakePort(true);
      tr1 = new GoXmlBindingTransformer("port", port);
      // Ports carry an id attribute so links' "from" and "to" bindings can refer to them as shared
      // objects.
      tr1.IdAttributeUsedForSharedObjects = true;
      // here the binding expressions are evaluated in the context of the Port
      tr1.AddBinding("partid", "PartID");
      tr1.AddBinding("left", "LeftSide");
      tr1.AddBinding("single", "IsValidSingleLink");
      tr1.AddBinding("name", "Name");
      tr1.AddBinding("toSpot", "ToSpot");
      tr1.AddBinding("fromSpot", "FromSpot");
      tr1.AddBinding("lblvis", "Label.Visible");
      rw.AddTransformer(tr1);

      Decoration deco = new Decoration();
      tr1 = new GoXmlBindingTransformer("decoration", deco);
      tr1.BodyConsumesChildElements = true;
      tr1.HandlesChildren = true;
      tr1.AddBinding("xo", "XOffset");
      tr1.AddBinding("yo", "YOffset");
      tr1.AddBinding("spot", "Spot");
      rw.AddTransformer(tr1);

      DecorationFigure deco1 = new DecorationFigure();
      tr1 = new GoXmlBindingTransformer("decorationFigure", deco1);
      tr1.AddBinding("figure", "Figure");
      tr1.AddBinding("size", "Size");
      tr1.AddBinding("loc", "Location");
      AddBrushBindings(tr1, "brush", "Drawing");
      AddPenBindings(tr1, "pen", "Drawing");
      rw.AddTransformer(tr1);

      DecorationDrawing deco2 = new DecorationDrawing();
      tr1 = new GoXmlBindingTransformer("decorationDrawing", deco2);
      tr1.AddBinding("points", "Points");
      tr1.AddBinding("size", "Size");
      tr1.AddBinding("loc", "Location");
      AddBrushBindings(tr1, "brush", "Drawing");
      AddPenBindings(tr1, "pen", "Drawing");
      rw.AddTransformer(tr1);

      DecorationText deco3 = new DecorationText();
      tr1 = new GoXmlBindingTransformer("decorationText", deco3);
      tr1.AddBinding("text", "Text");
      tr1.AddBinding("fontsize", "FontSize");
      tr1.AddBinding("loc", "Location");
      AddFontBindings(tr1, "font", "FontInfo");
      rw.AddTransformer(tr1);

      // Gives the link prototype a non-selectable text label, so the "label" binding to
      // MidLabel.Text has an object to read and write.
      DotLink link = new DotLink();
      GoText linktext = new GoText();
      linktext.Selectable = false;
      link.MidLabel = linktext;
      tr1 = new GoXmlBindingTransformer("link", link);
      // the binding expressions are evaluated in the context of the Link
      tr1.AddBinding("plid", "PartID");
      tr1.AddBinding("from", "FromPort");
      tr1.AddBinding("to", "ToPort");
      tr1.AddBinding("style", "Style");
      tr1.AddBinding("label", "MidLabel.Text");
      // special properties only on DotLink
      tr1.AddBinding("seg", "FromDotPort.Segment");
      tr1.AddBinding("segper", "FromDotPort.SegmentPercentage");
      tr1.AddBinding("points", "Points");
      rw.AddTransformer(tr1);
    }

    /// <summary>
    /// Attribute and property names are joined from the prefixes. For example, "brush" with "Shape"
    /// gives the attribute "brushcolor" bound to "Shape.BrushColor".
    /// </summary>
    private static void AddBrushBindings(GoXmlBindingTransformer t, string xmlprefix, string objprefix) {
      t.AddBinding(xmlprefix + "color", objprefix + ".BrushColor");
      t.AddBinding(xmlprefix + "midcolor", objprefix + ".BrushMidColor");
      t.AddBinding(xmlprefix + "forecolor", objprefix + ".BrushForeColor");
      t.AddBinding(xmlprefix + "midfraction", objprefix + ".BrushMidFraction");
      t.AddBinding(xmlprefix + "style", objprefix + ".BrushStyle");
    }

    /// <summary>
    /// For decorationText, prefix "font" gives "fontfontsize" bound to FontInfo.FontSize, which is
    /// separate from that element's own "fontsize" binding to FontSize.
    /// </summary>
    private static void AddFontBindings(GoXmlBindingTransformer t, string xmlprefix, string objprefix) {
      t.AddBinding(xmlprefix + "familyname", objprefix + ".FamilyName");
      t.AddBinding(xmlprefix + "fontsize", objprefix + ".FontSize");
      t.AddBinding(xmlprefix + "alignment", objprefix + ".Alignment");
      t.AddBinding(xmlprefix + "bold", objprefix + ".Bold");
      t.AddBinding(xmlprefix + "italic", objprefix + ".Italic");
      t.AddBinding(xmlprefix + "multiline", objprefix + ".Multiline");
      t.AddBinding(xmlprefix + "strikethru", objprefix + ".StrikeThrough");
      t.AddBinding(xmlprefix + "underline", objprefix + ".Underline");
      t.AddBinding(xmlprefix + "textcolor", objprefix + ".TextColor");
    }

    /// <summary>
    /// Prefix "pen" with "Drawing" gives "pendashstyle" bound to "Drawing.Pen.DashStyle".
    /// </summary>
    private static void AddPenBindings(GoXmlBindingTransformer t, string xmlprefix, string objprefix) {
      t.AddBinding(xmlprefix + "color", objprefix + ".PenColor");
      t.AddBinding(xmlprefix + "width", objprefix + ".PenWidth");
      t.AddBinding(xmlprefix + "dashstyle", objprefix + ".Pen.DashStyle");
    }
  }
}
