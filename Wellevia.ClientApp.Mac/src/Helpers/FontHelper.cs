/*
 * Keeps Helvetica as the default font name for the font helpers.
 */
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Constants;

namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class FontHelper
    {
        const string DefaultFontName = "Helvetica";
    }
}
