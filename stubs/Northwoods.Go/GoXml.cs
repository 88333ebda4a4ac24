// Stand-in for the core diagram library's XML reading and writing (the library itself is not part
// of this kit): a GoXmlReader walks an XML document and hands each element to the transformer
// registered for its name; a GoXmlWriter writes objects, each through the transformer registered
// for its type or, without one, for its nearest base type that has one. A writer's transformer
// writes an object in steps (SkipGeneration, GenerateDefinitions, GenerateElement,
// GenerateAttributes, GenerateBody, GenerateElementFinish); each step does by default what the
// transformer of its type's base type does, so a transformer adds to the one of its base type.
// Shared definitions (a gradient, an image, a port that links refer to) are written once under an
// id that others refer to (FindShared, MakeShared). A GoXmlBindingTransformer binds attributes to
// property paths: it reads an element into a copy of its prototype (a prototype that is not a
// GoObject, a GoDocument, into a new instance that becomes the root), with nested elements read as
// the object's children or, for a tree, linked from the parent's node with a copy of
// TreeLinkPrototype; it writes the bound properties as attributes and, when it handles children,
// the children as nested elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

#if GOWEB
namespace Northwoods.GoWeb.Xml {
#else
namespace Northwoods.Go.Xml {
#endif
  public abstract class GoXmlTransformer {
    public string ElementName { get; set; }

    // The type of the objects that this transformer writes (a binding transformer: its prototype's).
    public Type TransformerType {
      get { return myTransformerType ?? PrototypeType; }
      set { myTransformerType = value; }
    }

    internal virtual Type PrototypeType { get { return null; } }

    // The writer that this transformer was added to.
    public GoXmlWriter Writer { get; internal set; }

    // Makes (or finds) the object for element; parentObject is the object of the nearest
    // enclosing element that made one. A transformer that only writes makes nothing.
    public virtual object Consume(GoXmlReader reader, XmlElement element, object parentObject) {
      return null;
    }

    // The transformer of TransformerType's nearest base type that has one.
    private GoXmlTransformer BaseTransformer {
      get {
        Type t = TransformerType;
        return (Writer != null && t != null ? Writer.FindTransformer(t.BaseType) : null);
      }
    }

    // Writing, in the order the writer calls them. Without a transformer of a base type: nothing
    // is skipped or defined, the element is ElementName (none when that is null) and finishing
    // ends the element that this object's GenerateElement started.

    public virtual bool SkipGeneration(object obj) {
      GoXmlTransformer b = BaseTransformer;
      return (b != null && b.SkipGeneration(obj));
    }

    public virtual void GenerateDefinitions(object obj) {
      GoXmlTransformer b = BaseTransformer;
      if (b != null) b.GenerateDefinitions(obj);
    }

    // Starts the object's element; false: the object writes nothing more.
    public virtual bool GenerateElement(object obj) {
      GoXmlTransformer b = BaseTransformer;
      if (b != null) return b.GenerateElement(obj);
      if (ElementName != null) WriteStartElement(ElementName);
      return true;
    }

    public virtual void GenerateAttributes(object obj) {
      GoXmlTransformer b = BaseTransformer;
      if (b != null) b.GenerateAttributes(obj);
    }

    public virtual void GenerateBody(object obj) {
      GoXmlTransformer b = BaseTransformer;
      if (b != null) b.GenerateBody(obj);
    }

    public virtual void GenerateElementFinish(object obj) {
      GoXmlTransformer b = BaseTransformer;
      if (b != null) b.GenerateElementFinish(obj);
      else Writer.EndObjectElement();
    }

#if GOWEB
    // Where the web flavour's transformers write: this writer always writes through an XmlWriter,
    // never into a DOM element, so WriterElement and XmlDocument stay null.
    public XmlWriter XmlWriter { get { return Writer.XmlWriter; } }
    public XmlElement WriterElement { get { return null; } }
    public XmlDocument XmlDocument { get { return null; } }
#endif

