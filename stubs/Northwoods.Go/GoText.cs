// Stand-in for the core diagram library's GoText (the library itself is not part of this kit):
// a string drawn in a font; unless AutoResizes is off, its size is measured from its text (within
// WrappingWidth when Wrapping), keeping its Alignment spot in place. Without Multiline only the
// first line is shown. Each property reports its change with its own subhint and old value, which
// ChangeValue sets back.
using System;
using System.Drawing;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoText : GoObject {
    public const int ChangedText = 1501;
    public const int ChangedFamilyName = 1502;
    public const int ChangedFontSize = 1503;
    public const int ChangedAlignment = 1504;
    public const int ChangedTextColor = 1505;
    public const int ChangedMultiline = 1512;

    public GoText() {
      UpdateSize();
    }

    // The font of a new text.
    public static string DefaultFontFamilyName { get { return "Microsoft Sans Serif"; } }

    public static float DefaultFontSize { get { return 10; } }

    // The text runs from right to left; with RightToLeftFromView, as its view's RightToLeft says.
    public bool RightToLeft { get; set; }

    public bool RightToLeftFromView { get; set; } = true;

    public virtual string Text {
      get { return myText; }
      set {
        string old = myText;
        if (old == value) return;
        myText = value ?? "";
        Changed(ChangedText, 0, old, NullRect, 0, myText, NullRect);
        UpdateSize();
      }
    }

    public string FamilyName {
      get { return myFamilyName; }
      set { string old = myFamilyName; myFamilyName = value; Changed(ChangedFamilyName, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public float FontSize {
      get { return myFontSize; }
      set { float old = myFontSize; myFontSize = value; Changed(ChangedFontSize, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public Color TextColor {
      get { return myTextColor; }
      set { Color old = myTextColor; myTextColor = value; Changed(ChangedTextColor, 0, old, NullRect, 0, value, NullRect); }
    }

    public bool Multiline {
      get { return myMultiline; }
      set { bool old = myMultiline; myMultiline = value; Changed(ChangedMultiline, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    // The spot that stays in place when the text is measured anew; also aligns the lines.
    // The alignment spots by their text names.
    public const int AlignTopLeft = TopLeft, AlignTop = MiddleTop, AlignTopRight = TopRight, AlignLeft = MiddleLeft, AlignCenter = Middle,
      AlignRight = MiddleRight, AlignBottomLeft = BottomLeft, AlignBottom = MiddleBottom, AlignBottomRight = BottomRight;

    public int Alignment {
      get { return myAlignment; }
      set { int old = myAlignment; myAlignment = value; Changed(ChangedAlignment, old, null, NullRect, value, null, NullRect); }
    }

    public bool Bold {
      get { return myBold; }
      set { bool old = myBold; myBold = value; Changed(ChangedBold, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public bool Italic {
      get { return myItalic; }
      set { bool old = myItalic; myItalic = value; Changed(ChangedItalic, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public bool Underline {
      get { return myUnderline; }
      set { bool old = myUnderline; myUnderline = value; Changed(ChangedUnderline, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public bool StrikeThrough {
      get { return myStrikeThrough; }
      set { bool old = myStrikeThrough; myStrikeThrough = value; Changed(ChangedStrikeThrough, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public bool AutoResizes {
      get { return myAutoResizes; }
      set { bool old = myAutoResizes; myAutoResizes = value; Changed(ChangedAutoResizes, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public bool Wrapping {
      get { return myWrapping; }
      set { bool old = myWrapping; myWrapping = value; Changed(ChangedWrapping, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    public float WrappingWidth {
      get { return myWrappingWidth; }
      set { float old = myWrappingWidth; myWrappingWidth = value; Changed(ChangedWrappingWidth, 0, old, NullRect, 0, value, NullRect); UpdateSize(); }
    }

    // A rectangle in the text colour drawn around the text.
    public bool Bordered {
      get { return myBordered; }
      set { bool old = myBordered; myBordered = value; Changed(ChangedBordered, 0, old, NullRect, 0, value, NullRect); }
    }

    // Whether resizing the text's node rescales the text.
    public bool AutoRescales {
      get { return myAutoRescales; }
      set { myAutoRescales = value; }
    }

    public StringTrimming StringTrimming {
      get { return myStringTrimming; }
      set { StringTrimming old = myStringTrimming; myStringTrimming = value; Changed(ChangedStringTrimming, 0, old, NullRect, 0, value, NullRect); }
    }

    public bool Clipping { get; set; }

    public bool Editable { get; set; } = true;

    public Color BackgroundColor {
      get { return myBackgroundColor; }
      set { Color old = myBackgroundColor; myBackgroundColor = value; Changed(ChangedBackgroundColor, 0, old, NullRect, 0, value, NullRect); }
    }

    public bool TransparentBackground {
      get { return myTransparentBackground; }
      set { bool old = myTransparentBackground; myTransparentBackground = value; Changed(ChangedTransparentBackground, 0, old, NullRect, 0, value, NullRect); }
    }

    // The hints that 016 reads.
    private const int ChangedBackgroundColor = 1506;
    private const int ChangedTransparentBackground = 1507;
    private const int ChangedBold = 1508;
    private const int ChangedItalic = 1509;
    private const int ChangedUnderline = 1510;
    private const int ChangedStrikeThrough = 1511;
    private const int ChangedAutoResizes = 1518;
    private const int ChangedWrapping = 1520;
    private const int ChangedWrappingWidth = 1521;
    private const int ChangedStringTrimming = 1522;
    private const int ChangedBordered = 1530;

    // A new font made from FamilyName, FontSize (in points) and the style flags; setting one sets
    // them (each as its own change).
    public Font Font {
      get {
        FontStyle style = FontStyle.Regular;
        if (myBold) style |= FontStyle.Bold;
        if (myItalic) style |= FontStyle.Italic;
        if (myUnderline) style |= FontStyle.Underline;
        if (myStrikeThrough) style |= FontStyle.Strikeout;
        return new Font(myFamilyName, myFontSize, style);
      }
      set {
        if (value == null) return;
        if (myFamilyName != value.FontFamily.Name) FamilyName = value.FontFamily.Name;
        if (myFontSize != value.SizeInPoints) FontSize = value.SizeInPoints;
        if (myBold != value.Bold) Bold = value.Bold;
        if (myItalic != value.Italic) Italic = value.Italic;
        if (myUnderline != value.Underline) Underline = value.Underline;
        if (myStrikeThrough != value.Strikeout) StrikeThrough = value.Strikeout;
      }
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      object v = e.GetValue(undo);
      switch (e.SubHint) {
        case ChangedText: Text = (string)v; break;
        case ChangedFamilyName: FamilyName = (string)v; break;
        case ChangedFontSize: FontSize = (float)v; break;
        case ChangedAlignment: Alignment = e.GetInt(undo); break;
        case ChangedTextColor: TextColor = (Color)v; break;
        case ChangedBackgroundColor: BackgroundColor = (Color)v; break;
        case ChangedTransparentBackground: TransparentBackground = (bool)v; break;
        case ChangedBold: Bold = (bool)v; break;
        case ChangedItalic: Italic = (bool)v; break;
        case ChangedUnderline: Underline = (bool)v; break;
        case ChangedStrikeThrough: StrikeThrough = (bool)v; break;
        case ChangedMultiline: Multiline = (bool)v; break;
        case ChangedAutoResizes: AutoResizes = (bool)v; break;
        case ChangedWrapping: Wrapping = (bool)v; break;
        case ChangedWrappingWidth: WrappingWidth = (float)v; break;
        case ChangedStringTrimming: StringTrimming = (StringTrimming)v; break;
        case ChangedBordered: Bordered = (bool)v; break;
        default: base.ChangeValue(e, undo); break;
      }
    }

    private string ShownText {
      get {
        if (myMultiline) return myText;
        int nl = myText.IndexOf('\n');
        return (nl < 0 ? myText : myText.Substring(0, nl));
      }
    }

    private void UpdateSize() {
      if (!myAutoResizes) return;
      SizeF size;
      using (Bitmap bmp = new Bitmap(1, 1))
      using (Graphics g = Graphics.FromImage(bmp))
      using (Font font = Font) {
        string text = (ShownText.Length > 0 ? ShownText : " ");
        size = (myWrapping ? g.MeasureString(text, font, (int)myWrappingWidth) : g.MeasureString(text, font));
      }
      int spot = (myAlignment == NoSpot ? TopLeft : myAlignment);
      PointF keep = GetSpotLocation(spot);
      Size = size;
      SetSpotLocation(spot, keep);
    }

    public override void Paint(Graphics g, GoView view) {
      if (!myTransparentBackground) {
        using (Brush back = new SolidBrush(myBackgroundColor)) g.FillRectangle(back, Bounds);
      }
      using (Font font = Font)
      using (Brush brush = new SolidBrush(myTextColor))
      using (StringFormat format = new StringFormat()) {
        format.Trimming = myStringTrimming;
        if (!myWrapping) format.FormatFlags |= StringFormatFlags.NoWrap;
        if (RightToLeftFromView && view != null ? view.RightToLeft == System.Windows.Forms.RightToLeft.Yes : RightToLeft) format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        if (!Clipping) format.FormatFlags |= StringFormatFlags.NoClip;
        if ((myAlignment & (TopLeft | MiddleLeft | BottomLeft)) != 0) format.Alignment = StringAlignment.Near;
        else if ((myAlignment & (TopRight | MiddleRight | BottomRight)) != 0) format.Alignment = StringAlignment.Far;
        else if (myAlignment != NoSpot) format.Alignment = StringAlignment.Center;
        g.DrawString(ShownText, font, brush, Bounds, format);
      }
      if (myBordered) {
        RectangleF r = Bounds;
        using (Pen pen = new Pen(myTextColor)) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
      }
    }

    private string myText = "";
    private string myFamilyName = DefaultFontFamilyName;
    private float myFontSize = DefaultFontSize;
    private Color myTextColor = Color.Black;
    private bool myMultiline;
    private int myAlignment = TopLeft;
    private bool myBold;
    private bool myItalic;
    private bool myUnderline;
    private bool myStrikeThrough;
    private bool myAutoResizes = true;
    private bool myWrapping;
    private float myWrappingWidth = 150;
    private StringTrimming myStringTrimming = StringTrimming.None;
    private Color myBackgroundColor = Color.White;
    private bool myTransparentBackground = true;
    private bool myBordered;
    private bool myAutoRescales = true;
  }
}
