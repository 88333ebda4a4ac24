using System;
using System.Collections.Generic;
using System.Drawing;

using Northwoods.Go;

namespace Northwoods.Go.Draw {

/// <summary>
/// This class associates GoColor instances with names.
/// </summary>
internal sealed class GoColorCollection {
  /// <summary>
  /// Name-to-color lookup; names are unique keys, and several may share one color.
  /// </summary>
  private Dictionary<string,GoColor> myNameToColorTable =
    new Dictionary<string,GoColor>();
  /// <summary>
  /// Reverse index kept in step with the name table: each color key has a non-empty list of its
  /// names.
  /// </summary>
  private Dictionary<GoColor,List<string>> myColorToNameTable =
    new Dictionary<GoColor,List<string>>();

  public GoColorCollection() : base() {}

  /// <summary>
  /// This is a read-write indexer property that gets or sets
  /// the color associated with a name.
  /// </summary>
  public GoColor this[string name] {
    get { return myNameToColorTable[name]; }
    set {
      if (name == null) throw new ArgumentNullException();
      this.Set(value, name);
    }
  }

  /// <summary>
  /// This read-only property returns the number of distinct colors
  /// in the collection.
  /// </summary>
  public int Count { get { return myColorToNameTable.Count; } }

  /// <summary>
  /// This method sets the association between a given color and name.
  /// If there was already a color associated with the name,
  /// remove that color.
  /// If there was already a name associated with that color,
  /// leave that name and its association.
  /// </summary>
  public void Set(GoColor color, string name) {
    if (name == null) throw new ArgumentNullException();
    if (myNameToColorTable.ContainsKey(name)) {
      GoColor prevcolor = (GoColor)myNameToColorTable[name];
      // Setting a name to the color it already has is a no-op, so the name keeps its place in that
      // color's name list.
      if (color.Equals(prevcolor)) return;
      // Unlinks the name from its previous color first, and drops that color entirely if this was
      // its only name, so no color stays without a name.
      Remove(name);
    }
    // Invariant: every name maps to exactly one color, and that color's name list holds the name
    // exactly once.
    myNameToColorTable[name] = color;
    List<string> names = null;
    myColorToNameTable.TryGetValue(color, out names);
    if (names == null) {
      names = new List<string>();
      myColorToNameTable[color] = names;
    }
    names.Add(name);
  }

  /// <summary>
  /// This method removes the given name from the collection.
  /// If it was the only name for its color, the color is removed too.
  /// </summary>
  public void Remove(string name) {
    // A null name is ignored rather than rejected, unlike Set and the indexer setter.
    if (name == null) return;
    List<string> names = null;
    if (myNameToColorTable.ContainsKey(name)) {
      // The name table only holds colors present here, so this lookup always finds a list.
      names = (List<string>)myColorToNameTable[myNameToColorTable[name]];
      if (names != null) {
        if (names.Count > 1) {
          names.Remove(name);
        }
        else {
          // Last name for this color: the whole entry goes, rather than leaving an empty list.
          myColorToNameTable.Remove(myNameToColorTable[name]);
        }
      }
      myNameToColorTable.Remove(name);
    }
  }

  /// <summary>
  /// This method removes everything associated with the given color
  /// from this collection.
  /// </summary>
  public void Remove(GoColor color) {
    // An unknown color does nothing.
    if (Contains(color)) {
      // remove all the names
      List<string> names = (List<string>)myColorToNameTable[color];
      // The color entry goes first; the captured list is still valid for unlinking its names.
      myColorToNameTable.Remove(color);
      foreach (string str in names) myNameToColorTable.Remove(str);
    }
  }

  /// <summary>
  /// Returns true if there is a color defined equal to the given color.
  /// </summary>
  public bool Contains(GoColor color) {
    return myColorToNameTable.ContainsKey(color);
  }

  /// <summary>
  /// Returns true if there is a color defined with the given name.
  /// </summary>
  public bool Contains(string name) {
    return myNameToColorTable.ContainsKey(name);
  }

