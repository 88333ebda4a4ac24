namespace Northwoods.Go.Pdf
{
    /// <summary>
    /// Represents flags to help position objects.
    /// </summary>
    [System.Flags]
    public enum GoPdfAlignment
    {
        /// <summary>
        /// Center is 0, so it can only be tested by equality and never as a set flag.
        /// </summary>
        Center = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        /// <summary>
        /// The stretch values combine both edges, Left|Right=3 and Top|Bottom=12.
        /// </summary>
        HStretch = 3,
        VStretch = 12
    }

    /// <summary>
    /// Represents the fonts we've approved for embedding.
    /// </summary>
    public enum GoPdfFont : byte
    {
        /// <summary>
        /// Don't define a desired font. This will have consequences when rendered.
        /// </summary>
        NoSubstitution = 0,
        /// <summary>
        /// This is the "default" font.
        /// </summary>
        TimesRoman,
        /// <summary>
        /// The order from TimesRoman through CourierBoldOblique indexes Resources.PdfFonts, so do
        /// not reorder these.
        /// </summary>
        TimesBold,
        TimesItalic,
        TimesBoldItalic,
        Helvetica,
        HelveticaBold,
        HelveticaOblique,
        HelveticaBoldOblique,
        Courier,
        CourierBold,
        CourierOblique,
        CourierBoldOblique,

        /// <summary>
        /// Greek and Math symbols.
        /// </summary>
        Symbol,
        /// <summary>
        /// Assorted font dings, from little bullets and arrows to satellites and scissors.
        /// </summary>
        ZapfDingbats
    }
}
