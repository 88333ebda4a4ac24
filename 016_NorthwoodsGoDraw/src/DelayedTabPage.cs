using System;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {
  /// <summary>
  /// A TabPage that initializes contents lazily when first made visible.
  /// Usage:
  ///   DelayedTabPage page = new DelayedTabPage();
  ///   page.Init = delegate() { return new GoColorModelPanel(); };
  /// </summary>
	internal class DelayedTabPage : TabPage {
    /// <summary>
    /// This delegate is invoked when the lazy loading occurs.
    /// </summary>
    /// <remarks>
    /// Your Init method initializes a single control, usually a GoColorModelPanel.
    /// This Control is added to this <see cref="DelayedTabPage"/>'s Controls on the first time the tab is visible.
    /// </remarks>
    public ControlInit Init;
    /// <summary>
    /// A delegate type for initializing this <see cref="DelayedTabPage"/>.
    /// </summary>
    /// <remarks>
    /// Your Init method initializes a single control, usually a GoColorModelPanel.
    /// </remarks>
		public delegate Control ControlInit();

    /// <summary>
    /// Default constructor.
    /// </summary>
    public DelayedTabPage() {}

    /// <summary>
    /// Handles lazy loading of the <see cref="ControlInit">Init method</see>, calling it once when the this page is first visible.
    /// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
      // An empty Controls list marks the page as not yet built, so Init runs at most once unless
      // its control is later removed.
      if (Controls.Count == 0 && Init != null) {
        // Parent is the tab control here; the wait cursor covers a slow Init, and the saved cursor
        // is put back afterwards.
        Cursor cursor = Parent.Cursor;
        Parent.Cursor = Cursors.WaitCursor;
        Control result = Init();
        // The returned control is added as is; Init must return a non-null control.
        Controls.Add(result);
        Parent.Cursor = cursor;
      }
			base.OnVisibleChanged(e);
		}
	}
}