    public void WriteStartElement(string name) { Writer.WriteStartElement(name); }

    public void WriteEndElement() { Writer.WriteEndElement(); }

    public void WriteAttrVal(string name, string value) { Writer.WriteAttrVal(name, value); }

    public void WriteAttrVal(string name, float value) { Writer.WriteAttrVal(name, value); }

    public void WriteTextBody(string text) { Writer.WriteTextBody(text); }

    private Type myTransformerType;
  }

  // What readers and writers share: the transformers, by element name and by type.
  public abstract class GoXmlReaderWriterBase {
    // The name of the root element that is written, and that a reader requires when it is set.
    public string RootElementName { get; set; }

    // Adds the transformers that this reader or writer always has; called once, before the first
    // transformer is added or the first file is read or written, so that transformers added
    // later replace them.
    public virtual void RegisterTransformers() {}

    internal void EnsureRegistered() {
      if (myRegistered) return;
      myRegistered = true;
      RegisterTransformers();
    }

    // Adds t, replacing the transformer of the same element name or, without a name, of the same
    // type.
    public void AddTransformer(GoXmlTransformer t) {
      if (t == null) return;
      EnsureRegistered();
      myTransformers.RemoveAll(x => (t.ElementName != null ? x.ElementName == t.ElementName : x.ElementName == null && x.TransformerType == t.TransformerType));
      myTransformers.Add(t);
      if (this is GoXmlWriter) t.Writer = (GoXmlWriter)this;
      myByType = null;
    }

    // The transformer of that element name, or null.
    public GoXmlTransformer FindTransformer(string elementname) {
      return myTransformers.LastOrDefault(t => t.ElementName == elementname);
    }

    // The transformer of the type, else of its nearest base type that has one, else null; types
    // as the transformers' prototypes are now (the last added wins).
    public GoXmlTransformer FindTransformer(Type type) {
      if (myByType == null) MapTypes();
      GoXmlTransformer t;
      for (; type != null; type = type.BaseType) {
        if (myByType.TryGetValue(type, out t)) return t;
      }
      return null;
    }

    internal IEnumerable<GoXmlTransformer> Transformers { get { return myTransformers; } }

    internal void MapTypes() {
      myByType = new Dictionary<Type, GoXmlTransformer>();
      foreach (GoXmlTransformer t in myTransformers) {
        if (t.TransformerType != null) myByType[t.TransformerType] = t;
      }
    }

    internal GoXmlBindingTransformer TransformerFor(Type type) {
      return FindTransformer(type) as GoXmlBindingTransformer;
    }

    private List<GoXmlTransformer> myTransformers = new List<GoXmlTransformer>();
    private Dictionary<Type, GoXmlTransformer> myByType;
    private bool myRegistered;
  }

  public class GoXmlReader : GoXmlReaderWriterBase {
    public GoXmlReader() {}

    // Where the objects that are read go: a GoDocument, GoLayer or GoGroup. An element whose
    // transformer's prototype is a GoDocument sets it.
    public object RootObject { get; set; }

    // Reads the whole stream and returns RootObject. References by id are resolved once
    // everything is read, since a link may come before or after its ports. The stream is closed
    // once it is read, so a file that was read can be written again.
    public object Consume(Stream stream) {
      XmlDocument doc = new XmlDocument();
      // A text written to a string (declared utf-16) and then stored as UTF-8 reads as what it is.
      MemoryStream data = new MemoryStream();
      using (stream) stream.CopyTo(data);
      data.Position = 0;
      try {
        doc.Load(data);
      } catch (XmlException) {
        data.Position = 0;
        doc.Load(new StreamReader(data, Encoding.UTF8, true));
      }
      if (RootElementName != null && doc.DocumentElement.Name != RootElementName) {
        throw new XmlException("The root element is " + doc.DocumentElement.Name + ", not " + RootElementName);
      }
      myContainer = null;
      EnsureRegistered();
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
      if (bt != null && bt.ConsumesChildren) return;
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

