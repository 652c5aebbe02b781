namespace Wellevia.ClientApp.Mac.Views.Themes
{
    /// <summary>
    /// The colours of the score viewer's panels, as hex codes (#AARRGGBB where they are see-through).
    /// </summary>
    public static class Colors
    {
        public const string DarkBackground = "#2C323A";
        public const string Black = "#000000";
        public const string Foreground = "#FFFFFF";
        public const string Transparent = "#00000000";
    }
}
