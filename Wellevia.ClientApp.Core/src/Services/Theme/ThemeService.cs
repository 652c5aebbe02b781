namespace Wellevia.ClientApp.Core.Services.Theme
{
    /// <summary>
    /// The colours of the app's theme, as hex codes: its text, its background and the background
    /// of the places still loading.
    /// </summary>
    public class ThemeService
    {
        public static ThemeService Current { get; } = new ThemeService();

        public string TextColor { get; } = "#0B131A";

        public string BackgroundColor { get; } = "#FAF9F6";

        public string SecondaryBackground { get; } = "#F2F2F2";
    }
}
