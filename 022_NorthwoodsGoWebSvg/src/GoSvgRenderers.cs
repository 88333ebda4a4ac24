/*
 * Turns diagram objects and GDI+ drawing resources into SVG markup. Each generator's constructor
 * sets TransformerType to the one type it handles. GenerateDefinitions writes or registers shared
 * items such as pens, brushes and images, and GenerateBody or GenerateAttributes then writes
 * elements through the inherited Write* helpers. An image is embedded once as a base64 PNG inside
 * a symbol whose id is "S" plus a shared id from Writer, and a GoImage draws it with a use element
 * that translates and scales it to the object's bounds. Text is measured with GDI+ on a 1x1 bitmap
 * to split it into lines and align it, and each line is written as a tspan inside one text
 * element.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using System.Web;
using Northwoods.GoWeb;

namespace Northwoods.GoWeb.Svg {
	// This class renders a GoButton
	internal class GeneratorGoButton : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorGoButton() {
            this.TransformerType = typeof(GoButton);
        }

		/// <summary>
		/// Draws a bevel of two nested rings, each made of two three-point polylines (top-left
		/// edges, then bottom-right edges), over whatever the base body wrote.
		/// </summary>
		public override void GenerateBody(Object obj) {
			base.GenerateBody(obj);

			GoButton button = (GoButton) obj;
			RectangleF r = button.Bounds;

			Pen p1, p2, p3, p4;
			// When ActionActivated the dark colors go on the top and left edges so the button
			// looks pressed in; otherwise the light colors go there and it looks raised.
			if (button.ActionActivated) {
				p1 = SystemPens.ControlDarkDark;
				p2 = SystemPens.ControlLightLight;
				p3 = SystemPens.ControlDark;
				p4 = SystemPens.Control;
			} else {
				p1 = SystemPens.ControlLightLight;
				p2 = SystemPens.ControlDarkDark;
				p3 = SystemPens.Control;
				p4 = SystemPens.ControlDark;
			}
			PointF[] pts = new PointF[3];
			// Corners are set half a unit inside the bounds so a one-wide stroke centered on them
			// covers whole pixels: for bounds (10,20,40,16), p=(10.5,20.5), q=(49.5,20.5),
			// a=(10.5,35.5), b=(49.5,35.5).
			PointF p = new PointF(r.X + .5f, r.Y + .5f);
			PointF q = new PointF(r.X+r.Width-.5f, r.Y+.5f);
			PointF a = new PointF(r.X + .5f, r.Y + r.Height - .5f);
			PointF b = new PointF(r.X+r.Width-.5f, r.Y+r.Height-.5f);

            // Inner ring first: top-right to top-left down to bottom-left.
            pts[0] = q;
            pts[1] = p;
            pts[2] = a;
			WriteLines(p3, pts);
            // The same array is reused for the bottom-right edges: q moved up half a unit, then b,
            // then a moved left half a unit, so in the example the line runs (49.5,20.0) to
            // (49.5,35.5) to (10.0,35.5) and meets the first polyline at its ends.
            pts[0].Y -= 0.5f;
            pts[1] = b;
            pts[2].X -= 0.5f;
            WriteLines(p4, pts);
			// Each corner moves one unit outward for the outer ring, so p becomes (9.5,19.5) and b
			// becomes (50.5,36.5) in the example.
			p.X--; p.Y--;
			q.X++; q.Y--;
			b.X++; b.Y++;
			a.X--; a.Y++;

            // The outer ring repeats the same point order with p1 and p2, so the outermost edge
            // gets the strongest light and dark colors.
            pts[0] = q;
            pts[1] = p;
            pts[2] = a;
            WriteLines(p1, pts);
			pts[0].Y -= 0.5f;
			pts[1] = b;
            pts[2].X -= 0.5f;
            WriteLines(p2, pts);
		}
	}

	// This class renders a GoListGroup, with separator lines between its items
	internal class GeneratorGoListGroup : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorGoListGroup() {
            this.TransformerType = typeof(GoListGroup);
        }

		/// <summary>
		/// Registers the fill brush and both pens before the body is written; a pen whose color is
		/// Color.Empty is not registered.
		/// </summary>
		public override void GenerateDefinitions(Object obj) {
			base.GenerateDefinitions(obj);

			GoListGroup group = (GoListGroup) obj;

			Brush br = group.Brush;
			if (br != null) {
				Writer.DefineObject(br);
			}

			Pen pen = group.LinePen;
			if (pen != null && pen.Color != Color.Empty) {
				Writer.DefineObject(pen);
			}

            pen = group.BorderPen;
            if (pen != null && pen.Color != Color.Empty) {
                Writer.DefineObject(pen);
            }
		}

		/// <summary>
		/// Writes the shadow, then the border rectangle, then separator lines, and calls the base
		/// body only at the end, so anything the base writes follows the separators.
		/// </summary>
		public override void GenerateBody(Object obj) {
			GoListGroup g = (GoListGroup) obj;

			// A shadow needs a View because its offset, pen and brush all come from the view. A
			// group with no brush but a border gets an outline shadow with the border's width;
			// every other case gets a filled shadow.
			if (g.Shadowed && this.View != null) {
				SizeF offset = g.GetShadowOffset(this.View);
				RectangleF r = g.Bounds;
				r.X += offset.Width;
				r.Y += offset.Height;
				if (g.Brush == null && g.BorderPen != null) {
					WriteRectangle(g.GetShadowPen(this.View, g.BorderPen.Width), null, r, g.Corner);
				} else {
					WriteRectangle(null, g.GetShadowBrush(this.View), r, g.Corner);
				}
			}

			WriteRectangle(g.BorderPen, g.Brush, g.Bounds, g.Corner);

			Pen gd = g.LinePen;
			if (gd != null) {
				float left = g.Left;
				float top = g.Top;
				// These hold the group's width and height, not its right and bottom edges; they
				// are used only as relative lengths for the h and v path commands.
				float right = g.Width;
				float bottom = g.Height;
				// The gap between neighboring items is the larger of the pen width and Spacing,
				// and each separator is drawn in the middle of its gap.
				float ld = (float) Math.Max(gd.Width, g.Spacing);
				SizeF tl = g.TopLeftMargin;
				SizeF br = g.BottomRightMargin;

				if (g.Orientation == Orientation.Vertical) {
					// offsetdown adds up the heights of visible items plus one gap per separator.
					// A line is emitted before each visible item once offsetdown is above zero, so
					// none comes before the first item. With top 0, top margin 2, gap 4 and
					// heights 10 and 12, one line is drawn at y = 2 + 10 + 2 = 14.
					float y1 = top + tl.Height;
					float offsetdown = 0;
					string path = "";
					for (int j = 0; j < g.Count; j++) {
						GoObject obj2 = g[j];
						if (obj2 != null && obj2.CanView()) {
							if (offsetdown > 0) {
								// An absolute move to the left edge followed by a relative
								// horizontal line across the full group width.
								path += " M" + XmlConvert.ToString((left)) + " " + XmlConvert.ToString((y1 + offsetdown + ld / 2)) +
									" h" + XmlConvert.ToString((right));
								offsetdown += ld;
							}
							offsetdown += obj2.Height;
						}
					}
					// The path stays empty when fewer than two visible items have a nonzero
					// running offset.
					WritePath(gd, null, path);
				} else {
					// Mirrors the vertical case: x offsets add up item widths, and each separator
					// is a vertical line the full height of the group.
					float x1 = left + tl.Width;
					float offsetright = 0;
					String path = "";
					for (int i = 0; i < g.Count; i++) {
						GoObject obj2 = g[i];
						if (obj2 != null && obj2.CanView()) {
							if (offsetright > 0) {
								path += " M" + XmlConvert.ToString((x1 + offsetright + ld / 2)) + " " + XmlConvert.ToString((top)) +
									" v" + XmlConvert.ToString((bottom));
								offsetright += ld;
							}
							offsetright += obj2.Width;
						}
					}
					WritePath(gd, null, path);
				}
			}

			base.GenerateBody(obj);
		}
	}

	// This class renders a GoControl
	internal class GeneratorGoControl : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorGoControl() {
            this.TransformerType = typeof(GoControl);
        }

		/// <summary>
		/// Writes a marker comment and a black-outlined light gray rectangle at the control's
		/// bounds.
		/// </summary>
		public override void GenerateBody(Object obj) {
			base.GenerateBody(obj);

			GoControl mywidget = (GoControl) obj;

			// Output goes either to a streaming XmlWriter or, without one, into WriterElement of
			// the XmlDocument. If neither is present the comment is skipped, but the rectangle is
			// still written.
			XmlWriter w = this.XmlWriter;
			if (w != null) {
				w.WriteComment("a GoControl");
			} else if (WriterElement != null && XmlDocument != null) {
			    XmlComment comment = XmlDocument.CreateComment("a GoControl");
                WriterElement.AppendChild(comment);
			}

			WriteRectangle(Pens.Black, Brushes.LightGray, mywidget.Bounds);
		}
	}

	// This class renders a GoStroke
	internal class GeneratorGoStroke : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorGoStroke() {
            this.TransformerType = typeof(GoStroke);
        }

		/// <summary>
		/// The stroke's path is translated once and reused for the shadow, highlight and main line.
		/// Arrowhead points are computed before anything is drawn so the shadow can include them.
		/// </summary>
		public override void GenerateBody(Object obj) {
			GoStroke ln = (GoStroke) obj;

			GraphicsPath gp = ln.MakePath();
			// With no path or no points, nothing is written, not even arrowheads.
			if (gp == null || gp.PointCount <= 0) return;
			String path = TranslateGraphicsPath(gp);

			PointF[] fromCoords = null;
			// An arrowhead needs at least two stroke points. The array is sized by
			// GetArrowheadPointsCount and filled by CalculateArrowhead from anchor and end; false
			// selects the from end and true the to end.
			if (ln.FromArrow && ln.PointsCount >= 2) {
				fromCoords = new PointF[ln.GetArrowheadPointsCount(false)];
				PointF anchor = ln.FromArrowAnchorPoint;
				PointF end = ln.FromArrowEndPoint;
				ln.CalculateArrowhead(anchor, end, false, fromCoords);
			}

			PointF[] toCoords = null;
			if (ln.ToArrow && ln.PointsCount >= 2) {
				toCoords = new PointF[ln.GetArrowheadPointsCount(true)];
				PointF anchor = ln.ToArrowAnchorPoint;
				PointF end = ln.ToArrowEndPoint;
				ln.CalculateArrowhead(anchor, end, true, toCoords);
			}

			// paint shadow for the overall line
			if (ln.Shadowed && this.View != null) {
				Pen sdpen;
				Brush sdbrush;
				SizeF offset = ln.GetShadowOffset(this.View);
				// The shadow is a group translated by the shadow offset, for example
				// "translate(5,5)", so the same path and arrowhead coordinates can be reused
				// unchanged.
				WriteStartElement("g");
				String translate = "translate(" + XmlConvert.ToString((offset.Width)) + "," + XmlConvert.ToString((offset.Height)) + ")";
				WriteAttrVal("transform", translate);

				sdpen = ln.GetShadowPen(this.View, ln.PenWidth);
				sdbrush = ln.GetShadowBrush(this.View);
				WritePath(sdpen, null, path);
				if (fromCoords != null) {
					WritePolygon(sdpen, sdbrush, fromCoords);
				}
				if (toCoords != null) {
					WritePolygon(sdpen, sdbrush, toCoords);
				}
				WriteEndElement();
			}

			// The highlight is written before the main pen, so the line is drawn over it.
			if (ln.Highlight && ln.HighlightPen != null) {
				WritePath(ln.HighlightPen, null, path);
			}

			WritePath(ln.Pen, null, path);

			if (fromCoords != null) {
                // Arrowheads are outlined with a new one-wide pen in the stroke's color, disposed
                // after use, or with no outline when the stroke has no pen. They are filled with
                // the stroke's brush only when FromArrowFilled is set.
                Pen blackPen = ln.Pen != null ? new Pen(ln.PenColor, 1f) : null; 
                Brush fromBrush = ln.FromArrowFilled ? ln.Brush : null;
				switch (ln.FromArrowStyle) {
					case GoStrokeArrowheadStyle.Polygon:
						WritePolygon(blackPen, fromBrush, fromCoords);
						break;
					// Points 0 and 2 are the ends of the circle's diameter: for (0,0) and (6,8)
					// the center is (3,4), d is 10 and the bounding box is (-2,-1,10,10).
					case GoStrokeArrowheadStyle.Circle: {
							float x1 = fromCoords[0].X;
							float y1 = fromCoords[0].Y;
							float x2 = fromCoords[2].X;
							float y2 = fromCoords[2].Y;
							float x = (x1 + x2) / 2;
							float y = (y1 + y2) / 2;
							float d = (float) Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
							WriteEllipse(blackPen, fromBrush, new RectangleF(x - d / 2, y - d / 2, d, d));
							}
							break;
					// The cross is a single line from point 1 to point 3.
					case GoStrokeArrowheadStyle.Cross: {
							float x1 = fromCoords[1].X;
							float y1 = fromCoords[1].Y;
							float x2 = fromCoords[3].X;
							float y2 = fromCoords[3].Y;
							WriteLine(blackPen, new PointF(x1, y1), new PointF(x2, y2));
							}
							break;
				}
                if (blackPen != null) blackPen.Dispose();
			}

			// Same drawing as the from end, using the to-end settings and points.
			if (toCoords != null) {
                Pen blackPen = ln.Pen != null ? new Pen(ln.PenColor, 1f) : null;
				Brush toBrush = ln.ToArrowFilled ?  ln.Brush : null;
				switch (ln.ToArrowStyle) {
					case GoStrokeArrowheadStyle.Polygon:
						WritePolygon(blackPen, toBrush, toCoords);
						break;
					case GoStrokeArrowheadStyle.Circle: {
							float x1 = toCoords[0].X;
							float y1 = toCoords[0].Y;
							float x2 = toCoords[2].X;
							float y2 = toCoords[2].Y;
							float x = (x1 + x2) / 2;
							float y = (y1 + y2) / 2;
							float d = (float) Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
							WriteEllipse(blackPen, toBrush, new RectangleF(x - d / 2, y - d / 2, d, d));
							}
							break;
					case GoStrokeArrowheadStyle.Cross: {
							float x1 = toCoords[1].X;
							float y1 = toCoords[1].Y;
							float x2 = toCoords[3].X;
							float y2 = toCoords[3].Y;
							WriteLine(blackPen, new PointF(x1, y1), new PointF(x2, y2));
							}
							break;
				}
                if (blackPen != null) blackPen.Dispose();
			}

		}
	}


	// This class renders a GoText
	internal class GeneratorGoText : GoSvgGenerator /* ISvgGenerator */ {
        /// <summary>
        /// Only supplies a Graphics for measuring text; one bitmap is created per generator and
        /// reused on every call.
        /// </summary>
        private Bitmap myDummyBitmap = new Bitmap(1, 1);

        public GeneratorGoText() {
            this.TransformerType = typeof(GoText);
        }

        static private readonly char[] myNewlineArray = new char[] { '\r', '\n' };

        /// <summary>
        /// Draws the background and border, then opens one text element and sets font attributes
        /// only where they differ from the defaults; black fill and full opacity are left out.
        /// </summary>
        public override void GenerateBody(Object obj) {
            base.GenerateBody(obj);

            GoText t = (GoText)obj;

            // draw background even if empty
            if (!t.TransparentBackground && t.BackgroundColor != Color.Empty) {
                SolidBrush b = new SolidBrush(t.BackgroundColor);
                WriteRectangle(null, b, t.Bounds);
                b.Dispose();
            }

            // draw box border even if empty
            if (t.Bordered) {
                Pen p = new Pen(t.TextColor);
                RectangleF b = t.Bounds;
                // The border box is widened by one unit on each side horizontally.
                b.X -= 1;
                b.Width += 2;
                WriteRectangle(p, null, b);
                p.Dispose();
            }

            FontFamily f = t.Font.FontFamily;
            float lineAscent = f.GetCellAscent(t.Font.Style);
            float lineSpacing = f.GetEmHeight(t.Font.Style);
            // Font height scaled by cell ascent over em height gives the distance from the top of
            // a line to its baseline: with height 20, ascent 1600 and em height 2000 it is 16.
            float lineSpace = t.Font.GetHeight() * lineAscent / lineSpacing;

            WriteStartElement("text");

            if (t.FamilyName != GoText.DefaultFontFamilyName) {
                WriteAttrVal("font-family", t.FamilyName);
            }
            if (t.FontSize != GoText.DefaultFontSize) {
                WriteAttrVal("font-size", XmlConvert.ToString(t.FontSize) + "pt");
            }
            if (t.Bold) {
                WriteAttrVal("font-weight", "bold");
            }
            if (t.Italic) {
                WriteAttrVal("font-style", "italic");
            }
            if (t.Underline) {
                WriteAttrVal("text-decoration", "underline");
            }
            if (t.TextColor != Color.Black) {
                WriteAttrVal("fill", TranslateColor(t.TextColor));
            }
            if (t.TextColor.A != 255) {
                WriteAttrVal("fill-opacity", TranslateAlpha(t.TextColor));
            }

            RectangleF r = t.Bounds;
            // SVG text y is a baseline, so the first line is moved down by the truncated ascent
            // less one, 15 in the example above.
            r.Y += (int)lineSpace - 1;

            GenerateText1(t, r);

            WriteEndElement();
        }

        /// <summary>
        /// Splits the text at line breaks and draws each line with drawString, moving down by
        /// lineleading after each one. Empty text or a null font writes no lines, but the caller
        /// still closes the text element.
        /// </summary>
        private void GenerateText1(GoText t, RectangleF rect) {
            string originaltext = t.Text;
            if (originaltext.Length == 0) {
                return;
            }

            Font font = t.Font;

            if (font == null) {
                return;
            }

            float lineheight = getLineHeight(font);

            Graphics gr = Graphics.FromImage(myDummyBitmap);

            // Single-line text is cut off at its first line break.
            if (!t.Multiline) {
                int firstbreak = FindFirstLineBreak(originaltext, 0);
                if (firstbreak >= 0) {
                    originaltext = originaltext.Substring(0, firstbreak);
                }
            }

            StringFormat sf = getStringFormat(t, this.View);
            // getLineLeading returns 0, so the first line starts at the rectangle's top.
            float lineleading = -getLineLeading(font);
            int start = 0;
            int end = -1;
            int nextline = -1; // the beginning of the next line
            bool done = false;

            while (!done) {
                // Returns the break's index and sets nextline just past it; -1 means this is the
                // last segment, which is drawn and then ends the loop. For "ab\r\ncd" the first
                // pass draws "ab" and resumes at 4, the second draws "cd".
                end = FindFirstLineBreak(originaltext, start, ref nextline);
                if (end == -1) {
                    end = originaltext.Length;
                    done = true;
                }

                if (start <= end) {
                    string line = originaltext.Substring(start, end - start);
                    if (line.Length > 0) {
                        RectangleF r = new RectangleF(rect.X, rect.Y+lineleading, rect.Width, rect.Height - lineleading);
                        drawString(t, line, r, gr, font, sf);

                        // A wrapped line advances by the measured height of its whole wrapped
                        // block, an unwrapped line by one font height.
                        if (t.Wrapping) {
                            // leading between lines can be weird with proportional fonts
                            // all the line heights in the same text block need to be the same, i.e. use the
                            // height of the first line for all of them
                            int charfitted, linesfilled;
                            SizeF sz = gr.MeasureString(line, font, new SizeF(r.Width, r.Height), sf, out charfitted, out linesfilled);
                            lineleading += sz.Height;
                        } else {
                            lineleading += lineheight;
                        }
                    } else {
                        // An empty line between two breaks still moves later lines down by one
                        // line height.
                        lineleading += lineheight;
                    }
                }
                start = nextline;
            }  // while

            gr.Dispose();
        }  // GenerateText1


        // Returns the first line break counting \r\n as one.  \r can also be used to break lines.
        private int FindFirstLineBreak(string str, int start) {
            int i = 0;
            return FindFirstLineBreak(str, start, ref i);
        }


        /// <summary>
        /// A "\r\n" pair counts as one break, and a lone "\r" or "\n" also breaks: for "a\r\nb" it
        /// returns 1 and sets nextline to 3. When no break is found, nextline is left unchanged.
        /// </summary>
        private int FindFirstLineBreak(string str, int start, ref int nextline) {
            int index = str.IndexOfAny(myNewlineArray, start);
            if (index >= 0) {
                if (str[index] == '\r' && index + 1 < str.Length && str[index + 1] == '\n') {
                    nextline = index + 2;
                } else {
                    nextline = index + 1;
                }
            }
            return index;
        }


        private float getLineHeight(Font font) {
            return font.GetHeight();
        }


        private float getLineLeading(Font font) {
            return 0f;
        }


        private float getStringWidth(string str, Graphics g, Font font, StringFormat fmt) {
            // Measured from a point with no layout width, so GDI+ does not wrap the string.
            SizeF size = g.MeasureString(str, font, new PointF(0, 0), fmt);

            return size.Width;
        }


        /// <summary>
        /// Each line becomes a tspan with absolute x and y; textLength is set to the rectangle's
        /// width, which after GetXPos is the measured width clamped to the space.
        /// </summary>
        private void drawString2(string line, RectangleF r, StringFormat fmt) {
            WriteStartElement("tspan");
            WriteAttrVal("x", r.X);
            WriteAttrVal("y", r.Y);
            WriteAttrVal("textLength", r.Width);
            WriteTextBody(line);
            WriteEndElement();
        }

        // might wrap text, depending on graph's Wrapping property
        // draws lines into given RectangleF, starting at its X and Y offsets
        private void drawString(GoText t, string str, RectangleF rect, Graphics g, Font font, StringFormat fmt) {
            float lineheight = getLineHeight(font);
            RectangleF r = rect;

            if (!t.Wrapping) {
                RectangleF rnew = r;
                rnew.Height = Math.Min(rnew.Height, lineheight + 1);

                float w = getStringWidth(str, g, font, fmt);

                rnew = GetXPos(t, w, rnew);
                drawString2(str, rnew, fmt);

            } else {
                // get overall maximum width
                float maxwidth = Math.Min(t.WrappingWidth, rect.Width);

                // go through string, dividing into lines that fit into maxwidth
                string s = str;
                RectangleF space = r;
                RectangleF sizedrect = r;
                while (s.Length > 0) {
                    // get a word (non-whitespace plus trailing whitespace)
                    String word = getFirstWord(s);
                    s = s.Substring(word.Length);

                    // while there's a single word that doesn't fit into maxwidth, break it up.
                    // this situation should not happen that often and
                    // no special attempt is made to break on a hypen or syllable division
                    while (getStringWidth(word, g, font, fmt) * 0.90f > maxwidth) {     // GDI+ bug can give us too big a number
                        int fitted;
                        // Finds the longest prefix that still fits by growing it until it is too
                        // wide and stepping back one. With a 50 limit and ten-unit characters, 5
                        // characters give 45 and 6 give 54, so 5 are kept. At least one character
                        // is always kept, so each pass makes progress.
                        for (fitted = 1; getStringWidth(word.Substring(0, fitted), g, font, fmt) * 0.90f <= maxwidth; fitted++) {
                            ;
                        }
                        fitted--;
                        if (fitted < 1) {
                            fitted = 1;
                        }

                        string partialword = word.Substring(0, fitted);
                        sizedrect = GetXPos(t, getStringWidth(partialword, g, font, fmt), space);
                        drawString2(partialword, sizedrect, fmt);

                        space.Y += lineheight;
                        space.Height -= lineheight;

                        word = word.Substring(fitted);

                        // Leaves the inner loop when no room is left; the check that follows then
                        // stops drawing altogether.
                        if (space.Height < lineheight) {
                            break;
                        }
                    }

                    if (space.Height < lineheight) {
                        break;
                    }

                    // read in as many full words that can fit on the next line
                    string anotherword = getFirstWord(s);
                    // Words are appended while the whole line, scaled by 0.9, still fits; an empty
                    // next word means the string is used up.
                    while (anotherword.Length > 0 && getStringWidth(word + anotherword, g, font, fmt) * 0.90f <= maxwidth) {
                        // make sure GDI+ measurements give us some slack
                        // if we have more than a word in a string, there is whitespace between them
                        word += anotherword;
                        s = s.Substring(anotherword.Length);
                        anotherword = getFirstWord(s);
                    }

                    sizedrect = GetXPos(t, getStringWidth(word, g, font, fmt), space);
                    drawString2(word, sizedrect, fmt);

                    space.Y += lineheight;
                    space.Height -= lineheight;

                    if (space.Height < lineheight) {
                        break;
                    }
                }

            }  // if Wrapping
        }


        // gets the first word of the string str
        // can return a white-space suffix
        private string getFirstWord(string str) {
            // Returns the leading run of non-whitespace plus the whitespace after it: "ab  cd"
            // gives "ab  ", "ab" gives "ab", and an empty string gives an empty string.
            int maRec = str.Length;

            // first skip the word, then the white space after it
            int i;
            for (i = 0; i < maRec && !char.IsWhiteSpace(str[i]); i++) {
                ;
            }
            for (; i < maRec && char.IsWhiteSpace(str[i]); i++) {
                ;
            }

            if (i >= maRec) {
                // we got through all the white space and found no further word
                return str;
            } else {
                return str.Substring(0, i);
            }
        }


        // get the X position in the specified RectangleF for the specified string width
        // and alignment
        private RectangleF GetXPos(GoText t, float swidth, RectangleF rect) {
            // Clamps the string width to the rectangle, then places it by the horizontal part of
            // the alignment. For X 10, width 100 and a 40-wide string, centered gives X 40, right
            // gives X 70, and left or any other value keeps X 10.
            if (swidth > rect.Width) {
                swidth = rect.Width;
            }

            switch (t.Alignment) {
                case GoText.TopLeft:
                case GoText.MiddleLeft:
                case GoText.BottomLeft:
                    rect.Width = swidth;
                    break;
                case GoText.TopCenter:
                case GoText.Middle:
                case GoText.BottomCenter:
                    rect.X = rect.X + rect.Width / 2 - swidth / 2;
                    rect.Width = swidth;
                    break;
                case GoText.TopRight:
                case GoText.MiddleRight:
                case GoText.BottomRight:
                    rect.X = rect.X + rect.Width - swidth;
                    rect.Width = swidth;
                    break;
                default:
                    rect.Width = swidth;
                    break;
            }

            return rect;
        }

        private StringFormat getStringFormat(GoText t, GoView view) {
            // Builds the format used for GDI+ measuring: typographic metrics, with trailing spaces
            // measured so a word's trailing whitespace counts toward line width.
            StringFormat fmt = new StringFormat(StringFormat.GenericTypographic);
            fmt.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            fmt.Trimming = t.StringTrimming;

            if (t.StringTrimming == StringTrimming.None) {
                fmt.FormatFlags &= ~StringFormatFlags.LineLimit;
            } else {
                // LineLimit is on when any trimming is set and off when trimming is None.
                fmt.FormatFlags |= StringFormatFlags.LineLimit; // set on when word wrap is off and trimming is on
            }

            switch (t.Alignment) {
                case GoText.TopLeft:
                case GoText.MiddleLeft:
                case GoText.BottomLeft:
                    fmt.Alignment = StringAlignment.Near;
                    break;
                case GoText.TopCenter:
                case GoText.Middle:
                case GoText.BottomCenter:
                    fmt.Alignment = StringAlignment.Center;
                    break;
                case GoText.TopRight:
                case GoText.MiddleRight:
                case GoText.BottomRight:
                    fmt.Alignment = StringAlignment.Far;
                    break;
                default:
                    fmt.Alignment = StringAlignment.Near;
                    break;
            }

            // The direction comes only from the text's RightToLeft property; the view argument is
            // not read.
            if (isRightToLeft(t, view)) {
                fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            } else {
                fmt.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
            }

            // in this class, don't break on hyphens, syllables, etc.
            if (t.Wrapping) {
                // NoWrap is cleared when wrapping and set otherwise.
                fmt.FormatFlags &= ~StringFormatFlags.NoWrap;  // this is the default; turn off NoWrap flag
            } else {
                fmt.FormatFlags |= StringFormatFlags.NoWrap;
            }

            return fmt;
        }


        internal bool isRightToLeft(GoText t, GoView view) {
            return t.RightToLeft;
        }
    }


    // This class renders a GoImage
    internal class GeneratorGoImage : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorGoImage() {
            this.TransformerType = typeof(GoImage);
        }

        /// <summary>
        /// An image is registered only when it exists and has positive width and height.
        /// </summary>
        public override void GenerateDefinitions(Object obj) {
            base.GenerateDefinitions(obj);

            GoImage w = (GoImage)obj;
            if (w.Image != null && w.Image.Width > 0 && w.Image.Height > 0) {
                Writer.DefineObject(w.Image);
            }
        }

        public override void GenerateBody(Object obj) {
            base.GenerateBody(obj);

            GoImage w = (GoImage)obj;

            Image b = w.Image;
            // Nothing is written for a missing image or one with no shared id, which covers images
            // skipped by the size check in GenerateDefinitions.
            if (b == null) return;
            string id = Writer.FindShared(b);
            if (id == null) {
                return;
            }

            RectangleF r = w.Bounds;
            WriteStartElement("use");

            // The scale maps the image's pixel size onto the object's bounds: bounds
            // (10,20,100,50) and a 200x100 image give "translate(10,20) scale(0.5,0.5)".
            float sw = r.Width / b.Width;
            float sh = r.Height / b.Height;
            WriteAttrVal("transform", "translate(" + XmlConvert.ToString(r.X) + "," + XmlConvert.ToString(r.Y) +
            ") scale(" + XmlConvert.ToString(sw) + "," + XmlConvert.ToString(sh) + ")");

            if (id != null) {
                // The "S" prefix matches the symbol id written by GeneratorImage.
                WriteAttrVal("xlink:href", "#S" + id);
            }
            WriteEndElement();
        }
    }

    // This class renders a System.Drawing.Image
    internal class GeneratorImage : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorImage() {
            this.TransformerType = typeof(System.Drawing.Image);
        }

        /// <summary>
        /// The first time an image is seen it gets a shared id and a symbol holding it as an
        /// embedded PNG data URI. Later calls find the id and write nothing, so each image is
        /// embedded once.
        /// </summary>
        public override void GenerateDefinitions(Object obj) {
            base.GenerateDefinitions(obj);

            Image b = (Image)obj;
            String id = Writer.FindShared(b);
            if (id == null) {
                id = Writer.MakeShared(b);

                MemoryStream ms = new MemoryStream();
                b.Save(ms, ImageFormat.Png);
                ms.Close();
                // MemoryStream.ToArray still returns the written bytes after Close.
                byte[] ba = ms.ToArray();
                string png = "data:image/png;base64," + Convert.ToBase64String(ba);

                WriteStartElement("symbol");
                WriteAttrVal("id", "S" + id);
                WriteStartElement("image");
                WriteAttrVal("width", b.Width);
                WriteAttrVal("height", b.Height);
                WriteAttrVal("xlink:href", png);
                WriteEndElement();
                WriteEndElement();
            }
        }
    }


    // This class renders any GDI+ Pen passed in
    internal class GeneratorPen : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorPen() {
            this.TransformerType = typeof(System.Drawing.Pen);
        }

        /// <summary>
        /// The stroke color is always written. A width of 1 is left out, and a width of 0 is
        /// written as "1px" so a hairline stays visible; opacity goes in its own attribute because
        /// the color string carries no alpha.
        /// </summary>
        public override void GenerateAttributes(Object obj) {
            base.GenerateAttributes(obj);

            Pen p = (Pen)obj;

            // all XML supports RGB colors; scalable-1.0 also supports alpha
            WriteAttrVal("stroke", TranslateColor(p.Color));

            float width = p.Width;
            if (width != 1.0f) {
                if (width == 0.0f) {
                    WriteAttrVal("stroke-width", "1px");
                } else {
                    WriteAttrVal("stroke-width", width);
                }
            }
            if (p.Color.A != 255) {
                WriteAttrVal("stroke-opacity", TranslateAlpha(p.Color));
            }

            // A dash offset is written only when it is positive.
            if (p.DashOffset > 0.0f) {
                WriteAttrVal("stroke-dashoffset", p.DashOffset);
            }
            // GDI+ dash lengths are multiples of the pen width, so each entry is multiplied by it:
            // width 2 and pattern {3,1} give "6,2".
            if (p.DashStyle != DashStyle.Solid) {
                float[] pat = p.DashPattern;
                String patstr = "";
                for (int j = 0; j < pat.Length; j++) {
                    if (j > 0) {
                        patstr += ",";
                    }
                    patstr += XmlConvert.ToString(pat[j] * width);
                }
                WriteAttrVal("stroke-dasharray", patstr);
            }
        }
    }


    // This class renders a System.Drawing.SolidBrush
    internal class GeneratorSolidBrush : GoSvgGenerator /* ISvgGenerator */ {

        public GeneratorSolidBrush() {
            this.TransformerType = typeof(System.Drawing.SolidBrush);
        }

        /// <summary>
        /// Writes the brush color as fill, and adds fill-opacity only when the color is not fully
        /// opaque.
        /// </summary>
        public override void GenerateAttributes(Object obj) {
            base.GenerateAttributes(obj);

            SolidBrush sb = (SolidBrush)obj;
            WriteAttrVal("fill", TranslateColor(sb.Color));
            if (sb.Color.A != 255) {
                WriteAttrVal("fill-opacity", TranslateAlpha(sb.Color));
            }
        }
    }

}
