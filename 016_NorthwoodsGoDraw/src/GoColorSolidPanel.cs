/*
 * Lets the user pick an opaque color from three fixed palettes (Basic, System and Web) or from a
 * model panel on a Custom tab that is built only when that tab is first shown. Setting Color
 * raises ColorChanged and then pushes the value back into the palettes and the model panel through
 * UpdateControls. A pick in any child comes back in through the Color setter, and mySuspendUpdates
 * stops that round trip from repeating.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw {

/// <summary>
/// A panel used for selecting a solid <see cref="Color">Color</see>.
/// Similar to the dialog displayed for setting a color.
/// </summary>
internal class GoColorSolidPanel: UserControl {

  #region Constructors

  /// <summary>
  /// Constructs a panel which is used to select a solid color.
  /// </summary>
  public GoColorSolidPanel() {
    // InitializeComponent must run first because it creates the palettes and tabs that the next
    // lines configure, and it leaves each palette's ColorCollection null.
    InitializeComponent();

    myBasicColorPalette.ColorCollection = GoColorCollection.BasicPalette;
    myWebColorPalette.NameCollection = GoColorCollection.NonSystemPalette;
    mySystemColorPalette.NameCollection = GoColorCollection.SystemPalette;

    // The Custom tab calls InitColorPanel when it first becomes visible; until then myColorPanel
    // stays null and UpdateControls skips it.
    myCustomTab.Init = new DelayedTabPage.ControlInit(InitColorPanel);

    UpdateControls();
  }

  #endregion // Constructors

  #region Properties

  /// <summary>
  /// Gets or sets the Color for this panel.
  /// </summary>
  /// <value>Color, no alpha channel</value>
  /// <remarks>
  /// The Color always has an Alpha value of 1 (opaque).
  /// </remarks>
  public GoColor Color {
    get { return myColor; }
    // Both sides are compared with Alpha forced to 1.0, so a value that differs only in
    // transparency raises no event and leaves the stored color unchanged. An accepted value is
    // stored with Alpha 1.0.
    set {
      GoColor color0 = myColor;
      color0.Alpha = 1.0f;
      GoColor color1 = value;
      color1.Alpha = 1.0f;

      if (color0 != color1) {
        myColor = color1;
        OnColorChanged(EventArgs.Empty);
      }
    }
  }

  #endregion // Properties

  #region Event Methods

  /// <summary>
  /// This event is raised when the color changed.
  /// </summary>
  /// <remarks>
  ///  Use this to respond to color changes during use of this panel.
  /// </remarks>
  public event EventHandler ColorChanged;

  /// <summary>
  /// This method calls the GoColorSolidPanel ColorChanged event.
  /// </summary>
  /// <param name="e">A <see cref="EventArgs"/> containing event arguments to pass to any delegates or other handlers.</param>
  public virtual void OnColorChanged(EventArgs e) {
    // Listeners see the new color before the child controls are resynchronized.
    if (ColorChanged != null) ColorChanged(this, e);
    UpdateControls();
  }

  /// <summary>
  /// Occurs when the user clicks within a control to scroll.
  /// </summary>
  public event EventHandler MouseScrollStart;

  /// <summary>
  /// Occurs when the user releases the mouse to end scrolling.
  /// </summary>
  public event EventHandler MouseScrollFinish;

  #endregion // Event Methods

  #region Methods

  private GoColorModelPanel myColorPanel;

  /// <summary>
  /// Builds the model panel at most once and caches it. It is seeded with the current Color before
  /// its events are hooked, so the seeding does not come back through myColorPanel_ColorChanged.
  /// </summary>
  private Control InitColorPanel() {
    if (myColorPanel == null) {
      myColorPanel = new GoColorModelPanel();
      myColorPanel.Location = new System.Drawing.Point(0, 0);
      myColorPanel.Name = "myColorPanel";
      myColorPanel.Size = new System.Drawing.Size(256, 192);
      myColorPanel.TabIndex = 43;
      myColorPanel.Color = Color;
      myColorPanel.ColorChanged += new EventHandler(myColorPanel_ColorChanged);
      myColorPanel.MouseScrollStart += new EventHandler(myColorPanel_MouseScrollStart);
      myColorPanel.MouseScrollFinish += new EventHandler(myColorPanel_MouseScrollFinish);
    }
    return myColorPanel;
  }

  #endregion // Methods

  #region Implementation

  private GoColor myColor;
  /// <summary>
  /// True while UpdateControls writes into the children, so their selection and change events do
  /// not set Color again and restart the cycle.
  /// </summary>
  private bool mySuspendUpdates = false;

  private void UpdateControls() {
    if (mySuspendUpdates) return;
    mySuspendUpdates = true;
    if (myColorPanel != null) {
      myColorPanel.Color = Color;
    }
    myBasicColorPalette.SelectedItem = Color.Color;
    myWebColorPalette.SelectedItem = Color.Color;
    mySystemColorPalette.SelectedItem = Color.Color;
    mySuspendUpdates = false;
  }

  private void myBasicColorPalette_ItemSelected(object sender, EventArgs e) {
    if (!mySuspendUpdates) {
      // Only a GoColor selection is accepted; an item of any other type is ignored.
      if (myBasicColorPalette.SelectedItem is GoColor)
        Color = (GoColor)myBasicColorPalette.SelectedItem;
    }
  }

  private void myWebColorPalette_ItemSelected(object sender, EventArgs e) {
    if (!mySuspendUpdates) {
      if (myWebColorPalette.SelectedItem is GoColor)
        Color = (GoColor)myWebColorPalette.SelectedItem;
    }
  }

  private void mySystemColorPalette_ItemSelected(object sender, EventArgs e) {
    if (!mySuspendUpdates) {
      if (mySystemColorPalette.SelectedItem is GoColor)
        Color = (GoColor)mySystemColorPalette.SelectedItem;
    }
  }

  private void myColorPanel_ColorChanged(object sender, System.EventArgs e) {
    if (mySuspendUpdates) return;
    Color = myColorPanel.Color;
  }

  /// <summary>
  /// Re-raised with this panel as sender, so listeners only deal with this panel and not with its
  /// inner model panel.
  /// </summary>
  private void myColorPanel_MouseScrollStart(object sender, EventArgs e) {
    if (MouseScrollStart != null) MouseScrollStart(this, EventArgs.Empty);
  }

  private void myColorPanel_MouseScrollFinish(object sender, EventArgs e) {
    if (MouseScrollFinish != null) MouseScrollFinish(this, EventArgs.Empty);
  }

  /// <summary>
  /// Puts four tabs in a fill-docked TabControl, with each palette filling its tab; the Custom tab
  /// is left empty for the deferred model panel.
  /// </summary>
  private void InitializeComponent() {
    this.myTabControl = new System.Windows.Forms.TabControl();
    this.myBasicTab = new System.Windows.Forms.TabPage();
    this.myBasicColorPalette = new GoColorPalette();
    this.mySystemTab = new System.Windows.Forms.TabPage();
    this.mySystemColorPalette = new GoColorPalette();
    this.myWebTab = new System.Windows.Forms.TabPage();
    this.myWebColorPalette = new GoColorPalette();
    this.myCustomTab = new DelayedTabPage();

    this.myTabControl.SuspendLayout();
    this.myBasicTab.SuspendLayout();
    this.mySystemTab.SuspendLayout();
    this.myWebTab.SuspendLayout();
    this.myCustomTab.SuspendLayout();
    this.SuspendLayout();

    this.myTabControl.Controls.Add(myBasicTab);
    this.myTabControl.Controls.Add(mySystemTab);
    this.myTabControl.Controls.Add(myWebTab);
    this.myTabControl.Controls.Add(myCustomTab);
    this.myTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
    this.myTabControl.Location = new System.Drawing.Point(0, 0);
    this.myTabControl.Name = "myTabControl";
    this.myTabControl.SelectedIndex = 0;
    this.myTabControl.Size = new System.Drawing.Size(264, 218);
    this.myTabControl.TabIndex = 0;
    // 
    // myBasicTab
    // 
    this.myBasicTab.Controls.Add(this.myBasicColorPalette);
    this.myBasicTab.Location = new System.Drawing.Point(4, 22);
    this.myBasicTab.Name = "myBasicTab";
    this.myBasicTab.Size = new System.Drawing.Size(256, 192);
    this.myBasicTab.TabIndex = 0;
    this.myBasicTab.Text = "Basic";
    // 
    // myBasicColorPalette
    // 
    this.myBasicColorPalette.ColorCollection = null;
    this.myBasicColorPalette.Dock = System.Windows.Forms.DockStyle.Fill;
    this.myBasicColorPalette.HighlightedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
    this.myBasicColorPalette.IntegralSize = true;
    this.myBasicColorPalette.ItemSize = new System.Drawing.Size(15, 15);
    this.myBasicColorPalette.ItemSpacing = new System.Drawing.Size(1, 1);
    this.myBasicColorPalette.Location = new System.Drawing.Point(0, 0);
    this.myBasicColorPalette.Name = "myBasicColorPalette";
    this.myBasicColorPalette.Orientation = System.Windows.Forms.Orientation.Vertical;
    this.myBasicColorPalette.ScrollBarVisibility = Northwoods.Go.GoViewScrollBarVisibility.Vertical;
    this.myBasicColorPalette.SelectedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
    this.myBasicColorPalette.Size = new System.Drawing.Size(256, 188);
    this.myBasicColorPalette.TabIndex = 0;
    this.myBasicColorPalette.ItemSelected += new EventHandler(myBasicColorPalette_ItemSelected);
    // 
    // mySystemTab
    // 
    this.mySystemTab.Controls.Add(this.mySystemColorPalette);
    this.mySystemTab.Location = new System.Drawing.Point(4, 22);
    this.mySystemTab.Name = "mySystemTab";
    this.mySystemTab.Size = new System.Drawing.Size(256, 192);
    this.mySystemTab.TabIndex = 2;
    this.mySystemTab.Text = "System";
    // 
    // mySystemColorPalette
    // 
    this.mySystemColorPalette.ColorCollection = null;
    this.mySystemColorPalette.Dock = System.Windows.Forms.DockStyle.Fill;
    this.mySystemColorPalette.HighlightedItemBorder = Border3DStyle.Sunken;
    this.mySystemColorPalette.IntegralSize = true;
    this.mySystemColorPalette.ItemSize = new System.Drawing.Size(35, 35);
    this.mySystemColorPalette.ItemSpacing = new System.Drawing.Size(3, 3);
    this.mySystemColorPalette.Location = new System.Drawing.Point(0, 0);
    this.mySystemColorPalette.Name = "mySystemColorPalette";
    this.mySystemColorPalette.Orientation = System.Windows.Forms.Orientation.Vertical;
    this.mySystemColorPalette.ScrollBarVisibility = Northwoods.Go.GoViewScrollBarVisibility.Vertical;
    this.mySystemColorPalette.SelectedItemBorder = Border3DStyle.Sunken;
    this.mySystemColorPalette.Size = new System.Drawing.Size(256, 193);
    this.mySystemColorPalette.TabIndex = 0;
    this.mySystemColorPalette.ItemSelected += new EventHandler(mySystemColorPalette_ItemSelected);
    // 
    // myWebTab
    // 
    this.myWebTab.Controls.Add(this.myWebColorPalette);
    this.myWebTab.Location = new System.Drawing.Point(4, 22);
    this.myWebTab.Name = "myWebTab";
    this.myWebTab.Size = new System.Drawing.Size(256, 192);
    this.myWebTab.TabIndex = 1;
    this.myWebTab.Text = "Web";
    // 
    // myWebColorPalette
    // 
    this.myWebColorPalette.ColorCollection = null;
    this.myWebColorPalette.Dock = System.Windows.Forms.DockStyle.Fill;
    this.myWebColorPalette.HighlightedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
    this.myWebColorPalette.IntegralSize = true;
    this.myWebColorPalette.ItemSize = new System.Drawing.Size(18, 17);
    this.myWebColorPalette.ItemSpacing = new System.Drawing.Size(2, 2);
    this.myWebColorPalette.Location = new System.Drawing.Point(0, 0);
    this.myWebColorPalette.Name = "myWebColorPalette";
    this.myWebColorPalette.Orientation = System.Windows.Forms.Orientation.Vertical;
    this.myWebColorPalette.ScrollBarVisibility = Northwoods.Go.GoViewScrollBarVisibility.Vertical;
    this.myWebColorPalette.SelectedItemBorder = System.Windows.Forms.Border3DStyle.Sunken;
    this.myWebColorPalette.Size = new System.Drawing.Size(256, 202);
    this.myWebColorPalette.TabIndex = 0;
    this.myWebColorPalette.ItemSelected += new EventHandler(myWebColorPalette_ItemSelected);

    myCustomTab.Location = new System.Drawing.Point(4, 22);
    myCustomTab.Name = "myCustomTab";
    myCustomTab.Size = new System.Drawing.Size(256, 192);
    myCustomTab.TabIndex = 3;
    myCustomTab.Text = "Custom";
    // 
    // GoColorSolidPanel
    // 
    this.Controls.Add(this.myTabControl);
    this.Name = "GoColorSolidPanel";
    this.Size = new System.Drawing.Size(264, 218);
    this.myTabControl.ResumeLayout(false);
    this.myBasicTab.ResumeLayout(false);
    this.mySystemTab.ResumeLayout(false);
    this.myWebTab.ResumeLayout(false);
    this.myCustomTab.ResumeLayout(false);
    this.ResumeLayout(false);

  }
  private System.Windows.Forms.TabControl myTabControl;
  private System.Windows.Forms.TabPage myBasicTab;
  private System.Windows.Forms.TabPage myWebTab;
  private System.Windows.Forms.TabPage mySystemTab;
  private DelayedTabPage myCustomTab;
  private GoColorPalette myBasicColorPalette;
  private GoColorPalette myWebColorPalette;
  private GoColorPalette mySystemColorPalette;

  #endregion // Implementation

}

}
