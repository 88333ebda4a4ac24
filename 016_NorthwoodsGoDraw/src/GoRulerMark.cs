using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;

namespace Northwoods.Go.Draw {
/// <summary>
/// This structure describes a range of normalized coordinates
/// to be marked on a <see cref="GoRuler"/>.
/// </summary>
public struct GoRulerMark {
  /// <summary>
  /// default(GoRulerMark) bypasses the constructors. Start and End are 0, Numbered is false, Width
  /// is 0, and Color is the empty color rather than black.
  /// </summary>
  private float myStart;
  /// <summary>
  /// The normalized coordinate for the beginning (left or top) of
  /// the range to be shown on the <see cref="GoRuler"/>.
  /// </summary>
  public float Start {
    get { return myStart; }
    set {
      // Clamps to [0, 1]. NaN fails both comparisons and is stored unchanged.
      if (value > 1.0F)
        value = 1.0F;
      else if (value < 0.0F)
        value = 0.0F;
      myStart = value;
    }
  }

  private float myEnd;
  /// <summary>
  /// The normalized coordinate for the end (right or bottom) of 
  /// the range to be shown on the <see cref="GoRuler"/>.
  /// </summary>
  public float End {
    get { return myEnd; }
    set {
      if (value > 1.0F)
        value = 1.0F;
      else if (value < 0.0F)
        value = 0.0F;
      myEnd = value;
    }
  }

  private bool myNumbered;
  /// <summary>
  /// Whether to display a number for this logical range on the
  /// <see cref="GoRuler"/>.
  /// </summary>
  public bool Numbered {
    get { return myNumbered; }
    set { myNumbered = value; }
  }

  private Color myColor;
  /// <summary>
  /// The color of the mark to be drawn on the <see cref="GoRuler"/>.
  /// </summary>
  public Color Color {
    get { return myColor; }
    set { myColor = value; }
  }

  private float myWidth;
  /// <summary>
  /// The width of the mark to be drawn on the <see cref="GoRuler"/>.
  /// </summary>
  /// <remarks>
  /// Negative values are treated as 0.
  /// </remarks>
  public float Width {
    get { return myWidth; }
    set {
      // Only the lower bound is enforced; width has no upper limit.
      if (value < 0.0F)
        value = 0.0F;
      myWidth = value;
    }
  }

  /// <summary>
  /// Constructs a range mark with the color black and a marker width of 0.
  /// </summary>
  /// <param name="start">The beginning of the range in logical coordinates (normalized).</param>
  /// <param name="end">The end of the range in logical coordinates (normalized).</param>
  /// <param name="numbered">Whether to display the number of the range.</param>
  public GoRulerMark(float start, float end, bool numbered) {
    // Start and End are clamped independently; nothing requires Start to be at most End.
    if (start > 1.0F)
      start = 1.0F;
    else if (start < 0.0F)
      start = 0.0F;
    if (end > 1.0F)
      end = 1.0F;
    else if (end < 0.0F)
      end = 0.0F;
    myStart = start;
    myEnd = end;
    myNumbered = numbered;
    myColor = Color.Black;
    myWidth = 0.0F;
  }

  /// <summary>
  /// Constructs a range mark with a specific color and marker width.
  /// </summary>
  /// <param name="start">The beginning of the range in logical coordinates (normalized).</param>
  /// <param name="end">The end of the range in logical coordinates (normalized).</param>
  /// <param name="numbered">Whether to display the number of the range.</param>
  /// <param name="color">The marker color.</param>
  /// <param name="width">The marker width; negative values are treated as 0.</param>
  public GoRulerMark(float start, float end, bool numbered, Color color, float width) {
    if (start > 1.0F)
      start = 1.0F;
    else if (start < 0.0F)
      start = 0.0F;
    if (end > 1.0F)
      end = 1.0F;
    else if (end < 0.0F)
      end = 0.0F;
    if (width < 0.0F)
      width = 0.0F;
    myStart = start;
    myEnd = end;
    myNumbered = numbered;
    myColor = color;
    myWidth = width;
  }
}

/// <summary>
/// Represents a cursor on a <see cref="GoRuler"/>.
/// </summary>
/// <remarks>
/// For a horizontal ruler the cursor will appear to be a vertical line;
/// for a vertical ruler the cursor will appear to be a horizontal line.
/// <para>
/// By default the line is drawn in black using the <see cref="ForeColor"/>.
/// </para>
/// </remarks>
public class GoRulerCursor : INotifyPropertyChanged {
  private double myValue;
  /// <summary>
  /// The changing and changed arguments are separate static instances per property, so each raise
  /// reuses one object instead of allocating.
  /// </summary>
  private static readonly PropertyChangedEventArgs myChangingValue = new System.ComponentModel.PropertyChangedEventArgs("Value");

