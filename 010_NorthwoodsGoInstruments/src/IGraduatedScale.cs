namespace Northwoods.Go.Instruments {
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using Northwoods.Go;

  // Interfaces

  public partial interface IGraduatedScale {
    /// <summary>
    /// The difference in represented knots (values) between two consecutivetick marks.
    /// </summary>
    double TickUnit { get; set; }
    /// <summary>
    /// The width of a minor (not major) tick mark;
    /// </summary>
    float TickWidth { get; set; }
    /// <summary>
    /// The length of a minor (not major) tick mark;
    /// </summary>
    float TickLengthLeft { get; set; }
    /// <summary>
    /// The length of a minor (not major) tick mark;
    /// </summary>
    float TickLengthRight { get; set; }
    /// <summary>
    /// The ratio between a major and minor tick mark;
    /// </summary>
    float TickMajorLengthRatio { get; set; }
    /// <summary>
    /// The width of a major tick mark;
    /// </summary>
    float TickMajorWidth { get; set; }
    /// <summary>
    /// The tick color
    /// </summary>
    Color TickColor { get; set; }
    /// <summary>
    /// The frequency of major tick marks
    /// </summary>
    int TickMajorFrequency { get; set; }
    /// <summary>
    /// How many major labels should have between them
    /// </summary>
    int LabelFrequency { get; set; }
    /// <summary>
    /// Distance from the tick at which labels are centered.
    /// </summary>
    float LabelDistance { get; set; }
    /// <summary>
    /// The label style
    /// </summary>
    GraduatedScaleLabelStyle LabelStyle { get; set; }
    /// <summary>
    /// Template for labels
    /// </summary>
    GoText LabelTemplate { get; set; }
    /// <summary>
    /// When non-empty, labels are picked from this list by rounded value instead of being
    /// formatted.
    /// </summary>
    System.Collections.ArrayList LabelChoices { get; set; }
    /// <summary>
    /// Numeric format string used when LabelChoices is empty.
    /// </summary>
    string LabelFormat { get; set; }
    /// <summary>
    /// Whether labels are drawn at major ticks at all.
    /// </summary>
    bool TickLabels { get; set; }

    /// <summary>
    /// Gets the endpoints for a tick at a scale value.
    /// If min and max are equal there's no tick.
    /// </summary>
    void GetTickEnds(double val, bool major, out PointF p1, out PointF p2);

    /// <summary>
    /// Gets the point for the center of the label of a major tick at a scale value.
    /// </summary>
    PointF GetLabelCenter(double val, bool drawLeft);

    /// <summary>
    /// Gets the label text for a scale value, either from LabelChoices or by formatting with
    /// LabelFormat.
    /// </summary>
    string GetLabelString(double val);

    /// <summary>
    /// Paint a label on the graph at a given point with the given template.
    /// This is normally only called when a major tick is drawn.
    /// </summary>
    void PaintLabel(System.Drawing.Graphics g, GoView view, PointF p, string text);

    /// <summary>
    /// The path of the scale line itself, without ticks.
    /// </summary>
    GraphicsPath GetPath();

    /// <summary>
    /// Returns a list of graphics paths used for major ticks, minor ticks, and path.
    /// </summary>
    System.Collections.IEnumerable MakeAllGraphicsPaths();
  }
}