  /// <summary>
  /// Returns an enumerator with the strings naming the color sequentially.
  /// </summary>
  public IEnumerator<string> GetNames(GoColor key) {
    List<string> names = new List<string>();
    // TryGetValue overwrites the list made above; on a miss a fresh empty enumerator is returned.
    if (myColorToNameTable.TryGetValue(key, out names))
      return names.GetEnumerator();
    else
      return new List<string>().GetEnumerator();
  }

  /// <summary>
  /// Returns an enumerator with all the names sequentially.
  /// </summary>
  public IEnumerator<string> GetNameEnumerator() {
    // Order is whatever the dictionary yields; use GetSortedNames for a stable order.
    return myNameToColorTable.Keys.GetEnumerator();
  }

  /// <summary>
  /// Returns an enumerator with the colors sequentially.
  /// </summary>
  public IEnumerator<GoColor> GetColorEnumerator() {
    return myColorToNameTable.Keys.GetEnumerator();
  }

  /// <summary>
  /// Returns a sorted List with all the names.
  /// </summary>
  public List<string> GetSortedNames(IComparer<string> comparer) {
    // Sorts a copy, so callers may change the returned list without touching the collection.
    List<string> names = new List<string>(myNameToColorTable.Keys);
    names.Sort(comparer);
    return names;
  }

  /// <summary>
  /// Returns a sorted List with the colors sequentially.
  /// </summary>
  public List<GoColor> GetSortedColors(IComparer<GoColor> comparer) {
    // create a COPY of the color list and sort it in-place (in the COPY)
    List<GoColor> colors = new List<GoColor>(myColorToNameTable.Keys);
    colors.Sort(comparer);
    return colors;
  }

  //
  // for the STATIC sharable RGB color collections
  //

  private static readonly GoColorCollection myBasicPalette =
    GenerateBasicPalette();
  private static readonly GoColorCollection myKnownPalette =
    GenerateKnownPalette();
  private static readonly GoColorCollection myNonSystemPalette =
    GenerateNonSystemPalette();
  private static readonly GoColorCollection mySystemPalette =
    GenerateSystemPalette();

  /// <summary>
  /// This read-only static property returns a mapping in which
  /// the colors are those colors that can be made as combinations
  /// of 20% intervals of red, green and blue.
  /// The names of these colors in the mapping are their strings.
  /// This collection is useful as a basic palette.
  /// </summary>
  public static GoColorCollection BasicPalette {
    get { return myBasicPalette; }
  }

  /// <summary>
  /// This read-only static property returns a mapping in which
  /// the colors are the predefined .NET colors.
  /// The names in this mapping are the corresponding color names.
  /// This collection includes all of the normal AND system colors.
  /// </summary>
  public static GoColorCollection KnownPalette {
    get { return myKnownPalette; }
  }

  /// <summary>
  /// This read-only static property returns a mapping in which
  /// the colors are the predefined .NET non-system colors.
  /// The names in this mapping are the corresponding color names.
  /// </summary>
  public static GoColorCollection NonSystemPalette {
    get { return myNonSystemPalette; }
  }

  /// <summary>
  /// This read-only static property returns a mapping in which
  /// the colors are the predefined .NET system colors.
  /// The names in this mapping are the corresponding color names.
  /// </summary>
  public static GoColorCollection SystemPalette {
    get { return mySystemPalette; }
  }

  /// <summary>
  /// This method returns a GoColorCollection that has all the combinations of
  /// 20% red green and blue, so it's an array of R-G-B combination colors.
  /// </summary>
  private static GoColorCollection GenerateBasicPalette() {
    GoColorCollection collection = new GoColorCollection();
    // Float steps of 0.2 are meant to give six levels per channel (0, 0.2 … 1.0), up to 216
    // colors; any name collision goes through Set, which moves the name to the newest color.
    for (float red = 0; red <= 1; red += 0.2f) {
      for (float green = 0; green <= 1; green += 0.2f) {
        for (float blue = 0; blue <= 1; blue += 0.2f) {
          GoColor newcolor = GoColor.FromRgb(red, green, blue);
          collection.Set(newcolor, newcolor.ToString());
        }
      }
    }
    return collection;
  }