    // The object of that id, or for "id.Name" the port Name of the node of that id.
    internal object FindId(string id) {
      object obj;
      if (myIds.TryGetValue(id, out obj)) return obj;
      int i = id.IndexOf('.');
      GoGroup node = (i > 0 && myIds.TryGetValue(id.Substring(0, i), out obj) ? obj as GoGroup : null);
      return (node != null ? GoXmlBindingTransformer.NamedPort(node, id.Substring(i + 1)) : null);
    }

    // Runs bind after the whole file is read, in the order of the calls.
    internal void Defer(Action bind) { myDeferred.Add(bind); }

    private object myContainer;
    private Dictionary<string, object> myIds = new Dictionary<string, object>();
    private HashSet<GoObject> myTaken = new HashSet<GoObject>();
    private List<Action> myDeferred = new List<Action>();
  }

  public class GoXmlWriter : GoXmlReaderWriterBase {
    public GoXmlWriter() {
      XmlWriterSettings = new XmlWriterSettings();
      XmlWriterSettings.Indent = true;
      XmlWriterSettings.IndentChars = "  ";
      XmlWriterSettings.Encoding = new UTF8Encoding(false);
      XmlWriterSettings.CloseOutput = false;
    }

    // What is written: a GoDocument, or any collection of GoObjects.
    public IEnumerable Objects { get; set; }

    // The namespace of the elements (none when null).
    public string DefaultNamespace { get; set; }

    // Nodes are written before the other objects of the same level.
    public bool NodesGeneratedFirst { get; set; }

    // How XML is written to a path, stream or TextWriter.
    public XmlWriterSettings XmlWriterSettings { get; set; }

    // The XmlWriter being written to, during Generate.
    public XmlWriter XmlWriter { get { return myXml; } }

    // Declares prefix (as in "xlink:href") on the root element.
    public void SetNamespaceUri(string prefix, string uri) {
      myNamespaces[prefix] = uri;
    }

    public string GetNamespaceUri(string prefix) {
      string uri;
      if (prefix == "xml") return "http://www.w3.org/XML/1998/namespace";
      return (myNamespaces.TryGetValue(prefix, out uri) ? uri : null);
    }

    public void Generate(string path) {
      using (StreamWriter output = new StreamWriter(path)) Generate(output);
    }

    // Writes to stream and leaves it open.
    public void Generate(Stream stream) {
      XmlWriterSettings settings = XmlWriterSettings.Clone();
      settings.CloseOutput = false;
      using (XmlWriter xml = XmlWriter.Create(stream, settings)) Generate(xml);
    }

    public void Generate(TextWriter output) {
      using (XmlWriter xml = XmlWriter.Create(output, XmlWriterSettings)) Generate(xml);
    }

    public virtual void Generate(XmlWriter destination) {
      GenerateTo(destination);
    }

    // A new XmlDocument holding what is written (its DOCTYPE kept, no DTD fetched).
    public virtual XmlDocument Generate() {
      MemoryStream mem = new MemoryStream();
      XmlWriterSettings settings = XmlWriterSettings.Clone();
      settings.CloseOutput = false;
      using (XmlWriter xml = XmlWriter.Create(mem, settings)) GenerateTo(xml);
      mem.Position = 0;
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      XmlReaderSettings rs = new XmlReaderSettings();
      rs.DtdProcessing = DtdProcessing.Parse;
      rs.XmlResolver = null;
      using (XmlReader reader = XmlReader.Create(mem, rs)) doc.Load(reader);
      return doc;
    }

