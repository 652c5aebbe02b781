/*
 * Holds the Visibility keyword string for the visibility plugin.
 */
using static System.Net.Mime.MediaTypeNames;

namespace Wellevia.ClientApp.Mac.Plugins.Visibility
{
    public static class VisibilityKeywords
    {
        public const string Visibility = "Visibility";
    }
}
