using System;
using Northwoods.Go;
namespace Northwoods.Go.Draw
{
  /// <summary>
  /// This class supports rubber-band dragging where the user can drag out
  /// a "rubber band" rectangle, possibly enclosing some objects and causing
  /// a selection to be made.
  /// </summary>
  /// <remarks>
  /// It overrides the <see cref="GoToolRubberBanding.Start"/> and <see cref="GoToolRubberBanding.Stop"/> methods
  /// (and the <see cref="DoMouseMove"/> method) to add, remove and update the mouse cursors
  /// of a <see cref="GoDrawView"/>.
  /// </remarks>
  [Serializable]
  public class GoDrawToolRubberBanding : GoToolRubberBanding {

    public GoDrawToolRubberBanding(GoView v) : base(v) {}

    /// <summary>
    /// This override ensures that the <c>View</c>'s cursor list includes the mouse cursors.
    /// </summary>
    public override void Start() {
      GoDrawView draw = this.View as GoDrawView;
      // Only a GoDrawView has mouse cursors; other views band-select without them.
      if (draw != null)
        draw.AddMouseCursors();
      // Cursors are added before base.Start, so the first mouse move can update them.
      base.Start();
    }

    /// <summary>
    /// This override removes the mouse cursors from the
    /// <c>View</c>'s cursor list.
    /// </summary>
    public override void Stop() {
  	  // The cursors are removed only after the base tool has ended the rubber band.
  	  base.Stop();
      GoDrawView draw = this.View as GoDrawView;
      if (draw != null)
        draw.RemoveMouseCursors();
    }

    /// <summary>
    /// This override updates the cursor for the current mouse point.
    /// </summary>
    public override void DoMouseMove() {
      base.DoMouseMove();
      GoDrawView draw = this.View as GoDrawView;
      // Cursors follow LastInput.DocPoint, which is in document coordinates, not view coordinates.
      if (draw != null)
        draw.UpdateMouseCursors(this.LastInput.DocPoint);
    }

  } // End of GoDrawToolRubberBanding class
} // End of namespace
