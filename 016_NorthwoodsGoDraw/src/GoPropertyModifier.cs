/*
 * Keeps a view's selection, or any other collection of graph objects, in step with whoever reads
 * and edits shared property values through this object. It reads the first matching value from the
 * collection and writes a new value to every matching object. Setting View subscribes to that
 * view's selection, property and document events and makes its Selection the Collection. Setting a
 * GoSelection as Collection adopts that selection's view. FindProperty and ModifyProperty walk the
 * items and, as GoPropertyModifierChoice flags allow, descend into subgraphs, nodes, links, ports
 * and child groups, dispatching on an integer sub-hint and a GoPropertyModifierPart. An update
 * counter silences notices while a selection change or a modification is under way, and the set of
 * objects that yielded values decides which document changes reach PropertyChanged listeners.
 */
using System.ComponentModel;

namespace Northwoods.Go.Draw {

/// <summary>
/// Raises PropertyChanged for View, Collection and ReadOnly. A Collection notice is also the signal
/// for listeners to re-read values, either after the selection or document changed or after an
/// observed object changed.
/// </summary>
public class GoPropertyModifier : INotifyPropertyChanged {
  /// <summary>
  /// Each event delegate is created once and kept in a field, so the instance that AddViewHandlers
  /// attaches is the same one RemoveViewHandlers later detaches.
  /// </summary>
  public GoPropertyModifier() {
    mySelectionStartingHandler = new System.EventHandler(View_SelectionStarting);
    mySelectionFinishedHandler = new System.EventHandler(View_SelectionFinished);
    myGotSelectionHandler = new GoSelectionEventHandler(View_ObjectGotSelection);
    myLostSelectionHandler = new GoSelectionEventHandler(View_ObjectLostSelection);
    myPropertyChangedHandler = new PropertyChangedEventHandler(View_PropertyChanged);
    myDocumentChangedHandler = new GoChangedEventHandler(Document_Changed);
  }
  public event PropertyChangedEventHandler PropertyChanged;

  /// <summary>
  /// Overridable hook; the base call is what reaches PropertyChanged subscribers, so an override
  /// that skips it silences every notice.
  /// </summary>
  protected virtual void OnPropertyChanged(PropertyChangedEventArgs evt) {
    if (PropertyChanged != null) PropertyChanged(this, evt);
  }

  private GoView myView;
  public GoView View {
    get { return myView; }
    // Order matters here. RemoveViewHandlers reads View, so it runs while myView still holds the
    // old view, and AddViewHandlers runs after the new one is stored. Assigning Collection
    // afterwards leads back into this setter through Collection's adoption of its selection's
    // view. Example: setting View to v1 subscribes to v1, then sets Collection to v1.Selection. If
    // that selection reports v1 as its View, the nested View = v1 finds myView already equal and
    // does nothing.
    set {
      if (myView != value) {
        RemoveViewHandlers();
        myView = value;
        AddViewHandlers();

        OnPropertyChanged(myChangedView);

        // Clearing the view also clears the collection, and that raises its own Collection notice.
        if (value != null) {
          Collection = value.Selection;
        } else {
          Collection = null;
        }
      }
    }
  }

  private IGoCollection myCollection;
  public IGoCollection Collection {
    get { return myCollection; }
    set {
      // The Collection notice comes before any view is adopted. A GoSelection with a different
      // View switches View, which subscribes to that view and assigns its Selection back here, and
      // the inequality guard ends the round trip. A plain collection, or a selection without a
      // view, leaves View and its subscriptions as they are.
      if (myCollection != value) {
        myCollection = value;

        RaiseCollectionChanged();

        GoSelection sel = value as GoSelection;
        if (sel != null && sel.View != null) {
          View = sel.View;
        }
      }
    }
  }

  /// <summary>
  /// Objects that returned a non-null value from a find since the collection last changed.
  /// FindObjectPropertyInternal fills it, RaiseCollectionChanged empties it, and Document_Changed
  /// reports only changes to objects in it.
  /// </summary>
  GoCollection myObservedObjects = new GoCollection();
  /// <summary>
  /// The set is cleared before notifying, so listeners that re-read values rebuild it from the
  /// current collection.
  /// </summary>
  private void RaiseCollectionChanged() {
    myObservedObjects.Clear();
    OnPropertyChanged(myChangedCollection);
  }

  private bool myReadOnly;
  /// <summary>
  /// When true, ModifyProperty does nothing, while FindProperty still returns values.
  /// </summary>
  public bool ReadOnly {
    get { return myReadOnly; }
    set {
      if (myReadOnly != value) {
        myReadOnly = value;

        OnPropertyChanged(myChangedReadOnly);
      }
    }
  }

  private bool myIsDocumentChanging = false;
  // True while the document is changing for reasons outside the user's control
  public bool IsDocumentChanging {
    // Set only around the Collection notice raised from Document_Changed, so a listener can tell
    // that notice apart from a selection or collection change.
    get { return myIsDocumentChanging; }
  }

  /// <summary>
  /// Both return false when there is no view and otherwise pass on the view's own result.
  /// ModifyProperty calls neither, so a caller wanting its edits grouped under one transaction name
  /// must bracket the call itself.
  /// </summary>
  public bool StartTransaction() {
    if (View != null && View.StartTransaction()) {
      return true;
    }
    return false;
  }

  public bool FinishTransaction(string tname) {
    if (View != null && View.FinishTransaction(tname)) {
      return true;
    }
    return false;
  }

  // Managing selection updates

  private int myUpdateLevel;
  /// <summary>
  /// Backed by a nesting counter that is nonzero during a view selection change or while
  /// ModifyProperty applies a value. While it is nonzero, single got or lost selection events,
  /// document-change notices and new ModifyProperty calls are ignored.
  /// </summary>
  private bool IsUpdatingSelection {
    get { return myUpdateLevel > 0; }
  }
  /// <summary>
  /// Returns true only for the outermost start. Example: at level 0 it returns true and the level
  /// becomes 1; a nested call returns false and the level becomes 2.
  /// </summary>
  private bool StartUpdate() {
    bool f = (myUpdateLevel == 0);
    myUpdateLevel++;
    return f;
  }
  /// <summary>
  /// Returns true only when this call ends the outermost update, and the level never drops below
  /// zero. Continuing the example: at level 2 it returns false and leaves 1, then true and leaves
  /// 0. One more unmatched call at 0 returns false and stays at 0.
  /// </summary>
  private bool FinishUpdate() {
    bool f = (myUpdateLevel == 1);
    if (myUpdateLevel > 0) myUpdateLevel--;
    return f;
  }

