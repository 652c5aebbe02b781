using Plugin.Settings;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The score viewer's settings: the ones the user chooses are kept in the app's settings.
    /// </summary>
    public class Settings
    {
        private const string AutoPlayJumpRepeatKey = "ScoreViewerAutoPlayJumpRepeat";
        private const string HideMenuAfterFirstViewKey = "ScoreViewerHideMenuAfterFirstView";

        public static Settings Instance { get; } = new Settings();

        /// <summary>
        /// Whether taps on hot spots report what they hit (for checking the hot spots).
        /// </summary>
        public bool DisplayHotSpotsMessage { get; set; }

        /// <summary>
        /// Whether the eraser is the pen in use.
        /// </summary>
        public bool IsEraser { get; set; }

        /// <summary>
        /// The height of the open bookmark manager, in points.
        /// </summary>
        public double BookmarkManagerHeight { get; set; } = 200;

        /// <summary>
        /// The colour the viewer's bars and their controls are drawn in, as a hex code.
        /// </summary>
        public string BarsColor { get; set; } = Helpers.ColorConstants.OrangeColor;

        public bool AutoPlayJumpRepeat
        {
            get => CrossSettings.Current.GetValueOrDefault(AutoPlayJumpRepeatKey, false);
            set => CrossSettings.Current.AddOrUpdateValue(AutoPlayJumpRepeatKey, value);
        }

        public bool HideMenuAfterFirstView
        {
            get => CrossSettings.Current.GetValueOrDefault(HideMenuAfterFirstViewKey, false);
            set => CrossSettings.Current.AddOrUpdateValue(HideMenuAfterFirstViewKey, value);
        }
    }
}
