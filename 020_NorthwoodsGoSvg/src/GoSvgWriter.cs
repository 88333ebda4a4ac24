/*
 * Writes a GoDiagram document or view as an SVG document, optionally with embedded JavaScript that
 * adds panning, zooming, tooltips and click or rubber-band selection in the viewer. Each public
 * Generate overload narrows its destination down to an XmlWriter or XmlDocument, runs Init to
 * settle the object collection, visible extent, scale and bounds, and then hands off to the base
 * XML writer, whose overridable hooks here write the doctype, root attributes, definitions and
 * object content. Either View or Objects must be set before generating, and the option properties
 * are read while writing, so they must be set first. The ids written here (GoSvgObjects,
 * GoSvgClipRect, GoSvgPanZoom, GoSvgToolTip, GoSvgRubberBand, GoSvgScaleText and the H-prefixed
 * handle groups) are the names the script looks up, so renaming either side breaks the other.
 */
using Northwoods.Go.Xml;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Northwoods.Go.Svg {
  public class GoSvgWriter : GoXmlWriter {

    // formatting
    bool myFragment;

    /// <summary>
    /// Scripting defaults to on; when it is turned off, the onload call, the script element, the
    /// selection handles, the tooltip, the pan and zoom panel and the rubber band are all left out,
    /// and only static drawing remains.
    /// </summary>
    bool myScripting = true;

    /// <summary>
    /// Starts as an empty string, which means the built-in script is embedded; the setter never
    /// stores null, so the field always holds a string.
    /// </summary>
    string myScriptFile = "";

    /// <summary>
    /// Optional; when present it supplies the objects (its Document), the default extent and scale,
    /// the layers to draw, the background color and image, and the current selection.
    /// </summary>
    GoView myView;

    /// <summary>
    /// When true, view layers (not just document layers) are drawn, and the view's back color and
    /// background image are used for the background.
    /// </summary>
    bool myPaintView = true;

    /// <summary>
    /// When true, DocBounds is the extent itself and every object whose bounds do not intersect it
    /// is skipped in the definitions, the drawn objects and the selection handles.
    /// </summary>
    bool myObjectsLimitedToDocExtent;

    bool myPanAndZoomControls = true;

    bool myToolTips = true;

    bool mySupportsSelection = true;

    bool myCursors;

    RectangleF myDocBounds; // use DocExtent if not Specified, (probably limited) bounds of objects
    RectangleF myDocExtent; // of the GoView
    /// <summary>
    /// Written both into the objects group transform and into the onload call, so the script starts
    /// from the same scale the static drawing uses.
    /// </summary>
    float myDocScale = 1.0F;

    public GoSvgWriter() {
      RootElementName = "svg";
      DefaultNamespace = "http://www.w3.org/2000/svg";
      // The xlink prefix must be registered because the script element, the background image
      // reference and the pan buttons all write xlink:href attributes.
      SetNamespaceUri("xlink", "http://www.w3.org/1999/xlink");
      NodesGeneratedFirst = false;
    }

    /// <summary>
    /// Registers one generator per GoDiagram object kind and per GDI+ drawing resource (pens, the
    /// brush kinds, images), so objects, their pens and brushes, and images each have an SVG
    /// writer.
    /// </summary>
    public override void RegisterTransformers() {
      AddTransformer(new GeneratorGoObject());
      AddTransformer(new GeneratorGoShape());
      AddTransformer(new GeneratorGoGrid());
      AddTransformer(new GeneratorGoPort());
      AddTransformer(new GeneratorGoBasicNode());
      AddTransformer(new GeneratorGoIconicNode());
      AddTransformer(new GeneratorGoTextNode());
      AddTransformer(new GeneratorGoComment());
      AddTransformer(new GeneratorGoLabeledLink());
      AddTransformer(new GeneratorGoSheet());
      AddTransformer(new GeneratorGoStroke());
      AddTransformer(new GeneratorGoText());
      AddTransformer(new GeneratorGoImage());
      AddTransformer(new GeneratorImage());
      AddTransformer(new GeneratorPen());
      AddTransformer(new GeneratorSolidBrush());
      AddTransformer(new GeneratorLinearGradientBrush());
      AddTransformer(new GeneratorHatchBrush());
      AddTransformer(new GeneratorTextureBrush());
      AddTransformer(new GeneratorPathGradientBrush());
    }

    public bool Fragment {
      get { return myFragment; }
      // Keeps OmitXmlDeclaration in step with the flag; Init sets it again just before writing,
      // and GenerateInstructions also drops the doctype for a fragment, so a fragment can be
      // embedded in another XML document.
      set { myFragment = value; XmlWriterSettings.OmitXmlDeclaration = value; }
    }

    public bool Scripting {
      get { return myScripting; }
      set { myScripting = value; }
    }

    // Specifies a ".js" script file, or if a zero length string, use a built-in set of scripts
    public String ScriptFile {
      get { return myScriptFile; }
      // A null assignment is ignored rather than stored, so an empty string remains the way to ask
      // for the built-in script.
      set { if (value != null) myScriptFile = value; }
    }

    public GoView View {
      get { return myView; }
      set { myView = value; }
    }

    public bool PaintView {
      get { return myPaintView; }
      set { myPaintView = value; }
    }

    public bool ObjectsLimitedToDocExtent {
      get { return myObjectsLimitedToDocExtent; }
      set { myObjectsLimitedToDocExtent = value; }
    }

    public bool PanAndZoomControls {
      get { return myPanAndZoomControls; }
      set { myPanAndZoomControls = value; }
    }

    public bool ToolTips {
      get { return myToolTips; }
      set { myToolTips = value; }
    }

    public bool SupportsSelection {
      get { return mySupportsSelection; }
      set { mySupportsSelection = value; }
    }

    public bool Cursors {
      get { return myCursors; }
      set { myCursors = value; }
    }

    internal RectangleF DocBounds {
      get { return myDocBounds; }
      set { myDocBounds = value; }
    }
    internal RectangleF DocExtent {
      get { return myDocExtent; }
      set { myDocExtent = value; }
    }
    internal float DocScale {
      get { return myDocScale; }
      set { myDocScale = value; }
    }

    /// <summary>
    /// Uses the View's extent and scale, or the defaults Init picks without a View; the file is
    /// created or overwritten and closed when done.
    /// </summary>
    public void Generate(String path) {
      using (StreamWriter sw = new StreamWriter(path)) {
        Generate(sw);
      }
    }

    public void Generate(RectangleF docExtent, float docScale, String path) {
      using (StreamWriter sw = new StreamWriter(path)) {
        Generate(docExtent, docScale, sw);
      }
    }

    public void Generate(RectangleF docExtent, float docScale, Stream stream) {
      // Disposing the StreamWriter also closes the caller's stream, so the stream cannot be
      // written to after this returns.
      using (StreamWriter sw = new StreamWriter(stream)) {
        Generate(docExtent, docScale, sw);
      }
    }

    public void Generate(RectangleF docExtent, float docScale, TextWriter destination) {
      // Uses the writer's XmlWriterSettings, which is why Fragment and Init change
      // OmitXmlDeclaration on that settings object rather than on the created writer.
      using (XmlWriter xw = XmlWriter.Create(destination, XmlWriterSettings)) {
        Generate(docExtent, docScale, xw);
      }
    }

    public override void Generate(XmlWriter destination) {
      // Passing false makes Init take extent and scale from View; with no View, the extent is
      // GoObject.NullRect and the scale 1.
      Init(false, GoObject.NullRect, 1.0F);
      base.Generate(destination);
    }

    public void Generate(RectangleF docExtent, float docScale, XmlWriter destination) {
      // Passing true makes the given extent and scale win even when a View is set, and with
      // ObjectsLimitedToDocExtent the same rectangle is used for filtering.
      Init(true, docExtent, docScale);
      base.Generate(destination);
    }

    public override XmlDocument Generate() {
      Init(false, GoObject.NullRect, 1.0F);
      return base.Generate();
    }

    public XmlDocument Generate(RectangleF docExtent, float docScale) {
      Init(true, docExtent, docScale);
      return base.Generate();
    }

    /// <summary>
    /// Fixes per-run state before the base writer starts: which objects to render, the extent and
    /// scale for the clip and transform, and DocBounds for filtering; it must run before any hook
    /// since they all read these values.
    /// </summary>
    void Init(bool specified, RectangleF docExtent, float docScale) {
      // Objects left unset fall back to the View's document; with neither set there is nothing to
      // render, so generation fails with InvalidOperationException before anything is written.
      if (Objects == null) {
        if (View != null) {
          Objects = View.Document;
        } else {
          throw new InvalidOperationException("GoSvgWriter.Generate: no Objects to render--set GoSvgWriter.View or GoSvgWriter.Objects first");
        }
      }
      if (View != null && !specified) {
        DocExtent = View.DocExtent;
        DocScale = View.DocScale;
      } else {
        DocExtent = docExtent;
        DocScale = docScale;
      }
      // DocBounds is used in the shown code only for intersection tests when this flag is on, so
      // limiting means reusing the extent as the filter rectangle.
      if (ObjectsLimitedToDocExtent) {
        if (View != null && !specified) {
          DocBounds = View.DocExtent;
        } else {
          DocBounds = docExtent;
        }
      } else {
        // decide how big the svg element should be
        new GoCollection();
        // Unions the bounds of every GoObject in Objects; other items in the collection are
        // ignored. For example bounds (0,0,50,50) and (100,20,30,30) give (0,0,130,50).
        RectangleF r = new RectangleF();
        bool first = true;
        foreach (object o in Objects) {
          GoObject obj = o as GoObject;
          if (obj != null) {
            if (first) {
              first = false;
              r = obj.Bounds;
            } else {
              r = RectangleF.Union(r, obj.Bounds);
            }
          }
        }
        // No GoObject was found, so there are no bounds to union; the View's extent is used, or
        // without a View a fixed square from -1000 to 2000 on each axis.
        if (first) {
          if (View != null) {
            DocBounds = View.DocExtent;
          } else {
            DocBounds = new RectangleF(-1000, -1000, 3000, 3000);
          }
        } else {
          // Inflate grows each side by 100, so the union (0,0,130,50) becomes (-100,-100,330,250),
          // leaving a margin around the outermost objects.
          r.Inflate(100, 100);
          DocBounds = r;
        }
      }
      // doctype and XML declaration
      XmlWriterSettings.OmitXmlDeclaration = Fragment;
    }

    protected override void GenerateInstructions() {
      XmlWriter xw = XmlWriter;
      // The doctype names the SVG 1.0 DTD; it is skipped for a fragment, which must not carry a
      // doctype in the middle of another document.
      if (xw != null && !Fragment) {
        xw.WriteDocType("svg", "-//W3C//DTD SVG 20010904//EN", "http://www.w3.org/TR/2001/REC-SVG-20010904/DTD/svg10.dtd", null);
      }
    }

    protected override void GenerateRootAttributes() {
      if (Scripting) {
        // XmlConvert formats the scale culture-independently, so the script always receives a
        // period as decimal separator, e.g. goSvgInit(evt,1.5); goSvgInit is defined in the
        // embedded script, so a custom ScriptFile has to define it too.
        WriteAttrVal("onload", "goSvgInit(evt," + XmlConvert.ToString(DocScale) + ")");
      }
    }

    /// <summary>
    /// Prefers the View's document; otherwise looks only at the first item of Objects and takes its
    /// document directly or through its view, returning null if that item is not a GoObject or
    /// belongs to neither.
    /// </summary>
    GoDocument GetDocument() {
      GoDocument doc = null;
      if (View != null) {
        doc = View.Document;
      }
      if (doc == null) {
        // Objects is non-null here because Init has already run, either finding it set, taking
        // View.Document, or throwing.
        IEnumerator e = Objects.GetEnumerator();
        if (e.MoveNext()) {
          GoObject obj = e.Current as GoObject;
          if (obj != null) {
            if (obj.IsInDocument) {
              doc = obj.Document;
            } else if (obj.IsInView) {
              doc = obj.View.Document;
            }
          }
        }
      }
      return doc;
    }

    protected override void GenerateDefinitions() {
      // scripting definitions
      GoDocument doc = GetDocument();
      // A non-empty document name becomes the SVG title, which viewers typically show as the
      // document title.
      if (doc != null && doc.Name.Length > 0) {
        WriteStartElement("title");
        WriteTextBody(doc.Name);
        WriteEndElement();
      }
      // The script element goes before defs and the objects, so its functions exist by the time
      // the root's onload handler calls goSvgInit.
      GenerateScript();
      // object definitions
      WriteStartElement("defs");
      // Each object gets a chance to write shared definitions, such as brushes or images, which
      // the drawn objects later reference by id.
      foreach (GoObject obj in Objects) {
        if (ObjectsLimitedToDocExtent) {
          if (!DocBounds.IntersectsWith(obj.Bounds)) continue;
        }
        DefineObject(obj);
      }
      // clip path
      RectangleF r = DocExtent;
      // The clip rectangle holds DocExtent; the script reads its x, y, width and height at load as
      // the initial pan position and visible size, and rewrites them whenever the user pans or
      // zooms, so the ids must match the script.
      WriteStartElement("clipPath");
      WriteAttrVal("id", "GoSvgClip");
      WriteStartElement("rect");
      WriteAttrVal("id", "GoSvgClipRect");
      WriteAttrVal("x", XmlConvert.ToString(r.X));
      WriteAttrVal("y", XmlConvert.ToString(r.Y));
      WriteAttrVal("width", XmlConvert.ToString(r.Width));
      WriteAttrVal("height", XmlConvert.ToString(r.Height));
      WriteEndElement();
      WriteEndElement();
      // end definitions
      WriteEndElement();
    }
    /// <summary>
    /// Writes one group holding everything drawn from the diagram, then the selection handles
    /// inside it, then closes it and adds the controls after it so they paint on top and are not
    /// clipped or transformed.
    /// </summary>
    protected override void GenerateObjects() {
      // group for all objects in the view
      WriteStartElement("g");
      WriteAttrVal("id", "GoSvgObjects");
      WriteAttrVal("clip-path", "url(#GoSvgClip)");
      RectangleF r = DocExtent;
      // Maps document coordinates into the SVG viewport: with DocExtent at (50,20) and scale 2
      // this writes scale(2) translate(-50,-20), so the document point (50,20) lands at the top
      // left; goSvgUpdate rebuilds the same form when panning and zooming.
      WriteAttrVal("transform", "scale(" + XmlConvert.ToString(DocScale) + ") translate(" + XmlConvert.ToString(-r.X) + "," + XmlConvert.ToString(-r.Y) + ")");
      // Default text and image settings are written only when a View exists, taking GoText's
      // default font family and size in points.
      if (View != null) {
        WriteAttrVal("text-rendering", "optimizeLegibility");
        WriteAttrVal("image-rendering", "optimizeQuality");
        WriteAttrVal("font-family", GoText.DefaultFontFamilyName);
        WriteAttrVal("font-size", XmlConvert.ToString(GoText.DefaultFontSize) + "pt");
      }

      GoDocument doc = GetDocument();
      Color bg = Color.Empty;
      if (doc != null) {
        bg = doc.PaperColor;
      }
      // The document's paper color wins; the view's back color is used only if the paper color is
      // empty and PaintView is on, and white is the last fallback.
      if (bg == Color.Empty && View != null && PaintView) {
        bg = View.BackColor;
      }
      if (bg == Color.Empty) {
        bg = Color.White;
      }
      // background rectangle
      WriteStartElement("rect");
      // The rectangle is far larger than any diagram, so together with the group's clip path it
      // fills exactly the visible extent at any pan position or zoom level.
      WriteAttrVal("x", "-9.9e8");
      WriteAttrVal("y", "-9.9e8");
      WriteAttrVal("width", "9.9e9");
      WriteAttrVal("height", "9.9e9");
      WriteAttrVal("fill", "rgb(" + XmlConvert.ToString(bg.R) + "," + XmlConvert.ToString(bg.G) + "," + XmlConvert.ToString(bg.B) + ")");
      WriteEndElement();
      // the objects in View.Layers
      if (View != null) {
        // Drawn before any layer, so the background image lies under every object.
        GenerateBackgroundDecoration();
        foreach (GoLayer layer in View.Layers) {
          // Document layers are always drawn; view layers only when PaintView is on.
          if (!layer.IsInView || PaintView) {  // only visible objects
            foreach (GoObject obj in layer) {
              if (ObjectsLimitedToDocExtent) {
                if (!DocBounds.IntersectsWith(obj.Bounds)) continue;
              }
              if (layer.IsInView) {
                // When the script will manage selection, handles already present in view layers
                // are skipped, since GenerateSelectionHandles writes its own handles for every
                // selectable object and they would otherwise appear twice.
                if (!SupportsSelection || !Scripting || !(obj is IGoHandle)) { // handles are output later, iff GenerateSelectionHandles
                  GenerateObject(obj);
                }
              } else {
                // A document-layer object is written only if it is also in Objects, so a subset
                // can be exported while layer order still sets the drawing order; the check is a
                // linear search of Objects for each object.
                if (IsInCollection(Objects, obj)) {
                  GenerateObject(obj);
                }
              }
            }
          }
        }
      } else {
        // Without a View there are no layers, so objects are written in the order Objects
        // enumerates them.
        foreach (GoObject obj in Objects) {
          if (ObjectsLimitedToDocExtent) {
            if (!DocBounds.IntersectsWith(obj.Bounds)) continue;
          }
          GenerateObject(obj);
        }
      }


      // Runs while the objects group is still open, so the handles share its clip and transform
      // and line up with their objects.
      GenerateSelectionHandles(); // selection handles, per object

      WriteEndElement();

      RenderControlsAndForms();
    }

    /// <summary>
    /// Subclasses can override this to add their own controls; anything written here follows the
    /// objects group, so it is not moved by pan and zoom.
    /// </summary>
    protected virtual void RenderControlsAndForms() {
      RenderPanAndZoomControls();  // pan and zoom controls, using transform
      RenderToolTip();  // tooltip
      RenderRubberBand(); // initially hidden rubber band
    }

    /// <summary>
    /// Compares references only, so an equal but distinct object is not counted as present.
    /// </summary>
    bool IsInCollection(IEnumerable coll, object obj) {
      foreach (object i in coll) { if (i == obj) return true; }
      return false;
    }

    protected virtual void GenerateBackgroundDecoration() {
      if (!PaintView) return;
      if (View == null) return;
      Image bg = View.BackgroundImage;
      if (bg != null) {
        // background image
        // An image already shared is defined only once and then referenced by name.
        DefineObject(bg);
        // The use element refers to the image by the name FindShared returns, prefixed with S.
        string name = FindShared(bg);
        WriteStartElement("use");
        WriteAttrVal("xlink:href", "#S" + name);
        WriteEndElement();
      }
    }

    /// <summary>
    /// Handles are only useful to the script, so nothing is written without scripting, selection
    /// support and a View.
    /// </summary>
    protected virtual void GenerateSelectionHandles() {
      if (!Scripting) return;
      if (!SupportsSelection) return;
      if (View == null) return;
      // One GoSelection is reused for every object; each object's handles are added and then
      // removed again, so handles never accumulate across objects.
      GoSelection sel = new GoSelection(View);
      if (View != null) {
        // Walks View.Document, not Objects, so every selectable document object gets a handle
        // group, subject only to the extent filter.
        foreach (GoObject obj in View.Document) {
          if (ObjectsLimitedToDocExtent) {
            if (!DocBounds.IntersectsWith(obj.Bounds)) continue;
          }
          GenerateSelectionHandles(obj, sel);
        }
      } else {
        foreach (object o in Objects) {
          GoObject obj = o as GoObject;
          if (obj != null && obj.IsInDocument) {
            if (ObjectsLimitedToDocExtent) {
              if (!DocBounds.IntersectsWith(obj.Bounds)) continue;
            }
            GenerateSelectionHandles(obj, sel);
          }
        }
      }
    }

    void GenerateSelectionHandles(GoObject obj, GoSelection sel) {
      // Objects that cannot be viewed get no handles at all.
      if (!obj.CanView()) return;
      string id = GetSelectionId(obj);
      // A null or empty id means the object is not selectable or has no part id, so no handle
      // group is written; for a written group the script pairs it, by the shared id, with the
      // element whose id starts with I.
      if (id != null && id != "") {
        WriteStartElement("g");
        WriteAttrVal("id", "H" + id);
        GoView v = View;
        // Only objects selected in the View when exporting start with visible handles; at load the
        // script treats every element whose handle group is displayed as already selected.
        if (v == null || !v.Selection.Contains(obj)) {
          WriteAttrVal("display", "none");
        }
        // draw the selection handles(all in a cumulative GoSelection)
        GoObject o = obj.SelectionObject;
        if (o != null) {
          // The object asks its selection object to create handles in the temporary selection, and
          // those handle objects are written through the normal generators.
          o.AddSelectionHandles(sel, obj);
          foreach (GoObject h in sel.GetHandleEnumerable(o)) {
            GenerateObject(h);
          }
          // Removing the handles here keeps the temporary selection empty for the next object and
          // leaves no handles attached once the export finishes.
          o.RemoveSelectionHandles(sel);
        }
        WriteEndElement();
      }
    }

    /// <summary>
    /// Returns the part id as a string for a selectable object with PartID of 0 or more; a
    /// non-selectable object, one that is not an IGoIdentifiablePart, or a negative PartID gives
    /// null. Overrides can supply other ids, but they must match the ids written on the selectable
    /// elements.
    /// </summary>
    public virtual string GetSelectionId(GoObject obj) {
      if (!obj.CanSelect()) return null;
      IGoIdentifiablePart ip = obj as IGoIdentifiablePart;
      if (ip != null && ip.PartID >= 0) return XmlConvert.ToString(ip.PartID);
      return null;
    }

    /// <summary>
    /// Returns null for every object; subclasses may override it to give an object a link.
    /// </summary>
    public virtual string GetHref(GoObject obj) {
      return null;
    }

    /// <summary>
    /// Writes a small panel of eight pan arrows, a reset square and zoom buttons; it starts hidden
    /// and goSvgInit removes the display attribute, so the panel shows up only when the script
    /// runs.
    /// </summary>
    protected virtual void RenderPanAndZoomControls() {
      if (!Scripting) return;
      if (!PanAndZoomControls) return;
      // pan and zoom group
      WriteStartElement("g");
      WriteAttrVal("id", "GoSvgPanZoom");
      WriteAttrVal("display", "none");

      WriteStartElement("defs");
      // One arrow (a black triangle pointing up with a white outline) is defined once and reused
      // by each pan button, with rotation turning it toward that button's direction.
      WriteStartElement("g");
      WriteAttrVal("id", "GoSvgPanZoomButton");
      WriteStartElement("path");
      WriteAttrVal("style", "fill:black");
      WriteAttrVal("d", "M0 -7 L7 5 -7 5 0 -7");
      WriteEndElement();
      WriteStartElement("path");
      WriteAttrVal("style", "fill:none;stroke:white");
      WriteAttrVal("d", "M0 -5 L5 4 -5 4 0 -5");
      WriteEndElement();
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("rect");
      WriteAttrVal("fill", "white");
      WriteAttrVal("stroke", "black");
      WriteAttrVal("width", "75");
      WriteAttrVal("height", "50");
      WriteEndElement();

      WriteStartElement("g");
      // The eight arrows sit on a 3 by 3 grid at 10, 25 and 40, and each rotation matches its pan
      // step: rotate(-45) at the top left pans by (-1,-1), rotate(90) at the right pans by (1,0),
      // and so on around the ring.
      WriteAttrVal("transform", "translate(10, 10) rotate(-45)");
      // goAR starts auto-repeat: the action runs after 300 ms and then every 100 ms with a growing
      // step of 1, 3, 5 and so on, and once more when the button is released, so a quick click
      // pans by one unit.
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(-1, -1)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(25, 10) rotate(0)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(0, -1)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(40, 10) rotate(45)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(1, -1)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(40, 25) rotate(90)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(1, 0)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(40, 40) rotate(135)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(1, 1)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(25, 40) rotate(180)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(0, 1)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(10, 40) rotate(225)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(-1, 1)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(10, 25) rotate(270)");
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgPan(-1, 0)')");
      WriteStartElement("use");
      WriteAttrVal("xlink:href", "#GoSvgPanZoomButton");
      WriteEndElement();
      WriteEndElement();

      // The centre square resets pan and zoom on click; a mouse-down on it reaches goSvgMouseDown,
      // which drags the whole panel, because the panel is a direct child of the root element.
      WriteStartElement("g");
      WriteAttrVal("transform", "translate(18, 18)");
      WriteAttrVal("onmousedown", "goSvgMouseDown(evt)");
      WriteAttrVal("onclick", "goSvgReset()");
      WriteStartElement("rect");
      WriteAttrVal("style", "fill:white;stroke:black");
      WriteAttrVal("width", "14");
      WriteAttrVal("height", "14");
      WriteEndElement();
      WriteStartElement("rect");
      WriteAttrVal("style", "fill:none;stroke:black");
      WriteAttrVal("x", "2");
      WriteAttrVal("y", "2");
      WriteAttrVal("width", "10");
      WriteAttrVal("height", "10");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(60, 11)");
      // Each repeat multiplies the scale by 1 + 0.01 × step, e.g. 1.03 at step 3; goSvgSetScale
      // rejects scales at or below 0.001 or at or above 100, snaps values between 0.995 and 1.005
      // to exactly 1, and divides the visible size by the same ratio.
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgZoom(1.01)')");
      WriteStartElement("circle");
      WriteAttrVal("style", "fill:white;stroke:black");
      WriteAttrVal("r", "8");
      WriteEndElement();
      WriteStartElement("rect");
      WriteAttrVal("style", "fill:black");
      WriteAttrVal("x", "-6");
      WriteAttrVal("y", "-2");
      WriteAttrVal("width", "12");
      WriteAttrVal("height", "4");
      WriteEndElement();
      WriteStartElement("rect");
      WriteAttrVal("style", "fill:black");
      WriteAttrVal("x", "-2");
      WriteAttrVal("y", "-6");
      WriteAttrVal("width", "4");
      WriteAttrVal("height", "12");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(60, 30)");
      WriteAttrVal("style", "color:gray");
      WriteAttrVal("font-size", "8pt");
      WriteAttrVal("text-anchor", "middle");
      WriteAttrVal("onclick", "goSvgSetScale(1)");
      WriteStartElement("text");
      WriteAttrVal("id", "GoSvgScaleText");
      // The text must start with a child text node, because goSvgUpdate overwrites firstChild's
      // value with the first four characters of the scale; clicking the label sets the scale back
      // to 1.
      WriteTextBody("1");
      WriteEndElement();
      WriteEndElement();

      WriteStartElement("g");
      WriteAttrVal("transform", "translate(60, 40)");
      // The minus button uses the factor 0.99, so each repeat lowers the scale by 0.01 × step.
      WriteAttrVal("onmousedown", "goAR(evt, 'goSvgZoom(0.99)')");
      WriteStartElement("circle");
      WriteAttrVal("style", "fill:white;stroke:black");
      WriteAttrVal("r", "8");
      WriteEndElement();
      WriteStartElement("rect");
      WriteAttrVal("style", "fill:black");
      WriteAttrVal("x", "-6");
      WriteAttrVal("y", "-2");
      WriteAttrVal("width", "12");
      WriteAttrVal("height", "4");
      WriteEndElement();
      WriteEndElement();

      WriteEndElement();
    }

    /// <summary>
    /// Writes one shared tooltip box, hidden until the script fills it; elements with a title child
    /// show it about one second after the pointer enters them, placed 10 units left of and below
    /// the pointer.
    /// </summary>
    protected virtual void RenderToolTip() {
      if (!Scripting) return;
      if (!ToolTips) return;
      // tool tip group
      WriteStartElement("g");
      WriteAttrVal("id", "GoSvgToolTip");
      WriteAttrVal("display", "none");
      WriteAttrVal("onmouseover", "goTTShow(evt)");
      WriteAttrVal("onmouseout", "goTTHide(evt)");
      WriteStartElement("rect");
      WriteAttrVal("id", "GoSvgToolTipRect");
      WriteAttrVal("fill", "rgb(255,255,220)");
      WriteAttrVal("stroke", "rgb(0,0,0)");
      // Only the height is fixed; the script sets the width to the text's length plus twice the
      // text's x offset, i.e. 5 units of padding each side.
      WriteAttrVal("height", "20");
      WriteEndElement();
      WriteStartElement("text");
      WriteAttrVal("id", "GoSvgToolTipText");
      WriteAttrVal("x", "5");
      WriteAttrVal("y", "14");
      // A placeholder text node must exist because the script replaces the text element's first
      // child with the new title text.
      WriteTextBody("ttt");
      WriteEndElement();
      WriteEndElement();
    }

    /// <summary>
    /// The rubber band stays hidden until a drag starts on the background; on mouse-up its box is
    /// converted to document coordinates and every selectable element lying wholly inside is added
    /// to the selection. For example, with scale 2 and pan position (100,50), a band at
    /// (20,10,60,40) selects within (110,55,30,20).
    /// </summary>
    protected virtual void RenderRubberBand() {
      if (!Scripting) return;
      if (!SupportsSelection) return;
      // rubber band
      WriteStartElement("g");
      WriteAttrVal("id", "GoSvgRubberBand");
      WriteAttrVal("display", "none");
      WriteStartElement("rect");
      WriteAttrVal("id", "GoSvgRubberBandRect");
      WriteAttrVal("fill", "none");
      WriteAttrVal("stroke", "gray");
      WriteEndElement();
      WriteEndElement();
    }

    /// <summary>
    /// A non-empty ScriptFile is linked by xlink:href instead of embedded, so that file must define
    /// goSvgInit and every function the handlers written here call.
    /// </summary>
    protected virtual void GenerateScript() {
      if (!Scripting) return;
      string src = ScriptFile;
      if (src == null) return;
      WriteStartElement("script");
      if (src != "") {
        WriteAttrVal("xlink:href", src);
      } else {
        WriteTextBody(@"
var goSvgDoc = null;
var goSvgRoot = null;
var goSvgObjects = null;
var goSvgXPos = 0;
var goSvgYPos = 0;
var goSvgWSize = 100;
var goSvgHSize = 100;
var goSvgScale = 1;
var goSvgInitXPos = 0;
var goSvgInitYPos = 0;
var goSvgInitWSize = 100;
var goSvgInitHSize = 100;
var goSvgInitScale = 1;
var goSvgEventX = 0;
var goSvgEventY = 0;

function goSvgInit(e,s) {
  var t = e.target;
  if (t.nodeType != 9)
    goSvgDoc = t.ownerDocument;
  else
    goSvgDoc = t;
  goSvgRoot = goSvgDoc.documentElement;
  goSvgObjects = goSvgDoc.getElementById('GoSvgObjects');
  var cr = goSvgDoc.getElementById('GoSvgClipRect');
  if (cr != null) {
    if (cr.hasAttribute('x')) goSvgXPos = parseFloat(cr.getAttribute('x'));
    if (cr.hasAttribute('y')) goSvgYPos = parseFloat(cr.getAttribute('y'));
    if (cr.hasAttribute('width')) goSvgWSize = parseFloat(cr.getAttribute('width'));
    if (cr.hasAttribute('height')) goSvgHSize = parseFloat(cr.getAttribute('height'));
  }
  goSvgScale = s;
  goSvgInitXPos = goSvgXPos; goSvgInitYPos = goSvgYPos; goSvgInitWSize = goSvgWSize; goSvgInitHSize = goSvgHSize; goSvgInitScale = s;
  goSvgRoot.addEventListener('mousedown', goSvgBackgroundMouseDown, false);
  goSvgRoot.addEventListener('mousemove', goSvgMouseMove, false);
  goSvgRoot.addEventListener('mouseup', goSvgMouseUp, false);
  goSvgInitObjects(goSvgObjects);
  var pz = goSvgDoc.getElementById('GoSvgPanZoom');
  if (pz != null) {
    pz.removeAttribute('display');
    goSvgInitForm(pz);
    goSvgRoot.setAttribute('zoomAndPan', 'disable');
  }
  goSvgUpdate();
  if (typeof InitializeForms == 'function') InitializeForms();
  if (typeof UpdateForms == 'function') UpdateForms();
}
function goSvgReset() {
  goSvgXPos = goSvgInitXPos; goSvgYPos = goSvgInitYPos; goSvgWSize = goSvgInitWSize; goSvgHSize = goSvgInitHSize; goSvgScale = goSvgInitScale;
  if (goTTTimer != null) clearTimeout(goTTTimer);
  goTTTitle = null;
  if (goARTimer != null) clearTimeout(goARTimer);
  goARTimer = null;
  goSvgMoving = null;
  goSvgUpdate();
}

function goSvgInitObjects(elt) {
  if (elt.nodeType == 1) {
    var c = elt.childNodes;
    for (var i = 0; i < c.length; i++) {
      goSvgInitObjects(c.item(i));
    }
  }
  if (goIsSelectable(elt)) {
    elt.addEventListener('mousedown', goSvgMouseDown, false);
    var h = goFindHandles(elt);
    if (h != null && goIsDisplayed(h)) goSelectionAdd(elt);
  }
  if (goTTTitleOf(elt) != null) {
    elt.addEventListener('mouseover', goTTShow, false);
    elt.addEventListener('mouseout', goTTHide, false);
  }
}

function goSvgInitForm(form) {
  var controls = form.childNodes;
  for (var i = 0; i < controls.length; i++) {
    var c = controls.item(i);
    if (c.nodeType == 1) {
      c.addEventListener('mousedown', goSvgMouseDown, false);
    }
  }
}

function goSvgGetEventViewPoint(evt) {
  var s = goSvgRoot.currentScale;
  var t = goSvgRoot.currentTranslate;
  goSvgEventX = (evt.clientX - t.x) / s;
  goSvgEventY = (evt.clientY - t.y) / s;
}

function goSvgUpdate() {
  goTTLastTitle = null;
  var cr = goSvgDoc.getElementById('GoSvgClipRect');
  if (cr != null) {
    cr.setAttribute('x', goSvgXPos);
    cr.setAttribute('y', goSvgYPos);
    cr.setAttribute('width', goSvgWSize);
    cr.setAttribute('height', goSvgHSize);
  }
  var t = goSvgDoc.getElementById('GoSvgScaleText');
  if (t != null) {
    var tn = t.firstChild;
    tn.nodeValue = goSvgScale.toString().substring(0,4);
  }
  var g = goSvgDoc.getElementById('GoSvgObjects');
  if (g != null) {
    var x = -goSvgXPos;
    var y = -goSvgYPos;
    g.setAttribute('transform', 'scale(' + goSvgScale + ') translate(' + x + ',' + y + ')' );
  }
}

// tooltips
var goTTLastTitle = null;
var goTTTimer = null;
var goTTTitle = null;
var goTTX = 0;
var goTTY = 0;
function goTTShow(e) {
  var tt = goSvgDoc.getElementById('GoSvgToolTip');
  if (tt != null) {
    var title = goTTTitleOf(e.currentTarget);
    if (title != null) {
      var ttText = goSvgDoc.getElementById('GoSvgToolTipText');
      if (ttText != null && goTTLastTitle != title) {
        goTTTitle = title;
        goSvgGetEventViewPoint(e);
        goTTX = goSvgEventX-10;
        goTTY = goSvgEventY+10;
        goTTTimer = setTimeout('goTTTimeout()', 1000);
      }
    }
  }
}
function goTTTitleOf(elt) {
  if (elt.nodeType == 1) {
    var c = elt.childNodes;
    for (var i = 0; i < c.length; i++) {
      if (c.item(i).nodeType == 1 && c.item(i).nodeName == 'title') {
        return c.item(i);
      }
    }
  }
  return null;
}
function goTTTimeout() {
  var tt = goSvgDoc.getElementById('GoSvgToolTip');
  if (tt != null) {
    var title = goTTTitle;
    if (title != null) {
      var ttText = goSvgDoc.getElementById('GoSvgToolTipText');
      if (ttText != null && goTTLastTitle != title) {
        goTTLastTitle = title;
        var newtextnode = goSvgDoc.createTextNode(goTTTextOf(title));
        ttText.replaceChild(newtextnode, ttText.firstChild);
        var ttRect = goSvgDoc.getElementById('GoSvgToolTipRect');
        if (ttRect != null) {
          ttRect.setAttribute('width', ttText.getComputedTextLength() + 2*parseFloat(ttText.getAttribute('x')));
        }
        tt.setAttribute('transform', 'translate(' + goTTX + ',' + goTTY + ')');
      }
    }
    tt.setAttribute('display', 'inherit')
  }
}
function goTTTextOf(elt) {
  var c = elt.childNodes;
  for (var i = 0; c && i < c.length; i++)
    if (c.item(i).nodeType == 3)
      return c.item(i).nodeValue;
  return '';
}
function goTTHide(e) {
  if (goTTTimer != null) clearTimeout(goTTTimer);
  goTTTitle = null;
  goTTLastTitle = null;
  var tt = goSvgDoc.getElementById('GoSvgToolTip');
  if (tt != null) {
    tt.setAttribute('display', 'none')
  }
}

// pan and zoom
function goSvgPan(x, y) {
  var nx = goSvgXPos + x*goARStep;
  var ny = goSvgYPos + y*goARStep;
  goSvgSetPosition(nx, ny);
}
function goSvgSetPosition(x, y) {
  goSvgXPos = x;
  goSvgYPos = y;
  goSvgUpdate();
}
function goSvgZoom(f) {
  var f2 = 1 + ((f-1)*goARStep);
  var s = goSvgScale * f2;
  goSvgSetScale(s);
}
function goSvgSetScale(s) {
  if (s <= 0.001 || s >= 100) return;
  var olds = goSvgScale;
  if (s > 0.995 && s < 1.005) {
    goSvgScale = 1;
  } else {
    goSvgScale = s;
  }
  goSvgWSize = goSvgWSize * olds / goSvgScale;
  goSvgHSize = goSvgHSize * olds / goSvgScale;
  goSvgUpdate();
}

// AutoRepeat functionality
var goARTimer = null;
var goARButton = null;
var goARStep = 1;
function goAR(e, a) {
  e.stopPropagation();
  goSvgMoving = null;
  goARButton = e.currentTarget;
  goARButton.goAction = a;
  goARStep = 1;
  if (goARButton.goARinit != true) {
    goARButton.goARinit = true;
    goARButton.addEventListener('mouseup', goARStop, false);
    goARButton.addEventListener('mouseout', goARStop, false);
  }
  goARTimer = setTimeout('goARTimeout()', 300);
}
function goARTimeout() {
  if (goARButton != null && goARButton.goAction != null) {
    eval(goARButton.goAction);
    goARStep = goARStep+2;
    if (goARTimer != null) clearTimeout(goARTimer);
    goARTimer = setTimeout('goARTimeout()', 100);
  }
}
function goARStop() {
  if (goARTimer != null) {
    clearTimeout(goARTimer);
    goARTimer = null;
    if (goARButton != null && goARButton.goAction != null) {
      eval(goARButton.goAction);
    }
    goARButton = null;
    goARStep = 1;
  }
}

// selection, contains IDs without prefix ('I' or 'H')
var goSelection = new Object();
function goIsSelectable(x) {
  if (x == null || x.nodeType != 1) return false;
  var id = x.getAttribute('id');
  if (id == null) return false;
  return (id.length > 1 && id.substring(0,1) == 'I');
}
function goIsHandle(x) {
  if (x == null || x.nodeType != 1) return false;
  var id = x.getAttribute('id');
  if (id == null) return false;
  return (id.length > 1 && id.substring(0,1) == 'H');
}
function goSelID(x) { return x.getAttribute('id').substring(1); }  // only use if goIsSelectable or goIsHandle
function goGetSelectable(id) { return goSvgDoc.getElementById('I' + id); }
function goGetHandles(id) { return goSvgDoc.getElementById('H' + id); }
function goFindHandles(x) {
  if (!goIsSelectable(x)) return null;
  return goGetHandles(goSelID(x));
}
function goIsDisplayed(x) {
  return (x != null && (x.nodeType != 1 || !x.hasAttribute('display') || x.getAttribute('display') != 'none'));
}
function goSetDisplayed(x, d) {
  if (x == null || x.nodeType != 1) return;
  if (d && x.hasAttribute('display')) {
    x.removeAttribute('display');
  } else if (!d) {
    x.setAttribute('display', 'none');
  }
}
function goIsSelected(x) {
  return (goIsSelectable(x) && goSelection[goSelID(x)] != null);
}
function goSelectionAdd(x) {
  if (goIsSelectable(x) && !goIsSelected(x)) {
    goSelection[goSelID(x)] = x;
    goSetDisplayed(goFindHandles(x), true);
  }
}
function goSelectionRemove(x) {
  if (goIsSelected(x)) {
    goSelection[goSelID(x)] = null;
    goSetDisplayed(goFindHandles(x), false);
  }
}
function goSelectionClear() {
  for (var id in goSelection) {
    goSetDisplayed(goGetHandles(id), false);
  }
  goSelection = new Object();
}
function goSelectInRect(x, y, w, h) {
  var root = goSvgDoc.documentElement;
  goSelectInRectAux(x, y, w, h, root);  
}
function goSelectInRectAux(x, y, w, h, elt) {
  if (goIsSelectable(elt)) {
    var b = elt.getBBox();
    if (b.width >= 0 && b.height >= 0 && b.x >= x && (b.x+b.width) <= (x+w) && b.y >= y && (b.y+b.height) <= (y+h)) {
      goSelectionAdd(elt);
      return;
    }
  }
  if (elt.nodeType == 1) {
    var c = elt.childNodes;
    for (var i = 0; i < c.length; i++) {
      goSelectInRectAux(x, y, w, h, c.item(i));
    }
  }
}

// selection, and moving the Pan and Zoom controls
function goSvgBackgroundMouseDown(e) {
  if (!e.ctrlKey && !e.shiftKey) {
    goSvgMoving = null;
    goSelectionClear();
    var rb = goSvgDoc.getElementById('GoSvgRubberBand');
    if (rb != null) {
      goRubberBand = goSvgDoc.getElementById('GoSvgRubberBandRect');
      goSvgGetEventViewPoint(e);
      goRubberBandInitX = goSvgEventX;
      goRubberBandInitY = goSvgEventY;
    }
  }
}
function goSvgMouseDown(e) {  // on some element
  if (goSvgMoving != null) return;
  var obj = e.currentTarget;
  var m = goSvgGetForm(obj);
  if (m != null) {
    goSvgMoving = m;
    goSvgGetEventViewPoint(e);
    var ctm = goSvgMoving.getCTM();
    goSvgMoveOffsetX = goSvgEventX - ctm.e;
    goSvgMoveOffsetY = goSvgEventY - ctm.f;
  } else if (goIsSelectable(obj)) {
    if (e.ctrlKey) {
      if (goIsSelected(obj))
        goSelectionRemove(obj);
      else
        goSelectionAdd(obj);
    } else if (e.shiftKey) {
      goSelectionAdd(obj);
    } else {
      goSelectionClear();
      goSelectionAdd(obj);
    }
  }
  e.stopPropagation();
}
function goSvgGetForm(x) {
  if (x == null) return null;
  if (x == goSvgObjects) return null;
  var p = x.parentNode;
  if (p == null) return null;
  if (p == goSvgRoot) return x;
  return goSvgGetForm(p);
}

var goRubberBand = null;
var goRubberBandInitX = 0;
var goRubberBandInitY = 0;
var goSvgMoving = null;  //?? single object being moved
var goSvgMoveOffsetX = 0;
var goSvgMoveOffsetY = 0;
function goSvgMouseMove(e) {
  if (goSvgMoving != null) {
    goSvgGetEventViewPoint(e);
    var rx = goSvgEventX - goSvgMoveOffsetX;
    var ry = goSvgEventY - goSvgMoveOffsetY;
    goSvgMoving.setAttribute('transform', 'translate(' + rx + ',' + ry + ')');
  } else if (goRubberBand != null) {
    goSvgGetEventViewPoint(e);
    var rx = goSvgEventX;
    var ry = goSvgEventY;
    var x1 = Math.min(goRubberBandInitX, rx);
    var y1 = Math.min(goRubberBandInitY, ry);
    var x2 = Math.max(goRubberBandInitX, rx);
    var y2 = Math.max(goRubberBandInitY, ry);
    goRubberBand.setAttribute('x', x1);
    goRubberBand.setAttribute('y', y1);
    goRubberBand.setAttribute('width', (x2-x1));
    goRubberBand.setAttribute('height', (y2-y1));
    var rb = goSvgDoc.getElementById('GoSvgRubberBand');
    goSetDisplayed(rb, true);
  }
}
function goSvgMouseUp(e) {
  if (goSvgMoving != null) {
    goSvgMouseMove(e);
    goSvgMoving = null;
  } else if (goRubberBand != null) {
    goSvgMouseMove(e);
    var rb = goSvgDoc.getElementById('GoSvgRubberBand');
    goSetDisplayed(rb, false);
    var r = goRubberBand.getBBox();
    var x = (r.x / goSvgScale) + goSvgXPos;
    var y = (r.y / goSvgScale) + goSvgYPos;
    var w = r.width / goSvgScale;
    var h = r.height / goSvgScale;
    goSelectInRect(x, y, w, h);
    goRubberBand = null;
  }
  if (typeof UpdateForms == 'function') UpdateForms();
}

// Replace these definitions for your application specific forms:
//function InitializeForms() {}
//function UpdateForms() {}

");
      }
      // Closes the script element in both cases, whether it holds the reference or the embedded
      // text.
      WriteEndElement();
    }


  } // end of GoSvgWriter

}
