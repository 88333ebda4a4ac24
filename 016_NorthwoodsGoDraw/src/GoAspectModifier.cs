/*
 * Applies one formatting change to every object of a collection, and reads back the current value
 * of such a change for display. The change arrives as a GoChangedEventArgs: its Hint names an
 * aspect and its Object carries the new value. Modify walks the collection through ModifyItem,
 * which descends into groups and sends text aspects of labeled nodes to their labels, down to
 * ModifyObject, which replaces brushes and pens with edited copies or sets text properties. Find,
 * FindItem and FindObject follow the same routing but stop at the first object that yields a
 * value. When the collection is a GoSelection, the class listens to its view and document and
 * raises CollectionChanged so listeners can refresh, and StartTransaction and FinishTransaction
 * wrap edits in view transactions while muting that document listener.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;

namespace Northwoods.Go.Draw {
  //----------------------------------------------------------------

  /// <summary>
  /// Applies aspect changes to the objects of a collection and reports selection changes.
  /// </summary>
  public class GoAspectModifier {
    // hint flags carried by GoChangedEventArgs.Hint
    private const int FormatFlag = 0x40000000;     // formatting on the item itself
    /// <summary>
    /// ModifyObject and FindObject mask off both flag bits before the aspect switch; the flags only
    /// decide, for a GoListGroup, whether the group itself, its children or both are visited.
    /// </summary>
    private const int ChildrenFlag = 0x20000000;   // insert/remove/changeindex actions on children

    // sub-hints selecting which pen is changed
    private const int StrokePen = 0;
    /// <summary>
    /// Sub-hints are read from e.SubHint. StrokePen and StrokeHighlightPen apply only to GoStroke
    /// objects, and ListBorderPen and ListLinePen only to GoListGroup objects. A sub-hint meant for
    /// the other kind of object matches no case, so nothing changes.
    /// </summary>
    private const int ListBorderPen = 1;
    private const int StrokeHighlightPen = 2;
    private const int ListLinePen = 3;

    // the aspect codes as ints, by value from the GoAspect enum
    private static class GoAspect {
      /// <summary>
      /// This nested class has the same name as the enum it mirrors, so inside the modifier it
      /// hides Draw.GoAspect, which is why each value is qualified. The values are int constants
      /// because case labels must be constants of the switched type, and the hint is an int.
      /// </summary>
      public const int BrushColor = (int)Draw.GoAspect.BrushPrimaryColor, BrushColor2 = (int)Draw.GoAspect.BrushSecondaryColor;
      public const int PenColor = (int)Draw.GoAspect.PenColor, PenWidth = (int)Draw.GoAspect.PenWidth, PenCompoundArray = (int)Draw.GoAspect.PenWidthFractions;
      public const int PenDashOffset = (int)Draw.GoAspect.PenDashOffset, PenDashStyle = (int)Draw.GoAspect.PenDashStyle;
      public const int Alignment = (int)Draw.GoAspect.TextAlignment, AutoRescales = (int)Draw.GoAspect.TextAutoResizes, BackgroundColor = (int)Draw.GoAspect.TextBackgroundColor;
      public const int Bold = (int)Draw.GoAspect.TextBold, Bordered = (int)Draw.GoAspect.TextBordered, TextColor = (int)Draw.GoAspect.TextColor;
      public const int FamilyName = (int)Draw.GoAspect.TextFamilyName, Font = (int)Draw.GoAspect.TextFont, Italic = (int)Draw.GoAspect.TextItalic;
      public const int Multiline = (int)Draw.GoAspect.TextMultiline, FontSize = (int)Draw.GoAspect.TextSize, StrikeThrough = (int)Draw.GoAspect.TextStrikeThrough;
      public const int Underline = (int)Draw.GoAspect.TextUnderline, Wrapping = (int)Draw.GoAspect.TextWrapping, WrappingWidth = (int)Draw.GoAspect.TextWrappingWidth;
    }

    /// <summary>
    /// Event backing delegates; a null value means there are no subscribers, which the raise
    /// methods check before invoking.
    /// </summary>
    private EventHandler myCollectionChangedHandler;
    private EventHandler myReadOnlyChangedHandler;
    /// <summary>
    /// Set only for the duration of the view's StartTransaction or FinishTransaction call, so
    /// Document_Changed ignores document events that those calls raise synchronously.
    /// </summary>
    private bool transactionEvent;
    /// <summary>
    /// True only while Document_Changed raises CollectionChanged, letting listeners tell a document
    /// edit from a selection change.
    /// </summary>
    private bool myCollectionEditing;
    /// <summary>
    /// When set, Modify does nothing; Find is not affected and still reports values.
    /// </summary>
    private bool myReadOnly;

    /// <summary>
    /// Set between the view's SelectionStarting and SelectionFinished so that per-object selection
    /// events don't each raise CollectionChanged.
    /// </summary>
    private bool suspendUpdates;

    /// <summary>
    /// myView is derived from myCollection in the Collection setter and is non-null only when the
    /// collection is a GoSelection.
    /// </summary>
    private IGoCollection myCollection;
    private GoView myView;

    /// <summary>
    /// The handler delegates are built once in the constructor, so the same instances are attached
    /// in AddViewHandlers and detached in RemoveViewHandlers.
    /// </summary>
    private EventHandler mySelectionStartingHandler;
    private EventHandler mySelectionFinishedHandler;
    private GoSelectionEventHandler myGotSelectionHandler;
    private GoSelectionEventHandler myLostSelectionHandler;
    private GoChangedEventHandler myDocumentChangedHandler;

    public GoAspectModifier() {
      mySelectionStartingHandler = new EventHandler(View_SelectionStarting);
      mySelectionFinishedHandler = new EventHandler(View_SelectionFinished);
      myGotSelectionHandler = new GoSelectionEventHandler(View_ObjectGotSelection);
      myLostSelectionHandler = new GoSelectionEventHandler(View_ObjectLostSelection);
      myDocumentChangedHandler = new GoChangedEventHandler(Document_Changed);
    }

    public IGoCollection Collection {
      get { return myCollection; }
      set {
        // Assigning the reference already held does nothing and raises no event.
        if (myCollection != value) {
          // Detach before myView is overwritten; afterwards the old view could no longer be
          // reached, and its handlers would keep calling into this object.
          RemoveViewHandlers();
          myCollection = value;
          // Only a GoSelection carries a view. Any other collection leaves myView null, which
          // turns off view listening and makes StartTransaction and FinishTransaction do nothing.
          if (value is GoSelection)
            myView = ((GoSelection)value).View;
          else
            myView = null;
          AddViewHandlers();
          // Listeners are told on every real replacement, including a change to null.
          RaiseCollectionChangedEvent();
        }
      }
    }

    //----------------------------------------------------------------

    /// <summary>
    /// Implementation for CollectionChanged event
    /// </summary>
    public event EventHandler CollectionChanged {
      add { myCollectionChangedHandler += value; }
      remove { myCollectionChangedHandler -= value; }
    }

    /// <summary>
    /// Implementation for the ReadOnly property
    /// </summary>
    public bool ReadOnly {
      get { return myReadOnly; }
      set { 
        // Only an actual change raises ReadOnlyChanged, so setting the same value twice notifies
        // once.
        if (myReadOnly != value) {
          myReadOnly = value; 
          OnReadOnlyChanged(EventArgs.Empty);
        }
      }
    }
    /// <summary>
    /// Implementation for ReadOnlyChanged event
    /// </summary>
    public event EventHandler ReadOnlyChanged {
      add { myReadOnlyChangedHandler += value; }
      remove { myReadOnlyChangedHandler -= value; }
    }
    /// <summary>
    /// Raises the ReadOnlyChanged event
    /// </summary>
    protected virtual void OnReadOnlyChanged(EventArgs e) {
      if (myReadOnlyChangedHandler != null) myReadOnlyChangedHandler(this, e);
    }

    /// <summary>
    /// True while the CollectionChanged event is raised because of a document change
    /// </summary>
    public bool CollectionEditing { get { return myCollectionEditing; } }

    //----------------------------------------------------------------

    /// <summary>
    /// Applies the change described by e to each object of the collection
    /// </summary>
    public virtual void Modify(GoChangedEventArgs e) {
      // Read-only mode and a missing collection both make the call a no-op; an empty collection
      // does nothing as well.
      if (myReadOnly || myCollection == null) return;
      // Each top-level object receives the same event args; ModifyItem decides how far to descend.
      foreach (GoObject obj in myCollection) {
        ModifyItem(obj, e);
      }
    }

    /// <summary>
    /// Applies the change described by e to an item, descending into groups
    /// </summary>
    protected virtual void ModifyItem(GoObject item, GoChangedEventArgs e) {
      // A GoListGroup is visited according to the flag bits of the hint, any other GoGroup is
      // always recursed into, a labeled node sends its text aspects to its label, and everything
      // else goes straight to ModifyObject. GoListGroup is tested before GoGroup so it gets the
      // flag handling instead of plain recursion.
      int hint;
      if (item is GoListGroup) {
        hint = FormatFlag;
        // Example: a hint of PenColor with FormatFlag set and SubHint ListLinePen recolors the
        // list group's line pen, and without ChildrenFlag its items are left alone. A hint
        // carrying neither flag touches neither the group nor its items.
        if ((e.Hint & hint) == hint)   // kind of formatting on the item itself
          ModifyObject(item, e);    // plus insert/remove/changeindex actions on its children
        hint = ChildrenFlag;
        // With ChildrenFlag, each item goes back through ModifyItem, so nested groups and labeled
        // nodes are routed the same way; both flags together format the group and its items.
        if ((e.Hint & hint) == hint) {
          GoListGroup lgroup = (GoListGroup)item;
          for (GoGroupEnumerator li = (lgroup as GoGroup).GetEnumerator(); li.MoveNext();) {
            GoObject litem = li.Current;
              ModifyItem(litem, e);
          }
        }
      }
      else if (item is GoGroup) {   // allow insert/remove/changeindex actions to be recursive
        GoGroup group = (GoGroup)item;
        // Plain groups ignore the flags and pass every child on, so the change reaches leaf
        // objects at any depth; the group object itself is never given to ModifyObject.
        for (GoGroupEnumerator en = group.GetEnumerator(); en.MoveNext();) {
          GoObject obj = en.Current;
            ModifyItem(obj, e);
        }
      }
      else if (item is IGoLabeledNode) {
        // The hint is compared unmasked, so a text aspect carrying FormatFlag or ChildrenFlag
        // misses this list and goes to the node itself. Multiline and WrappingWidth are not listed
        // either, so they too go to the node, where ModifyObject acts only if the node is a
        // GoText.
        if (e.Hint == GoAspect.Alignment ||
           e.Hint == GoAspect.AutoRescales ||
           e.Hint == GoAspect.BackgroundColor ||
           e.Hint == GoAspect.Bold ||
           e.Hint == GoAspect.Bordered ||
           e.Hint == GoAspect.TextColor ||
           e.Hint == GoAspect.FamilyName ||
           e.Hint == GoAspect.Font ||
           e.Hint == GoAspect.Italic ||
           e.Hint == GoAspect.FontSize ||
           e.Hint == GoAspect.StrikeThrough ||
           e.Hint == GoAspect.Underline ||
           e.Hint == GoAspect.Wrapping) {
          IGoLabeledNode labeled = (IGoLabeledNode)item;
          // The label is cast with as, so a label that is not a GoObject arrives as null and
          // matches none of ModifyObject's type tests, leaving everything unchanged.
          ModifyObject(labeled.Label as GoObject, e);          
        }
        else {
          // Non-text aspects, such as a brush color or pen width, apply to the node object itself.
          ModifyObject(item, e);
        }
      }
      else      // handles all other non-group GoObjects
        ModifyObject(item, e);
    }

    /// <summary>
    /// Applies the change described by e to a single object
    /// </summary>
    protected virtual void ModifyObject(GoObject obj, GoChangedEventArgs e) {
      // Strip the routing flags so the remaining value is the aspect code the cases test; a hint
      // of Bold with FormatFlag set becomes plain Bold here.
      int hint = e.Hint & ~(FormatFlag | ChildrenFlag);

      switch (hint) {
        // Brush edits replace the object's brush instead of changing it in place. Solid and hatch
        // brushes are rebuilt, and gradient brushes are edited on a copy from CopyBrush, so the
        // original instance, which other objects may hold, stays as it was.
        case GoAspect.BrushColor:
          // The value must be a boxed Color; anything else is ignored without error.
          if (e.Object is Color) {
            Color newcolor = (Color)e.Object;
            Brush b = null;
            // Only GoShape and GoListGroup expose a brush here; for other objects b stays null, no
            // branch matches and nothing is assigned.
            if (obj is GoShape) b = ((GoShape)obj).Brush;
            else if (obj is GoListGroup) b = ((GoListGroup)obj).Brush;
            // A solid brush has a single color, so the primary color replaces it completely.
            if (b is SolidBrush) {
              b = new SolidBrush(newcolor);
            } else if (b is HatchBrush) {
              HatchBrush hb = (HatchBrush)b;
              // The hatch pattern and background are kept; only the foreground changes.
              b = new HatchBrush(hb.HatchStyle, newcolor, hb.BackgroundColor);
            } else if (b is LinearGradientBrush) {
              LinearGradientBrush lgb = (LinearGradientBrush)CopyBrush(b);
              // LinearColors holds the start and end colors, and index 0 is the start; the edited
              // array is assigned back so the brush takes the new colors.
              Color[] colors = lgb.LinearColors;
              colors[0] = newcolor;
              lgb.LinearColors = colors;
              b = lgb;
            } else if (b is PathGradientBrush) {
              // For a path gradient the primary color is the center color; surround colors are not
              // touched.
              PathGradientBrush pgb = (PathGradientBrush)CopyBrush(b);
              pgb.CenterColor = newcolor;
              b = pgb;
            }
            // A brush of any other kind, such as a texture brush, passes through unchanged and is
            // assigned back as it was.
            if (obj is GoShape) ((GoShape)obj).Brush = b;
            else if (obj is GoListGroup) ((GoListGroup)obj).Brush = b;
          }
          break;
        // This case mirrors the primary one. A solid brush has its single color replaced, a hatch
        // brush gets a new background, a linear gradient gets a new end color at index 1, and a
        // path gradient has its center color set.
        case GoAspect.BrushColor2:
          if (e.Object is Color) {
            Color newcolor = (Color)e.Object;
            Brush b = null;
            if (obj is GoShape) b = ((GoShape)obj).Brush;
            else if (obj is GoListGroup) b = ((GoListGroup)obj).Brush;
            if (b is SolidBrush) {
              b = new SolidBrush(newcolor);
            } else if (b is HatchBrush) {
              HatchBrush hb = (HatchBrush)b;
              b = new HatchBrush(hb.HatchStyle, hb.ForegroundColor, newcolor);
            } else if (b is LinearGradientBrush) {
              LinearGradientBrush lgb = (LinearGradientBrush)CopyBrush(b);
              Color[] colors = lgb.LinearColors;
              colors[1] = newcolor;
              lgb.LinearColors = colors;
              b = lgb;
            } else if (b is PathGradientBrush) {
              PathGradientBrush pgb = (PathGradientBrush)CopyBrush(b);
              pgb.CenterColor = newcolor;
              b = pgb;
            }
            if (obj is GoShape) ((GoShape)obj).Brush = b;
            else if (obj is GoListGroup) ((GoListGroup)obj).Brush = b;
          }
          break;
        // Pen aspects copy the current pen with CopyPen, change one property and assign the copy
        // back, so the setter receives a new Pen rather than a mutated shared one.
        case GoAspect.PenColor:
          if (e.Object is Color) {
            Color newcolor = (Color)e.Object;
            // GoStroke is tested before GoShape so a stroke takes the sub-hint branch and can edit
            // its highlight pen; a ListBorderPen or ListLinePen sub-hint on a stroke matches no
            // case and changes nothing.
            if (obj is GoStroke) {
              GoStroke stroke = (GoStroke)obj;
              switch (e.SubHint) {
                case StrokePen: {
                    Pen p = CopyPen(stroke.Pen);
                    p.Color = newcolor;
                    stroke.Pen = p;
                    break;
                  }
                case StrokeHighlightPen: {
                    Pen p = CopyPen(stroke.HighlightPen);
                    p.Color = newcolor;
                    stroke.HighlightPen = p;
                    break;
                  }
              }
            } else if (obj is GoShape) {
              // A plain shape has one pen and ignores SubHint.
              GoShape shape = (GoShape)obj;
              Pen p = CopyPen(shape.Pen);
              p.Color = newcolor;
              shape.Pen = p;
            }
            else if (obj is GoListGroup) {
              // A list group has a border pen and a line pen, chosen by SubHint; the stroke
              // sub-hints do nothing here.
              GoListGroup listgr = (GoListGroup)obj;
              switch (e.SubHint) {
                case ListBorderPen: {
                    Pen p = CopyPen(listgr.BorderPen);
                    p.Color = newcolor;
                    listgr.BorderPen = p;
                    break;
                  }
                case ListLinePen: {
                    Pen p = CopyPen(listgr.LinePen);
                    p.Color = newcolor;
                    listgr.LinePen = p;
                    break;
                  }
              }
            }
          }
          break;
        case GoAspect.PenWidth:
          // The width must be boxed as exactly float; a boxed double such as 2.0 fails the type
          // test, and the call changes nothing.
          if (e.Object is float) {
            float newwidth = (float)e.Object;
            if (obj is GoStroke) {
              GoStroke stroke = (GoStroke)obj;
              switch (e.SubHint) {
                case StrokePen: {
                    Pen p = CopyPen(stroke.Pen);
                    p.Width = newwidth;
                    stroke.Pen = p;
                    break;
                  }
                case StrokeHighlightPen: {
                    Pen p = CopyPen(stroke.HighlightPen);
                    p.Width = newwidth;
                    stroke.HighlightPen = p;
                    break;
                  }
              }
            } else if (obj is GoShape) {
              GoShape shape = (GoShape)obj;
              Pen p = CopyPen(shape.Pen);
              p.Width = newwidth;
              shape.Pen = p;
            }
            else if (obj is GoListGroup) {
              GoListGroup listgr = (GoListGroup)obj;
              switch (e.SubHint) {
                case ListBorderPen: {
                    Pen p = CopyPen(listgr.BorderPen);
                    p.Width = newwidth;
                    listgr.BorderPen = p;
                    break;
                  }
                case ListLinePen: {
                    Pen p = CopyPen(listgr.LinePen);
                    p.Width = newwidth;
                    listgr.LinePen = p;
                    break;
                  }
              }
            }
          }
          break;
        case GoAspect.PenCompoundArray:
          // The array is handed to each pen as given; this code makes no copy of the caller's
          // array.
          if (e.Object is float[]) {
            float[] newta = (float[])e.Object;
            if (obj is GoStroke) {
              GoStroke stroke = (GoStroke)obj;
              switch (e.SubHint) {
                case StrokePen: {
                    Pen p = CopyPen(stroke.Pen);
                    p.CompoundArray = newta;
                    stroke.Pen = p;
                    break;
                  }
                case StrokeHighlightPen: {
                    Pen p = CopyPen(stroke.HighlightPen);
                    p.CompoundArray = newta;
                    stroke.HighlightPen = p;
                    break;
                  }
              }
            } else if (obj is GoShape) {
              GoShape shape = (GoShape)obj;
              Pen p = CopyPen(shape.Pen);
              p.CompoundArray = newta;
              shape.Pen = p;
            }
            else if (obj is GoListGroup) {
              GoListGroup listgr = (GoListGroup)obj;
              switch (e.SubHint) {
                case ListBorderPen: {
                    Pen p = CopyPen(listgr.BorderPen);
                    p.CompoundArray = newta;
                    listgr.BorderPen = p;
                    break;
                  }
                case ListLinePen: {
                    Pen p = CopyPen(listgr.LinePen);
                    p.CompoundArray = newta;
                    listgr.LinePen = p;
                    break;
                  }
              }
            }
          }
          break;
        case GoAspect.PenDashOffset:
          // The dash offset is a float and is checked like the width.
          if (e.Object is float) {
            float newdo = (float)e.Object;
            if (obj is GoStroke) {
              GoStroke stroke = (GoStroke)obj;
              switch (e.SubHint) {
                case StrokePen: {
                    Pen p = CopyPen(stroke.Pen);
                    p.DashOffset = newdo;
                    stroke.Pen = p;
                    break;
                  }
                case StrokeHighlightPen: {
                    Pen p = CopyPen(stroke.HighlightPen);
                    p.DashOffset = newdo;
                    stroke.HighlightPen = p;
                    break;
                  }
              }
            } else if (obj is GoShape) {
              GoShape shape = (GoShape)obj;
              Pen p = CopyPen(shape.Pen);
              p.DashOffset = newdo;
              shape.Pen = p;
            }
            else if (obj is GoListGroup) {
              GoListGroup listgr = (GoListGroup)obj;
              switch (e.SubHint) {
                case ListBorderPen: {
                    Pen p = CopyPen(listgr.BorderPen);
                    p.DashOffset = newdo;
                    listgr.BorderPen = p;
                    break;
                  }
                case ListLinePen: {
                    Pen p = CopyPen(listgr.LinePen);
                    p.DashOffset = newdo;
                    listgr.LinePen = p;
                    break;
                  }
              }
            }
          }
          break;
        case GoAspect.PenDashStyle:
          if (e.Object is DashStyle) {
            DashStyle newds = (DashStyle)e.Object;
            if (obj is GoStroke) {
              GoStroke stroke = (GoStroke)obj;
              switch (e.SubHint) {
                case StrokePen: {
                    Pen p = CopyPen(stroke.Pen);
                    p.DashStyle = newds;
                    stroke.Pen = p;
                    break;
                  }
                case StrokeHighlightPen: {
                    Pen p = CopyPen(stroke.HighlightPen);
                    p.DashStyle = newds;
                    stroke.HighlightPen = p;
                    break;
                  }
              }
            } else if (obj is GoShape) {
              GoShape shape = (GoShape)obj;
              Pen p = CopyPen(shape.Pen);
              p.DashStyle = newds;
              shape.Pen = p;
            }
            else if (obj is GoListGroup) {
              GoListGroup listgr = (GoListGroup)obj;
              switch (e.SubHint) {
                case ListBorderPen: {
                    Pen p = CopyPen(listgr.BorderPen);
                    p.DashStyle = newds;
                    listgr.BorderPen = p;
                    break;
                  }
                case ListLinePen: {
                    Pen p = CopyPen(listgr.LinePen);
                    p.DashStyle = newds;
                    listgr.LinePen = p;
                    break;
                  }
              }
            }
          }
          break;
        // Text aspects apply only to GoText objects, and only when the value has the exact boxed
        // type tested (int for alignment); shapes and strokes reached by the same walk are
        // skipped.
        case GoAspect.Alignment:
          if (e.Object is int && obj is GoText) {
            ((GoText)obj).Alignment = (int)e.Object;
          }
          break;
        case GoAspect.AutoRescales:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).AutoRescales = (bool)e.Object;
          }
          break;
        case GoAspect.BackgroundColor:
          if (e.Object is Color && obj is GoText) {
            ((GoText)obj).BackgroundColor = (Color)e.Object;
          }
          break;
        case GoAspect.Bold:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).Bold = (bool)e.Object;
          }
          break;
        case GoAspect.Bordered:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).Bordered = (bool)e.Object;
          }
          break;
        case GoAspect.TextColor:
          if (e.Object is Color && obj is GoText) {
            ((GoText)obj).TextColor = (Color)e.Object;
          }
          break;
        case GoAspect.FamilyName:
          if (e.Object is string && obj is GoText) {
            ((GoText)obj).FamilyName = (string)e.Object;
          }
          break;
        // A whole Font replaces the text's font in one step, while FamilyName, FontSize, Bold and
        // the neighbouring cases each set a single property.
        case GoAspect.Font:
          if (e.Object is Font && obj is GoText) {
            ((GoText)obj).Font = (Font)e.Object;
          }
          break;
        case GoAspect.Italic:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).Italic = (bool)e.Object;
          }
          break;
        // ModifyItem does not route Multiline to a labeled node's label, so this takes effect only
        // on GoText objects reached directly or through groups.
        case GoAspect.Multiline:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).Multiline = (bool)e.Object;
          }
          break;
        case GoAspect.FontSize:
          if (e.Object is float && obj is GoText) {
            ((GoText)obj).FontSize = (float)e.Object;
          }
          break;
        case GoAspect.StrikeThrough:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).StrikeThrough = (bool)e.Object;
          }
          break;
        case GoAspect.Underline:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).Underline = (bool)e.Object;
          }
          break;
        case GoAspect.Wrapping:
          if (e.Object is bool && obj is GoText) {
            ((GoText)obj).Wrapping = (bool)e.Object;
          }
          break;
        case GoAspect.WrappingWidth:
          if (e.Object is float && obj is GoText) {
            ((GoText)obj).WrappingWidth = (float)e.Object;
          }
          break;
      } // end switch
    }

    //==========================================================

    /// <summary>
    /// Returns the current value of the aspect named by e for the first object of the collection that has it
    /// </summary>
    public virtual Object Find(GoChangedEventArgs e) {
      // Without a collection there is nothing to report; read-only mode does not block reading.
      if (myCollection == null) return null;
      // Collection order decides the answer: the first object that yields any non-null value wins,
      // even false or zero. Example: texts with Bold false, then Bold true, report false, because
      // the boxed false is not null.
      foreach (GoObject obj in myCollection) {
        object o = FindItem(obj, e);
        if (o != null) return o;
      }
      return null;
    }
    /// <summary>
    /// Mirrors ModifyItem's routing but returns as soon as a value is found, or null when nothing
    /// along the path has the aspect.
    /// </summary>
    protected virtual Object FindItem(Object item, GoChangedEventArgs e) {
      int hint;
      if (item is GoListGroup) {
        hint = FormatFlag;
        if ((e.Hint & hint) == hint)    // kind of formatting on the item itself
          return FindObject(item, e);
        // Reached only when FormatFlag is absent, because the branch above returns the group's own
        // answer even when it is null; in that case ChildrenFlag in the same hint never reaches
        // the items.
        hint = ChildrenFlag;
        if ((e.Hint & hint) == hint) {
          GoListGroup lgroup = (GoListGroup)item;
          for (GoGroupEnumerator li = (lgroup as GoGroup).GetEnumerator(); li.MoveNext();) {
            GoObject litem = li.Current;
            Object o = FindItem(litem, e);
            if (o != null) return o;
          }
        }
      }
      else if (item is GoGroup) {   // allow insert/remove/changeindex actions to be recursive
        // Children are searched in group order, and the first non-null value ends the search.
        GoGroup group = (GoGroup)item;
        for (GoGroupEnumerator en = group.GetEnumerator(); en.MoveNext();) {
          GoObject obj = en.Current;
          Object o = FindItem(obj, e);
          if (o != null) return o;
        }
      }
      else if (item is IGoLabeledNode) {
        // Same unmasked comparison as in ModifyItem: only a bare text aspect goes to the label.
        if (e.Hint == GoAspect.Alignment ||
           e.Hint == GoAspect.AutoRescales ||
           e.Hint == GoAspect.BackgroundColor ||
           e.Hint == GoAspect.Bold ||
           e.Hint == GoAspect.Bordered ||
           e.Hint == GoAspect.TextColor ||
           e.Hint == GoAspect.FamilyName ||
           e.Hint == GoAspect.Font ||
           e.Hint == GoAspect.Italic ||
           e.Hint == GoAspect.FontSize ||
           e.Hint == GoAspect.StrikeThrough ||
           e.Hint == GoAspect.Underline ||
           e.Hint == GoAspect.Wrapping) {
          IGoLabeledNode labeled = (IGoLabeledNode)item;
          return FindObject(labeled.Label as GoObject, e);          
        }
        else {
          return FindObject(item, e);
        }
      }
      else      // handles all other non-group GoObjects
        return FindObject(item, e);
      // Reached only from the group branches, when no child produced a value or a list group's
      // hint carries neither flag.
      return null;
    }
    /// <summary>
    /// Returns the aspect value boxed, or null when the object lacks it, the sub-hint matches no
    /// pen, or the hint names no aspect handled here.
    /// </summary>
    protected virtual Object FindObject(Object obj, GoChangedEventArgs e) {
      // Same masking as ModifyObject, so flagged and bare hints read the same aspect.
      int hint = e.Hint & ~(FormatFlag | ChildrenFlag);
      switch (hint) {
        case GoAspect.BrushColor: {
            Brush b = null;
            if (obj is GoShape) b = ((GoShape)obj).Brush;
            else if (obj is GoListGroup) b = ((GoListGroup)obj).Brush;
            // A missing brush gives null, so Find moves on to the next object.
            if (b == null) return null;
            // Reads mirror Modify. A solid brush reports its single color for both the primary and
            // the secondary aspect; here a hatch brush gives its foreground, a linear gradient its
            // start color and a path gradient its center color. Other brush kinds, such as
            // texture, fall to break and return null.
            if (b is SolidBrush) return ((SolidBrush)b).Color;
            else if (b is HatchBrush) return ((HatchBrush)b).ForegroundColor;
            else if (b is LinearGradientBrush) return ((LinearGradientBrush)b).LinearColors[0];
            else if (b is PathGradientBrush) return ((PathGradientBrush)b).CenterColor;
            break;
          }
        case GoAspect.BrushColor2: {
            Brush b = null;
            if (obj is GoShape) b = ((GoShape)obj).Brush;
            else if (obj is GoListGroup) b = ((GoListGroup)obj).Brush;
            if (b == null) return null;
            // Secondary reads take the hatch background and the gradient end color at index 1.
            if (b is SolidBrush) return ((SolidBrush)b).Color;
            else if (b is HatchBrush) return ((HatchBrush)b).BackgroundColor;
            else if (b is LinearGradientBrush) return ((LinearGradientBrush)b).LinearColors[1];
            else if (b is PathGradientBrush) return ((PathGradientBrush)b).CenterColor;
            break;
          }
        case GoAspect.PenColor:
          if (obj is GoStroke) {
            GoStroke stroke = (GoStroke)obj;
            // A sub-hint for list pens matches neither case, so the switch ends and the method
            // returns null.
            switch (e.SubHint) {
              case StrokePen:
                return ((GoShape)stroke).Pen.Color;
              case StrokeHighlightPen:
                return stroke.HighlightPen.Color;
            }
          } else if (obj is GoShape) {
            GoShape shape = (GoShape)obj;
            return shape.Pen.Color;
          }
          else if (obj is GoListGroup) {
            // A list group answers only for ListBorderPen or ListLinePen.
            GoListGroup listgr = (GoListGroup)obj;
            switch (e.SubHint) {
              case ListBorderPen:
                return listgr.BorderPen.Color;
              case ListLinePen:
                return listgr.LinePen.Color;
            }
          }
          break;
        case GoAspect.PenDashOffset:
          if (obj is GoStroke) {
            GoStroke stroke = (GoStroke)obj;
            switch (e.SubHint) {
              case StrokePen:
                return ((GoShape)stroke).Pen.DashOffset;
              case StrokeHighlightPen:
                return stroke.HighlightPen.DashOffset;
            }
          } else if (obj is GoShape) {
            GoShape shape = (GoShape)obj;
            return shape.Pen.DashOffset;
          }
          else if (obj is GoListGroup) {
            GoListGroup listgr = (GoListGroup)obj;
            switch (e.SubHint) {
              case ListBorderPen:
                return listgr.BorderPen.DashOffset;
              case ListLinePen:
                return listgr.LinePen.DashOffset;
            }
          }
          break;
        case GoAspect.PenDashStyle:
          if (obj is GoStroke) {
            GoStroke stroke = (GoStroke)obj;
            switch (e.SubHint) {
              case StrokePen:
                return ((GoShape)stroke).Pen.DashStyle;
              case StrokeHighlightPen:
                return stroke.HighlightPen.DashStyle;
            }
          } else if (obj is GoShape) {
            GoShape shape = (GoShape)obj;
            return shape.Pen.DashStyle;
          }
          else if (obj is GoListGroup) {
            GoListGroup listgr = (GoListGroup)obj;
            switch (e.SubHint) {
              case ListBorderPen:
                return listgr.BorderPen.DashStyle;
              case ListLinePen:
                return listgr.LinePen.DashStyle;
            }
          }
          break;
        // Pen widths are returned boxed as float, the same type Modify accepts back for PenWidth.
        case GoAspect.PenWidth:
          if (obj is GoStroke) {
            GoStroke stroke = (GoStroke)obj;
            switch (e.SubHint) {
              case StrokePen:
                return ((GoShape)stroke).Pen.Width;
              case StrokeHighlightPen:
                return stroke.HighlightPen.Width;
            }
          } else if (obj is GoShape) {
            GoShape shape = (GoShape)obj;
            return shape.Pen.Width;
          }
          else if (obj is GoListGroup) {
            GoListGroup listgr = (GoListGroup)obj;
            switch (e.SubHint) {
              case ListBorderPen:
                return listgr.BorderPen.Width;
              case ListLinePen:
                return listgr.LinePen.Width;
            }
          }
          break;
        // The compound array is returned as the pen reports it; an empty array is still non-null,
        // so it ends Find's search.
        case GoAspect.PenCompoundArray:
          if (obj is GoStroke) {
            GoStroke stroke = (GoStroke)obj;
            switch (e.SubHint) {
              case StrokePen:
                return ((GoShape)stroke).Pen.CompoundArray;
              case StrokeHighlightPen:
                return stroke.HighlightPen.CompoundArray;
            }
          } else if (obj is GoShape) {
            GoShape shape = (GoShape)obj;
            return shape.Pen.CompoundArray;
          }
          else if (obj is GoListGroup) {
            GoListGroup listgr = (GoListGroup)obj;
            switch (e.SubHint) {
              case ListBorderPen:
                return listgr.BorderPen.CompoundArray;
              case ListLinePen:
                return listgr.LinePen.CompoundArray;
            }
          }
          break;
        // Each text aspect reads the GoText property directly and boxes it; non-text objects
        // return null so Find keeps looking.
        case GoAspect.Alignment:
          if (obj is GoText) {
            return ((GoText)obj).Alignment;
          }
          break;
        case GoAspect.AutoRescales:
          if (obj is GoText) {
            return ((GoText)obj).AutoRescales;
          }
          break;
        case GoAspect.BackgroundColor:
          if (obj is GoText) {
            return ((GoText)obj).BackgroundColor;
          }
          break;
        case GoAspect.Bold:
          if (obj is GoText) {
            return ((GoText)obj).Bold;
          }
          break;
        case GoAspect.Bordered:
          if (obj is GoText) {
            return ((GoText)obj).Bordered;
          }
          break;
        case GoAspect.TextColor:
          if (obj is GoText) {
            return ((GoText)obj).TextColor;
          }
          break;
        case GoAspect.FamilyName:
          if (obj is GoText) {
            return ((GoText)obj).FamilyName;
          }
          break;
        case GoAspect.Font:
          if (obj is GoText) {
            return ((GoText)obj).Font;
          }
          break;
        case GoAspect.Italic:
          if (obj is GoText) {
            return ((GoText)obj).Italic;
          }
          break;
        case GoAspect.Multiline:
          if (obj is GoText) {
            return ((GoText)obj).Multiline;
          }
          break;
        case GoAspect.FontSize:
          if (obj is GoText) {
            return ((GoText)obj).FontSize;
          }
          break;
        case GoAspect.StrikeThrough:
          if (obj is GoText) {
            return ((GoText)obj).StrikeThrough;
          }
          break;
        case GoAspect.Underline:
          if (obj is GoText) {
            return ((GoText)obj).Underline;
          }
          break;
        case GoAspect.Wrapping:
          if (obj is GoText) {
            return ((GoText)obj).Wrapping;
          }
          break;
        case GoAspect.WrappingWidth:
          if (obj is GoText) {
            return ((GoText)obj).WrappingWidth;
          }
          break;
      }
      // Reached by break from any case whose type test failed, and for hints that match no case.
      return null;
    }

    //##### transaction #####

    public void StartTransaction() {
      // Without a view, which is the case whenever the collection is not a GoSelection,
      // transactions are skipped and edits are not grouped.
      if (myView != null) {
        // The flag brackets only the view call, so Document_Changed ignores events raised while
        // the transaction starts; edits made later by Modify are not covered by it.
        transactionEvent = true;
        myView.StartTransaction();
        transactionEvent = false;
      }
    }

    public void FinishTransaction(string tname) {
      if (myView != null) {
        // Same bracketing as StartTransaction; tname is passed to the view unchanged.
        transactionEvent = true;
        myView.FinishTransaction(tname);
        transactionEvent = false;
      }
    }
    
    //----------------------------------------------------------------

    protected void AddViewHandlers() {
      // Subscribes to the view's four selection events and its document's Changed event; the
      // document is read at this moment, so the subscription stays with that document object.
      if (myView != null) {
        myView.SelectionStarting += mySelectionStartingHandler;
        myView.SelectionFinished += mySelectionFinishedHandler;
        myView.ObjectGotSelection += myGotSelectionHandler;
        myView.ObjectLostSelection += myLostSelectionHandler;
        if (myView.Document != null)
          myView.Document.Changed += myDocumentChangedHandler;
      }
    }

    /// <summary>
    /// Must run while myView still names the view the handlers were added to, which is why the
    /// Collection setter calls it before replacing the view. The document is read again here, so
    /// this detaches from whatever document the view holds now.
    /// </summary>
    protected void RemoveViewHandlers() {
      if (myView != null) {
        myView.SelectionStarting -= mySelectionStartingHandler;
        myView.SelectionFinished -= mySelectionFinishedHandler;
        myView.ObjectGotSelection -= myGotSelectionHandler;
        myView.ObjectLostSelection -= myLostSelectionHandler;
        if (myView.Document != null)
          myView.Document.Changed -= myDocumentChangedHandler;
      }
    }

    //----------------------------------------------------------------

    private void RaiseCollectionChangedEvent() {
      // call the CollectionChanged event protected method
      OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Raises the CollectionChanged event
    /// </summary>
    protected virtual void OnCollectionChanged(EventArgs e) {
      // A null delegate means no subscribers; the check avoids invoking null.
      if (myCollectionChangedHandler != null) myCollectionChangedHandler(this, e);
    }

    private void View_SelectionStarting(Object sender, EventArgs e) {
      // From here until SelectionFinished, got- and lost-selection events raise nothing.
      suspendUpdates = true;     // supress multiple Changed events
    }

    private void View_SelectionFinished(Object sender, EventArgs e) {
      // Raises once for the whole batch; a SelectionFinished without a preceding SelectionStarting
      // raises nothing.
      if (suspendUpdates) {
        suspendUpdates = false;
        RaiseCollectionChangedEvent();
      }
    }

    private void View_ObjectGotSelection(Object sender, GoSelectionEventArgs e) {
      // Outside a batch, each single selection change notifies listeners right away.
      if (!suspendUpdates)
        RaiseCollectionChangedEvent();
    }

    private void View_ObjectLostSelection(Object sender, GoSelectionEventArgs e) {
      if (!suspendUpdates)
        RaiseCollectionChangedEvent();
    }

    private void Document_Changed(Object sender, GoChangedEventArgs e) {
      // when a document is changed by another part of the application,
      // notify listeners while there is a selection.
      // Don't do anything if it's a transaction event that we started.
      if (!transactionEvent && myView != null && myView.Document != null)
        if (myView.Selection.Count > 0) {
          // Only document changes made while something is selected notify, and the flag, cleared
          // right after the raise, marks those raises for listeners.
          myCollectionEditing = true;
          RaiseCollectionChangedEvent();
          myCollectionEditing = false;
        }
    }
    /// <summary>
    /// This copies brushes.
    /// </summary>
    private Object CopyBrush(Brush b) {
      // Produces an independent brush of the same kind. Solid and hatch brushes are rebuilt from
      // their colors and style, gradient brushes are cloned, and a texture brush keeps its image
      // and wrap mode; any other kind, or null, gives null.
      if (b is SolidBrush) {
        SolidBrush sb = (SolidBrush)b;
        return new SolidBrush(sb.Color);
      } else if (b is HatchBrush) {
        HatchBrush hb = (HatchBrush)b;
        return new HatchBrush(hb.HatchStyle, hb.ForegroundColor, hb.BackgroundColor);
      } else if (b is LinearGradientBrush) {
        LinearGradientBrush lgb = (LinearGradientBrush)b;
        // Clone keeps the gradient's full setup; the callers in ModifyObject cast the returned
        // object back to the gradient type.
        return lgb.Clone();
      } else if (b is PathGradientBrush) {
        PathGradientBrush pgb = (PathGradientBrush)b;
        return pgb.Clone();
      } else if (b is TextureBrush) {
        TextureBrush tb = (TextureBrush)b;
        return new TextureBrush(tb.Image, tb.WrapMode);
      }
      return null;
    }
    /// <summary>
    /// This copies pens.
    /// </summary>
    private Pen CopyPen(Pen p) {
      // A null pen gives null rather than a copy.
      if (p == null) return null;
      // This pen is the fallback and carries only color and width.
      Pen np = new Pen(p.Color, p.Width);
      // A brush kind that CopyBrush doesn't handle yields null, which the Pen constructor rejects
      // with an exception, so such pens keep the fallback above.
      try {
        // An exception while copying the pen's brush is swallowed, leaving the new pen with the
        // brush its constructor gave it. The copy goes to the constructor, which keeps a brush of
        // its own: Mono's GDI+ only points to a brush set later, which is freed with the copy.
        np = new Pen((Brush)CopyBrush(p.Brush), p.Width);
      } catch { }
      // Dash, cap, join and alignment settings are copied after construction, since neither Pen
      // constructor takes them.
      np.DashStyle = p.DashStyle;
      // The dash pattern is copied only for a custom style; named styles define their own pattern.
      if (np.DashStyle == DashStyle.Custom)
        np.DashPattern = p.DashPattern;
      np.Alignment = p.Alignment;
      np.DashOffset = p.DashOffset;
      np.DashCap = p.DashCap;
      np.EndCap = p.EndCap;
      np.StartCap = p.StartCap;
      np.LineJoin = p.LineJoin;
      np.MiterLimit = p.MiterLimit;
      // The compound array is copied only when the source has entries, so a pen without one keeps
      // the default.
      if (p.CompoundArray.Length > 0)
        np.CompoundArray = p.CompoundArray;
      // The result is a new Pen; ModifyObject edits one property on it and hands it to the
      // object's pen setter.
      return np;
    }
  }

}
