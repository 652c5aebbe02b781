namespace Wellevia.ClientApp.ScoreViewer.Constants
{
    /// <summary>
    /// Hex colours (for NSColor.FromString) of the score page's symbol pickers, taken from the app palette (Helpers.Colors).
    /// </summary>
    public static class ScorePageColorConstants
    {
        public const string Background1Color = "#F2F2F2";
        public const string Background2Color = "#EAEDF0";
        public const string LightGray1Color = "#CCD0D6";
        public const string Gray3Color = "#81919C";
        public const string PresetBackgroundColor = "#FFFFFF";
        public const string PresetBorderColor = "#C0CDD8";
        public const string DeleteBorderColor = "#E93A3C";
        public const string LightGreenColor = "#22AF6F";
    }
}
