// Stand-in for the core diagram library's XML reading (the library itself is not part of this
// kit): a GoXmlReader walks an XML document and hands each element to the transformer registered
// for its name; a GoXmlBindingTransformer makes a copy of its prototype for each element, sets
// the bound properties from the element's attributes, and, for nested elements of a tree, links
// the parent's node to the child's with a copy of TreeLinkPrototype.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Northwoods.Go.Xml {
  public abstract class GoXmlTransformer {
    public string ElementName { get; set; }

    // Makes (or finds) the object for element; parentObject is the object of the nearest
    // enclosing element that made one.
    public abstract object Consume(GoXmlReader reader, XmlElement element, object parentObject);
  }

  public class GoXmlReader {
    public GoXmlReader() {}

    // Where the objects that are read go: a GoDocument, GoLayer or GoGroup.
    public object RootObject { get; set; }

    public void AddTransformer(GoXmlTransformer t) {
      myTransformers[t.ElementName] = t;
    }

    public object Consume(Stream stream) {
      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      Walk(doc.DocumentElement, null);
      return RootObject;
    }

    private void Walk(XmlElement element, object parentObject) {
      object made = parentObject;
      GoXmlTransformer t;
      if (myTransformers.TryGetValue(element.Name, out t)) made = t.Consume(this, element, parentObject) ?? parentObject;
      foreach (XmlNode child in element.ChildNodes) {
        if (child is XmlElement) Walk((XmlElement)child, made);
      }
    }

    // Adds obj to RootObject.
    public void AddToRoot(GoObject obj) {
      if (RootObject is GoDocument) ((GoDocument)RootObject).Add(obj);
      else if (RootObject is GoLayer) ((GoLayer)RootObject).Add(obj);
      else if (RootObject is GoGroup) ((GoGroup)RootObject).Add(obj);
    }

    private Dictionary<string, GoXmlTransformer> myTransformers = new Dictionary<string, GoXmlTransformer>();
  }

  public class GoXmlBindingTransformer : GoXmlTransformer {
    public GoXmlBindingTransformer(string elementname, GoObject prototype) {
      ElementName = elementname;
      Prototype = prototype;
    }

    public GoObject Prototype { get; set; }

    // Nested elements are children in a tree: each is linked from its parent.
    public bool TreeStructured { get; set; }

    public GoObject TreeLinkPrototype { get; set; }

    // The attribute attrname sets the property at the path propname ("Shape.BrushColor").
    public void AddBinding(string attrname, string propname) {
      myBindings[attrname] = propname;
    }

    public override object Consume(GoXmlReader reader, XmlElement element, object parentObject) {
      GoObject obj = Prototype.Copy();
      foreach (KeyValuePair<string, string> b in myBindings) {
        if (element.HasAttribute(b.Key)) SetPath(obj, b.Value, element.GetAttribute(b.Key));
      }
      reader.AddToRoot(obj);
      GoObject parent = parentObject as GoObject;
      if (TreeStructured && TreeLinkPrototype != null && parent != null) {
        GoObject link = TreeLinkPrototype.Copy();
        GoPort from = PortOf(parent), to = PortOf(obj);
        if (link is GoLink) { ((GoLink)link).FromPort = from; ((GoLink)link).ToPort = to; }
        else if (link is GoLabeledLink) { ((GoLabeledLink)link).FromPort = from; ((GoLabeledLink)link).ToPort = to; }
        reader.AddToRoot(link);
      }
      return obj;
    }

    private static GoPort PortOf(GoObject obj) {
      GoNode node = obj as GoNode;
      return (node != null ? node.Ports.FirstOrDefault() : null);
    }

    // Follows the path's properties and sets the last one, converting the attribute's text.
    private static void SetPath(object obj, string path, string text) {
      string[] names = path.Split('.');
      for (int i = 0; i < names.Length - 1 && obj != null; i++)
        obj = obj.GetType().GetProperty(names[i]).GetValue(obj, null);
      if (obj == null) return;
      PropertyInfo pi = obj.GetType().GetProperty(names[names.Length - 1]);
      pi.SetValue(obj, TypeDescriptor.GetConverter(pi.PropertyType).ConvertFromInvariantString(text), null);
    }

    private Dictionary<string, string> myBindings = new Dictionary<string, string>();
  }
}