  private Color myForeColor = Color.Black;
  private static readonly PropertyChangedEventArgs myChangingForeColor = new System.ComponentModel.PropertyChangedEventArgs("ForeColor");
  
  private Color myBackColor = Color.White;
  private static readonly PropertyChangedEventArgs myChangingBackColor = new System.ComponentModel.PropertyChangedEventArgs("BackColor");

  private Size mySize;
  private static readonly PropertyChangedEventArgs myChangingSize = new System.ComponentModel.PropertyChangedEventArgs("Size");

  private static readonly PropertyChangedEventArgs myChangedValue = new System.ComponentModel.PropertyChangedEventArgs("Value");
  private static readonly PropertyChangedEventArgs myChangedForeColor = new System.ComponentModel.PropertyChangedEventArgs("ForeColor");
  private static readonly PropertyChangedEventArgs myChangedBackColor = new System.ComponentModel.PropertyChangedEventArgs("BackColor");
  private static readonly PropertyChangedEventArgs myChangedSize = new System.ComponentModel.PropertyChangedEventArgs("Size");

  /// <summary>
  /// Constructs a <see cref="GoRulerCursor"/> thick enough for its (vertical) line to be visible for either horizontal or vertical rulers.
  /// </summary>
  /// <remarks>
  /// The <see cref="Size"/> of the constructed object is set to 1 wide (horizontal) by 22 high (vertical),
  /// so that it shows up as a vertical line if drawn on a horizontal ruler.
  /// </remarks>
  public GoRulerCursor() {
    // 1 by 22 shows as a vertical line on a horizontal ruler.
    this.mySize = new Size(1, 22);
  }

#region "OnChanged and OnChanging"
  /// <summary>
  /// This event indicates that some property is changing.
  /// </summary>
  /// <remarks>
  /// <para>
  /// To determine which property is changing, access the <see cref="PropertyChangedEventArgs.PropertyName"/>
  /// property in the argument.
  /// </para>
  /// <para>
  /// Subscribers to this event may typically prevent a property from changing
  /// by throwing an exception.
  /// </para>
  /// </remarks>
  public event PropertyChangedEventHandler PropertyChanging;

  /// <summary>
  /// This method is called just before some property is changed.
  /// </summary>
  /// <param name="evt">
  /// This argument typically names the property, and is never null.
  /// </param>
  /// <remarks>
  /// Calling this method raises the <see cref="PropertyChanging"/> event.
  /// </remarks>
  protected virtual void OnPropertyChanging(PropertyChangedEventArgs evt) {
    // Copied to a local so that a handler removed on another thread between the null check and the
    // call cannot cause a null invocation.
    PropertyChangedEventHandler ev = this.PropertyChanging;
    if (ev != null) ev(this,evt);
  }

  /// <summary>
  /// This event indicates that some property has changed.
  /// </summary>
  /// <remarks>
  /// <para>
  /// To determine which property has changed, access the <see cref="PropertyChangedEventArgs.PropertyName"/>
  /// property in the argument.
  /// </para>
  /// </remarks>
  public event PropertyChangedEventHandler PropertyChanged;

  /// <summary>
  /// This method is called just after some property has been changed.
  /// </summary>
  /// <param name="evt">
  /// This argument typically names the property, and is never null.
  /// </param>
  /// <remarks>
  /// Calling this method raises the <see cref="PropertyChanged"/> event.
  /// </remarks>
  protected virtual void OnPropertyChanged(PropertyChangedEventArgs evt) {
    PropertyChangedEventHandler ev = this.PropertyChanged;
    if (ev != null) ev(this,evt);
  }
#endregion

#region "Properties"
  /// <summary>
  /// Gets or sets the color used to draw the cursor line.
  /// </summary>
  public virtual Color ForeColor {
    get { return myForeColor; }
    set { 
      // No events are raised when the new value equals the old one.
      if (myForeColor != value) {
        // PropertyChanging is raised before the field is written. A handler that throws therefore
        // leaves the old value in place and PropertyChanged is not raised.
        OnPropertyChanging(myChangingForeColor);
        myForeColor = value;
        OnPropertyChanged(myChangedForeColor);
      }
    }
  }