    // One root element: RootElementName, else the name of the transformer whose prototype is a
    // GoDocument, else "graph"; in it the root's attributes, the definitions and the objects.
    private void GenerateTo(XmlWriter xml) {
      EnsureRegistered();
      MapTypes();
      myXml = xml;
      myShared.Clear();
      myStarts.Clear();
      myDepth = 0;
      try {
        if (!XmlWriterSettings.OmitXmlDeclaration && xml.WriteState == WriteState.Start) xml.WriteStartDocument();
        // Shared objects are numbered first, so that a link may refer to a port written after it.
        foreach (GoObject obj in TopLevelObjects()) AssignIds(obj);
        GenerateInstructions();
        GoXmlBindingTransformer root = RootTransformer;
        string name = RootElementName ?? (root != null ? root.ElementName : "graph");
        xml.WriteStartElement(name, DefaultNamespace ?? "");
        myDepth++;
        foreach (KeyValuePair<string, string> ns in myNamespaces) xml.WriteAttributeString("xmlns", ns.Key, null, ns.Value);
        GenerateRootAttributes();
        GenerateDefinitions();
        GenerateObjects();
        WriteEndElement();
        xml.Flush();
      } finally {
        myXml = null;
      }
    }

    private GoXmlBindingTransformer RootTransformer {
      get { return Transformers.OfType<GoXmlBindingTransformer>().LastOrDefault(t => t.Prototype is GoDocument); }
    }

    // Processing instructions and DOCTYPE, before the root element.
    protected virtual void GenerateInstructions() {}

    // The bindings of the GoDocument transformer, when Objects is such a document.
    protected virtual void GenerateRootAttributes() {
      GoXmlBindingTransformer root = RootTransformer;
      if (root != null && root.Prototype.GetType().IsInstanceOfType(Objects)) root.WriteBindings(Objects);
    }

    // The definitions of the top-level objects.
    protected virtual void GenerateDefinitions() {
      foreach (GoObject obj in TopLevelObjects()) DefineObject(obj);
    }

    // The top-level objects, nodes first when NodesGeneratedFirst.
    protected virtual void GenerateObjects() {
      foreach (GoObject obj in Ordered(TopLevelObjects())) GenerateObject(obj);
    }

    internal IEnumerable<GoObject> Ordered(IEnumerable<GoObject> objects) {
      if (!NodesGeneratedFirst) return objects;
      return objects.Where(o => o is IGoNode).Concat(objects.Where(o => !(o is IGoNode)));
    }

    private List<GoObject> TopLevelObjects() {
      var list = new List<GoObject>();
      if (Objects != null) list.AddRange(Objects.OfType<GoObject>());
      return list;
    }

    // Writes obj's definitions through the transformer of its type.
    public virtual void DefineObject(object obj) {
      if (obj == null) return;
      GoXmlTransformer t = FindTransformer(obj.GetType());
      if (t != null && !t.SkipGeneration(obj)) t.GenerateDefinitions(obj);
    }

    // Writes obj through the transformer of its type: its element, attributes and body.
    public virtual void GenerateObject(object obj) {
      if (obj == null) return;
      GoXmlTransformer t = FindTransformer(obj.GetType());
      if (t == null || t.SkipGeneration(obj)) return;
      myStarts.Push(myDepth);
      try {
        if (!t.GenerateElement(obj)) return;
        t.GenerateAttributes(obj);
        t.GenerateBody(obj);
        t.GenerateElementFinish(obj);
      } finally {
        myStarts.Pop();
      }
    }

    // Writes obj's attributes as the transformer of type (a brush's, a pen's) writes them.
    public virtual void InvokeGenerateAttributes(Type type, object obj) {
      GoXmlTransformer t = FindTransformer(type);
      if (t != null) t.GenerateAttributes(obj);
    }

    // The id under which obj's shared definition was made, or null.
    public string FindShared(object obj) {
      string id;
      return (obj != null && myShared.TryGetValue(obj, out id) ? id : null);
    }

    // Gives obj a new id (its definition is then written once and referred to by it).
    public string MakeShared(object obj) {
      string id = (myShared.Count + 1).ToString(CultureInfo.InvariantCulture);
      myShared[obj] = id;
      return id;
    }