  /// <summary>
  /// This method returns a GoColorCollection that has all named color values.
  /// </summary>
  private static GoColorCollection GenerateKnownPalette() {
    GoColorCollection collection = new GoColorCollection();
    // System and non-system colors that share a value end up as several names for one color.
    foreach (KnownColor known in Enum.GetValues(typeof(KnownColor))) {
      collection.Set(GoColor.From(known), known.ToString());
    }
    return collection;
  }

  /// <summary>
  /// This method returns a GoColorCollection that has all opaque named color values
  /// except for 'System Colors' like ActiveBorder, ActiveCaption, AppWorkspace,
  /// Control, ControlDark, ControlDarkDark, ControlLight, ControlLightLight,
  /// ControlText, Desktop, GrayText, Highlight, HighlightText, HotTrack, InactiveBorder,
  /// InactiveCaption, InactiveCaptionText, Info, InfoText, Menu, MenuText, ScrollBar,
  /// Window, WindowFrame, WindowText
  /// </summary>
  private static GoColorCollection GenerateNonSystemPalette() {
    GoColorCollection collection = new GoColorCollection();
    foreach (KnownColor known in Enum.GetValues(typeof(KnownColor))) {
      System.Drawing.Color col = System.Drawing.Color.FromKnownColor(known);
      // Transparent known colors are left out, so the palette holds only opaque colors.
      if (!col.IsSystemColor && col.A == 255) {  // A == 255 i.e. no transparency
        collection.Set(GoColor.From(col), col.Name);
      }
    }
    return collection;
  }

  /// <summary>
  /// This method returns a GoColorCollection that has all 'System Colors' like
  /// ActiveBorder, ActiveCaption, AppWorkspace, Control, ControlDark, ControlDarkDark,
  /// ControlLight, ControlLightLight, ControlText, Desktop, GrayText, Highlight,
  /// HighlightText, HotTrack, InactiveBorder, InactiveCaption, InactiveCaptionText,
  /// Info, InfoText, Menu, MenuText, ScrollBar, Window, WindowFrame, and WindowText.
  /// </summary>
  private static GoColorCollection GenerateSystemPalette() {
    GoColorCollection collection = new GoColorCollection();
    foreach (KnownColor known in Enum.GetValues(typeof(KnownColor))) {
      System.Drawing.Color col = System.Drawing.Color.FromKnownColor(known);
      // System colors are kept whatever their alpha.
      if (col.IsSystemColor) {
        collection.Set(GoColor.From(col), col.Name);
      }
    }
    return collection;
  }

} // end GoColorCollection

/// <summary>
/// This IComparer implementation compares GoColors by HSB values.
/// </summary>
internal sealed class GoColorHsbComparer : IComparer<GoColor> {

  public GoColorHsbComparer() : base() { }

  public int Compare(GoColor lhsColor, GoColor rhsColor) {
    // sort by Hue first
    float lhsFloat = lhsColor.HsbHue;
    float rhsFloat = rhsColor.HsbHue;
    // Plain < and > are used, so a NaN component would compare equal to everything.
    if (lhsFloat < rhsFloat) return -1;
    if (lhsFloat > rhsFloat) return 1;
    // then sort by Brightness
    lhsFloat = lhsColor.HsbBrightness;
    rhsFloat = rhsColor.HsbBrightness;
    if (lhsFloat < rhsFloat) return -1;
    if (lhsFloat > rhsFloat) return 1;
    // and finally sort by Saturation
    lhsFloat = lhsColor.HsbSaturation;
    rhsFloat = rhsColor.HsbSaturation;
    if (lhsFloat < rhsFloat) return -1;
    if (lhsFloat > rhsFloat) return 1;
    return 0;
  }

} // end GoColorHsbComparer

}
