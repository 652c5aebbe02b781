namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// PostScript names of the fonts the views ask NSFont.FromFontName for.
    /// </summary>
    public static class FontnameConst
    {
        public const string ArialMT = "ArialMT";
        public const string ArialItalicmt = "Arial-ItalicMT";
        public const string OpenSansBold = "OpenSans-Bold";
    }
}
