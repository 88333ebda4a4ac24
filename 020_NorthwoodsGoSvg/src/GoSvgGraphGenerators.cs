/*
 * Converts Go diagram objects and GDI+ pens, brushes and images into SVG markup. Each class is a
 * GoSvgGenerator bound to one type through TransformerType. Composite generators hand their parts
 * to the Writer twice: first through DefineObject while definitions are generated, then through
 * GenerateObject while the body is written. Images and linear gradients are written once as shared
 * definitions, with ids prefixed "S" and "B", and are later referenced by those ids. Pens and
 * brushes add paint attributes to the current element instead of writing elements of their own.
 * GoText lays out its lines itself, measuring with GDI+ against a private 1x1 bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;
using System.IO;

namespace Northwoods.Go.Svg
{
  /// <summary>
  /// Forwards a text node's background, label and four ports to the Writer in the same order for
  /// both passes; writing the background first keeps the label and ports painted over it in the
  /// SVG.
  /// </summary>
  internal class GeneratorGoTextNode : GoSvgGenerator 
  {
    public GeneratorGoTextNode()
    {
      TransformerType = typeof(GoTextNode);
    }
    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);

      // The cast throws InvalidCastException if the writer passes an object of another type.
      GoTextNode n = (GoTextNode)obj;
      Writer.DefineObject(n.Background);
      Writer.DefineObject(n.Label);
      Writer.DefineObject(n.TopPort);
      Writer.DefineObject(n.RightPort);
      Writer.DefineObject(n.BottomPort);
      Writer.DefineObject(n.LeftPort);
    }
    public override void GenerateBody(object obj)
    {
      base.GenerateBody(obj);

      GoTextNode n = (GoTextNode)obj;
      Writer.GenerateObject(n.Background);
      Writer.GenerateObject(n.Label);
      Writer.GenerateObject(n.TopPort);
      Writer.GenerateObject(n.RightPort);
      Writer.GenerateObject(n.BottomPort);
      Writer.GenerateObject(n.LeftPort);
    }
  }

  /// <summary>
  /// Forwards a comment's background and then its label, so the label is painted over the
  /// background.
  /// </summary>
  internal class GeneratorGoComment : GoSvgGenerator 
  {
    public GeneratorGoComment()
    {
      TransformerType = typeof(GoComment);
    }
    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);

      GoComment c = (GoComment)obj;
      Writer.DefineObject(c.Background);
      Writer.DefineObject(c.Label);
    }
    public override void GenerateBody(object obj)
    {
      base.GenerateBody(obj);

      GoComment c = (GoComment)obj;
      Writer.GenerateObject(c.Background);
      Writer.GenerateObject(c.Label);
    }
  }

  /// <summary>
  /// Writes the underlying link before the from, middle and to labels, so the labels are painted on
  /// top of the line.
  /// </summary>
  internal class GeneratorGoLabeledLink : GoSvgGenerator 
  {
    public GeneratorGoLabeledLink()
    {
      TransformerType = typeof(GoLabeledLink);
    }
    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);

      GoLabeledLink l = (GoLabeledLink)obj;
      Writer.DefineObject(l.RealLink);
      Writer.DefineObject(l.FromLabel);
      Writer.DefineObject(l.MidLabel);
      Writer.DefineObject(l.ToLabel);
    }
    public override void GenerateBody(object obj)
    {
      base.GenerateBody(obj);

      GoLabeledLink l = (GoLabeledLink)obj;
      Writer.GenerateObject(l.RealLink);
      Writer.GenerateObject(l.FromLabel);
      Writer.GenerateObject(l.MidLabel);
      Writer.GenerateObject(l.ToLabel);
    }
  }

  /// <summary>
  /// Writes the paper first, then the background image, then the grid, so the grid lies over the
  /// image and the image over the paper.
  /// </summary>
  internal class GeneratorGoSheet : GoSvgGenerator 
  {
    public GeneratorGoSheet()
    {
      TransformerType = typeof(GoSheet);
    }
    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);

      GoSheet s = (GoSheet)obj;
      Writer.DefineObject(s.Paper);
      Writer.DefineObject(s.BackgroundImage);
      Writer.DefineObject(s.Grid);
    }
    public override void GenerateBody(object obj)
    {
      base.GenerateBody(obj);

      GoSheet s = (GoSheet)obj;
      Writer.GenerateObject(s.Paper);
      Writer.GenerateObject(s.BackgroundImage);
      Writer.GenerateObject(s.Grid);
    }
  }

  /// <summary>
  /// Writes a stroke as an optional shadow group, an optional highlight path, the main path, and
  /// then one shape per arrowhead whose form depends on the arrowhead style.
  /// </summary>
  internal class GeneratorGoStroke : GoSvgGenerator 
  {
    public GeneratorGoStroke()
    {
      TransformerType = typeof(GoStroke);
    }
    public override void GenerateBody(object obj) 
    {
      GoStroke stroke = (GoStroke)obj;

      // An empty or missing path writes nothing at all, not even arrowheads.
      GraphicsPath graphpath = stroke.MakePath();
      if (graphpath == null || graphpath.PointCount <= 0)
        return;

      // Converted once, so the shadow, highlight and main WritePath calls all share the same path
      // string.
      string path = TranslateGraphicsPath(graphpath);

      PointF[] fromArrow = null;
      PointF[] toArrow = null;

      // An arrowhead needs at least two stroke points. The buffer is sized by
      // GetArrowheadPointsCount, and CalculateArrowhead fills it from the anchor and end points;
      // false selects the from end and true the to end.
      if (stroke.FromArrow && stroke.PointsCount >= 2)
      {
        fromArrow = new PointF[stroke.GetArrowheadPointsCount(false)];
        PointF p1 = stroke.FromArrowAnchorPoint;
        PointF p2 = stroke.FromArrowEndPoint;
        stroke.CalculateArrowhead(p1, p2, false, fromArrow);
			}
      if (stroke.ToArrow && stroke.PointsCount >= 2)
      {
        toArrow = new PointF[stroke.GetArrowheadPointsCount(true)];
        PointF p1 = stroke.ToArrowAnchorPoint;
        PointF p2 = stroke.ToArrowEndPoint;
        stroke.CalculateArrowhead(p1, p2, true, toArrow);
			}

      // The shadow is written first, so it lies beneath everything else. It is a group moved by
      // the view's shadow offset that repeats the path. Both arrowheads are drawn as plain
      // polygons here, whatever their style.
      if (stroke.Shadowed && View != null)
      {   // does not implement SmallShadows/FuzzyShadows
        SizeF shadowOffset = stroke.GetShadowOffset(View);
        WriteStartElement("g");
        string s = "translate(" + XmlConvert.ToString(shadowOffset.Width) + "," + XmlConvert.ToString(shadowOffset.Height) + ")";
        WriteAttrVal("transform", s);
        Pen shadowPen = stroke.GetShadowPen(View, stroke.PenWidth);
        Brush shadowBrush = stroke.GetShadowBrush(View);
        WritePath(shadowPen, null, path);
        if (fromArrow != null)
          WritePolygon(shadowPen, shadowBrush, fromArrow);
        if (toArrow != null)
          WritePolygon(shadowPen, shadowBrush, toArrow);
        WriteEndElement();
      }

      // Written before the main pen path, so the highlight appears underneath the stroke.
      if (stroke.Highlight && stroke.HighlightPen != null)
      {
        WritePath(stroke.HighlightPen, null, path);
      }
      
      WritePath(stroke.Pen, null, path);

      if (fromArrow != null)
      {
        // The outline is a new pen of the stroke colour and width 1, not the stroke's own width,
        // and is created only when the stroke has a pen. It is disposed once the shape is written.
        // The fill uses the stroke's brush only when the arrowhead is marked filled.
        Pen pen = stroke.Pen != null ? new Pen(stroke.PenColor, 1.0f) : null;
        Brush arrowBrush = stroke.FromArrowFilled ? stroke.Brush : null;
        switch (stroke.FromArrowStyle)
        {
          case GoStrokeArrowheadStyle.Arrow: 
            WritePolygon(pen, arrowBrush, fromArrow);
            break;
          // The centre is the midpoint of arrowhead points 0 and 2, and the diameter is their
          // distance. For example, p0=(0,0) and p2=(6,8) give centre (3,4), size 10 and the
          // rectangle (-2,-1,10,10).
          case GoStrokeArrowheadStyle.Circle: // Ellipse inscribed in mittel bounds
            PointF p0 = fromArrow[0];
            PointF p2 = fromArrow[2];
            float fr_hor = (p0.X + p2.X) / 2.0f;
            float fr_ver = (p0.Y + p2.Y) / 2.0f;
            float fr_size = (float)Math.Sqrt((p0.X - p2.X) * (p0.X - p2.X) + (p0.Y - p2.Y) * (p0.Y - p2.Y));
            WriteEllipse(pen, arrowBrush,
              new RectangleF(fr_hor - fr_size / 2.0f, fr_ver - fr_size / 2.0f, fr_size, fr_size));
            break;
          // Only a line between arrowhead points 1 and 3 is written, so the brush is ignored.
          // Index 3 assumes the buffer holds at least four points. An arrowhead style not listed
          // in this switch writes nothing.
          case GoStrokeArrowheadStyle.Diamond: // Line (not polygon)
            PointF fp1 = fromArrow[1];
            PointF fp3 = fromArrow[3];
            WriteLine(pen, new PointF(fp1.X, fp1.Y), new PointF(fp3.X, fp3.Y));
            break;
        }
        if (pen != null)
          pen.Dispose();

      }
      // Mirrors the from-arrow branch, but uses ToArrowFilled and ToArrowStyle.
      if (toArrow != null)
      {
        Pen pen = stroke.Pen != null ? new Pen(stroke.PenColor, 1.0f) : null;
        Brush arrowBrush = stroke.ToArrowFilled ? stroke.Brush : null;
        switch (stroke.ToArrowStyle)
        {
          case GoStrokeArrowheadStyle.Arrow: 
            WritePolygon(pen, arrowBrush, toArrow);
            break;
          case GoStrokeArrowheadStyle.Circle: // Ellipse inscribed in mittel bounds
            PointF tp0 = toArrow[0];
            PointF tp2 = toArrow[2];
            float to_hor = (tp0.X + tp2.X) / 2.0f;
            float to_ver = (tp0.Y + tp2.Y) / 2.0f;
            float to_size = (float)Math.Sqrt((tp0.X - tp2.X) * (tp0.X - tp2.X) + (tp0.Y - tp2.Y) * (tp0.Y - tp2.Y));
            WriteEllipse(pen, arrowBrush,
              new RectangleF(to_hor - to_size / 2.0f, to_ver - to_size / 2.0f, to_size, to_size));
            break;
          case GoStrokeArrowheadStyle.Diamond: // Line (not polygon)
            PointF tp1 = toArrow[1];
            PointF tp3 = toArrow[3];
            WriteLine(pen, new PointF(tp1.X, tp1.Y), new PointF(tp3.X, tp3.Y));
            break;
        }
        if (pen != null)
          pen.Dispose();
      }
    }
  }

  /// <summary>
  /// Writes a text element whose lines become tspans. It computes line breaks, word wrapping and
  /// horizontal alignment itself, because the SVG text is written with explicit positions.
  /// </summary>
  internal class GeneratorGoText : GoSvgGenerator 
  {
    /// <summary>
    /// Exists only to obtain a Graphics for MeasureString. Each generator instance has its own, and
    /// nothing is drawn into it.
    /// </summary>
    private Bitmap myDummyBitmap = new Bitmap(1, 1);
    private static readonly char[] myNewlineArray = new char[] { '\r', '\n' };

    public GeneratorGoText()
    {
      TransformerType = typeof(GoText);
    }

    public override void GenerateBody(object obj) 
    {
      base.GenerateBody(obj);

      GoText t = (GoText)obj;
      // A background rectangle is written only when the text is opaque and has a non-empty
      // background colour.
      if (!t.TransparentBackground && t.BackgroundColor != Color.Empty)
      {
        SolidBrush br = new SolidBrush(t.BackgroundColor);
        WriteRectangle(null, br, t.Bounds);
        br.Dispose();
      }
      // The border uses the text colour and is widened by one unit on each side horizontally. For
      // example, X=10 and W=50 become X=9 and W=52.
      if (t.Bordered)
      {
        Pen pen = new Pen(t.TextColor);
        RectangleF newbnds = t.Bounds;
        newbnds.X = newbnds.X - 1;  // maybe looks better on non-alphabetics?
        newbnds.Width = newbnds.Width + 2;
        WriteRectangle(pen, null, newbnds);
        pen.Dispose();
			}

      // instead of RecalculateSize
      FontFamily fam = t.Font.FontFamily;
      // dy is the distance from the top of the line to the baseline: font height times cell ascent
      // over em height. For example, a height of 16 with ascent 1800 and em 2048 gives about
      // 14.06. SVG places text by its baseline, so r.Y is later lowered by (int)14-1 = 13.
      float asc = fam.GetCellAscent(t.Font.Style);
      float ems = fam.GetEmHeight(t.Font.Style);
      float dy = t.Font.GetHeight()*asc/ems;
      // Each font attribute is written only when it differs from the GoText default. The fill is
      // omitted for black, which is SVG's default fill.
      WriteStartElement("text");
      if (t.FamilyName != GoText.DefaultFontFamilyName)
        WriteAttrVal("font-family", t.FamilyName);
      if (t.FontSize != GoText.DefaultFontSize)
        WriteAttrVal("font-size", XmlConvert.ToString(t.FontSize) + "pt");
      if (t.Bold)
        WriteAttrVal("font-weight", "bold");
      if (t.Italic)
        WriteAttrVal("font-style", "italic");
      if (t.Underline)
        WriteAttrVal("text-decoration", "underline");
      if (t.TextColor != Color.Black)
        WriteAttrVal("fill", TranslateColor(t.TextColor));
      if (t.TextColor.A != 255)
        WriteAttrVal("fill-opacity", TranslateAlpha(t.TextColor));
      RectangleF r = t.Bounds;
      r.Y += (((int)dy)-1); 
      // Writes the tspans inside the still-open text element, and WriteEndElement closes it
      // afterwards.
      GenerateText1(t, r);
      WriteEndElement();
    }

    /// <summary>
    /// Splits the text at CR, LF or CRLF and draws each non-empty line through drawString, in a
    /// rectangle moved down by the accumulated leading. After a wrapped line, leading grows by its
    /// measured height; otherwise it grows by one line height. Blank lines still advance by one
    /// line height. Empty text or a null font writes nothing.
    /// </summary>
    private void GenerateText1(GoText t, RectangleF rect)
    {
      string text = t.Text;
      if (text.Length == 0) return;

      Font font = t.Font;
      if (font == null) return;

      float lineheight = this.getLineHeight(font);

      // Disposed at the end of the method, after every line has been measured.
      Graphics refgraphics = Graphics.FromImage(this.myDummyBitmap);

      // Single-line text is cut at the first break; for example, "ab\ncd" becomes "ab".
      if (!t.Multiline) // Multiline = false, so only draw first line of text
      {
        int nextline = this.FindFirstLineBreak(text, 0);
        if (nextline >= 0)
          text = text.Substring(0, nextline);
      }

      StringFormat fmt = this.getStringFormat(t, View);

      // getLineLeading returns 0, so the first line starts at the rectangle's own Y.
      float leading = -this.getLineLeading(font);
      int start = 0;
      int lineEnd = -1;
      int nextLineStart = -1;

      bool done = false;
      while (!done)
      {
        // Returns the index of the break and sets nextLineStart just past it. For "ab\r\ncd" the
        // first call gives 2 and sets nextLineStart to 4. A result of -1 marks the last line,
        // which runs to the end of the text.
        lineEnd = FindFirstLineBreak(text, start, ref nextLineStart);
        if (lineEnd == -1)
        {
          lineEnd = text.Length;
          done = true;
        }
        if (start <= lineEnd)
        {
          string str = text.Substring(start, lineEnd - start);
          if (str.Length > 0)
          {
            RectangleF newrect = new RectangleF(rect.X, rect.Y+leading, rect.Width, rect.Height-leading);
            drawString(t, str, newrect, refgraphics, font, fmt);
            if (t.Wrapping)
            {
              int linesFilled = 0;
              int charsFitted = 0;
              // Measured with the layout size and the wrapping format, so the height covers every
              // wrapped row and the next paragraph starts below all of them.
              SizeF size = refgraphics.MeasureString(str, font, new SizeF(newrect.Width, newrect.Height), fmt, out charsFitted, out linesFilled);
              leading += size.Height;
            }
            else
              leading += lineheight;
          }
          else
            leading += lineheight;
        }
        // On the last line, nextLineStart keeps its old value, but done has already ended the
        // loop.
        start = nextLineStart;
      }

      refgraphics.Dispose();
    }

    /// <summary>
    /// Overload for callers that need only the break position; the start of the following line is
    /// discarded.
    /// </summary>
    private int FindFirstLineBreak(string str, int start)
    {
      int nextline = 0;
      return this.FindFirstLineBreak(str, start, ref nextline);
    }

    /// <summary>
    /// Returns -1 when no break remains, and then leaves nextline untouched. A CR followed by LF
    /// counts as one break two characters wide; a lone CR or LF counts as one character.
    /// </summary>
    private int FindFirstLineBreak(string str, int start, ref int nextline)
    {
      int end = str.IndexOfAny(myNewlineArray, start);
      if (end >= 0)
      {
        if (str[end] == '\r' && end+1 < str.Length && str[end+1] == '\n')
          nextline = end + 2;
        else
          nextline = end + 1;
      }
      return end;
    }

    private float getLineHeight(Font font)
    {
      // get the height of one line
      return font.GetHeight();
    }

    /// <summary>
    /// Always 0, so the starting offset in GenerateText1 is always 0.
    /// </summary>
    private float getLineLeading(Font font)
    {
      return 0f;
    }

    /// <summary>
    /// Measures at a point, with no width limit. Because the format includes MeasureTrailingSpaces,
    /// a word's trailing spaces count toward its width.
    /// </summary>
    private float getStringWidth(string str, Graphics g, Font font, StringFormat fmt)
    {
      PointF p = new PointF();
      SizeF size = g.MeasureString(str, font, p, fmt);
      return size.Width;
    }

    /// <summary>
    /// Writes one tspan at the rectangle's X and Y. textLength is set to the rectangle width, which
    /// GetXPos has set to the measured width, clamped to the available width.
    /// </summary>
    private void drawString2(string line, RectangleF r, StringFormat fmt) 
    {
      WriteStartElement("tspan");
      WriteAttrVal("x", r.X);
      WriteAttrVal("y", r.Y);
      WriteAttrVal("textLength", r.Width);
      WriteTextBody(line);
      WriteEndElement();
    }


    /// <summary>
    /// Without wrapping, writes one tspan whose height is capped at one line plus 1, placed by
    /// alignment. With wrapping, packs whole words greedily into rows no wider than the smaller of
    /// WrappingWidth and the rectangle width, and moves down one line height per row. It stops once
    /// the remaining height is less than one line.
    /// </summary>
    private void drawString(GoText t, string str, RectangleF rect, Graphics g, 
                            Font font, StringFormat fmt) 
    {
      // the following RectangleF variables are just to allow us to create copies
      // recall that rect is a structure by value

      float linehgt = getLineHeight(font);
      float inc = linehgt;

      RectangleF init = rect;
      if (!t.Wrapping)
      {
        RectangleF lineRect = init;
        lineRect.Height = Math.Min(lineRect.Height, inc+1);
        float w = getStringWidth(str, g, font, fmt);
        lineRect = GetXPos(t, w, lineRect);
        drawString2(str, lineRect, fmt);
        return;
      }

      // we are not single-line, so check the positioning mode
      float maxWidth = Math.Min(t.WrappingWidth, rect.Width); // assign the wrapping width
      string remainingString = str;
      RectangleF nextLineRect = init;
      RectangleF newrect = init;
      while (remainingString.Length > 0) 
      {
        string currLine = this.getFirstWord(remainingString);
        remainingString = remainingString.Substring(currLine.Length);

        // Widths are scaled by 0.9 before comparing, so a row measuring up to about 111 percent of
        // maxWidth is still accepted. For example, 110 against 100 gives 99, which fits.
        while (getStringWidth(currLine, g, font, fmt) * 0.9f > maxWidth)
        {
          // a single word doesn't fit on a line, so break it
          int char_i = 1;
          // Finds the longest prefix that fits. The loop condition above guarantees the whole word
          // does not fit, so char_i cannot pass the word's length. At least one character is taken
          // so that each pass makes progress.
          while (getStringWidth(currLine.Substring(0, char_i), g, font, fmt) * 0.9f <= maxWidth) 
            char_i++;
          char_i--;
          if (char_i < 1) char_i = 1;
          string fitLine = currLine.Substring(0, char_i);
          newrect = GetXPos(t, getStringWidth(fitLine, g, font, fmt), nextLineRect);
          drawString2(fitLine, newrect, fmt);
          nextLineRect.Y += inc;
          nextLineRect.Height -= inc;
          currLine = currLine.Substring(char_i);
          // Leaves the word-splitting loop when the next row would not fit; the check after the
          // loop then stops drawing altogether.
          if (nextLineRect.Height < inc) break;
        }
        if (nextLineRect.Height < inc) break;

        string nextWord = this.getFirstWord(remainingString);
        // Keeps appending whole words, each with its trailing whitespace, while the scaled width
        // of the row still fits.
        while (nextWord.Length > 0 && getStringWidth(currLine + nextWord, g, font, fmt)*0.9f <= maxWidth) 
        {
          currLine += nextWord;
          remainingString = remainingString.Substring(nextWord.Length);
          nextWord = this.getFirstWord(remainingString);
        }
        newrect = GetXPos(t, getStringWidth(currLine, g, font, fmt), nextLineRect);
        drawString2(currLine, newrect, fmt);
        nextLineRect.Y += inc;
        nextLineRect.Height -= inc;
        if (nextLineRect.Height < inc) break;
      }
    }

    /// <summary>
    /// Returns the leading run of non-whitespace plus the whitespace that follows it. For example,
    /// "foo  bar" gives "foo  ", "  x" gives "  ", and a string with no later word, or an empty
    /// string, is returned whole.
    /// </summary>
    private string getFirstWord(string str)
    {
      int strlength = str.Length;
      int char_i = 0;
      // find the end of the next word
      while (char_i < strlength && !(Char.IsWhiteSpace(str[char_i])))
        char_i++;
      // get all the spaces right after this word
      while (char_i < strlength && Char.IsWhiteSpace(str[char_i]))
        char_i++;
      if (char_i >= strlength)
        return str;  // we've gone away to the end of the string

      return str.Substring(0, char_i);
    }

    /// <summary>
    /// Clamps the width to the rectangle, then places it: left alignment keeps X, centre shifts by
    /// half the spare width, and right aligns the right edges. For example, X=0, W=100 and
    /// swidth=40 give X=30 for centre and X=60 for right. Any other alignment value is treated as
    /// left.
    /// </summary>
    private RectangleF GetXPos(GoText t, float swidth, RectangleF rect) 
    {
      if (swidth > rect.Width) swidth = rect.Width;
      switch (t.Alignment)
      {
        default:
        case GoObject.TopLeft:
        case GoObject.MiddleLeft:
        case GoObject.BottomLeft:
          rect.Width = swidth;
          break;
        case GoObject.TopCenter:
        case GoObject.Middle:
        case GoObject.BottomCenter:
          rect.X = rect.X + rect.Width/2 - swidth/2;
          rect.Width = swidth;
          break;
        case GoObject.TopRight:
        case GoObject.MiddleRight:
        case GoObject.BottomRight: 
          rect.X = rect.X + rect.Width - swidth;
          rect.Width = swidth;
          break;
      }
      return rect;
    }

    /// <summary>
    /// Starts from the typographic format and adds MeasureTrailingSpaces, so measured widths
    /// include the trailing spaces that getFirstWord keeps. Trimming follows the GoText setting,
    /// with LineLimit cleared only when trimming is None. NoWrap is set exactly when wrapping is
    /// off.
    /// </summary>
    private StringFormat getStringFormat(GoText t, GoView view) 
    {
      StringFormat fmt = new StringFormat(StringFormat.GenericTypographic);
      fmt.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
      fmt.Trimming = t.StringTrimming;
      if (t.StringTrimming == StringTrimming.None)
        fmt.FormatFlags &= ~StringFormatFlags.LineLimit;
      else
        fmt.FormatFlags |= StringFormatFlags.LineLimit;

      // minor issue: even if Multiline is set to false, text will wrap based on
      // width, so we have to use NoWrap, which means we cannot support Trimming
      // in that case, but that's ok because otherwise a newline would end the text

      switch (t.Alignment)
      {
        default:
        case GoObject.TopLeft:
        case GoObject.MiddleLeft:
        case GoObject.BottomLeft: 
          fmt.Alignment = StringAlignment.Near; 
          break;
        case GoObject.TopCenter:
        case GoObject.Middle:
        case GoObject.BottomCenter: 
          fmt.Alignment = StringAlignment.Center; 
          break;
        case GoObject.TopRight:
        case GoObject.MiddleRight:
        case GoObject.BottomRight: 
          fmt.Alignment = StringAlignment.Far; 
          break;
      }

      // handle RightToLeft
      if (isRightToLeft(t, view))
        fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
      else
        fmt.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;

      if (t.Wrapping)
        fmt.FormatFlags &= ~StringFormatFlags.NoWrap;
      else
        fmt.FormatFlags |= StringFormatFlags.NoWrap;

      return fmt;
    }
    /// <summary>
    /// When RightToLeftFromView is set and a view is present, the view's RightToLeft setting
    /// decides. Otherwise the text's own RightToLeft flag decides.
    /// </summary>
    internal bool isRightToLeft(GoText t, GoView view)
    {
      // mimic what's in GoText:
      if (t.RightToLeftFromView && view != null)
        return view.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
      return t.RightToLeft;
		}
  }

  /// <summary>
  /// An image is registered for definition only if it has positive width and height. The body then
  /// writes a use element that points at the shared symbol and maps the image's natural size onto
  /// the object's bounds.
  /// </summary>
  internal class GeneratorGoImage : GoSvgGenerator 
  {
    public GeneratorGoImage() 
    {
      TransformerType = typeof(GoImage);
    }
    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);

      GoImage gi = (GoImage)obj;
      if (gi.Image != null && gi.Image.Width > 0 && gi.Image.Height > 0)
        Writer.DefineObject(gi.Image);
    }
    public override void GenerateBody(object obj) 
    {
      base.GenerateBody(obj);

      GoImage image = (GoImage)obj;
      Image im = image.Image;
      if (im == null)
        return;
      // If the image was never registered as shared, nothing is written. This covers null-sized
      // images that GenerateDefinitions skipped.
      string refname = Writer.FindShared(im);
      if (refname == null) 
        return;
      RectangleF r = image.Bounds;
      WriteStartElement("use");
      // For example, a 200x100 image in 50x50 bounds at (10,20) gives translate(10,20)
      // scale(0.25,0.5).
      float sx = r.Width / im.Width;
      float sy = r.Height / im.Height;
      string s = "translate(" + XmlConvert.ToString(r.X) + "," + XmlConvert.ToString(r.Y) + 
        ") scale(" + XmlConvert.ToString(sx) + "," + XmlConvert.ToString(sy) + ")";
      WriteAttrVal("transform", s);
      if (refname != null)
        WriteAttrVal("xlink:href", "#S" + refname);
      WriteEndElement();
    }
  }

  /// <summary>
  /// Embeds an image as a symbol holding a base64 PNG data URI at its natural pixel size. A later
  /// call for an image that FindShared already knows writes nothing, so repeated images share one
  /// symbol.
  /// </summary>
  internal class GeneratorImage : GoSvgGenerator 
  {
    public GeneratorImage()
    {
      TransformerType = typeof(Image);
    }

    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);

      Image image = (Image)obj;
      string refname = Writer.FindShared(image);
      if (refname == null)
      {
        refname = Writer.MakeShared(image);
        // encode the image in Png
        MemoryStream pngDoc = new MemoryStream();
        image.Save(pngDoc, ImageFormat.Png);
        // MemoryStream.ToArray still returns the written bytes after the stream is closed.
        pngDoc.Close();
        byte[] data = pngDoc.ToArray();
        string datauri = "data:image/png;base64,"+Convert.ToBase64String(data);
        WriteStartElement("symbol");
        WriteAttrVal("id", "S" + refname);
        WriteStartElement("image");
        WriteAttrVal("width", image.Width);
        WriteAttrVal("height", image.Height);
        WriteAttrVal("xlink:href", datauri);
        WriteEndElement();
        WriteEndElement();
      }
    }
  }

  /// <summary>
  /// Translates a GDI+ pen into SVG stroke attributes on the element currently being written.
  /// </summary>
  internal class GeneratorPen : GoSvgGenerator 
  {
    public GeneratorPen()
    {
      TransformerType = typeof(Pen);
    }
    public override void GenerateAttributes(object obj) 
    {
      base.GenerateAttributes(obj);

      Pen p = (Pen)obj;
      WriteAttrVal("stroke", TranslateColor(p.Color));
      float w = p.Width;
      // A width of 1 is left out because it matches SVG's default stroke-width. A width of 0 is
      // written as "1px", since GDI+ draws zero-width pens one pixel wide.
      if (w != 1) 
      {
        if (w == 0)
          WriteAttrVal("stroke-width", "1px");
        else
          WriteAttrVal("stroke-width", w);
      }
      if (p.Color.A != 255)
        WriteAttrVal("stroke-opacity", TranslateAlpha(p.Color));
      // The offset is written as given, while the dash lengths below are scaled by the pen width.
      if (p.DashOffset > 0.0) 
        WriteAttrVal("stroke-dashoffset", p.DashOffset);
      if (p.DashStyle != DashStyle.Solid) 
      {
        // GDI+ dash lengths are in units of pen width, so each is multiplied by w. For example,
        // width 2 with pattern {3,1} gives "6,2".
        float[] arr = p.DashPattern;
        string s = "";
        for (int i = 0; i < arr.Length; i++) 
        {
          if (i > 0) s += ",";
          s += XmlConvert.ToString(arr[i]*w);
        }
        WriteAttrVal("stroke-dasharray", s);
      }
    }
  }

  /// <summary>
  /// Adds fill and, for a partly transparent colour, fill-opacity to the current element.
  /// </summary>
  internal class GeneratorSolidBrush : GoSvgGenerator 
  {
    public GeneratorSolidBrush() 
    {
      TransformerType = typeof(SolidBrush);
    }
    public override void GenerateAttributes(object obj) 
    {
      base.GenerateAttributes(obj);

      SolidBrush b = (SolidBrush)obj;
      WriteAttrVal("fill", TranslateColor(b.Color));
      if (b.Color.A != 255)
        WriteAttrVal("fill-opacity", TranslateAlpha(b.Color));
    }
  }

  /// <summary>
  /// Writes a linear gradient once as a shared definition with id "B" plus its shared name. Its
  /// attribute pass then points the current element's fill at that definition.
  /// </summary>
  internal class GeneratorLinearGradientBrush : GoSvgGenerator 
  {
    public GeneratorLinearGradientBrush()
    {
      TransformerType = typeof(LinearGradientBrush);
    }
    public override void GenerateDefinitions(object obj) 
    {
      base.GenerateDefinitions(obj);

      LinearGradientBrush b = (LinearGradientBrush)obj;
      string refname = Writer.FindShared(b);
      if (refname == null) 
      { // a gradient
        refname = Writer.MakeShared(b);
        WriteStartElement("linearGradient");
        WriteAttrVal("id", "B" + refname);
        // Tile maps to repeat and Clamp to pad. Every other wrap mode, such as the flip modes,
        // maps to reflect.
        switch (b.WrapMode) 
        {
          case WrapMode.Tile: 
            WriteAttrVal("spreadMethod", "repeat"); break;
          case WrapMode.Clamp: 
            WriteAttrVal("spreadMethod", "pad"); break;
          default: 
            WriteAttrVal("spreadMethod", "reflect"); break;
        }
        // transform the starting and ending points of the linear gradient path
        // into default (inside the bounding rectangle) versions
        RectangleF rectf = b.Rectangle;
        // The gradient axis runs along the top edge of the brush rectangle, from left to right,
        // before the brush transform rotates or scales it.
        PointF[] ptf = new PointF[] { new PointF(rectf.Left, rectf.Top), 
                                      new PointF(rectf.Right, rectf.Top) };
        Matrix t = b.Transform;
        t.TransformPoints(ptf);
        PointF ptf0 = ptf[0];
        PointF ptf1 = ptf[1];
        // if one is outside the rectangle, calculate where the line intersects the rectangle
        // based on slope-y intercept calculations
        if (Math.Abs(ptf0.X - ptf1.X) > 0.001 &&
            Math.Abs(ptf0.Y - ptf1.Y) > 0.001)
        { // can't do it for horizontal or vertical gradients
          // lines are Y(X) = m0 X + b0 and Y(X) = m1 X + b1
          float b0x = ptf0.X - (rectf.X + rectf.Width/2f);
          float b0y = ptf0.Y - (rectf.Y + rectf.Height/2f);
          float b1x = ptf1.X - (rectf.X + rectf.Width/2f);
          float b1y = ptf1.Y - (rectf.Y + rectf.Height/2f);
          if (b0x != b1x && b0y != b1y) 
          {
            // m1 is the axis slope. Dividing by m1 + 1/m1 is the projection x = (x + m1*y)/(1 +
            // m1*m1), rewritten with both parts divided by m1.
            float m1 = (b1y - b0y)/(b1x - b0x);
            float m0inv = m1 + 1f/m1;
            float b0 = (b0x/m1 + b0y)/m0inv;
            float yb0 = m1*b0;
            float b1 = (b1x/m1 + b1y)/m0inv;
            float yb1 = m1*b1;
            ptf0.X = b0 + (rectf.X + rectf.Width/2f);
            ptf0.Y = yb0 + (rectf.Y + rectf.Height/2f);
            ptf1.X = b1 + (rectf.X + rectf.Width/2f);
            ptf1.Y = yb1 + (rectf.Y + rectf.Height/2f);
          }
        }
        PointF start = new PointF(), stop = new PointF();
        // Coordinates are taken relative to the rectangle origin and divided by the rectangle size
        // to give fractions for x1, y1, x2 and y2.
        // For example, a point at X 50 in a rectangle 100 wide gives 0.5. A degenerate size gives
        // 0.
        if (rectf.Width > 0.001) 
        {
          start.X = (float)((ptf0.X - rectf.X) / rectf.Width);
          stop.X = (float)((ptf1.X - rectf.X) / rectf.Width);
        } 
        else 
        {
          start.X = 0;
          stop.X = 0;
        }
        if (rectf.Height > 0.001) 
        {
          start.Y = (float)((ptf0.Y - rectf.Y) / rectf.Height);
          stop.Y = (float)((ptf1.Y - rectf.Y) / rectf.Height);
        } 
        else 
        {
          start.Y = 0;
          stop.Y = 0;
        }
        // Coincident endpoints would give a zero-length gradient vector, so a top-to-bottom vector
        // is written instead.
        if (start == stop) 
        {  // use a fake vertical gradient
          start = new PointF(0f, 0f);
          stop = new PointF(0f, 1f);
        }
        WriteAttrVal("x1", start.X);
        WriteAttrVal("y1", start.Y);
        WriteAttrVal("x2", stop.X);
        WriteAttrVal("y2", stop.Y);
        try 
        {
          // Writes one stop per blend colour at its blend position. stop-opacity is always written
          // here, even for opaque colours.
          ColorBlend cb = b.InterpolationColors;
          for (int i = 0; i < cb.Colors.Length; i++) 
          {
            Color c = cb.Colors[i];
            float pos = cb.Positions[i];
            WriteStartElement("stop");
            WriteAttrVal("offset", pos);
            WriteAttrVal("stop-color", TranslateColor(c));
            WriteAttrVal("stop-opacity", TranslateAlpha(c));
            WriteEndElement();
          }
        } 
        catch (Exception) 
        { // for some strange reason Rectangle doesn't work with InterpolationColors
          // The fallback writes the brush's two linear colours as stops at offsets 0 and 1.
          Color[] arr = b.LinearColors;
          WriteStartElement("stop");
          WriteAttrVal("offset", "0");
          WriteAttrVal("stop-color", TranslateColor(arr[0]));
          WriteAttrVal("stop-opacity", TranslateAlpha(arr[0]));
          WriteEndElement();
          WriteStartElement("stop");
          WriteAttrVal("offset", "1");
          WriteAttrVal("stop-color", TranslateColor(arr[1]));
          WriteAttrVal("stop-opacity", TranslateAlpha(arr[1]));
          WriteEndElement();
        }
        WriteEndElement();
      }
    }

    /// <summary>
    /// Adds a fill reference to the shared gradient. If the gradient was never defined, no fill
    /// attribute is written.
    /// </summary>
    public override void GenerateAttributes(object obj) 
    {
      base.GenerateAttributes(obj);

      LinearGradientBrush b = (LinearGradientBrush)obj;
      string r = Writer.FindShared(b);
      if (r != null) 
        WriteAttrVal("fill", "url(#B" + r + ")");
    }
  }
}