    // Ends the element that the current object's GenerateElement started, if it did.
    internal void EndObjectElement() {
      if (myStarts.Count > 0 && myDepth > myStarts.Peek()) WriteEndElement();
    }

    // Elements and attributes; a name "prefix:name" is in the namespace given to the prefix.

    public void WriteStartElement(string name) {
      int i = name.IndexOf(':');
      if (i > 0) myXml.WriteStartElement(name.Substring(0, i), name.Substring(i + 1), GetNamespaceUri(name.Substring(0, i)));
      else myXml.WriteStartElement(name, DefaultNamespace ?? "");
      myDepth++;
    }

    public void WriteEndElement() {
      myXml.WriteEndElement();
      myDepth--;
    }

    public void WriteAttrVal(string name, string value) {
      int i = name.IndexOf(':');
      if (i > 0) myXml.WriteAttributeString(name.Substring(0, i), name.Substring(i + 1), GetNamespaceUri(name.Substring(0, i)), value);
      else myXml.WriteAttributeString(name, value);
    }

    public void WriteAttrVal(string name, float value) {
      WriteAttrVal(name, XmlConvert.ToString(value));
    }

    public void WriteTextBody(string text) {
      myXml.WriteString(text ?? "");
    }

    // Objects that others refer to get their ids: those of transformers with
    // IdAttributeUsedForSharedObjects, and nodes whose transformer HandlesNamedPorts.
    private void AssignIds(GoObject obj) {
      GoXmlBindingTransformer t = TransformerFor(obj.GetType());
      if (t == null) return;
      if (t.IdAttributeUsedForSharedObjects || (t.HandlesNamedPorts && obj is GoGroup)) MakeShared(obj);
      if (t.WritesChildrenOf(obj)) {
        foreach (GoObject child in Ordered((GoGroup)obj)) AssignIds(child);
      }
    }

    // How a binding refers to value: the id of a shared object, or "id.Name" for a port that a
    // node with named ports has as its property Name; else null.
    internal string ReferenceTo(object value) {
      string id = FindShared(value);
      if (id != null) return id;
      GoPort port = value as GoPort;
      GoGroup node = (port != null ? port.Parent : null);
      if (node == null) return null;
      GoXmlBindingTransformer t = TransformerFor(node.GetType());
      id = FindShared(node);
      if (t == null || !t.HandlesNamedPorts || id == null) return null;
      string pname = GoXmlBindingTransformer.PortName(node, port);
      return (pname != null ? id + "." + pname : null);
    }

    private XmlWriter myXml;
    private int myDepth;
    private Stack<int> myStarts = new Stack<int>();
    private Dictionary<object, string> myShared = new Dictionary<object, string>(new SameObject());
    private Dictionary<string, string> myNamespaces = new Dictionary<string, string>();
  }

  // Objects compared by identity.
  internal sealed class SameObject : IEqualityComparer<object> {
    public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
    public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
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

    internal override Type PrototypeType { get { return (Prototype is GoObject ? Prototype.GetType() : null); } }

    // Nested elements are children in a tree: each is linked from its parent.
    public bool TreeStructured { get; set; }

    public GoObject TreeLinkPrototype { get; set; }

    // Nested elements are read as this object's children: each object is added to it.
    public bool BodyConsumesChildElements { get; set; }

    // The writer writes this object's children that have transformers as nested elements, and
    // the reader reads nested elements as its children.
    public bool HandlesChildren { get; set; }

    // Nodes are written with an id, and links refer to their ports as "id.Name", Name being the
    // node's property that holds the port ("Port", "TopPort").
    public bool HandlesNamedPorts { get; set; }

    // The nested elements of this object's children carry what the group holds of them: a hidden
    // child is written visible="false" and read back hidden.
    public bool HandlesChildAttributes { get; set; }

    // A collapsed subgraph is written collapsed="true" with its children, and read back collapsed
    // after its children; without this, its children are not written.
    public bool HandlesSubGraphCollapsedChildren { get; set; }

