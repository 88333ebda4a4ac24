/*
 * Turns a GoView's document into a PDF. Generate first lays out a grid of pages, then starts one
 * content builder per page with that page's document-to-page transform. The grid and each visible
 * object's generator then append drawing operators to the pages they touch, and WriteFile
 * serialises the objects, the page streams, a cross-reference table and a trailer. Fonts,
 * transparency states, shadings, patterns and images are made on demand through Name, which keeps
 * one named resource per key; all pages share one resource dictionary, filled by kind only at
 * write time. The page layout and the page builders are set by Generate, so the helpers that
 * generators call back into work only while Generate runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Northwoods.Go.Pdf
{
    /// <summary>
    /// Writes the document of a GoView as a PDF file or stream, spreading it over as many pages,
    /// in rows and columns, as the page size needs; each object is drawn by the GoPdfGenerator
    /// registered for its type (or for its nearest base type).
    /// </summary>
    public class GoPdfWriter
    {
        /// <summary>
        /// Each generator is given this writer so it can call back into the page and resource
        /// helpers, and is keyed by the type it draws; if two generators report the same type, the
        /// later one in this array replaces the earlier.
        /// </summary>
        public GoPdfWriter()
        {
            foreach (GoPdfGenerator g in new GoPdfGenerator[] { new GoShapeGenerator(), new GoStrokeGenerator(), new GoTextGenerator(),
                new GoImageGenerator(), new GoGroupGenerator(), new GoListGroupGenerator(), new GoSubGraphGenerator(), new GoPortGenerator(), new GoGridGenerator() })
            {
                g.SetWriter(this);
                myGenerators[g.Type] = g;
            }
        }

        /// <summary>
        /// The view whose document, grid and image list are written.
        /// </summary>
        public GoView View { get; set; }
        /// <summary>
        /// The paper size in inches, as given by GoPdfPageSizes.
        /// </summary>
        public SizeF PageSize { get; set; } = GoPdfPageSizes.A_Letter;
        /// <summary>
        /// Where the document sits within the pages; the stretch values scale it to one page across
        /// or down.
        /// </summary>
        public GoPdfAlignment Alignment { get; set; } = GoPdfAlignment.Center;
        /// <summary>
        /// Title, authors, subject, producer and the two dates for the document information
        /// dictionary; a null value is written as empty metadata.
        /// </summary>
        public GoPdfMetadata Metadata { get; set; } = new GoPdfMetadata();

        /// <summary>
        /// The page layout, indexed [column, row], rebuilt by every Generate call.
        /// </summary>
        internal GoPdfPageInfo[,] info;

        public void Generate(string path)
        {
            // The using block disposes the file stream after writing, also when writing throws.
            using (FileStream fs = File.Create(path)) Generate(fs);
        }

        /// <summary>
        /// Each call lays the pages out again from the document's current bounds, PageSize and
        /// Alignment.
        /// </summary>
        public void Generate(Stream output)
        {
            Layout();
            // Page builders use the same [column, row] indexing as info.
            myPages = new StringBuilder[info.GetLength(0), info.GetLength(1)];
            for (int c = 0; c < info.GetLength(0); c++)
                for (int r = 0; r < info.GetLength(1); r++)
                {
                    myPages[c, r] = new StringBuilder();
                    float[] m = info[c, r].matrix.Elements;
                    // Each page stream starts with its page matrix, so everything appended later
                    // is in document coordinates and a generator only has to choose which pages to
                    // append to.
                    Resources.addOperator(myPages[c, r], "cm", m[0], m[1], m[2], m[3], m[4], m[5]);
                }
            // The grid is drawn first so it lies beneath every document object; the layers follow
            // in the document's order, later objects over earlier ones.
            RenderOntoDoc(View.Grid, false);
            foreach (GoLayer layer in View.Document.Layers)
            {
                // Layers hidden from view are left out of the PDF.
                if (!layer.AllowView) continue;
                foreach (GoObject obj in layer) RenderOntoDoc(obj, false);
            }
            WriteFile(output);
        }

        // Lays the pages out: one point per document unit unless stretched.
        private void Layout()
        {
            // Example on a Letter page (612 by 792 points) without stretch: a document 1300 wide
            // needs ceil(1300 / 612 - 0.001) = ceil(2.123) = 3 columns, leaving 3 × 612 − 1300 =
            // 536 spare points, which Offset splits into 268 on each side when centred.
            RectangleF doc = View.Document.ComputeBounds();
            float pw = PageSize.Width * 72, ph = PageSize.Height * 72;
            float sx = 1, sy = 1;
            // The test needs every bit of the stretch value set in Alignment; a zero-width or
            // zero-height document keeps scale 1, which avoids dividing by zero.
            if ((Alignment & GoPdfAlignment.HStretch) == GoPdfAlignment.HStretch && doc.Width > 0) sx = pw / doc.Width;
            if ((Alignment & GoPdfAlignment.VStretch) == GoPdfAlignment.VStretch && doc.Height > 0) sy = ph / doc.Height;
            // The 0.001 tolerance keeps a document that exactly fills two pages (1224 wide on
            // 612-point pages) from getting a third column through rounding; an empty document
            // still gets one page.
            int cols = Math.Max(1, (int)Math.Ceiling(doc.Width * sx / pw - 0.001));
            int rows = Math.Max(1, (int)Math.Ceiling(doc.Height * sy / ph - 0.001));
            float offx = Offset(cols * pw - doc.Width * sx, GoPdfAlignment.Left, GoPdfAlignment.Right);
            float offy = Offset(rows * ph - doc.Height * sy, GoPdfAlignment.Top, GoPdfAlignment.Bottom);
            info = new GoPdfPageInfo[cols, rows];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    GoPdfPageInfo p = new GoPdfPageInfo();
                    p.view = View; p.column = c; p.row = r; p.columnCount = cols; p.rowCount = rows;
                    p.count = cols * rows; p.index = r * cols + c; p.scalex = sx; p.scaley = sy;
                    p.size = new SizeF(pw, ph);
                    p.totalDocumentBounds = doc;
                    p.pageBounds = new RectangleF(c * pw, r * ph, pw, ph);
                    p.viewport = new RectangleF(0, 0, pw, ph);
                    // Each page shows a window of pw/sx by ph/sy document units, and the matrix
                    // maps the window's left edge to x 0 and its top to y ph. Example for the
                    // centred 1300-wide document at X 0: column 0 starts at −268, column 1 at 344.
                    p.viewportBounds = new RectangleF(doc.X + (c * pw - offx) / sx, doc.Y + (r * ph - offy) / sy, pw / sx, ph / sy);
                    // page y runs upward from the bottom of the paper
                    p.matrix = new Matrix(sx, 0, 0, -sy, -p.viewportBounds.X * sx, ph + p.viewportBounds.Y * sy);
                    info[c, r] = p;
                }
        }

        /// <summary>
        /// Gives the part of the spare room that goes before the document: half when both or
        /// neither of the near and far flags are set, none when only the near flag is set, all of
        /// it when only the far flag is set (Right alone puts all 536 points before the document
        /// above).
        /// </summary>
        private float Offset(float spare, GoPdfAlignment near, GoPdfAlignment far)
        {
            bool n = (Alignment & near) != 0, f = (Alignment & far) != 0;
            return n == f ? spare / 2 : (n ? 0 : spare);
        }

        /// <summary>
        /// The column and row of the page that shows the document point (x, y), kept within the
        /// pages.
        /// </summary>
        internal void getPageFromGoCoords(float x, float y, out int col, out int row)
        {
            // All pages have the same window size, so the first page's window fixes the grid.
            // Example with the windows above: x 700 gives floor((700 + 268) / 612) = 1.
            RectangleF first = info[0, 0].viewportBounds;
            col = (int)Math.Floor((x - first.X) / first.Width);
            row = (int)Math.Floor((y - first.Y) / first.Height);
            // Points outside the pages go to the nearest edge page, so anything that sticks out is
            // still drawn somewhere.
            col = Math.Max(0, Math.Min(info.GetLength(0) - 1, col));
            row = Math.Max(0, Math.Min(info.GetLength(1) - 1, row));
        }

        internal GoPdfGenerator FindGenerator(Type t)
        {
            // Walks from the object's own type up through its base types, so a subclass uses its
            // nearest registered ancestor's generator; with none, the object is not drawn at all.
            for (; t != null; t = t.BaseType)
            {
                GoPdfGenerator g;
                if (myGenerators.TryGetValue(t, out g)) return g;
            }
            return null;
        }

        /// <summary>
        /// Draws a visible object through its generator; a shadowed object that is not a group
        /// first draws its shadow, offset and in the shadow color.
        /// </summary>
        internal void RenderOntoDoc(GoObject obj, bool shadowing)
        {
            // Invisible objects and objects without a generator produce nothing.
            if (!obj.CanView()) return;
            GoPdfGenerator gen = FindGenerator(obj.GetType());
            if (gen == null) return;
            // The shadow is added only when not already drawing in shadow mode, so a shadow pass
            // never nests another shadow.
            if (!shadowing && obj.Shadowed && !(obj is GoGroup))
            {
                SizeF off = obj.GetShadowOffset(View);
                // A shadow brush that is not solid falls back to gray.
                Color sc = (obj.GetShadowBrush(View) as SolidBrush ?? new SolidBrush(Color.Gray)).Color;
                RectangleF b = obj.Bounds;
                int x0, y0, x1, y1;
                // The shadow's pages come from its offset bounds, top-left and bottom-right
                // corners, so every page it touches gets the settings.
                getPageFromGoCoords(b.Left + off.Width, b.Top + off.Height, out x0, out y0);
                getPageFromGoCoords(b.Right + off.Width, b.Bottom + off.Height, out x1, out y1);
                // The color's alpha becomes both the stroking and the filling opacity; an opaque
                // color needs no graphics state. Example: alpha 128 gives 128 / 255 ≈ 0.502.
                string gs = sc.A < 255 ? nameTransparency(new PointF(sc.A / 255f, sc.A / 255f)) : null;
                for (int i = x0; i <= x1; i++)
                    for (int j = y0; j <= y1; j++)
                    {
                        // q saves each page's graphics state so the shadow colors, opacity and
                        // translation are undone by the matching Q after the shadow pass.
                        beginTemporarySettings(i, j, true);
                        if (gs != null) addOperator(i, j, true, "gs", gs);
                        setStrokingColor(i, j, sc);
                        setFillColor(i, j, sc);
                        addOperator(i, j, true, "cm", 1, 0, 0, 1, off.Width, off.Height);
                    }
                // The generator draws the object in shadow mode, under the shadow colors and
                // shifted by the shadow offset.
                gen.RenderObject(obj, true);
                for (int i = x0; i <= x1; i++)
                    for (int j = y0; j <= y1; j++) endTemporarySettings(i, j, true);
            }
            // Then the object itself is drawn normally, over its shadow.
            gen.RenderObject(obj, shadowing);
        }

        // page content operators
        internal void addOperator(int col, int row, bool shadowing, string op, params object[] objs) { Resources.addOperator(myPages[col, row], op, objs); }
        /// <summary>
        /// Appends raw text to the page stream without operator formatting.
        /// </summary>
        internal void addMarkups(int col, int row, string s, bool shadowing) { myPages[col, row].Append(s); }
        internal void beginTemporarySettings(int col, int row, bool shadowing) { addOperator(col, row, shadowing, "q"); }
        internal void endTemporarySettings(int col, int row, bool shadowing) { addOperator(col, row, shadowing, "Q"); }
        /// <summary>
        /// Components are scaled from 0–255 to PDF's 0–1 range; alpha is dropped here and handled
        /// through graphics states.
        /// </summary>
        internal void setStrokingColor(int col, int row, Color c) { addOperator(col, row, false, "RG", c.R / 255f, c.G / 255f, c.B / 255f); }
        internal void setFillColor(int col, int row, Color c) { addOperator(col, row, false, "rg", c.R / 255f, c.G / 255f, c.B / 255f); }
        internal void setPattern(int col, int row, string pattern) { addOperator(col, row, false, "cs", "/Pattern"); addOperator(col, row, false, "scn", pattern); }
        internal void setDashAndWidth(int col, int row, bool shadowing, Pen p)
        {
            addOperator(col, row, shadowing, "w", p.Width);
            // An empty dash array with phase 0 restores a solid line.
            float[] dash = new float[0];
            if (p.DashStyle != DashStyle.Solid)
            {
                dash = (float[])p.DashPattern.Clone();
                // GDI+ dash lengths are multiples of the pen width, so they become absolute
                // lengths; pens thinner than 1 keep the raw lengths. Example: a width-2 pen with
                // pattern {3, 1} gives [6 2].
                for (int i = 0; i < dash.Length; i++) dash[i] *= Math.Max(1, p.Width);
            }
            addOperator(col, row, shadowing, "d", dash, 0);
        }

        /// <summary>
        /// Shows a string with the current font, reversed for right-to-left text; characters past
        /// ASCII are written as octal escapes of their WinAnsi code, or '?' when there is none.
        /// </summary>
        internal void displayString(StringBuilder stream, Font font, string text, bool rightToLeft)
        {
            // Reversing the characters puts right-to-left text in visual order for a left-to-right
            // Tj.
            if (rightToLeft)
            {
                char[] a = text.ToCharArray();
                Array.Reverse(a);
                text = new string(a);
            }
            StringBuilder sb = new StringBuilder();
            foreach (char ch in Resources.addEscapes(text))
            {
                // Characters below 128 are written as they are; the rest become octal escapes,
                // e.g. 'é' is 0xE9 in code page 1252 and is written as \351.
                if (ch < 128) sb.Append(ch);
                else
                {
                    byte[] b = WinAnsi.GetBytes(new char[] { ch });
                    sb.Append('\\').Append(Convert.ToString(b[0], 8));
                }
            }
            Resources.addOperator(stream, "Tj", sb.ToString());
        }
        /// <summary>
        /// With the replacement fallback, a character code page 1252 cannot encode becomes '?', so
        /// displayString gets one byte per character.
        /// </summary>
        private static readonly Encoding WinAnsi = Encoding.GetEncoding(1252, new EncoderReplacementFallback("?"), DecoderFallback.ReplacementFallback);

        /// <summary>
        /// The resource name of one of the standard fonts: the family found for Times, Helvetica
        /// or Courier in Resources.PdfFonts by name, else by its generic kind, in the font's style.
        /// </summary>
        internal string nameFont(Font font)
        {
            // Any family not recognised below becomes Helvetica; because && binds tighter than ||,
            // a name with "Serif" counts as Times only when it lacks "Sans".
            GoPdfFont std = GoPdfFont.Helvetica;
            string fam = font.FontFamily.Name;
            if (fam == Resources.PdfFonts[(int)GoPdfFont.TimesRoman].FontFamily.Name || fam.Contains("Times") || fam.Contains("Serif") && !fam.Contains("Sans"))
                std = GoPdfFont.TimesRoman;
            else if (fam == Resources.PdfFonts[(int)GoPdfFont.Courier].FontFamily.Name || fam.Contains("Courier") || fam.Contains("Mono"))
                std = GoPdfFont.Courier;
            // The names table lists each family's regular, bold, italic and bold-italic faces in
            // that order, so adding 1 for bold and 2 for italic picks the face; bold italic adds
            // 3.
            std = (GoPdfFont)((int)std + (font.Bold ? 1 : 0) + (font.Italic ? 2 : 0));
            string[] names = { null, "Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic", "Helvetica", "Helvetica-Bold", "Helvetica-Oblique",
                "Helvetica-BoldOblique", "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique" };
            // The key is the base font name, so all fonts that map to one standard face share a
            // resource; WinAnsiEncoding matches the bytes displayString writes.
            return Name(myFonts, "F", names[(int)std], () =>
            {
                PDFDictionary d = new PDFDictionary();
                d.AddKey("Type", "/Font"); d.AddKey("Subtype", "/Type1"); d.AddKey("BaseFont", "/" + names[(int)std]);
                d.AddKey("Encoding", "/WinAnsiEncoding");
                return d;
            });
        }

        internal string nameTransparency(PointF opacity)
        {
            // opacity.X is the stroking (CA) and opacity.Y the filling (ca) alpha; equal pairs
            // share one graphics state.
            return Name(myGStates, "GS", opacity, () =>
            {
                PDFDictionary d = new PDFDictionary();
                d.AddKey("Type", "/ExtGState");
                // NaN leaves that alpha unset, so a state can change just one of the two
                // opacities.
                if (!float.IsNaN(opacity.X)) d.AddKey("CA", opacity.X);
                if (!float.IsNaN(opacity.Y)) d.AddKey("ca", opacity.Y);
                return d;
            });
        }

        /// <summary>
        /// The lowest opacity of a gradient's colors.
        /// </summary>
        internal float getGradientTransparency(Brush b)
        {
            Color c0, c1;
            GradientColors(b, out c0, out c1);
            // Example: colors with alpha 255 and 64 give 64 / 255 ≈ 0.25.
            return Math.Min(c0.A, c1.A) / 255f;
        }

        private static void GradientColors(Brush b, out Color c0, out Color c1)
        {
            LinearGradientBrush lb = b as LinearGradientBrush;
            PathGradientBrush pb = b as PathGradientBrush;
            // Expects a LinearGradientBrush or a PathGradientBrush; for a path gradient only the
            // first surround color counts.
            c0 = lb != null ? lb.LinearColors[0] : pb.CenterColor;
            c1 = lb != null ? lb.LinearColors[1] : pb.SurroundColors[0];
        }

        /// <summary>
        /// A linear gradient becomes an axial shading across its rectangle's width, placed by the
        /// brush transform relative to the shape; a path gradient becomes a radial shading from its
        /// center to the edge of its rectangle, in document coordinates.
        /// </summary>
        internal string nameShading(Brush b, out float[] matrix)
        {
            Color c0, c1;
            GradientColors(b, out c0, out c1);
            object[] coords;
            if (b is LinearGradientBrush)
            {
                LinearGradientBrush lb = (LinearGradientBrush)b;
                // The brush transform is returned for the caller to apply and is not part of the
                // resource key.
                matrix = lb.Transform.Elements;
                // The axis runs along x from 0 to the rectangle's width.
                coords = new object[] { 0f, 0f, lb.Rectangle.Width, 0f };
            }
            else
            {
                PathGradientBrush pb = (PathGradientBrush)b;
                RectangleF r = pb.Rectangle;
                PointF c = pb.CenterPoint;
                matrix = new float[] { 1, 0, 0, 1, 0, 0 };
                // The radius reaches the farthest rectangle edge from the center. Example:
                // rectangle 0,0,100,60 with center (30, 20) gives max(max(30, 70), max(20, 40)) =
                // 70.
                coords = new object[] { c.X, c.Y, 0f, c.X, c.Y, Math.Max(Math.Max(c.X - r.Left, r.Right - c.X), Math.Max(c.Y - r.Top, r.Bottom - c.Y)) };
            }
            // Shading type 2 is axial, 3 radial.
            int type = b is LinearGradientBrush ? 2 : 3;
            // The key joins type, coordinates and both colors, so identical gradients share one
            // shading.
            return Name(myShadings, "Sh", type + Resources.ToString(coords) + c0 + c1, () =>
            {
                PDFDictionary f = new PDFDictionary();
                // The function is written inline in the shading rather than as its own object.
                f.IsDirect = true;
                // An exponential function with exponent 1 interpolates linearly from C0 at the
                // start to C1 at the end.
                f.AddKey("FunctionType", 2); f.AddKey("Domain", "[0 1]"); f.AddKey("N", 1);
                f.AddKey("C0", new object[] { c0.R / 255f, c0.G / 255f, c0.B / 255f });
                f.AddKey("C1", new object[] { c1.R / 255f, c1.G / 255f, c1.B / 255f });
                PDFDictionary d = new PDFDictionary();
                d.AddKey("ShadingType", type); d.AddKey("ColorSpace", "/DeviceRGB");
                // Extend carries the end colors on past both ends of the axis or circle.
                d.AddKey("Coords", coords); d.AddKey("Function", f); d.AddKey("Extend", "[true true]");
                return d;
            });
        }

        /// <summary>
        /// A hatch or texture brush becomes a tiling pattern of its picture; in document
        /// coordinates the tiles follow the first page's matrix.
        /// </summary>
        internal string nameTilingPattern(Brush b, bool goCoords)
        {
            HatchBrush hb = b as HatchBrush;
            // Hatches are keyed by style and colors, textures by their Image object, so the cache
            // check below skips rasterising a brush seen before.
            object key = hb != null ? (object)(hb.HatchStyle + " " + hb.ForegroundColor + hb.BackgroundColor) : ((TextureBrush)b).Image;
            string name;
            if (myBrushPatterns.TryGetValue(key, out name)) return name;
            Bitmap bmp;
            if (b is TextureBrush)
                bmp = new Bitmap(((TextureBrush)b).Image);
            else
            {
                // A hatch is rasterised into an 8 by 8 tile, the size of a GDI+ hatch cell.
                bmp = new Bitmap(8, 8);
                using (Graphics g = Graphics.FromImage(bmp)) g.FillRectangle(b, 0, 0, 8, 8);
            }
            string img = nameImage(bmp);
            StringBuilder sb = new StringBuilder();
            Resources.addOperator(sb, "q");
            // The image is drawn into the tile's box flipped vertically, so its first row sits at
            // y 0 of pattern space.
            Resources.addOperator(sb, "cm", bmp.Width, 0, 0, -bmp.Height, 0, bmp.Height);
            Resources.addOperator(sb, "Do", img);
            Resources.addOperator(sb, "Q");
            // In document coordinates, pattern space is mapped through the first page's
            // document-to-page matrix; otherwise it is the page's own space.
            float[] m = goCoords ? info[0, 0].matrix.Elements : new float[] { 1, 0, 0, 1, 0, 0 };
            return myBrushPatterns[key] = nameTilingPattern(sb.ToString(), new RectangleF(0, 0, bmp.Width, bmp.Height), m);
        }

        internal string nameTilingPattern(string stream, RectangleF box, float[] matrix)
        {
            return Name(myPatterns, "P", stream + Resources.ToString(box) + Resources.ToString(matrix), () =>
            {
                PDFStream s = new PDFStream(stream);
                // A coloured tiling pattern (the tile supplies its own colors) with constant
                // spacing.
                s.AddKey("Type", "/Pattern"); s.AddKey("PatternType", 1); s.AddKey("PaintType", 1); s.AddKey("TilingType", 1);
                // BBox and both steps equal the tile size, so tiles abut without gaps or overlap.
                s.AddKey("BBox", new object[] { box.Left, box.Top, box.Right, box.Bottom });
                s.AddKey("XStep", box.Width); s.AddKey("YStep", box.Height);
                // The pattern uses the shared resources so the image name in its stream resolves.
                s.AddKey("Matrix", matrix); s.AddKey("Resources", myResources);
                s.EnsureCompression();
                return s;
            });
        }

        /// <summary>
        /// An image XObject of the bitmap's RGB samples, with its alpha as a soft mask.
        /// </summary>
        internal string nameImage(Bitmap img)
        {
            return Name(myImages, "Im", img, () =>
            {
                int w = img.Width, h = img.Height;
                // RGB samples are interleaved row by row, top row first, three bytes per pixel;
                // alpha goes into a parallel one-byte-per-pixel array.
                byte[] rgb = new byte[w * h * 3], alpha = new byte[w * h];
                bool hasAlpha = false;
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        Color c = img.GetPixel(x, y);
                        int k = y * w + x;
                        rgb[3 * k] = c.R; rgb[3 * k + 1] = c.G; rgb[3 * k + 2] = c.B;
                        alpha[k] = c.A;
                        // One pixel that is not fully opaque is enough to write the alpha as a
                        // mask.
                        hasAlpha |= c.A < 255;
                    }
                PDFStream s = ImageStream(w, h, rgb, "/DeviceRGB");
                // The soft mask is added as its own object, not as a named resource, and is
                // referenced only from the image.
                if (hasAlpha) s.AddKey("SMask", Add(ImageStream(w, h, alpha, "/DeviceGray")));
                return s;
            });
        }

        private PDFStream ImageStream(int w, int h, byte[] data, string space)
        {
            PDFStream s = new PDFStream(data);
            s.AddKey("Type", "/XObject"); s.AddKey("Subtype", "/Image"); s.AddKey("Width", w); s.AddKey("Height", h);
            s.AddKey("ColorSpace", space); s.AddKey("BitsPerComponent", 8);
            s.EnsureCompression();
            return s;
        }

        // Each resource is made once per key and listed under its kind in the shared resources.
        private string Name(Dictionary<object, string> names, string prefix, object key, Func<PDFDictionary> make)
        {
            string name;
            if (!names.TryGetValue(key, out name))
            {
                // The number is the count of that kind's names so far, so names run /F0, /F1 and
                // so on per kind; Kind later recovers the kind from the prefix.
                name = "/" + prefix + names.Count;
                names[key] = name;
                // The number the object gets here is provisional; WriteFile renumbers everything.
                myResourceItems.Add(new KeyValuePair<string, PDFObject>(name, Add(make())));
            }
            return name;
        }

        private PDFObject Add(PDFObject o)
        {
            myObjects.Add(o);
            // Numbers are 1-based positions in myObjects.
            o.ObjNum = myObjects.Count;
            return o;
        }

        private void WriteFile(Stream output)
        {
            PDFDictionary catalog = new PDFDictionary(), pages = new PDFDictionary(), meta = new PDFDictionary();
            // Objects made while drawing are set aside so the catalog, page tree, information
            // dictionary and shared resources take the first four places.
            List<PDFObject> body = new List<PDFObject>(myObjects);
            myObjects.Clear();
            Add(catalog); Add(pages); Add(meta); Add(myResources);
            foreach (PDFObject o in body) myObjects.Add(o);
            List<object> kids = new List<object>();
            // Pages go row by row and left to right within a row, so a reader shows the top row of
            // the document first.
            for (int r = 0; r < info.GetLength(1); r++)
                for (int c = 0; c < info.GetLength(0); c++)
                {
                    PDFStream content = new PDFStream(myPages[c, r]);
                    content.EnsureCompression();
                    PDFDictionary page = new PDFDictionary();
                    page.AddKey("Type", "/Page"); page.AddKey("Parent", pages);
                    page.AddKey("MediaBox", new object[] { 0, 0, info[c, r].size.Width, info[c, r].size.Height });
                    page.AddKey("Resources", myResources); page.AddKey("Contents", content);
                    Add(content); Add(page);
                    kids.Add(page);
                }
            // renumber: the four fixed objects first, then everything else in order
            for (int i = 0; i < myObjects.Count; i++) myObjects[i].ObjNum = i + 1;
            catalog.AddKey("Type", "/Catalog"); catalog.AddKey("Pages", pages);
            pages.AddKey("Type", "/Pages"); pages.AddKey("Kids", kids.ToArray()); pages.AddKey("Count", kids.Count);
            // Each kind becomes an inline subdictionary of the shared resources, added only when
            // it has entries; its keys drop the name's leading slash.
            foreach (string kind in new string[] { "Font", "ExtGState", "Shading", "Pattern", "XObject" })
            {
                PDFDictionary d = new PDFDictionary();
                d.IsDirect = true;
                foreach (KeyValuePair<string, PDFObject> kv in myResourceItems)
                    if (Kind(kv.Key) == kind) d.AddKey(kv.Key.Substring(1), kv.Value);
                if (!d.IsEmpty()) myResources.AddKey(kind, d);
            }
            GoPdfMetadata m = Metadata ?? new GoPdfMetadata();
            if (!String.IsNullOrEmpty(m.Title)) meta.AddKey("Title", Resources.addEscapes(m.Title));
            // Authors are joined into one string separated by ", ".
            if (m.Author != null && m.Author.Count > 0) meta.AddKey("Author", Resources.addEscapes(String.Join(", ", m.Author)));
            if (!String.IsNullOrEmpty(m.Subject)) meta.AddKey("Subject", Resources.addEscapes(m.Subject));
            if (!String.IsNullOrEmpty(m.Producer)) meta.AddKey("Producer", Resources.addEscapes(m.Producer));
            // The format gives the PDF date form "(D:" followed by 14 digits from year to second
            // and ")"; the backslash keeps D literal.
            meta.AddKey("CreationDate", m.DateCreated.ToString("(\\D:yyyyMMddHHmmss)"));
            meta.AddKey("ModDate", m.DateModified.ToString("(\\D:yyyyMMddHHmmss)"));

            // ISO-8859-1 maps each character 0–255 to one byte, so strings become exactly the
            // bytes they stand for.
            Encoding latin = Encoding.GetEncoding(28591);
            long start = output.CanSeek ? output.Position : 0;
            long pos = 0;
            // pos counts every byte written, giving each object's offset from the first byte of
            // this output.
            PDFObject.writebytes wb = (b, len) => { output.Write(b, 0, (int)len); pos += len; };
            PDFObject.writestring ws = s => { byte[] b = latin.GetBytes(s); wb(b, b.Length); };
            // The second header line holds four bytes above 127, which tells readers the file is
            // binary.
            ws("%PDF-1.4\r\n%\u00e2\u00e3\u00cf\u00d3\r\n");
            long[] offsets = new long[myObjects.Count];
            for (int i = 0; i < myObjects.Count; i++)
            {
                offsets[i] = pos;
                myObjects[i].Serialize(ws, wb);
            }
            long xref = pos;
            StringBuilder sb = new StringBuilder();
            // Entry 0 is the head of the free list with generation 65535, so the table has one
            // entry more than there are objects.
            sb.AppendFormat("xref\r\n0 {0}\r\n0000000000 65535 f\r\n", myObjects.Count + 1);
            // Each entry is exactly 20 bytes (10-digit offset, space, 5-digit generation, space,
            // n, CR LF), as the cross-reference format requires.
            foreach (long o in offsets) sb.AppendFormat("{0:D10} 00000 n\r\n", o);
            // startxref gives the offset of the xref keyword, counted the same way as the object
            // offsets.
            sb.AppendFormat("trailer\r\n<</Size {0}/Root {1} 0 R/Info {2} 0 R>>\r\nstartxref\r\n{3}\r\n%%EOF\r\n", myObjects.Count + 1, catalog.ObjNum, meta.ObjNum, xref);
            ws(sb.ToString());
        }

        private static string Kind(string name)
        {
            if (name.StartsWith("/F")) return "Font";
            if (name.StartsWith("/GS")) return "ExtGState";
            if (name.StartsWith("/Sh")) return "Shading";
            if (name.StartsWith("/P")) return "Pattern";
            return "XObject";
        }

        /// <summary>
        /// Generators by the exact type they draw; FindGenerator adds the base-type search.
        /// </summary>
        private Dictionary<Type, GoPdfGenerator> myGenerators = new Dictionary<Type, GoPdfGenerator>();
        /// <summary>
        /// One map per resource kind from key to name; myBrushPatterns instead maps a brush key to
        /// the pattern name made for it.
        /// </summary>
        private Dictionary<object, string> myFonts = new Dictionary<object, string>(), myGStates = new Dictionary<object, string>(),
            myShadings = new Dictionary<object, string>(), myPatterns = new Dictionary<object, string>(), myImages = new Dictionary<object, string>(), myBrushPatterns = new Dictionary<object, string>();
        /// <summary>
        /// Every named resource in creation order, sorted into kinds only by WriteFile.
        /// </summary>
        private List<KeyValuePair<string, PDFObject>> myResourceItems = new List<KeyValuePair<string, PDFObject>>();
        private List<PDFObject> myObjects = new List<PDFObject>();
        private PDFDictionary myResources = new PDFDictionary();
        /// <summary>
        /// Per-page content, [column, row], each starting with its page matrix.
        /// </summary>
        private StringBuilder[,] myPages;
    }
}
