// Stand-in for the core diagram library's GoText (the library itself is not part of this kit):
// a string drawn in a font; its size is measured from its text, keeping its Alignment spot in
// place. Without Multiline only the first line is shown.
using System;
using System.Drawing;

namespace Northwoods.Go {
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
    public int Alignment {
      get { return myAlignment; }
      set { int old = myAlignment; myAlignment = value; Changed(ChangedAlignment, old, null, NullRect, value, null, NullRect); }
    }

    public Font Font {
      get { return new Font(myFamilyName, myFontSize); }
    }

    private string ShownText {
      get {
        if (myMultiline) return myText;
        int nl = myText.IndexOf('\n');
        return (nl < 0 ? myText : myText.Substring(0, nl));
      }
    }

    private void UpdateSize() {
      SizeF size;
      using (Bitmap bmp = new Bitmap(1, 1))
      using (Graphics g = Graphics.FromImage(bmp))
      using (Font font = Font) {
        size = g.MeasureString(ShownText.Length > 0 ? ShownText : " ", font);
      }
      int spot = (myAlignment == NoSpot ? TopLeft : myAlignment);
      PointF keep = GetSpotLocation(spot);
      Size = size;
      SetSpotLocation(spot, keep);
    }

    public override void Paint(Graphics g, GoView view) {
      using (Font font = Font)
      using (Brush brush = new SolidBrush(myTextColor))
      using (StringFormat format = new StringFormat()) {
        if ((myAlignment & (TopLeft | MiddleLeft | BottomLeft)) != 0) format.Alignment = StringAlignment.Near;
        else if ((myAlignment & (TopRight | MiddleRight | BottomRight)) != 0) format.Alignment = StringAlignment.Far;
        else if (myAlignment != NoSpot) format.Alignment = StringAlignment.Center;
        g.DrawString(ShownText, font, brush, Bounds, format);
      }
    }

    private string myText = "";
    private string myFamilyName = "Microsoft Sans Serif";
    private float myFontSize = 10;
    private Color myTextColor = Color.Black;
    private bool myMultiline;
    private int myAlignment = TopLeft;
  }
}
