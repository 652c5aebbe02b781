using System;
using AppKit;

namespace Wellevia.ClientApp.Mac.Services.Theme
{
    /// <summary>
    /// The app's theme fonts.
    /// </summary>
    public static class ApplicationFontHelper
    {
        private const string SemiBoldFontName = "Muli-SemiBold";

        /// <summary>
        /// The app's semi-bold font at the size; the bold system font where that font is not
        /// installed.
        /// </summary>
        public static NSFont SemiBoldFontWithSize(nfloat size)
        {
            return NSFont.FromFontName(SemiBoldFontName, size) ?? NSFont.BoldSystemFontOfSize(size);
        }
    }
}