  //--- Observing document changes

  // delegate objects
  private System.EventHandler mySelectionStartingHandler;
  private System.EventHandler mySelectionFinishedHandler;
  private GoSelectionEventHandler myGotSelectionHandler;
  private GoSelectionEventHandler myLostSelectionHandler;
  private PropertyChangedEventHandler myPropertyChangedHandler;
  private GoChangedEventHandler myDocumentChangedHandler;

  /// <summary>
  /// Works on the current View, so the View setter must store the new view before calling this.
  /// </summary>
  private void AddViewHandlers() {
    if (View != null) {
      View.SelectionStarting += mySelectionStartingHandler;
      View.SelectionFinished += mySelectionFinishedHandler;
      View.ObjectGotSelection += myGotSelectionHandler;
      View.ObjectLostSelection += myLostSelectionHandler;
      View.PropertyChanged += myPropertyChangedHandler;
      View.DocumentChanged += myDocumentChangedHandler;
    }
  }

  /// <summary>
  /// Must run while View still refers to the view that was subscribed.
  /// </summary>
  private void RemoveViewHandlers() {
    if (View != null) {
      View.SelectionStarting -= mySelectionStartingHandler;
      View.SelectionFinished -= mySelectionFinishedHandler;
      View.ObjectGotSelection -= myGotSelectionHandler;
      View.ObjectLostSelection -= myLostSelectionHandler;
      View.PropertyChanged -= myPropertyChangedHandler;
      View.DocumentChanged -= myDocumentChangedHandler;
    }
  }

  /// <summary>
  /// Shared argument objects, one per property name, reused for every notice of that property.
  /// </summary>
  private static PropertyChangedEventArgs myChangedView = new PropertyChangedEventArgs("View");
  private static PropertyChangedEventArgs myChangedCollection = new PropertyChangedEventArgs("Collection");
  private static PropertyChangedEventArgs myChangedReadOnly = new PropertyChangedEventArgs("ReadOnly");

  // change hints
  private const int ObjectChangedHint = 901;
  /// <summary>
  /// Sub-hint codes matched against GoPropertyModifierArgs.SubHint in FindObjectProperty and
  /// ModifyObjectProperty. ObjectChangedHint is compared with GoChangedEventArgs.Hint in
  /// Document_Changed instead.
  /// </summary>
  private const int ShapePenHint = 1101;
  private const int ShapeBrushHint = 1102;
  private const int StrokeHighlightPenHint = 1236;
  private const int TextFamilyNameHint = 1502;
  private const int TextFontSizeHint = 1503;
  private const int TextAlignmentHint = 1504;
  private const int TextColorHint = 1505;
  private const int TextBackgroundColorHint = 1506;
  private const int TextBoldHint = 1508;
  private const int TextItalicHint = 1509;
  private const int TextUnderlineHint = 1510;
  private const int TextStrikeThroughHint = 1511;
  private const int TextMultilineHint = 1512;
  private const int TextAutoResizesHint = 1518;
  private const int TextWrappingHint = 1520;
  private const int TextWrappingWidthHint = 1521;
  private const int TextBorderedHint = 1530;
  private const int ListGroupLinePenHint = 2503;
  private const int ListGroupBorderPenHint = 2504;
  private const int ListGroupBrushHint = 2505;
  private const int SubGraphBackgroundHint = 2704;
  private const int SubGraphBorderPenHint = 2708;

  /// <summary>
  /// Opens a batch, so got and lost selection events inside it are not reported one by one.
  /// </summary>
  private void View_SelectionStarting(object sender, System.EventArgs e) {
    StartUpdate();
  }

  /// <summary>
  /// Only the end of the outermost batch raises a notice, one for all the selection changes made
  /// inside it.
  /// </summary>
  private void View_SelectionFinished(object sender, System.EventArgs e) {
    if (FinishUpdate()) {
      RaiseCollectionChanged();
    }
  }

  /// <summary>
  /// Outside a batch, each single selection add or remove clears the observed set and notifies at
  /// once; lost selection below works the same way.
  /// </summary>
  private void View_ObjectGotSelection(object sender, GoSelectionEventArgs e) {
    if (!IsUpdatingSelection) {
      RaiseCollectionChanged();
    }
  }

  private void View_ObjectLostSelection(object sender, GoSelectionEventArgs e) {
    if (!IsUpdatingSelection) {
      RaiseCollectionChanged();
    }
  }

  /// <summary>
  /// A new document makes every observed value stale, so the collection notice is raised; other
  /// view property changes are ignored.
  /// </summary>
  private void View_PropertyChanged(object sender, PropertyChangedEventArgs e) {
    if (e.PropertyName == "Document") {
      RaiseCollectionChanged();
    }
  }

  private void Document_Changed(object sender, GoChangedEventArgs e) {
    // Reports only changes with ObjectChangedHint, to an object that earlier supplied a found
    // value, while the view's selection is not empty. Changes made by ModifyProperty happen while
    // it holds the update counter, so they are not echoed back.
    if (View != null && View.Selection.Count > 0 && e.Hint == ObjectChangedHint && IsObserved(e.GoObject)) {
      if (!IsUpdatingSelection) {
        myIsDocumentChanging = true;
        // This raises the notice directly rather than calling RaiseCollectionChanged, so the
        // observed set survives and later changes to the same objects are still reported.
        OnPropertyChanged(myChangedCollection);
        myIsDocumentChanging = false;
      }
    }
  }

  // Determines whether an object was found holding a property
  // since the collection last changed
  private bool IsObserved(GoObject x) {
    // Null never counts as observed; otherwise this is a linear scan comparing each entry with ==.
    if (x == null) return false;
    foreach (GoObject y in myObservedObjects) {
      if (y == x) return true;
    }
    return false;
  }

  //--- Finding properties

  public object FindProperty(int subhint, GoPropertyModifierChoice choice) {
    // Convenience overloads that wrap their arguments in a GoPropertyModifierArgs; the shorter
    // form leaves Part to that constructor.
    return FindProperty(new GoPropertyModifierArgs(subhint, choice));
  }
  public object FindProperty(int subhint, GoPropertyModifierPart part, GoPropertyModifierChoice choice) {
    return FindProperty(new GoPropertyModifierArgs(subhint, part, choice));
  }

