using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
/// <summary>
/// GoAspect identifies the aspect of the selected objects that a modifier changes.
/// </summary>
/// <remarks>
/// The flag values determine whether the group or the children of the
/// selected objects are modified as well.
/// </remarks>
/// <category>Modifiers</category>
public enum GoAspect {
  None=0x0,

  /// <summary>
  /// Aspects count up from 1 to TextWrappingWidth = 22, which keeps them clear of the flag bits.
  /// Inserting or reordering members renumbers every later aspect.
  /// </summary>
  BrushPrimaryColor=0x1,
  BrushSecondaryColor,
  PenColor,
  PenWidth,
  PenWidthFractions,
  PenDashOffset,
  PenDashStyle,
  TextAlignment,
  TextAutoResizes,
  TextBackgroundColor,
  TextBold,
  TextBordered,
  TextColor,
  TextFamilyName,
  TextFont,
  TextItalic,
  TextMultiline,
  TextSize,
  TextStrikeThrough,
  TextUnderline,
  TextWrapping,
  TextWrappingWidth,

  /// <summary>
  /// A flag can be OR-ed onto one aspect, e.g. PenColor | FlagModifyGroup = 0x40000003. Masking off
  /// both flag bits recovers the aspect.
  /// </summary>
  FlagModifyGroup=0x40000000,
  FlagModifyChildren=0x20000000,
}

/// <summary>
/// GoAspectPart selects which pen of a shape is modified.
/// </summary>
/// <category>Modifiers</category>
public enum GoAspectPart {
  /// <summary>
  /// Default is zero, so an unset part value reads as Default.
  /// </summary>
  Default=0x0,
  BorderPen,
  HighlightPen,
  LinePen
}

/// <summary>
/// IGoAspectControl - gives access to the GoAspectModifier of a control
/// </summary>
/// <category>Modifiers</category>
public interface IGoAspectControl {
  GoAspectModifier AspectModifier { get; set; }
}

}
