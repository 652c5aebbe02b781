using AppKit;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Services.Theme
{
    /// <summary>
    /// The app's theme colours, taken from the shared palette.
    /// </summary>
    public static class ApplicationThemeHelper
    {
        public static NSColor ApplicationThemeBlueColor => Colors.Blue;

        public static NSColor ApplicationBackgroundColor => Colors.Background;

        public static NSColor ApplicationThemeDarkPurpleColor => Colors.Temptress;
    }
}