  /// <summary>
  /// Gets or sets the background color of the cursor.
  /// </summary>
  public virtual Color BackColor {
    get { return myBackColor; }
    set { 
      if (myBackColor != value) {
        OnPropertyChanging(myChangingBackColor);
        myBackColor = value;
        OnPropertyChanged(myChangedBackColor);
      }
    }
  }

  /// <summary>
  /// Gets or sets the size of the cursor, in device pixels.
  /// </summary>
  public virtual Size Size {
    get { return mySize; }
    set { 
      if (mySize != value) {
        OnPropertyChanging(myChangingSize);
        mySize = value;
        OnPropertyChanged(myChangedSize);
      }
    }
  }

  /// <summary>
  /// Gets or sets the width of the cursor, in device pixels.
  /// </summary>
  public int Width {
    get { return this.Size.Width;  }
    // Goes through Size, so listeners see a "Size" change and never "Width"; Height behaves the
    // same way.
    set { this.Size = new Size(value, this.Size.Height); }
  }

  /// <summary>
  /// Gets or sets the height of the cursor, in device pixels.
  /// </summary>
  public int Height {
    get { return this.Size.Height; }
    set { this.Size = new Size(this.Size.Width, value); }
  }

  /// <summary>
  /// Gets or sets the logical position on the <see cref="GoRuler"/>.
  /// </summary>
  public virtual double Value {
    get { return myValue; }
    set { 
      // NaN never equals itself, so setting NaN while the value is already NaN raises both events
      // every time.
      if (myValue != value) {
        OnPropertyChanging(myChangingValue);
        myValue = value;
        OnPropertyChanged(myChangedValue);
      }
    }
  }
#endregion

#region "Methods"
  /// <summary>
  /// Draw the entire cursor.
  /// </summary>
  /// <param name="g">
  /// The drawing object used to display the cursor.
  /// </param>
  /// <param name="ruler">
  /// The ruler that controls the calculation for how the cursor should be drawn.
  /// </param>
  /// <param name="pixelPosition">
  /// The position (relative to the ruler) in pixels of where to show the cursor.
  /// </param>
  public virtual void Paint(Graphics g, GoRuler ruler, float pixelPosition) {
    // A zero-width pen draws a one-pixel line whatever the Graphics transform; the cursor's Size
    // does not affect the line drawn.
    Pen p = new Pen(this.ForeColor, 0);
    // pixelPosition runs along the ruler's axis: it is an x coordinate on a horizontal ruler and a
    // y coordinate on a vertical one.
    float x = pixelPosition;
    if (ruler.Orientation == Orientation.Horizontal) {  // vertical cursor
      g.DrawLine(p, x, 0, x, ruler.Height);
    } else {                    // horizontal cursor
      g.DrawLine(p, 0, x, ruler.Width, x);
    }
    p.Dispose();
  }

  /// <summary>
  /// Obtains the bounds in device pixels of this cursor.
  /// </summary>
  /// <param name="ruler">
  /// The ruler that controls the calculation for how the cursor should be drawn.
  /// </param>
  /// <param name="pixelPosition">
  /// The position (relative to the ruler) in pixels of where to show the cursor.
  /// </param>
  /// <remarks>
  /// The size of the cursor extends to one pixel before and one pixel after
  /// the specified width.
  /// </remarks>
  public virtual Rectangle GetPaintBounds(GoRuler ruler, float pixelPosition) {
    // Width/2 is integer division, and the cast truncates toward zero. For example, Width 4 at
    // 10.0 gives start 7 and end 13, a span of 6. Width 1 at 10.6 gives 9 and 11.
    int start = (int)(pixelPosition - (this.Width/2) - 1);
    int end = (int)(pixelPosition + (this.Width/2) + 1);
    if (ruler.Orientation == Orientation.Horizontal) {  // vertical cursor
      // The bounds span the ruler's full height, matching the line drawn in Paint.
      return new Rectangle(start, 0, end - start, ruler.Height);
    } else {                    // horizontal cursor
      return new Rectangle(0, start, ruler.Width, end - start);
    }
  }
#endregion
}
}
