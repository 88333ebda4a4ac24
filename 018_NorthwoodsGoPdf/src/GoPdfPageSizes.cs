using System;
using System.Drawing;

namespace Northwoods.Go.Pdf
{
    /// <summary>
    /// These are basic paper sizes as defined at http://en.wikipedia.org/wiki/Paper_size.
    /// </summary>
    public class GoPdfPageSizes
    {
        /// <summary>
        /// Every size is in inches; this returns the values unchanged.
        /// </summary>
        public static SizeF CustomInches(float w, float h)
        {
            return new SizeF(w, h);
        }
        public static SizeF CustomCentimeters(float w, float h)
        {
            // One centimeter is 0.39370078 inch, so 21 by 29.7 cm gives about 8.27 by 11.69,
            // matching A4.
            return new SizeF(w * 0.39370078f, h * 0.39370078f);
        }
        public static SizeF CustomMillimeters(float w, float h)
        {
            // One millimeter is 0.03937008 inch, so 210 mm gives about 8.27.
            return new SizeF(w * 0.03937008f, h * 0.03937008f);
        }

        /// <summary>
        /// The standard letter size used in the Americas and other places, 8.5 by 11 inches.
        /// </summary>
        public static readonly SizeF A_Letter = new SizeF(8.5f, 11);

        /// <summary>
        /// The standard legal size, 8.5 by 14 inches.
        /// </summary>
        public static readonly SizeF Legal = new SizeF(8.5f, 14);

        /// <summary>
        /// The standard ledger size, 11 by 17 inches.
        /// </summary>
        public static readonly SizeF B_Ledger = new SizeF(11, 17);

        /// <summary>
        /// A rare paper format that is also known as SuperB, 13&quot; x 19&quot; (330 x 482 mm).
        /// </summary>
        public static readonly SizeF SuperB = new SizeF(13, 19);

        /// <summary>
        /// The ANSI C size, 17 by 22 inches.
        /// </summary>
        public static readonly SizeF C = new SizeF(17, 22);

        /// <summary>
        /// The ANSI D size, 22 by 34 inches.
        /// </summary>
        public static readonly SizeF D = new SizeF(22, 34);

        /// <summary>
        /// The ANSI E size, 34 by 44 inches.
        /// </summary>
        public static readonly SizeF E = new SizeF(34, 44);

        /// <summary>
        /// Half A size equal to half A4, 5.83 by 8.27 inches.
        /// </summary>
        public static readonly SizeF A5 = new SizeF(5.83f, 8.27f);

        /// <summary>
        /// The international standard for paper size, 8.27 by 11.69 inches.
        /// </summary>
        public static readonly SizeF A4 = new SizeF(8.27f, 11.69f);

        /// <summary>
        /// Double A4, 11.69 by 16.54 inches.
        /// </summary>
        public static readonly SizeF A3 = new SizeF(11.69f, 16.54f);

        /// <summary>
        /// Larger than A3, 12.95 by 19.02.
        /// </summary>
        public static readonly SizeF A3Plus = new SizeF(12.95f, 19.02f);

        /// <summary>
        /// Double A3, 16.54 by 23.39 inches.
        /// </summary>
        public static readonly SizeF A2 = new SizeF(16.54f, 23.39f);

        /// <summary>
        /// Double A2, 23.39 by 33.11 inches.
        /// </summary>
        public static readonly SizeF A1 = new SizeF(23.39f, 33.11f);

        /// <summary>
        /// Double A1, 33.11 by 46.81 inches.
        /// </summary>
        public static readonly SizeF A0 = new SizeF(33.11f, 46.81f);

    }
}
