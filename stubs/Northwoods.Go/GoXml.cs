// Stand-in for the core diagram library's XML reading and writing (the library itself is not part
// of this kit): a GoXmlReader walks an XML document and hands each element to the transformer
// registered for its name; a GoXmlWriter writes a document's objects, each as an element of the
// transformer registered for its type. A GoXmlBindingTransformer binds attributes to property
// paths: it reads an element into a copy of its prototype (a prototype that is not a GoObject, a
// GoDocument, into a new instance that becomes the root), with nested elements read as the
// object's children or, for a tree, linked from the parent's node with a copy of
// TreeLinkPrototype; it writes the bound properties as attributes and, when it handles children,
// the children as nested elements. Shared objects (ports) carry an id by which others refer to them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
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

  // What readers and writers share: the transformers, one per element name.
  public abstract class GoXmlReaderWriterBase {
    public void AddTransformer(GoXmlTransformer t) {
      myTransformers[t.ElementName] = t;
    }

    internal GoXmlTransformer FindTransformer(string elementname) {
      GoXmlTransformer t;
      return (myTransformers.TryGetValue(elementname, out t) ? t : null);
    }

    internal IEnumerable<GoXmlTransformer> Transformers { get { return myTransformers.Values; } }

    // Maps each GoObject prototype's type to its transformer, as the prototypes are now.
    internal void MapTypes() {
      myByType = new Dictionary<Type, GoXmlBindingTransformer>();
      foreach (GoXmlTransformer t in myTransformers.Values) {
        GoXmlBindingTransformer bt = t as GoXmlBindingTransformer;
        if (bt != null && bt.Prototype is GoObject) myByType[bt.Prototype.GetType()] = bt;
      }
    }

    // The transformer of the type, else of its nearest base type that has one.
    internal GoXmlBindingTransformer TransformerFor(Type type) {
      GoXmlBindingTransformer t;
      for (; type != null && myByType != null; type = type.BaseType) {
        if (myByType.TryGetValue(type, out t)) return t;
      }
      return null;
    }

    private Dictionary<string, GoXmlTransformer> myTransformers = new Dictionary<string, GoXmlTransformer>();
    private Dictionary<Type, GoXmlBindingTransformer> myByType;
  }

  public class GoXmlReader : GoXmlReaderWriterBase {
    public GoXmlReader() {}

    // Where the objects that are read go: a GoDocument, GoLayer or GoGroup. An element whose
    // transformer's prototype is a GoDocument sets it.
    public object RootObject { get; set; }

    // Reads the whole stream and returns RootObject. References by id are resolved once
    // everything is read, since a link may come before or after its ports.
    public object Consume(Stream stream) {
      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      myContainer = null;
      MapTypes();
      try {
        Walk(doc.DocumentElement, null);
        for (int i = 0; i < myDeferred.Count; i++) myDeferred[i]();
      } finally {
        myIds.Clear();
        myTaken.Clear();
        myDeferred.Clear();
        myContainer = null;
      }
      return RootObject;
    }

    private void Walk(XmlElement element, object parentObject) {
      object made = parentObject;
      GoXmlTransformer t = FindTransformer(element.Name);
      if (t != null) made = t.Consume(this, element, parentObject) ?? parentObject;
      GoXmlBindingTransformer bt = t as GoXmlBindingTransformer;
      if (bt != null && bt.BodyConsumesChildElements) return;
      // The objects of an ordinary element's nested elements go to the root.
      object saved = myContainer;
      if (t != null) myContainer = null;
      try {
        foreach (XmlNode child in element.ChildNodes) {
          if (child is XmlElement) Walk((XmlElement)child, made);
        }
      } finally {
        myContainer = saved;
      }
    }

    // Reads element's nested elements as parts of container: each object made goes into it.
    internal void ConsumeChildren(XmlElement element, object container) {
      object saved = myContainer;
      myContainer = container;
      try {
        foreach (XmlNode child in element.ChildNodes) {
          if (child is XmlElement) Walk((XmlElement)child, container);
        }
      } finally {
        myContainer = saved;
      }
    }

    // The object that the current element's object goes into (null: the root).
    internal object Container { get { return myContainer; } }

    // The first child of group that no element has taken yet and that t would write: an element
    // nested in a copied prototype reads into the part the copy already has (a GoBasicNode's
    // port) before new parts are added.
    internal GoObject TakePart(GoGroup group, GoXmlBindingTransformer t) {
      foreach (GoObject obj in group) {
        if (!myTaken.Contains(obj) && TransformerFor(obj.GetType()) == t) {
          myTaken.Add(obj);
          return obj;
        }
      }
      return null;
    }

    // Puts obj into the current container, else into the root.
    internal void Place(GoObject obj) {
      if (myContainer == null) {
        AddToRoot(obj);
      } else {
        AddTo(myContainer, obj);
        myTaken.Add(obj);
      }
    }

    // Adds obj to RootObject.
    public void AddToRoot(GoObject obj) {
      AddTo(RootObject, obj);
    }

    private static void AddTo(object owner, GoObject obj) {
      if (owner is GoDocument) ((GoDocument)owner).Add(obj);
      else if (owner is GoLayer) ((GoLayer)owner).Add(obj);
      else if (owner is GoGroup) ((GoGroup)owner).Add(obj);
    }

    internal void DefineId(string id, object obj) { myIds[id] = obj; }

    internal object FindId(string id) {
      object obj;
      return (myIds.TryGetValue(id, out obj) ? obj : null);
    }

    // Runs bind after the whole file is read, in the order of the calls.
    internal void Defer(Action bind) { myDeferred.Add(bind); }

    private object myContainer;
    private Dictionary<string, object> myIds = new Dictionary<string, object>();
    private HashSet<GoObject> myTaken = new HashSet<GoObject>();
    private List<Action> myDeferred = new List<Action>();
  }

  public class GoXmlWriter : GoXmlReaderWriterBase {
    public GoXmlWriter() {}

    // What is written: a GoDocument, or any collection of GoObjects.
    public object Objects { get; set; }

    // Writes one root element, of the transformer whose prototype is a GoDocument (its bindings
    // read from Objects when that is a document; "graph" without one), holding an element for
    // each top-level object that has a transformer.
    public void Generate(TextWriter output) {
      MapTypes();
      GoXmlBindingTransformer root = null;
      foreach (GoXmlTransformer t in Transformers) {
        GoXmlBindingTransformer bt = t as GoXmlBindingTransformer;
        if (bt != null && bt.Prototype is GoDocument) root = bt;
      }
      List<GoObject> top = TopLevelObjects();
      // Shared objects are numbered first, so that a link may refer to a port written after it.
      myIds = new Dictionary<GoObject, string>();
      foreach (GoObject obj in top) AssignIds(obj);
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.IndentChars = "  ";
      settings.CloseOutput = false;
      using (XmlWriter xml = XmlWriter.Create(output, settings)) {
        xml.WriteStartDocument();
        xml.WriteStartElement(root != null ? root.ElementName : "graph");
        if (root != null && root.Prototype.GetType().IsInstanceOfType(Objects)) root.WriteAttributes(xml, Objects, IdOf);
        foreach (GoObject obj in top) WriteObject(xml, obj);
        xml.WriteEndElement();
        xml.WriteEndDocument();
      }
    }

    private List<GoObject> TopLevelObjects() {
      var list = new List<GoObject>();
      if (Objects is IEnumerable) list.AddRange(((IEnumerable)Objects).OfType<GoObject>());
      else if (Objects is GoObject) list.Add((GoObject)Objects);
      return list;
    }

    private void AssignIds(GoObject obj) {
      GoXmlBindingTransformer t = TransformerFor(obj.GetType());
      if (t == null) return;
      if (t.IdAttributeUsedForSharedObjects) myIds[obj] = (myIds.Count + 1).ToString(CultureInfo.InvariantCulture);
      if (t.HandlesChildren && obj is GoGroup) {
        foreach (GoObject child in (GoGroup)obj) AssignIds(child);
      }
    }

    private string IdOf(object value) {
      string id;
      GoObject obj = value as GoObject;
      return (obj != null && myIds.TryGetValue(obj, out id) ? id : null);
    }

    private void WriteObject(XmlWriter xml, GoObject obj) {
      GoXmlBindingTransformer t = TransformerFor(obj.GetType());
      if (t == null) return;
      xml.WriteStartElement(t.ElementName);
      string id;
      if (myIds.TryGetValue(obj, out id)) xml.WriteAttributeString(GoXmlBindingTransformer.IdAttribute, id);
      t.WriteAttributes(xml, obj, IdOf);
      if (t.HandlesChildren && obj is GoGroup) {
        foreach (GoObject child in (GoGroup)obj) WriteObject(xml, child);
      }
      xml.WriteEndElement();
    }

    private Dictionary<GoObject, string> myIds;
  }

  public class GoXmlBindingTransformer : GoXmlTransformer {
    internal const string IdAttribute = "id";

    public GoXmlBindingTransformer(string elementname, GoObject prototype) : this(elementname, (object)prototype) {}

    // A GoObject prototype is copied for each element; any other (a GoDocument) gives a new
    // instance of its type, which becomes the reader's RootObject.
    public GoXmlBindingTransformer(string elementname, object prototype) {
      ElementName = elementname;
      Prototype = prototype;
    }

    public object Prototype { get; set; }

    // Nested elements are children in a tree: each is linked from its parent.
    public bool TreeStructured { get; set; }

    public GoObject TreeLinkPrototype { get; set; }

    // Nested elements are read as this object's children: each object is added to it.
    public bool BodyConsumesChildElements { get; set; }

    // The writer writes this object's children that have transformers as nested elements.
    public bool HandlesChildren { get; set; }

    // Objects of this transformer are written with an id attribute; other objects' bindings whose
    // value is such an object are written as that id.
    public bool IdAttributeUsedForSharedObjects { get; set; }

    // The attribute attrname stands for the property at the path propname ("Shape.BrushColor").
    public void AddBinding(string attrname, string propname) {
      var b = new KeyValuePair<string, string>(attrname, propname);
      int i = myBindings.FindIndex(x => x.Key == attrname);
      if (i >= 0) myBindings[i] = b;
      else myBindings.Add(b);
    }

    public override object Consume(GoXmlReader reader, XmlElement element, object parentObject) {
      if (Prototype == null) return null;
      GoObject proto = Prototype as GoObject;
      GoObject part = null;
      object obj;
      if (proto == null) {
        Type type = Prototype.GetType();
        obj = (type.IsInstanceOfType(reader.RootObject) ? reader.RootObject : Activator.CreateInstance(type));
        reader.RootObject = obj;
      } else {
        GoGroup group = reader.Container as GoGroup;
        part = (group != null ? reader.TakePart(group, this) : null);
        obj = part ?? proto.Copy();
      }
      if (IdAttributeUsedForSharedObjects && element.HasAttribute(IdAttribute)) reader.DefineId(element.GetAttribute(IdAttribute), obj);
      if (BodyConsumesChildElements) reader.ConsumeChildren(element, obj);
      ReadBindings(reader, element, obj);
      GoObject goobj = obj as GoObject;
      if (goobj == null) return obj;
      if (part == null) reader.Place(goobj);
      GoObject parent = parentObject as GoObject;
      if (TreeStructured && TreeLinkPrototype != null && parent != null) {
        GoObject link = TreeLinkPrototype.Copy();
        GoPort from = PortOf(parent), to = PortOf(goobj);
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

    // Sets the bound properties from the element's attributes; an absent attribute is skipped.
    // An element that refers to other objects by id is bound after the whole file is read, its
    // bindings in their order, so that "FromDotPort.Segment" follows "FromPort".
    private void ReadBindings(GoXmlReader reader, XmlElement element, object obj) {
      var present = myBindings.Where(b => element.HasAttribute(b.Key) && !IsIdBinding(b.Key)).ToList();
      Action bind = () => {
        foreach (KeyValuePair<string, string> b in present) SetAttribute(reader, obj, b.Value, element.GetAttribute(b.Key));
      };
      if (present.Any(b => IsReference(obj.GetType(), b.Value))) reader.Defer(bind);
      else bind();
    }

    private bool IsIdBinding(string attrname) {
      return (IdAttributeUsedForSharedObjects && attrname == IdAttribute);
    }

    // A path that can't be followed or set (a null on the way, a missing or read-only property,
    // an unknown id, a value that doesn't convert, an immutable pen) skips this one attribute.
    private static void SetAttribute(GoXmlReader reader, object obj, string path, string text) {
      try {
        SetPath(obj, path.Split('.'), 0, type => {
          if (IsText(type)) return ParseValue(text, type);
          object shared = reader.FindId(text);
          if (shared == null && type == typeof(object)) return text;
          if (shared == null) throw new KeyNotFoundException(text);
          return shared;
        });
      } catch (Exception) {
      }
    }

    // Sets the property names[i..] of obj to the value made for its type; a struct on the way is
    // changed in a copy that is stored back.
    private static void SetPath(object obj, string[] names, int i, Func<Type, object> value) {
      PropertyInfo pi = FindProperty(obj.GetType(), names[i]);
      if (pi == null) throw new MissingMemberException(obj.GetType().Name, names[i]);
      if (i == names.Length - 1) {
        pi.SetValue(obj, value(pi.PropertyType), null);
        return;
      }
      object next = pi.GetValue(obj, null);
      if (next == null) throw new NullReferenceException(names[i]);
      SetPath(next, names, i + 1, value);
      if (next.GetType().IsValueType) pi.SetValue(obj, next, null);
    }

    // The value at the path, or null when the path can't be read.
    private static object GetPath(object obj, string path) {
      try {
        foreach (string name in path.Split('.')) {
          if (obj == null) return null;
          PropertyInfo pi = FindProperty(obj.GetType(), name);
          if (pi == null || !pi.CanRead) return null;
          obj = pi.GetValue(obj, null);
        }
        return obj;
      } catch (Exception) {
        return null;
      }
    }

    // The most derived public instance property of that name (one that hides another wins).
    private static PropertyInfo FindProperty(Type type, string name) {
      for (Type t = type; t != null; t = t.BaseType) {
        PropertyInfo pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
      }
      return null;
    }

    // Whether the path, by its declared property types, ends at an object written by id.
    private static bool IsReference(Type type, string path) {
      foreach (string name in path.Split('.')) {
        PropertyInfo pi = FindProperty(type, name);
        if (pi == null) return false;
        type = pi.PropertyType;
      }
      return !IsText(type);
    }

    internal void WriteAttributes(XmlWriter xml, object obj, Func<object, string> idOf) {
      foreach (KeyValuePair<string, string> b in myBindings) {
        if (IsIdBinding(b.Key)) continue;
        object value = GetPath(obj, b.Value);
        string text = (value != null ? idOf(value) ?? FormatValue(value) : null);
        if (text != null) xml.WriteAttributeString(b.Key, text);
      }
    }

    // Values as text, in the invariant culture

    private static bool IsText(Type type) {
      if (type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(decimal)) return true;
      if (type == typeof(Color) || type == typeof(PointF) || type == typeof(SizeF) || type == typeof(PointF[]) || type == typeof(float[])) return true;
      TypeConverter c = TypeDescriptor.GetConverter(type);
      return c.CanConvertFrom(typeof(string)) && c.CanConvertTo(typeof(string));
    }

    // Numbers as they read back exactly; enums by name; colours by name, else "#AARRGGBB";
    // points and sizes "x y"; arrays of points or numbers as one list, space-separated.
    private static string FormatValue(object value) {
      CultureInfo inv = CultureInfo.InvariantCulture;
      if (value is string) return (string)value;
      if (value is bool) return ((bool)value ? "true" : "false");
      if (value is float) return ((float)value).ToString("R", inv);
      if (value is double) return ((double)value).ToString("R", inv);
      if (value is Enum) return value.ToString();
      if (value.GetType().IsPrimitive || value is decimal) return Convert.ToString(value, inv);
      if (value is Color) {
        Color c = (Color)value;
        if (c.IsEmpty) return "Empty";
        return (c.IsKnownColor ? c.Name : "#" + c.ToArgb().ToString("X8", inv));
      }
      if (value is PointF) return Numbers(((PointF)value).X, ((PointF)value).Y);
      if (value is SizeF) return Numbers(((SizeF)value).Width, ((SizeF)value).Height);
      if (value is PointF[]) return Numbers(((PointF[])value).SelectMany(p => new[] { p.X, p.Y }).ToArray());
      if (value is float[]) return Numbers((float[])value);
      TypeConverter conv = TypeDescriptor.GetConverter(value.GetType());
      if (conv.CanConvertFrom(typeof(string)) && conv.CanConvertTo(typeof(string))) return conv.ConvertToInvariantString(value);
      return null;
    }

    private static string Numbers(params float[] values) {
      return string.Join(" ", values.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
    }

    private static float[] ParseNumbers(string text) {
      return text.Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
        .Select(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
    }

    private static object ParseValue(string text, Type type) {
      CultureInfo inv = CultureInfo.InvariantCulture;
      if (type == typeof(string)) return text;
      if (type == typeof(bool)) return (text.Trim() == "1" || (text.Trim() != "0" && bool.Parse(text.Trim())));
      if (type.IsEnum) return Enum.Parse(type, text, true);
      if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(text, type, inv);
      if (type == typeof(Color)) return ParseColor(text.Trim());
      if (type == typeof(PointF)) { float[] f = ParseNumbers(text); return new PointF(f[0], f[1]); }
      if (type == typeof(SizeF)) { float[] f = ParseNumbers(text); return new SizeF(f[0], f[1]); }
      if (type == typeof(PointF[])) {
        float[] f = ParseNumbers(text);
        PointF[] points = new PointF[f.Length / 2];
        for (int i = 0; i < points.Length; i++) points[i] = new PointF(f[2 * i], f[2 * i + 1]);
        return points;
      }
      if (type == typeof(float[])) return ParseNumbers(text);
      return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
    }

    private static Color ParseColor(string text) {
      if (text.Length == 0 || text == "Empty") return Color.Empty;
      if (text.StartsWith("#")) {
        uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        if (text.Length == 7) argb |= 0xFF000000;
        return Color.FromArgb((int)argb);
      }
      return (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(text);
    }

    private List<KeyValuePair<string, string>> myBindings = new List<KeyValuePair<string, string>>();
  }
}
