using System;
using Northwoods.Go;
namespace Northwoods.Go.Draw
{
  /// <summary>
  /// This class resizes an object as directed by mouse operations,
  /// while showing object-specific cursors in a <see cref="GoDrawView"/>.
  /// </summary>
  /// <remarks>
  /// It overrides the <see cref="GoToolResizing.Start"/> and <see cref="GoToolResizing.Stop"/> methods
  /// (and the <see cref="DoResizing"/> method) to add, remove and update the object cursors.
  /// </remarks>
  [Serializable]
  public class GoDrawToolResizing : GoToolResizing {

    /// <summary>
    /// Not serialized, so a deserialized tool has a null RealObject until it is set again.
    /// </summary>
    [NonSerialized] private GoObject myRealObject;

    public GoDrawToolResizing(GoView v) : base(v) {}

    /// <summary>
    /// This override ensures that the <c>View</c>'s cursor list includes any object-specific cursors.
    /// </summary>
    public override void Start() {
      GoDrawView draw = this.View as GoDrawView;
      // Views that are not a GoDrawView keep the standard resize behavior, with no object cursors
      // added, updated or removed.
      if (draw != null)
        draw.AddObjectCursors();
      // Cursors are added before base.Start runs, so they already exist when the resize begins.
      base.Start();
    }

    /// <summary>
    /// This override removes any object-specific cursors from the <c>View</c>'s cursor list.
    /// </summary>
    public override void Stop() {
      // Base.Stop runs first; the object cursors are removed only after the resize has finished.
      base.Stop();
      GoDrawView draw = this.View as GoDrawView;
      if (draw != null)
        draw.RemoveObjectCursors();
    }

    /// <summary>
    /// This override updates the object cursors for the bounds of the current object.
    /// </summary>
    public override void DoResizing(GoInputState evttype) {
      // The base resize runs first, so the cursors follow the bounds after this step's change.
      base.DoResizing(evttype);
      GoDrawView draw = this.View as GoDrawView;
      // If CurrentObject is null, the cursors keep their last bounds.
      if (draw != null && this.CurrentObject != null)
        draw.UpdateObjectCursors(this.CurrentObject.Bounds);
    }

    /// <summary>
    /// Gets or sets the real object associated with this tool.
    /// </summary>
    public GoObject RealObject {
      get { return this.myRealObject; }
      set { this.myRealObject = value; }
    }

  } // End of GoDrawToolResizing class
} // End of namespace
