using System;
using Northwoods.Go;

namespace Northwoods.Go.Draw
{
  /// <summary>
  /// This enumeration determines what part of the style of an object might be
  /// modified by a <see cref="GoPropertyModifier"/>.
  /// </summary>
  public enum GoPropertyModifierPart
  {
    /// <summary>
    /// This member determines that the color of the object may be modified.
    /// </summary>
    Color                       = 1,
    /// <summary>
    /// This member determines that the brush style of the object may be modified.
    /// </summary>
    BrushStyle                  = 10,
    /// <summary>
    /// This member determines that the fore color may be modified.
    /// </summary>
    ForeColor,
    /// <summary>
    /// This member determines that the middle color may be modified.
    /// </summary>
    MidColor,
    /// <summary>
    /// This member determines that the middle fraction may be modified.
    /// </summary>
    MidFraction,
    /// <summary>
    /// This member determines that the start point may be modified.
    /// </summary>
    StartPoint,
    /// <summary>
    /// This member determines that the end point may be modified.
    /// </summary>
    EndPoint,
    /// <summary>
    /// This member determines that the focus point may be modified.
    /// </summary>
    FocusPoint,
    /// <summary>
    /// This member determines that the focus scales may be modified.
    /// </summary>
    FocusScales,
    /// <summary>
    /// This member determines that the hatch style may be modified.
    /// </summary>
    HatchStyle,
    /// <summary>
    /// This member determines that the width of the object may be modified.
    /// </summary>
    Width                       = 21,
    /// <summary>
    /// This member determines that the offset of a dash pattern may be modified.
    /// </summary>
    DashOffset                  = 22,
    /// <summary>
    /// This member determines that the pen dash style
    /// of the object may be modified.
    /// </summary>
    DashStyle,
    /// <summary>
    /// This member determines that the pen line join style
    /// of the object may be modified.
    /// </summary>
    LineJoin,
    /// <summary>
    /// This member determines that the pen miter limit
    /// of the object may be modified.
    /// </summary>
    MiterLimit,
    /// <summary>
    /// This member determines that all of the styles of an object can
    /// be modified.
    /// </summary>
    All                         = 0,
    /// <summary>
    /// This member stands for the whole property, no single part of it (the same value as All).
    /// </summary>
    None                        = All
  }

  /// <summary>
  /// This flags enumeration determines which objects may be modified
  /// by a <see cref="GoPropertyModifier"/> when they are in the
  /// selection.
  /// </summary>
  [Flags]
  public enum GoPropertyModifierChoice {
    /// <summary>
    /// This member determines that no objects may be modified.
    /// </summary>
    None = 0,
    /// <summary>
    /// This member determines that the primary selection may be modified.
    /// </summary>
    Primary = 1,
    /// <summary>
    /// This member determines that the secondary selections may be modified.
    /// </summary>
    Secondary = 2,
    /// <summary>
    /// This member determines that nested selections may be modified.
    /// </summary>
    Nested = 4,
    /// <summary>
    /// This member determines that top-level, regular <see cref="GoNode">node</see>
    /// objects that are in the selection will be modified.
    /// </summary>
    RegularNodes = 16,
    /// <summary>
    /// This member determines that <see cref="GoGroup">group</see> objects
    /// that are in the selection will be modified.
    /// </summary>
    SubGraphs = 32,
    /// <summary>
    /// This member determines that any <see cref="GoLink"/> objects that are in
    /// the selection will be modified.
    /// </summary>
    Links = 64,
    /// <summary>
    /// This member determines that any <see cref="GoPort"/> objects that are in
    /// the selection will be modified.
    /// </summary>
    Ports = 128,
    /// <summary>
    /// This member determines that any other <see cref="GoObject">objects</see> that are in
    /// the selection will be modified.
    /// </summary>
    Other = 256,
    /// <summary>
    /// This member determines that all objects that are in
    /// the selection will be modified.
    /// </summary>
    All = 503,
    /// <summary>
    /// This member determines that the selected objects and what they hold may be modified,
    /// except ports.
    /// </summary>
    CustomChoice1 = All & ~Ports
  }
}
