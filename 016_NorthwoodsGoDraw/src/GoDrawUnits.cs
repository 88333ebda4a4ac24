using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    /// <summary>
    /// This class has static methods to format and parse strings that may also
    /// have distance or size units ("2in" or "3 pt") in them.
    /// </summary>
    /// <remarks>
    /// The methods manage strings such as "2cm" and "3 in".
    /// They use this instance of GoDrawUnits to change the resolution
    /// (i.e. the dots-per-inch) of the values.
    /// </remarks>
    public class GoDrawUnits
    {
        /// <summary>
        /// Reads the resolution once, from a Graphics over a 1x1 bitmap that is disposed at once.
        /// The values are fixed for the life of the process, so later resolution changes are not
        /// picked up.
        /// </summary>
        private GoDrawUnits()
        {
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bitmap);
            myDpiX = g.DpiX;
            myDpiY = g.DpiY;
            g.Dispose();
            bitmap.Dispose();
        }
        /// <summary>
        /// The only instance, since the constructor is private; every static member reads DPI and
        /// unit names from here.
        /// </summary>
        private static GoDrawUnits myGlobalDrawUnits = new GoDrawUnits();

        private double myDpiX;
        private double myDpiY;

        /// <summary>
        /// Gets the number of horizontal pixels per logical inch.
        /// </summary>
        public static double DpiX
        {
            get { return myGlobalDrawUnits.myDpiX; }
        }
        /// <summary>
        /// Gets the number of vertical pixels per logical inch.
        /// </summary>
        public static double DpiY
        {
            get { return myGlobalDrawUnits.myDpiY; }
        }

        /// <summary>
        /// Convert a horizontal distance value from one unit to another, using our screen resolution.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns>a new value representing the given value converted to a different unit of measurement</returns>
        public static double ConvertX(double val, GoDrawUnit from, GoDrawUnit to)
        {
            // Converts through pixels: first from the source unit to pixels, then from pixels to
            // the target unit. At 96 DPI, 2.54 cm becomes 96 px, then 1 in. GoDrawUnit.None and
            // any unlisted value act as pixels on either side. Equal units return the input
            // untouched, with no rounding through pixels.
            if (from == to)
                return val;
            // first convert value to pixels
            double result = val;
            switch (from)
            {
                // Factors per inch: 25.4 mm, 2.54 cm, 0.0254 m and 72 pt; a foot is 12 in and a
                // yard 36 in. At 96 DPI, 72 pt gives 96 px.
                case GoDrawUnit.Millimeter:
                    result *= DpiX / 25.4;
                    break;
                case GoDrawUnit.Centimeter:
                    result *= DpiX / 2.54;
                    break;
                case GoDrawUnit.Meter:
                    result *= DpiX / 0.0254;
                    break;
                case GoDrawUnit.Point:
                    result *= DpiX / 72.0;
                    break;
                case GoDrawUnit.Inch:
                    result *= DpiX;
                    break;
                case GoDrawUnit.Foot:
                    result *= DpiX * 12.0;
                    break;
                case GoDrawUnit.Yard:
                    result *= DpiX * 36.0;
                    break;
                case GoDrawUnit.Pixel:
                default:
                    break;
            }
            // now convert value from pixels
            switch (to)
            {
                // Each divisor mirrors its multiplier above, so converting to a unit and back
                // returns the value up to floating-point rounding.
                case GoDrawUnit.Millimeter:
                    result /= DpiX / 25.4;
                    break;
                case GoDrawUnit.Centimeter:
                    result /= DpiX / 2.54;
                    break;
                case GoDrawUnit.Meter:
                    result /= DpiX / 0.0254;
                    break;
                case GoDrawUnit.Point:
                    result /= DpiX / 72.0;
                    break;
                case GoDrawUnit.Inch:
                    result /= DpiX;
                    break;
                case GoDrawUnit.Foot:
                    result /= DpiX * 12.0;
                    break;
                case GoDrawUnit.Yard:
                    result /= DpiX * 36.0;
                    break;
                case GoDrawUnit.Pixel:
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Convert a vertical distance value from one unit to another, using our screen resolution.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns>a new value representing the given value converted to a different unit of measurement</returns>
        public static double ConvertY(double val, GoDrawUnit from, GoDrawUnit to)
        {
            // Same as ConvertX but uses DpiY, so where the two resolutions differ the same length
            // gives a different pixel count vertically.
            if (from == to)
                return val;
            // first convert value to pixels
            double result = val;
            switch (from)
            {
                case GoDrawUnit.Millimeter:
                    result *= DpiY / 25.4;
                    break;
                case GoDrawUnit.Centimeter:
                    result *= DpiY / 2.54;
                    break;
                case GoDrawUnit.Meter:
                    result *= DpiY / 0.0254;
                    break;
                case GoDrawUnit.Point:
                    result *= DpiY / 72.0;
                    break;
                case GoDrawUnit.Inch:
                    result *= DpiY;
                    break;
                case GoDrawUnit.Foot:
                    result *= DpiY * 12.0;
                    break;
                case GoDrawUnit.Yard:
                    result *= DpiY * 36.0;
                    break;
                case GoDrawUnit.Pixel:
                default:
                    break;
            }
            // now convert value from pixels
            switch (to)
            {
                case GoDrawUnit.Millimeter:
                    result /= DpiY / 25.4;
                    break;
                case GoDrawUnit.Centimeter:
                    result /= DpiY / 2.54;
                    break;
                case GoDrawUnit.Meter:
                    result /= DpiY / 0.0254;
                    break;
                case GoDrawUnit.Point:
                    result /= DpiY / 72.0;
                    break;
                case GoDrawUnit.Inch:
                    result /= DpiY;
                    break;
                case GoDrawUnit.Foot:
                    result /= DpiY * 12.0;
                    break;
                case GoDrawUnit.Yard:
                    result /= DpiY * 36.0;
                    break;
                case GoDrawUnit.Pixel:
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Format a separate number and unit into a string with the appropriately abbreviated name of the unit.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="u"></param>
        /// <returns>a string that describes the value and its units</returns>
        public static string Format(double val, GoDrawUnit u)
        {
            // None yields the bare number; otherwise one space separates number and abbreviation,
            // so 3 with Centimeter gives "3 cm", a form Parse accepts. ToString and Double.Parse
            // both use the current culture, so the decimal separator agrees on one machine.
            if (u == GoDrawUnit.None)
                return val.ToString();
            else
                return val.ToString() + " " + UnitAbbreviatedName(u);
        }
        /// <summary>
        /// Format a separate number and unit into a string with the appropriately abbreviated name of the unit.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="u"></param>
        /// <returns>a string that describes the value and its units</returns>
        public static string Format(float val, GoDrawUnit u)
        {
            // Same output form as the double overload; the float text may show fewer digits.
            if (u == GoDrawUnit.None)
                return val.ToString();
            else
                return val.ToString() + " " + UnitAbbreviatedName(u);
        }

        /// <summary>
        /// Parse a string that may have an optional unit at the end,
        /// and return the value and also set the unit out-parameter.
        /// </summary>
        /// <remarks>
        /// The unit should appear at the end, after the number.  
        /// Any leading or trailing spaces are ignored.
        /// The default value of the unit out-param is <see cref="Northwoods.Go.Draw.GoDrawUnit.None"/>,
        /// which happens when the string has no units at the end.
        /// </remarks>
        /// <param name="s"></param>
        /// <param name="u"></param>
        /// <returns>a pure value</returns>
        public static double Parse(string s, out GoDrawUnit u)
        {
            // Any failure, including null or empty input or a number that won't parse, returns 0
            // with GoDrawUnit.None.
            u = GoDrawUnit.None;
            double num = 0;
            try
            {
                string rest = "";
                // Scans back to the last digit; everything after it is the unit text. For "3 cm"
                // the last digit is at index 0, so the number is "3" and the rest is " cm".
                int npos = s.Length - 1;
                while (npos >= 0 && !Char.IsDigit(s[npos]))
                    npos--;
                if (npos >= 0)
                {
                    npos++;
                    num = Double.Parse(s.Substring(0, npos));
                    rest = s.Substring(npos);
                }
                else
                {
                    // With no digit at all the whole string goes to Double.Parse, which throws for
                    // text like "cm" and lands in the catch.
                    num = Double.Parse(s);
                }
                if (rest.Length > 0)
                {
                    // Only leading spaces are removed and the text is lowered, so unit names set
                    // through SetUnitName match only if they are lowercase.
                    rest = rest.TrimStart(null);
                    rest = rest.ToLower();
                    // Long names are tried before abbreviations, and every test is a prefix test,
                    // so "millimeters" is a Millimeter and not the meter abbreviation "m". Among
                    // the abbreviations, "mm" must stay ahead of "m". Unknown text gives None but
                    // keeps the number.
                    if (MatchLong(rest, GoDrawUnit.Pixel))
                        u = GoDrawUnit.Pixel;
                    else if (MatchLong(rest, GoDrawUnit.Millimeter))
                        u = GoDrawUnit.Millimeter;
                    else if (MatchLong(rest, GoDrawUnit.Centimeter))
                        u = GoDrawUnit.Centimeter;
                    else if (MatchLong(rest, GoDrawUnit.Meter))
                        u = GoDrawUnit.Meter;
                    else if (MatchLong(rest, GoDrawUnit.Point))
                        u = GoDrawUnit.Point;
                    else if (MatchLong(rest, GoDrawUnit.Inch))
                        u = GoDrawUnit.Inch;
                    else if (MatchLong(rest, GoDrawUnit.Foot))
                        u = GoDrawUnit.Foot;
                    else if (MatchLong(rest, GoDrawUnit.Yard))
                        u = GoDrawUnit.Yard;
                    else if (MatchAbbrev(rest, GoDrawUnit.Pixel))
                        u = GoDrawUnit.Pixel;
                    else if (MatchAbbrev(rest, GoDrawUnit.Millimeter))
                        u = GoDrawUnit.Millimeter;
                    else if (MatchAbbrev(rest, GoDrawUnit.Centimeter))
                        u = GoDrawUnit.Centimeter;
                    else if (MatchAbbrev(rest, GoDrawUnit.Meter))
                        u = GoDrawUnit.Meter;
                    else if (MatchAbbrev(rest, GoDrawUnit.Point))
                        u = GoDrawUnit.Point;
                    else if (MatchAbbrev(rest, GoDrawUnit.Inch))
                        u = GoDrawUnit.Inch;
                    else if (MatchAbbrev(rest, GoDrawUnit.Foot))
                        u = GoDrawUnit.Foot;
                    else if (MatchAbbrev(rest, GoDrawUnit.Yard))
                        u = GoDrawUnit.Yard;
                    else
                        u = GoDrawUnit.None;
                }
            }
            catch (Exception)
            {
                u = GoDrawUnit.None;
            }
            return num;
        }
        /// <summary>
        /// Prefix test, so extra text after the unit, such as a plural "s", still matches.
        /// </summary>
        private static bool MatchAbbrev(string s, GoDrawUnit u)
        {
            return s.StartsWith(UnitAbbreviatedName(u));
        }
        private static bool MatchLong(string s, GoDrawUnit u)
        {
            return s.StartsWith(UnitLongName(u));
        }

        /// <summary>
        /// Instance fields on the single shared instance; SetUnitName replaces them for every
        /// caller at once.
        /// </summary>
        private string myPixelAbbrevName = "px";
        private string myMillimeterAbbrevName = "mm";
        private string myCentimeterAbbrevName = "cm";
        private string myMeterAbbrevName = "m";
        private string myPointAbbrevName = "pt";
        private string myInchAbbrevName = "in";
        private string myFootAbbrevName = "ft";
        private string myYardAbbrevName = "yd";

        private string myPixelLongName = "pixel";
        private string myMillimeterLongName = "millimeter";
        private string myCentimeterLongName = "centimeter";
        private string myMeterLongName = "meter";
        private string myPointLongName = "point";
        private string myInchLongName = "inch";
        private string myFootLongName = "foot";
        private string myYardLongName = "yard";

        /// <summary>
        /// Get the abbreviated name of a unit of measurement, such as "cm".
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static string UnitAbbreviatedName(GoDrawUnit u)
        {
            // GoDrawUnit.None and unlisted values get an empty name.
            switch (u)
            {
                case GoDrawUnit.Pixel: return myGlobalDrawUnits.myPixelAbbrevName;
                case GoDrawUnit.Millimeter: return myGlobalDrawUnits.myMillimeterAbbrevName;
                case GoDrawUnit.Centimeter: return myGlobalDrawUnits.myCentimeterAbbrevName;
                case GoDrawUnit.Meter: return myGlobalDrawUnits.myMeterAbbrevName;
                case GoDrawUnit.Point: return myGlobalDrawUnits.myPointAbbrevName;
                case GoDrawUnit.Inch: return myGlobalDrawUnits.myInchAbbrevName;
                case GoDrawUnit.Foot: return myGlobalDrawUnits.myFootAbbrevName;
                case GoDrawUnit.Yard: return myGlobalDrawUnits.myYardAbbrevName;
            }
            return "";
        }

        /// <summary>
        /// Get the long name of a unit of measurement, such as "inch".
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static string UnitLongName(GoDrawUnit u)
        {
            switch (u)
            {
                case GoDrawUnit.Pixel: return myGlobalDrawUnits.myPixelLongName;
                case GoDrawUnit.Millimeter: return myGlobalDrawUnits.myMillimeterLongName;
                case GoDrawUnit.Centimeter: return myGlobalDrawUnits.myCentimeterLongName;
                case GoDrawUnit.Meter: return myGlobalDrawUnits.myMeterLongName;
                case GoDrawUnit.Point: return myGlobalDrawUnits.myPointLongName;
                case GoDrawUnit.Inch: return myGlobalDrawUnits.myInchLongName;
                case GoDrawUnit.Foot: return myGlobalDrawUnits.myFootLongName;
                case GoDrawUnit.Yard: return myGlobalDrawUnits.myYardLongName;
            }
            return "";
        }

        /// <summary>
        /// Change the display of the abbreviated name and the long name of a unit of measurement.
        /// </summary>
        /// <remarks>
        /// You can call this as many times as you like, such as when you get a "translate" (en-US to en-UK)
        /// or "internationalize" (en-US to fr-FR) request.
        /// </remarks>
        /// <param name="u"></param>
        /// <param name="abbrevname"></param>
        /// <param name="longname"></param>
        public static void SetUnitName(GoDrawUnit u, string abbrevname, string longname)
        {
            // Both names of one unit are replaced together; None and unlisted values are ignored.
            // Parse sees the new names at once, so text using the old names no longer carries a
            // unit.
            switch (u)
            {
                case GoDrawUnit.Pixel:
                    myGlobalDrawUnits.myPixelAbbrevName = abbrevname;
                    myGlobalDrawUnits.myPixelLongName = longname;
                    break;
                case GoDrawUnit.Millimeter:
                    myGlobalDrawUnits.myMillimeterAbbrevName = abbrevname;
                    myGlobalDrawUnits.myMillimeterLongName = longname;
                    break;
                case GoDrawUnit.Centimeter:
                    myGlobalDrawUnits.myCentimeterAbbrevName = abbrevname;
                    myGlobalDrawUnits.myCentimeterLongName = longname;
                    break;
                case GoDrawUnit.Meter:
                    myGlobalDrawUnits.myMeterAbbrevName = abbrevname;
                    myGlobalDrawUnits.myMeterLongName = longname;
                    break;
                case GoDrawUnit.Point:
                    myGlobalDrawUnits.myPointAbbrevName = abbrevname;
                    myGlobalDrawUnits.myPointLongName = longname;
                    break;
                case GoDrawUnit.Inch:
                    myGlobalDrawUnits.myInchAbbrevName = abbrevname;
                    myGlobalDrawUnits.myInchLongName = longname;
                    break;
                case GoDrawUnit.Foot:
                    myGlobalDrawUnits.myFootAbbrevName = abbrevname;
                    myGlobalDrawUnits.myFootLongName = longname;
                    break;
                case GoDrawUnit.Yard:
                    myGlobalDrawUnits.myYardAbbrevName = abbrevname;
                    myGlobalDrawUnits.myYardLongName = longname;
                    break;
            }
        }
    }
}