  // GoPropertyModifierChoice.Other is used for when the collection is
  // other kinds of objects, such as row items of a table.
  public virtual object FindProperty(GoPropertyModifierArgs e) {
    // The first item of Collection is the primary one and the rest are secondary. With Primary
    // only, the first item is searched and the loop stops at the second. With Secondary only, the
    // first is skipped and the rest are searched. With neither, the result is null. The first
    // non-null value wins, so a mixed selection reports whichever matching item comes first. A
    // null or empty collection gives null.
    if (Collection == null) return null;
    bool primary = true;
    foreach (GoObject item in Collection) {
      if (primary && (e.Choice & GoPropertyModifierChoice.Primary) == 0) {
        // if this is the primary object we're looking at, skip it; the rest are secondary
        primary = false;
        continue;
      }
      // for all subsequent objects, skip if not secondary
      if (!primary && (e.Choice & GoPropertyModifierChoice.Secondary) == 0) break;
      object found = FindItemProperty(item, e);
      if (found != null) return found;
      primary = false;  // no longer primary even if no properties were found in item
    }
    return null;
  }

  /// <summary>
  /// Any GoSubGraphBase is handled wholly in the first branch and never reaches the node, link or
  /// Other tests. In a subgraph the search runs in this order: the subgraph's own properties, then
  /// its other children (recursing into nested subgraphs when Nested is set), then a second pass
  /// over its nodes and links. That second pass needs Nested plus RegularNodes or Links, and the
  /// recursive call then checks the flag for each node or link.
  /// </summary>
  protected virtual object FindItemProperty(GoObject item, GoPropertyModifierArgs e) {
    GoSubGraphBase sub = item as GoSubGraphBase;
    if (sub != null) {
      if ((e.Choice & GoPropertyModifierChoice.SubGraphs) != 0) {
        // search through the subgraph itself, given that it is not in a subgraph
        object found = FindObjectPropertyInternal(item, e);
        if (found != null) return found;
        foreach (GoObject obj in (GoGroup)sub) {  // don't iterate over the block/locator of subgraph or listgroup
          if (obj is GoSubGraphBase) {
            if ((e.Choice & GoPropertyModifierChoice.Nested) != 0) {
              // recurse through nested subgraphs (including listgroups)
              object nfound = FindItemProperty(obj, e);
              if (nfound != null) return nfound;
            }
          } else if (obj is IGoNode || obj is IGoLink) {
            // nodes and links are handled separately below
          } else {
            // find the properties in nested graph objects (e.g. ports of nodes, items of tables)
            found = RecurseFindChildren(obj, e);
            if (found != null) return found;
          }
        }
      }
      if ((e.Choice & GoPropertyModifierChoice.Nested) != 0 && ((e.Choice & GoPropertyModifierChoice.RegularNodes) != 0 || (e.Choice & GoPropertyModifierChoice.Links) != 0)) {
        // iterate through just nodes & links in the subgraph
        foreach (GoObject obj in (GoGroup)sub) {  // don't iterate over the block/locator of subgraph or listgroup
          if (obj is IGoNode || obj is IGoLink) {
            // find the properties of nodes and links in subgraphs
            object found = FindItemProperty(obj, e);
            if (found != null) return found;
          }
        }
      }
      return null;
    }
    // Plain nodes, links and other objects are searched with their whole child tree only when
    // their flag is set; otherwise the result is null.
    if (item is IGoNode) {
      if ((e.Choice & GoPropertyModifierChoice.RegularNodes) != 0) {
        return RecurseFindChildren(item, e);
      }
    } else if (item is IGoLink) {
      if ((e.Choice & GoPropertyModifierChoice.Links) != 0) {
        return RecurseFindChildren(item, e);
      }
    } else if ((e.Choice & GoPropertyModifierChoice.Other) != 0) {
      return RecurseFindChildren(item, e);
    }
    return null;
  }

  /// <summary>
  /// Depth-first: the object itself comes first, then each child of a GoGroup in order. A port,
  /// with everything under it, is skipped unless Ports is set.
  /// </summary>
  private object RecurseFindChildren(GoObject item, GoPropertyModifierArgs e) {
    if ((e.Choice & GoPropertyModifierChoice.Ports) == 0 && item is IGoPort) return null;
    object found = FindObjectPropertyInternal(item, e);
    if (found != null) return found;
    GoGroup g = item as GoGroup;
    if (g != null) {
      foreach (GoObject obj in g) {
        found = RecurseFindChildren(obj, e);
        if (found != null) return found;
      }
    }
    return null;
  }

  private object FindObjectPropertyInternal(GoObject obj, GoPropertyModifierArgs e) {
    object o = FindObjectProperty(obj, e);
    // Only objects that supplied a value are recorded, so a change to an object that matched
    // nothing raises no notice. The Contains check keeps each object in the set at most once.
    if (o != null && !myObservedObjects.Contains(obj)) {  // keep myObservedObjects up-to-date
      myObservedObjects.Add(obj);
    }
    return o;
  }

