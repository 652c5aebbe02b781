/*
 * The text tool's colour choices as six-digit RGB hex strings; they repeat the first eight values
 * of ColorConstants, so changing one set leaves the other as it is.
 */
namespace Wellevia.ClientApp.ScoreViewer.Helpers.Constants {
    public static class TextToolConstants {
        public const string PinkishGreyColor = "#738391";
        public const string BlackColor = "#000000";
        public const string WhiteColor = "#ffffff";
        public const string BlueColor = "#2293e2";
        public const string BluishGreenColor = "#17ad74";
        public const string SunYellowColor = "#e2d422";
        public const string OrangeColor = "#e28722";
        public const string TomatoRedColor = "#e22e22";
    }
}
