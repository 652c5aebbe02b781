/*
 * Named colours as six-digit RGB hex strings with no alpha part. BlackColor and BorderColor hold
 * the same value, and the first eight entries repeat TextToolConstants.
 */
namespace Wellevia.ClientApp.ScoreViewer.Helpers
{
    public static class ColorConstants
    {
        public const string PinkishGreyColor = "#738391";
        public const string BlackColor = "#000000";
        public const string WhiteColor = "#ffffff";
        public const string BlueColor = "#2293e2";
        public const string BluishGreenColor = "#17ad74";
        public const string SunYellowColor = "#e2d422";
        public const string OrangeColor = "#e28722";
        public const string TomatoRedColor = "#e22e22";
        public const string PresetSymbolsDisabledColor = "#d8d8d8";
        public const string BorderColor = "#000000";
    }
}