    internal bool ConsumesChildren { get { return BodyConsumesChildElements || HandlesChildren; } }

    internal bool WritesChildrenOf(object obj) {
      GoSubGraph sg = obj as GoSubGraph;
      return (HandlesChildren && obj is GoGroup && (sg == null || sg.IsExpanded || HandlesSubGraphCollapsedChildren));
    }

    // The name of node's property that holds port, or null.
    internal static string PortName(GoGroup node, GoPort port) {
      foreach (PropertyInfo pi in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
        if (typeof(GoPort).IsAssignableFrom(pi.PropertyType) && pi.GetIndexParameters().Length == 0 && pi.GetValue(node, null) == port) return pi.Name;
      }
      return null;
    }

    internal static GoPort NamedPort(GoGroup node, string name) {
      PropertyInfo pi = FindProperty(node.GetType(), name);
      return (pi != null && typeof(GoPort).IsAssignableFrom(pi.PropertyType) ? (GoPort)pi.GetValue(node, null) : null);
    }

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
      if ((IdAttributeUsedForSharedObjects || HandlesNamedPorts) && element.HasAttribute(IdAttribute)) reader.DefineId(element.GetAttribute(IdAttribute), obj);
      // A body's parts are read before the element's own attributes (so that "loc" moves the whole
      // node); a group's children, which are written where they are, after them.
      if (BodyConsumesChildElements) reader.ConsumeChildren(element, obj);
      ReadBindings(reader, element, obj);
      if (!BodyConsumesChildElements && ConsumesChildren) reader.ConsumeChildren(element, obj);
      GoObject goobj = obj as GoObject;
      if (goobj == null) return obj;
      if (part == null) reader.Place(goobj);
      GoXmlBindingTransformer pt = (goobj.Parent != null ? reader.TransformerFor(goobj.Parent.GetType()) : null);
      if (pt != null && pt.HandlesChildAttributes && element.GetAttribute("visible") == "false") goobj.Visible = false;
      if (HandlesSubGraphCollapsedChildren && goobj is GoSubGraph && element.GetAttribute("collapsed") == "true") ((GoSubGraph)goobj).Collapse();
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
      return ((IdAttributeUsedForSharedObjects || HandlesNamedPorts) && attrname == IdAttribute);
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

    // Writing: the element, its id when it is shared, the bound properties as attributes, then
    // the children; nothing of a base type's transformer.

    public override bool SkipGeneration(object obj) { return false; }

    public override void GenerateDefinitions(object obj) {}

    public override bool GenerateElement(object obj) {
      WriteStartElement(ElementName);
      string id = Writer.FindShared(obj);
      if (id != null) WriteAttrVal(IdAttribute, id);
      return true;
    }

    public override void GenerateAttributes(object obj) {
      WriteBindings(obj);
      GoObject goobj = obj as GoObject;
      GoXmlBindingTransformer pt = (goobj != null && goobj.Parent != null ? Writer.TransformerFor(goobj.Parent.GetType()) : null);
      if (pt != null && pt.HandlesChildAttributes && !goobj.Visible) WriteAttrVal("visible", "false");
      GoSubGraph sg = obj as GoSubGraph;
      if (HandlesSubGraphCollapsedChildren && sg != null && !sg.IsExpanded) WriteAttrVal("collapsed", "true");
    }

    public override void GenerateBody(object obj) {
      if (!WritesChildrenOf(obj)) return;
      foreach (GoObject child in Writer.Ordered((GoGroup)obj)) Writer.GenerateObject(child);
    }

    public override void GenerateElementFinish(object obj) {
      WriteEndElement();
    }

    internal void WriteBindings(object obj) {
      foreach (KeyValuePair<string, string> b in myBindings) {
        if (IsIdBinding(b.Key)) continue;
        object value = GetPath(obj, b.Value);
        string text = (value != null ? Writer.ReferenceTo(value) ?? FormatValue(value) : null);
        if (text != null) WriteAttrVal(b.Key, text);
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
