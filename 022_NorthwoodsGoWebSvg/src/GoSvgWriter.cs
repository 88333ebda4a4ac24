using System;
using System.Drawing;
using System.Xml;
using Northwoods.GoWeb;
using Northwoods.GoWeb.Xml;

namespace Northwoods.GoWeb.Svg {
  // Writes a web view's document (or any Objects) as an SVG picture through this part's
  // generators: the view's grid first, then the objects, in an svg element sized to their bounds.
  public class GoSvgWriter : GoXmlWriter {
    public GoSvgWriter() {
      RootElementName = "svg";
      DefaultNamespace = "http://www.w3.org/2000/svg";
      SetNamespaceUri("xlink", "http://www.w3.org/1999/xlink");
    }

    public override void RegisterTransformers() {
      AddTransformer(new GeneratorGoObject());
      AddTransformer(new GeneratorGoShape());
      AddTransformer(new GeneratorGoGrid());
      AddTransformer(new GeneratorGoPort());
      AddTransformer(new GeneratorGoBoxPort());
      AddTransformer(new GeneratorGoGroup());
      AddTransformer(new GeneratorGoButton());
      AddTransformer(new GeneratorGoListGroup());
      AddTransformer(new GeneratorGoControl());
      AddTransformer(new GeneratorGoStroke());
      AddTransformer(new GeneratorGoText());
      AddTransformer(new GeneratorGoImage());
      AddTransformer(new GeneratorImage());
      AddTransformer(new GeneratorPen());
      AddTransformer(new GeneratorSolidBrush());
    }

    // The view whose document is written when Objects is not set, and whose grid is drawn.
    public GoView View { get; set; }

    // Whether objects get the cursor the view shows over them.
    public bool Cursors { get; set; }

    // The area written: the objects' bounds with a margin of 10.
    public RectangleF DocBounds { get; private set; }

    // The id of a selectable object's part, or null.
    public virtual string GetSelectionId(GoObject obj) {
      IGoIdentifiablePart ip = obj as IGoIdentifiablePart;
      return (obj.CanSelect() && ip != null && ip.PartID >= 0 ? XmlConvert.ToString(ip.PartID) : null);
    }

    // The link an object's picture leads to; none here.
    public virtual string GetHref(GoObject obj) {
      return null;
    }

    public override void Generate(XmlWriter destination) {
      Init();
      base.Generate(destination);
    }

    public override XmlDocument Generate() {
      Init();
      return base.Generate();
    }

    private void Init() {
      if (Objects == null) {
        if (View == null) throw new InvalidOperationException("GoSvgWriter.Generate: set View or Objects first");
        Objects = View.Document;
      }
      RectangleF r = RectangleF.Empty;
      foreach (object o in Objects) {
        GoObject obj = o as GoObject;
        if (obj != null) r = (r.IsEmpty ? obj.Bounds : RectangleF.Union(r, obj.Bounds));
      }
      r.Inflate(10, 10);
      DocBounds = r;
    }

    protected override void GenerateRootAttributes() {
      RectangleF r = DocBounds;
      WriteAttrVal("width", r.Width);
      WriteAttrVal("height", r.Height);
      WriteAttrVal("viewBox", XmlConvert.ToString(r.X) + " " + XmlConvert.ToString(r.Y) + " " + XmlConvert.ToString(r.Width) + " " + XmlConvert.ToString(r.Height));
    }

    protected override void GenerateDefinitions() {
      if (View != null) DefineObject(View.Grid);
      base.GenerateDefinitions();
    }

    protected override void GenerateObjects() {
      if (View != null) GenerateObject(View.Grid);
      base.GenerateObjects();
    }
  }
}
