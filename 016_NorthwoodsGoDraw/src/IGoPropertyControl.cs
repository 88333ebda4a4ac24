using System.Drawing.Drawing2D;

namespace Northwoods.Go.Draw {
//----
/// <summary>
/// This interface should be implemented by controls that show model properties
/// of some <see cref="GoObject"/>.
/// </summary>
public interface IGoPropertyControl {
  /// <summary>
  /// Access the property modifier that should be affected by this control's interface.
  /// </summary>
  GoPropertyModifier PropertyModifier { get; set; }

  /// <summary>
  /// Access the <see cref="GoView"/> whose <see cref="GoView.Selection"/> to modify.
  /// </summary>
  GoView View { get; set; }
}
} // end namespace