  protected virtual object FindObjectProperty(GoObject obj, GoPropertyModifierArgs e) {
    // Objects failing CanView give null. Otherwise this returns the boxed current value for the
    // sub-hint, or null when the object has the wrong type or the sub-hint is unknown. Brush and
    // pen values are split into parts by GetBrushPart and GetPenPart.
    if (!obj.CanView()) return null;
    switch (e.SubHint) {
      // GoShape parts
      case ShapeBrushHint: {
        GoShape sh = obj as GoShape;
        if (sh != null) return GetBrushPart(sh, sh.Brush, e);
        return null;
      }
      case ListGroupBrushHint: {
        GoListGroup lg = obj as GoListGroup;
        if (lg != null) return GetBrushPart(lg, lg.Brush, e);
        return null;
      }
      case ShapePenHint: {
        GoShape sh = obj as GoShape;
        if (sh != null) return GetPenPart(sh.Pen, e);
        return null;
      }
      case StrokeHighlightPenHint: {
        GoStroke st = obj as GoStroke;
        if (st != null) return GetPenPart(st.HighlightPen, e);
        return null;
      }
      // GoListGroup parts
      case ListGroupLinePenHint: {
        GoListGroup lg = obj as GoListGroup;
        if (lg != null) return GetPenPart(lg.LinePen, e);
        return null;
      }
      case ListGroupBorderPenHint: {
        GoListGroup lg = obj as GoListGroup;
        if (lg != null) return GetPenPart(lg.BorderPen, e);
        return null;
      }
      // GoText parts
      case TextAlignmentHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Alignment;
        return null;
      }
      case TextAutoResizesHint: {
        GoText t = obj as GoText;
        if (t != null) return t.AutoResizes;
        return null;
      }
      case TextBackgroundColorHint: {
        GoText t = obj as GoText;
        if (t != null) return t.BackgroundColor;
        return null;
      }
      case TextBoldHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Bold;
        return null;
      }
      case TextBorderedHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Bordered;
        return null;
      }
      case TextColorHint: {
        GoText t = obj as GoText;
        if (t != null) return t.TextColor;
        return null;
      }
      case TextFamilyNameHint: {
        GoText t = obj as GoText;
        if (t != null) return t.FamilyName;
        return null;
      }
      case TextItalicHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Italic;
        return null;
      }
      case TextMultilineHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Multiline;
        return null;
      }
      case TextFontSizeHint: {
        GoText t = obj as GoText;
        if (t != null) return t.FontSize;
        return null;
      }
      case TextStrikeThroughHint: {
        GoText t = obj as GoText;
        if (t != null) return t.StrikeThrough;
        return null;
      }
      case TextUnderlineHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Underline;
        return null;
      }
      case TextWrappingHint: {
        GoText t = obj as GoText;
        if (t != null) return t.Wrapping;
        return null;
      }
      case TextWrappingWidthHint: {
        GoText t = obj as GoText;
        if (t != null) return t.WrappingWidth;
        return null;
      }
      // GoSubGraph parts
      case SubGraphBorderPenHint: {
        GoSubGraph s = obj as GoSubGraph;
        if (s != null) return GetPenPart(s.BorderPen, e);
        return null;
      }
      case SubGraphBackgroundHint: {
        GoSubGraph s = obj as GoSubGraph;
        if (s != null) return s.BackgroundColor;
        return null;
      }
      // unknown modifiable property
      default:
        return null;
    }
  }

  /// <summary>
  /// GoShape and GoListGroup answer the listed parts from their own brush properties, with EndPoint
  /// and FocusPoint both reading BrushPoint. Any other object, or a part not listed, falls through
  /// to inspecting the brush b itself.
  /// </summary>
  protected virtual object GetBrushPart(GoObject obj, System.Drawing.Brush b, GoPropertyModifierArgs e) {
    GoShape sh = obj as GoShape;
    if (sh != null) {
      switch (e.Part) {
        case GoPropertyModifierPart.Color:
          return sh.BrushColor;
        case GoPropertyModifierPart.BrushStyle:
          return sh.BrushStyle;
        case GoPropertyModifierPart.HatchStyle:
          return GoShape.ToHatchStyle(sh.BrushStyle);
        case GoPropertyModifierPart.ForeColor:
          return sh.BrushForeColor;
        case GoPropertyModifierPart.MidColor:
          return sh.BrushMidColor;
        case GoPropertyModifierPart.MidFraction:
          return sh.BrushMidFraction;
        case GoPropertyModifierPart.StartPoint:
          return sh.BrushStartPoint;
        case GoPropertyModifierPart.EndPoint:
          return sh.BrushPoint;
        case GoPropertyModifierPart.FocusPoint:
          return sh.BrushPoint;
        case GoPropertyModifierPart.FocusScales:
          return sh.BrushFocusScales;
        case GoPropertyModifierPart.None:
          return sh.Brush;
      }
    }
    GoListGroup lg = obj as GoListGroup;
    if (lg != null) {
      switch (e.Part) {
        case GoPropertyModifierPart.Color:
          return lg.BrushColor;
        case GoPropertyModifierPart.BrushStyle:
          return lg.BrushStyle;
        case GoPropertyModifierPart.HatchStyle:
          return GoShape.ToHatchStyle(lg.BrushStyle);
        case GoPropertyModifierPart.ForeColor:
          return lg.BrushForeColor;
        case GoPropertyModifierPart.MidColor:
          return lg.BrushMidColor;
        case GoPropertyModifierPart.MidFraction:
          return lg.BrushMidFraction;
        case GoPropertyModifierPart.StartPoint:
          return lg.BrushStartPoint;
        case GoPropertyModifierPart.EndPoint:
          return lg.BrushPoint;
        case GoPropertyModifierPart.FocusPoint:
          return lg.BrushPoint;
        case GoPropertyModifierPart.FocusScales:
          return lg.BrushFocusScales;
        case GoPropertyModifierPart.None:
          return lg.Brush;
      }
    }
    if (b == null) return null;
    // A solid brush has one colour, which is returned whatever part was asked for.
    if (b is System.Drawing.SolidBrush) {
      return ((System.Drawing.SolidBrush)b).Color;
    } else if (b is System.Drawing.Drawing2D.HatchBrush) {
      System.Drawing.Drawing2D.HatchBrush hb = (System.Drawing.Drawing2D.HatchBrush)b;
      // For a hatch brush, Color maps to BackgroundColor and ForeColor to ForegroundColor.
      if (e.Part == GoPropertyModifierPart.Color) {
        return hb.BackgroundColor;
      } else if (e.Part == GoPropertyModifierPart.ForeColor) {
        return hb.ForegroundColor;
      } else if (e.Part == GoPropertyModifierPart.HatchStyle) {
        return hb.HatchStyle;
      }
    } else if (b is System.Drawing.Drawing2D.LinearGradientBrush) {
      System.Drawing.Drawing2D.LinearGradientBrush lb = (System.Drawing.Drawing2D.LinearGradientBrush)b;
      // Color is the first gradient colour and ForeColor the last.
      if (e.Part == GoPropertyModifierPart.Color) {
        return lb.LinearColors[0];
      } else if (e.Part == GoPropertyModifierPart.ForeColor) {
        return lb.LinearColors[lb.LinearColors.Length-1];
      } else if (e.Part == GoPropertyModifierPart.MidColor) {
        // A middle colour exists only when an interpolation blend with more than two colours is
        // set. An exception from reading the blend counts as no value.
        try {
          System.Drawing.Drawing2D.ColorBlend cb = lb.InterpolationColors;
          if (cb != null && cb.Colors.Length > 2) return cb.Colors[1];
        } catch (System.Exception) {
          // ignore InterpolationColors
        }
      }
    } else if (b is System.Drawing.Drawing2D.PathGradientBrush) {
      System.Drawing.Drawing2D.PathGradientBrush pb = (System.Drawing.Drawing2D.PathGradientBrush)b;
      // Color is the centre colour and ForeColor the first surround colour.
      if (e.Part == GoPropertyModifierPart.Color) {
        return pb.CenterColor;
      } else if (e.Part == GoPropertyModifierPart.ForeColor) {
        return pb.SurroundColors[0];
      }
    }
    // Unsupported brush types and parts give null.
    return null;
  }

  protected virtual object GetPenPart(System.Drawing.Pen p, GoPropertyModifierArgs e) {
    // A null pen, or a part that is not a pen attribute, gives null.
    if (p == null) return null;
    switch (e.Part) {
      case GoPropertyModifierPart.Color:
        return p.Color;
      case GoPropertyModifierPart.Width:
        return p.Width;
      case GoPropertyModifierPart.DashStyle:
        return p.DashStyle;
      case GoPropertyModifierPart.DashOffset:
        return p.DashOffset;
      case GoPropertyModifierPart.LineJoin:
        return p.LineJoin;
      case GoPropertyModifierPart.MiterLimit:
        return p.MiterLimit;
      default:
        return null;
    }
  }

  //--- Applying changes

  public void ModifyProperty(int subhint, GoPropertyModifierChoice choice, object val) {
    ModifyProperty(new GoPropertyModifierArgs(subhint, choice), val);
  }
  public void ModifyProperty(int subhint, GoPropertyModifierPart part, GoPropertyModifierChoice choice, object val) {
    ModifyProperty(new GoPropertyModifierArgs(subhint, part, choice), val);
  }

  // GoPropertyModifierChoice.Other is used for when the collection is
  // other kinds of objects, such as row items of a table.
  public virtual void ModifyProperty(GoPropertyModifierArgs e, object newval) {
    // The call is silently ignored during a selection change or another ModifyProperty, when
    // ReadOnly is set, or when there is no collection.
    if (IsUpdatingSelection) return;
    if (ReadOnly) return;
    if (Collection == null) return;
    // Holding the update counter keeps Document_Changed and selection events quiet while the edits
    // below run. The finally block restores it even when a cast of newval throws.
    StartUpdate();
    try {
    bool primary = true;
    // Items are chosen by Primary and Secondary as in FindProperty, but every chosen item is
    // modified rather than stopping at the first match.
    foreach (GoObject item in Collection) {
      if (primary && (e.Choice & GoPropertyModifierChoice.Primary) == 0) {
        // if this is the primary object we're looking at, skip it; the rest are secondary
        primary = false;
        continue;
      }
      // for all subsequent objects, skip if not secondary
      if (!primary && (e.Choice & GoPropertyModifierChoice.Secondary) == 0) break;
      ModifyItemProperty(item, e, newval);
      primary = false;  // no longer primary even if no properties were found in item
    }
    } finally {
      FinishUpdate();
    }
  }

  /// <summary>
  /// Mirrors FindItemProperty without any early exit. It modifies the subgraph itself, then its
  /// other children and nested subgraphs, then in a second pass its nodes and links, each step
  /// gated by the same flags.
  /// </summary>
  protected virtual void ModifyItemProperty(GoObject item, GoPropertyModifierArgs e, object newval) {
    GoSubGraphBase sub = item as GoSubGraphBase;
    if (sub != null) {
      if ((e.Choice & GoPropertyModifierChoice.SubGraphs) != 0) {
        // first modify the subgraph itself, given that it is not in a subgraph
        ModifyObjectProperty(item, e, newval);
        foreach (GoObject obj in (GoGroup)sub) {  // don't iterate over the block/locator of subgraph or listgroup
          if (obj is GoSubGraphBase) {
            if ((e.Choice & GoPropertyModifierChoice.Nested) != 0) {
              // recurse through nested subgraphs (including GoListGroups)
              ModifyItemProperty(obj, e, newval);
            }
          } else if (obj is IGoNode || obj is IGoLink) {
            // nodes and links are handled separately below
          } else {
            // modify the properties in nested graph objects (e.g. ports of nodes, items of tables)
            RecurseModifyChildren(obj, e, newval);
          }
        }
      }
      if ((e.Choice & (GoPropertyModifierChoice.RegularNodes | GoPropertyModifierChoice.Links)) != 0 && (e.Choice & GoPropertyModifierChoice.Nested) != 0) {
        // iterate through just nodes & links in the subgraph
        foreach (GoObject obj in (GoGroup)sub) {  // don't iterate over the block/locator of subgraph or listgroup
          if (obj is IGoNode || obj is IGoLink) {
            // modify the properties of nodes and links in subgraphs
            ModifyItemProperty(obj, e, newval);
          }
        }
      }
      return;
    }
    // Nodes, links and other objects are modified only when their flag is set; otherwise nothing
    // happens.
    if (item is IGoNode) {
      if ((e.Choice & GoPropertyModifierChoice.RegularNodes) != 0) {
        RecurseModifyChildren(item, e, newval);
        return;
      }
    } else if (item is IGoLink) {
      if ((e.Choice & GoPropertyModifierChoice.Links) != 0) {
        RecurseModifyChildren(item, e, newval);
        return;
      }
    } else if ((e.Choice & GoPropertyModifierChoice.Other) != 0) {
      RecurseModifyChildren(item, e, newval);
    }
  }

  /// <summary>
  /// Same traversal as RecurseFindChildren, but it visits the whole tree and sets the value on
  /// every object along the way.
  /// </summary>
  private void RecurseModifyChildren(GoObject item, GoPropertyModifierArgs e, object newval) {
    if ((e.Choice & GoPropertyModifierChoice.Ports) == 0 && item is IGoPort) return;
    ModifyObjectProperty(item, e, newval);
    GoGroup g = item as GoGroup;
    if (g != null) {
      foreach (GoObject obj in g) {
        RecurseModifyChildren(obj, e, newval);
      }
    }
  }

  protected virtual void ModifyObjectProperty(GoObject obj, GoPropertyModifierArgs e, object newval) {
    // Works in two stages. GoShape and GoListGroup brush parts, and GoShape pen colour and width,
    // are set through the object's own properties and return at once. Everything else, including
    // those hints when the object type or part does not fit, goes through the switch. newval must
    // box the exact expected type: a boxed double where float is cast throws InvalidCastException.
    if (!obj.CanView()) return;
    // brush parts that GoShape and GoListGroup set directly
    if (e.SubHint == ShapeBrushHint || e.SubHint == ListGroupBrushHint) {
      GoShape sh = obj as GoShape;
      GoListGroup lg = obj as GoListGroup;
      switch (e.Part) {
        case GoPropertyModifierPart.BrushStyle:
          if (sh != null) {
            sh.BrushStyle = (GoBrushStyle)newval;
            return;
          } else if (lg != null) {
            lg.BrushStyle = (GoBrushStyle)newval;
            return;
          }
          break;
        case GoPropertyModifierPart.Color:
          if (sh != null) {
            sh.BrushColor = (System.Drawing.Color)newval;
            return;
          } else if (lg != null) {
            lg.BrushColor = (System.Drawing.Color)newval;
            return;
          }
          break;
        case GoPropertyModifierPart.ForeColor:
          if (sh != null) {
            sh.BrushForeColor = (System.Drawing.Color)newval;
            return;
          } else if (lg != null) {
            lg.BrushForeColor = (System.Drawing.Color)newval;
            return;
          }
          break;
        case GoPropertyModifierPart.MidColor:
          if (sh != null) {
            sh.BrushMidColor = (System.Drawing.Color)newval;
            return;
          } else if (lg != null) {
            lg.BrushMidColor = (System.Drawing.Color)newval;
            return;
          }
          break;
        case GoPropertyModifierPart.HatchStyle:
          if (sh != null) {
            sh.BrushStyle = GoShape.ToBrushStyle((System.Drawing.Drawing2D.HatchStyle)newval);
            return;
          } else if (lg != null) {
            lg.BrushStyle = GoShape.ToBrushStyle((System.Drawing.Drawing2D.HatchStyle)newval);
            return;
          }
          break;
      }
    }
    // pen parts that GoShape sets directly
    if (e.SubHint == ShapePenHint) {
      GoShape sh = obj as GoShape;
      if (e.Part == GoPropertyModifierPart.Color) {
        if (sh != null) {
          sh.PenColor = (System.Drawing.Color)newval;
          return;
        }
      } else if (e.Part == GoPropertyModifierPart.Width) {
        if (sh != null) {
          sh.PenWidth = (float)newval;
          return;
        }
      }
    }
    // Pens are replaced by the new pen SetPenPart returns, never edited in place. Brushes are
    // replaced by whatever SetBrushPart returns.
    switch (e.SubHint) {
      // GoShape parts
      case ShapeBrushHint: {
        if (obj is GoShape) ((GoShape)obj).Brush = SetBrushPart(obj, ((GoShape)obj).Brush, e, newval);
        break;
      }
      case ShapePenHint: {
        if (obj is GoShape) ((GoShape)obj).Pen = SetPenPart(((GoShape)obj).Pen, e, newval);
        break;
      }
      case StrokeHighlightPenHint: {
        if (obj is GoStroke) ((GoStroke)obj).HighlightPen = SetPenPart(((GoStroke)obj).HighlightPen, e, newval);
        break;
      }
      // GoListGroup parts
      case ListGroupBrushHint: {
        if (obj is GoListGroup) ((GoListGroup)obj).Brush = SetBrushPart(obj, ((GoListGroup)obj).Brush, e, newval);
        break;
      }
      case ListGroupLinePenHint: {
        if (obj is GoListGroup) ((GoListGroup)obj).LinePen = SetPenPart(((GoListGroup)obj).LinePen, e, newval);
        break;
      }
      case ListGroupBorderPenHint: {
        if (obj is GoListGroup) ((GoListGroup)obj).BorderPen = SetPenPart(((GoListGroup)obj).BorderPen, e, newval);
        break;
      }
      // GoText parts
      case TextAlignmentHint: {
        // Alignment is cast to int, so newval must be a boxed int here.
        if (obj is GoText) ((GoText)obj).Alignment = (int)newval;
        break;
      }
      case TextAutoResizesHint: {
        if (obj is GoText) ((GoText)obj).AutoResizes = (bool)newval;
        break;
      }
      case TextBackgroundColorHint: {
        if (obj is GoText) ((GoText)obj).BackgroundColor = (System.Drawing.Color)newval;
        break;
      }
      case TextBoldHint: {
        if (obj is GoText) ((GoText)obj).Bold = (bool)newval;
        break;
      }
      case TextBorderedHint: {
        if (obj is GoText) ((GoText)obj).Bordered = (bool)newval;
        break;
      }
      case TextColorHint: {
        if (obj is GoText) ((GoText)obj).TextColor = (System.Drawing.Color)newval;
        break;
      }
      case TextFamilyNameHint: {
        if (obj is GoText) ((GoText)obj).FamilyName = (string)newval;
        break;
      }
      case TextItalicHint: {
        if (obj is GoText) ((GoText)obj).Italic = (bool)newval;
        break;
      }
      case TextMultilineHint: {
        if (obj is GoText) ((GoText)obj).Multiline = (bool)newval;
        break;
      }
      case TextFontSizeHint: {
        if (obj is GoText) ((GoText)obj).FontSize = (float)newval;
        break;
      }
      case TextStrikeThroughHint: {
        if (obj is GoText) ((GoText)obj).StrikeThrough = (bool)newval;
        break;
      }
      case TextUnderlineHint: {
        if (obj is GoText) ((GoText)obj).Underline = (bool)newval;
        break;
      }
      case TextWrappingHint: {
        if (obj is GoText) ((GoText)obj).Wrapping = (bool)newval;
        break;
      }
      case TextWrappingWidthHint: {
        if (obj is GoText) ((GoText)obj).WrappingWidth = (float)newval;
        break;
      }
      // GoSubGraph parts
      case SubGraphBorderPenHint: {
        if (obj is GoSubGraph) ((GoSubGraph)obj).BorderPen = SetPenPart(((GoSubGraph)obj).BorderPen, e, newval);
        break;
      }
      case SubGraphBackgroundHint: {
        if (obj is GoSubGraph) ((GoSubGraph)obj).BackgroundColor = (System.Drawing.Color)newval;
        break;
      }
    }
  }

  // handle setting brush properties of a GoShape or a GoListGroup
  protected virtual System.Drawing.Brush SetBrushPart(GoObject obj, System.Drawing.Brush b, GoPropertyModifierArgs e, object newval) {
    // Dispatches on the runtime type of newval, then on Part. For GoShape and GoListGroup, colour,
    // style, fraction, point and scale parts are set through the object's own brush properties,
    // and the object's resulting Brush is returned. The generic paths build a new brush rather
    // than changing b, and null is returned when no branch matches.
    if (newval is System.Drawing.Color) {
      System.Drawing.Color c = (System.Drawing.Color)newval;
      GoShape sh = obj as GoShape;
      if (sh != null) {
        switch (e.Part) {
          case GoPropertyModifierPart.Color:
            sh.BrushColor = c;
            return sh.Brush;
          case GoPropertyModifierPart.ForeColor:
            sh.BrushForeColor = c;
            return sh.Brush;
          case GoPropertyModifierPart.MidColor:
            sh.BrushMidColor = c;
            return sh.Brush;
        }
      }
      GoListGroup lg = obj as GoListGroup;
      if (lg != null) {
        switch (e.Part) {
          case GoPropertyModifierPart.Color:
            lg.BrushColor = c;
            return lg.Brush;
          case GoPropertyModifierPart.ForeColor:
            lg.BrushForeColor = c;
            return lg.Brush;
          case GoPropertyModifierPart.MidColor:
            lg.BrushMidColor = c;
            return lg.Brush;
        }
      }
      // Example for an object that is neither type: Color.Empty sets b to null, no type branch
      // matches, and null is returned. A real colour on a null brush starts from Brushes.White, a
      // SolidBrush, so a new SolidBrush of that colour comes back.
      if (c == System.Drawing.Color.Empty) {
        b = null;
      } else if (b == null) {
        b = System.Drawing.Brushes.White;
      }
      if (b is System.Drawing.SolidBrush) {
        b = new System.Drawing.SolidBrush(c);
      } else if (b is System.Drawing.Drawing2D.HatchBrush) {
        System.Drawing.Drawing2D.HatchBrush hb = (System.Drawing.Drawing2D.HatchBrush)b;
        if (e.Part == GoPropertyModifierPart.Color) {
          b = new System.Drawing.Drawing2D.HatchBrush(hb.HatchStyle, c, hb.BackgroundColor);
        } else if (e.Part == GoPropertyModifierPart.ForeColor) {
          b = new System.Drawing.Drawing2D.HatchBrush(hb.HatchStyle, hb.ForegroundColor, c);
        }
      } else if (b is System.Drawing.Drawing2D.LinearGradientBrush) {
        // Gradients are cloned first and their colour array copied, so the brush the object still
        // holds is unchanged until the caller assigns the result.
        System.Drawing.Drawing2D.LinearGradientBrush lb = (System.Drawing.Drawing2D.LinearGradientBrush)CopyBrush(b);
        System.Drawing.Color[] colors = (System.Drawing.Color[])lb.LinearColors.Clone();
        if (e.Part == GoPropertyModifierPart.Color) {
          colors[1] = c;
        } else if (e.Part == GoPropertyModifierPart.ForeColor) {
          colors[0] = c;
        } else if (e.Part == GoPropertyModifierPart.MidColor) {
          // A MidColor blend is built only if a blend of more than two colours already exists,
          // reusing its Positions. Any exception from the blend is swallowed, and the end colours
          // are still written below.
          try {
            System.Drawing.Drawing2D.ColorBlend cb = lb.InterpolationColors;
            if (cb != null && cb.Colors.Length > 2) {
              System.Drawing.Drawing2D.ColorBlend ncb = new System.Drawing.Drawing2D.ColorBlend();
              ncb.Colors = new System.Drawing.Color[3] { colors[0], c, colors[1] };
              ncb.Positions = cb.Positions;
              lb.InterpolationColors = ncb;
            }
          } catch (System.Exception) {
            // ignore exception trying to get/set InterpolationColors
          }
        }
        lb.LinearColors = colors;
        b = lb;
      } else if (b is System.Drawing.Drawing2D.PathGradientBrush) {
        System.Drawing.Drawing2D.PathGradientBrush pb = (System.Drawing.Drawing2D.PathGradientBrush)CopyBrush(b);
        if (e.Part == GoPropertyModifierPart.Color) {
          pb.CenterColor = c;
        } else if (e.Part == GoPropertyModifierPart.ForeColor) {
          // ForeColor replaces all surround colours with the single new colour.
          pb.SurroundColors = new System.Drawing.Color[] { c };
        }
        b = pb;
      }
      return b;
    } else if (newval is System.Drawing.Drawing2D.HatchStyle) {
      // Only an existing hatch brush takes a new hatch style, keeping its colours.
      if (b is System.Drawing.Drawing2D.HatchBrush) {
        System.Drawing.Drawing2D.HatchBrush hb = (System.Drawing.Drawing2D.HatchBrush)b;
        if (e.Part == GoPropertyModifierPart.HatchStyle) {
          b = new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle)newval, hb.ForegroundColor, hb.BackgroundColor);
        }
        return b;
      }
    } else if (newval is GoBrushStyle) {
      GoBrushStyle bs = (GoBrushStyle)newval;
      GoShape sh = obj as GoShape;
      if (sh != null) {
        if (e.Part == GoPropertyModifierPart.BrushStyle) {
          sh.BrushStyle = bs;
          return sh.Brush;
        }
      }
      GoListGroup lg = obj as GoListGroup;
      if (lg != null) {
        if (e.Part == GoPropertyModifierPart.BrushStyle) {
          lg.BrushStyle = bs;
          return lg.Brush;
        }
      }
    } else if (newval is System.Drawing.Brush) {
      System.Drawing.Brush co = (System.Drawing.Brush)newval;
      GoShape sh = obj as GoShape;
      if (sh != null) {
        if (e.Part == GoPropertyModifierPart.None) {
          sh.Brush = co;
          return sh.Brush;
        }
      }
      GoListGroup lg = obj as GoListGroup;
      if (lg != null) {
        if (e.Part == GoPropertyModifierPart.None) {
          lg.Brush = co;
          return lg.Brush;
        }
      }
    } else if (newval is float) {
      float bf = (float)newval;
      GoShape sh = obj as GoShape;
      if (sh != null) {
        if (e.Part == GoPropertyModifierPart.MidFraction) {
          sh.BrushMidFraction = bf;
          return sh.Brush;
        }
      }
      GoListGroup lg = obj as GoListGroup;
      if (lg != null) {
        if (e.Part == GoPropertyModifierPart.MidFraction) {
          lg.BrushMidFraction = bf;
          return lg.Brush;
        }
      }
    } else if (newval is System.Drawing.PointF) {
      System.Drawing.PointF bp = (System.Drawing.PointF)newval;
      GoShape sh = obj as GoShape;
      if (sh != null) {
        if (e.Part == GoPropertyModifierPart.StartPoint) {
          sh.BrushStartPoint = bp;
          return sh.Brush;
        } else if (e.Part == GoPropertyModifierPart.EndPoint || e.Part == GoPropertyModifierPart.FocusPoint) {
          sh.BrushPoint = bp;
          return sh.Brush;
        }
      }
      GoListGroup lg = obj as GoListGroup;
      if (lg != null) {
        if (e.Part == GoPropertyModifierPart.StartPoint) {
          lg.BrushStartPoint = bp;
          return lg.Brush;
        } else if (e.Part == GoPropertyModifierPart.EndPoint || e.Part == GoPropertyModifierPart.FocusPoint) {
          lg.BrushPoint = bp;
          return lg.Brush;
        }
      }
    } else if (newval is System.Drawing.SizeF) {
      System.Drawing.SizeF bsz = (System.Drawing.SizeF)newval;
      GoShape sh = obj as GoShape;
      if (sh != null) {
        if (e.Part == GoPropertyModifierPart.FocusScales) {
          sh.BrushFocusScales = bsz;
          return sh.Brush;
        }
      }
      GoListGroup lg = obj as GoListGroup;
      if (lg != null) {
        if (e.Part == GoPropertyModifierPart.FocusScales) {
          lg.BrushFocusScales = bsz;
          return lg.Brush;
        }
      }
    }
    return null;
  }

  // handle setting pen properties on a copy of the given pen
  protected virtual System.Drawing.Pen SetPenPart(System.Drawing.Pen p, GoPropertyModifierArgs e, object newval) {
    // Always returns a new pen: a black one when p is null, otherwise a copy, so the pen the
    // object holds is not changed until the caller assigns the result. A part that is not a pen
    // attribute returns the unchanged copy.
    if (p == null) {
      p = new System.Drawing.Pen(System.Drawing.Color.Black);
    } else {
      p = CopyPen(p);
    }
    switch (e.Part) {
      case GoPropertyModifierPart.Color:
        p.Color = (System.Drawing.Color)newval;
        break;
      case GoPropertyModifierPart.Width:
        p.Width = (float)newval;
        break;
      case GoPropertyModifierPart.DashStyle:
        p.DashStyle = (System.Drawing.Drawing2D.DashStyle)newval;
        break;
      case GoPropertyModifierPart.DashOffset:
        p.DashOffset = (float)newval;
        break;
      case GoPropertyModifierPart.LineJoin:
        p.LineJoin = (System.Drawing.Drawing2D.LineJoin)newval;
        break;
      case GoPropertyModifierPart.MiterLimit:
        p.MiterLimit = (float)newval;
        break;
    }
    return p;
  }

  /// <summary>
  /// Makes an independent brush of the same kind. Solid, hatch and texture brushes are rebuilt from
  /// their settings, and gradients are cloned. Any other brush type gives null.
  /// </summary>
  private System.Drawing.Brush CopyBrush(System.Drawing.Brush b) {
    if (b == null) return null;
    if (b is System.Drawing.SolidBrush) {
      return new System.Drawing.SolidBrush(((System.Drawing.SolidBrush)b).Color);
    } else if (b is System.Drawing.Drawing2D.HatchBrush) {
      System.Drawing.Drawing2D.HatchBrush hb = (System.Drawing.Drawing2D.HatchBrush)b;
      return new System.Drawing.Drawing2D.HatchBrush(hb.HatchStyle, hb.ForegroundColor, hb.BackgroundColor);
    } else if (b is System.Drawing.Drawing2D.LinearGradientBrush) {
      return (System.Drawing.Drawing2D.LinearGradientBrush)((System.Drawing.Drawing2D.LinearGradientBrush)b).Clone();
    } else if (b is System.Drawing.Drawing2D.PathGradientBrush) {
      return (System.Drawing.Drawing2D.PathGradientBrush)((System.Drawing.Drawing2D.PathGradientBrush)b).Clone();
    } else if (b is System.Drawing.TextureBrush) {
      System.Drawing.TextureBrush tb = (System.Drawing.TextureBrush)b;
      return new System.Drawing.TextureBrush(tb.Image, tb.WrapMode);
    }
    return null;
  }

  /// <summary>
  /// Builds a new pen with the brush, width, dash, cap, join, alignment and compound settings of p;
  /// null gives null.
  /// </summary>
  private System.Drawing.Pen CopyPen(System.Drawing.Pen p) {
    if (p == null) return null;
    System.Drawing.Pen np = new System.Drawing.Pen(p.Color, p.Width);
    try {
      // If the brush cannot be copied, the new pen keeps the plain colour brush made from p.Color.
      // The copy goes to the constructor, which keeps a brush of its own: Mono's GDI+ only points
      // to a brush set later, which is freed with the copy.
      np = new System.Drawing.Pen(CopyBrush(p.Brush), p.Width);
    } catch {
      // ignore p.Brush if CopyBrush throws an exception
    }
    np.DashStyle = p.DashStyle;
    // The dash pattern is copied only for the Custom style, since the other dash styles need no
    // explicit pattern.
    if (np.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom) {
      np.DashPattern = p.DashPattern;
    }
    np.Alignment = p.Alignment;
    np.DashOffset = p.DashOffset;
    np.DashCap = p.DashCap;
    np.EndCap = p.EndCap;
    np.StartCap = p.StartCap;
    np.LineJoin = p.LineJoin;
    np.MiterLimit = p.MiterLimit;
    // The compound array is copied only when it has entries.
    if (p.CompoundArray.Length > 0) {
      np.CompoundArray = p.CompoundArray;
    }
    return np;
  }

} // GoPropertyModifier

} // namespace
