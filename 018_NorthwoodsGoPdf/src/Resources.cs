/*
 * Shared helpers for the PDF writer. The static constructor resolves installed font families for
 * the standard PDF fonts and locates the Windows font registry key and fonts folder. GetFontUrl
 * maps a Font to its font file path, and ToString, addOperator and addEscapes turn values into PDF
 * syntax. All state is static and is set up in the static constructor before any member runs.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.Win32;

namespace Northwoods.Go.Pdf
{
    internal static class Resources
    {
        public static readonly Font[] PdfFonts;
        /// <summary>
        /// A Graphics object not bound to any screen or printer, created from a 1×1 bitmap.
        /// </summary>
        public static Graphics dummyG = Graphics.FromImage(new Bitmap(1, 1));

        static Resources()
        {
            //in order of preference.
            string[] Helvetica = new string[] { "Helvetica", "Arial" };
            string[] Courier = new string[] { "Courier", "Courier New" };
            string[] Times = new string[] { "Times New Roman" };



            // Each loop stops at the first name in its list whose family can be constructed, so
            // the order within each array sets the preference.
            FontFamily ff;

            //figure out what fonts we have...
            for (int i = 0; !GetFont(Helvetica[i], out ff); i++) ;
            FontFamily Fam_Helv = ff;
            for (int i = 0; !GetFont(Courier[i], out ff); i++) ;
            FontFamily Fam_Courier = ff;
            for (int i = 0; !GetFont(Times[i], out ff); i++) ;
            FontFamily Fam_Times = ff;

            //and now that we have the right ordering, make the font array.
            PdfFonts = new Font[Enum.GetValues(typeof(GoPdfFont)).Length];
            // The array has one slot per GoPdfFont value, 15 in all; NoSubstitution, Symbol and
            // ZapfDingbats stay null.
            PdfFonts[(int)GoPdfFont.TimesRoman] = new Font(Fam_Times, 1, FontStyle.Regular);
            PdfFonts[(int)GoPdfFont.TimesBold] = new Font(Fam_Times, 1, FontStyle.Bold);
            PdfFonts[(int)GoPdfFont.TimesItalic] = new Font(Fam_Times, 1, FontStyle.Italic);
            PdfFonts[(int)GoPdfFont.TimesBoldItalic] = new Font(Fam_Times, 1, FontStyle.Bold | FontStyle.Italic);

            PdfFonts[(int)GoPdfFont.Helvetica] = new Font(Fam_Helv, 1, FontStyle.Regular);
            PdfFonts[(int)GoPdfFont.HelveticaBold] = new Font(Fam_Helv, 1, FontStyle.Bold);
            PdfFonts[(int)GoPdfFont.HelveticaOblique] = new Font(Fam_Helv, 1, FontStyle.Italic);
            PdfFonts[(int)GoPdfFont.HelveticaBoldOblique] = new Font(Fam_Helv, 1, FontStyle.Bold | FontStyle.Italic);

            PdfFonts[(int)GoPdfFont.Courier] = new Font(Fam_Courier, 1, FontStyle.Regular);
            PdfFonts[(int)GoPdfFont.CourierBold] = new Font(Fam_Courier, 1, FontStyle.Bold);
            PdfFonts[(int)GoPdfFont.CourierOblique] = new Font(Fam_Courier, 1, FontStyle.Italic);
            PdfFonts[(int)GoPdfFont.CourierBoldOblique] = new Font(Fam_Courier, 1, FontStyle.Bold | FontStyle.Italic);

            // Values under this key map font display names to file names, and GetFontUrl searches
            // them.
            fontreg = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Microsoft").OpenSubKey("Windows NT").OpenSubKey("CurrentVersion").OpenSubKey("Fonts");

            // The fonts folder is taken as a sibling of the system folder; Mono has none, and there the
            // registry names each font file by its full path.
            string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
            fontdirectory = system.Length == 0 ? "" : Path.Combine(Directory.GetParent(system).FullName, "Fonts");
        }
        /// <summary>
        /// FontFamily throws ArgumentException for a family that is not installed, and that becomes
        /// a false return here.
        /// </summary>
        static bool GetFont(string name, out FontFamily f)
        {
            try
            {
                f = new FontFamily(name);
                return true;
            }
            catch (ArgumentException)
            {
                f = null;
                return false;
            }
        }
        /// <summary>
        /// Each argument, then the operator, is preceded by a space, so operator m with 10f and 20f
        /// appends " 10 20 m".
        /// </summary>
        public static void addOperator(StringBuilder stream, string op, params object[] objs)
        {
            foreach (object c in objs)
            {
                stream.Append(' ');
                stream.Append(ToString(c));
            }
            stream.Append(' ');
            stream.Append(op);
        }
        public static string ToString(object q)
        {
            // null becomes the PDF name /.notdef.
            if (q == null) return "/.notdef";
            if (q is string) return (string)q;
            if (q is float)
            {
                if (float.IsInfinity((float)q) || float.IsNaN((float)q)) return "0";
                string ret = ((float)q).ToString(CultureInfo.InvariantCulture);
                // Any value whose invariant text uses exponent notation becomes 0, whether large
                // or small; 1E-07 and 1E+20 both do.
                if (ret.Contains("E"))
                    return "0"; //too small; treat it as 0
                else
                    return ret;
            }
            if (q is double)
            {
                double d = (double)q;
                if (double.IsInfinity(d) || double.IsNaN(d)) return "0";
                // Doubles are narrowed to float first, so they get float precision and the same
                // exponent rule.
                string ret = ((float)d).ToString(CultureInfo.InvariantCulture);
                if (ret.Contains("E"))
                    return "0"; //too small; treat it as 0
                else
                    return ret;
            }
            if (q is decimal)
            {
                string ret = ((float)(decimal)q).ToString(CultureInfo.InvariantCulture);
                if (ret.Contains("E"))
                    return "0"; //too small; treat it as 0
                else
                    return ret;
            }
            // Elements are converted recursively and each is followed by a space, so {1f, 2f}
            // gives [1 2 ].
            if (q is Array)
            {
                Array a = q as Array;
                string s = "[";
                foreach (object o in a)
                {
                    s += ToString(o);
                    s += " ";
                }
                s += "]";
                return s;
            }
            // A PDFObject always becomes an indirect reference here, whatever its IsDirect flag.
            if (q is PDFObject) return String.Format("{0} 0 R", (q as PDFObject).ObjNum);
            return q.ToString();
        }
        static RegistryKey fontreg;
        static string fontdirectory;
        public static string GetFontUrl(Font f)
        {
            string name = null; ;
            try
            {
                // Finds a value name that contains the family name and whose space-delimited Bold
                // and Italic words, as in Arial Bold (TrueType), agree with the style. Because ==
                // binds tighter than ^, each test is IsMatch XOR not-styled, which is true only
                // when the name and the style agree.
                name = Array.Find(fontreg.GetValueNames(), s => s.Contains(f.FontFamily.Name) &&
                (Regex.IsMatch(s, "\\WBold\\W") ^ 0 == (f.Style & FontStyle.Bold)) &&
                (Regex.IsMatch(s, "\\WItalic\\W") ^ 0 == (f.Style & FontStyle.Italic)));
            }
            catch (InvalidOperationException) { }

            // With no match, a styled font retries with FontStyle.Regular, so a bold italic font
            // falls back to its regular entry; a miss on Regular returns null.
            if (name == null)
            {
                if (f.Style == FontStyle.Regular) return null;
                return GetFontUrl(new Font(f,FontStyle.Regular));
            }
            string file = (string)fontreg.GetValue(name);
            // Path.Combine returns the file alone when it is a rooted path.
            return Path.Combine(fontdirectory, file);
        }
        /// <summary>
        /// Wraps the text in parentheses as a PDF literal string and escapes tab, backspace, form
        /// feed, parentheses and backslash, so a(b) becomes (a\(b\)). All other characters, line
        /// breaks included, pass through unchanged.
        /// </summary>
        public static string addEscapes(string s)
        {
            StringBuilder sb = new StringBuilder("(");
            foreach (char q in s)
            {
                switch (q)
                {
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '(': sb.Append("\\("); break;
                    case ')': sb.Append("\\)"); break;
                    case '\\': sb.Append("\\\\"); break;
                    default: sb.Append(q); break;
                }
            }
            sb.Append(")");
            return sb.ToString();
        }
    }
}
