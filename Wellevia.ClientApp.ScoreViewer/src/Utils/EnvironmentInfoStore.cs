using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    /// <summary>
    /// The size of the score page as last laid out; the page sets it.
    /// </summary>
    public static class EnvironmentInfoStore
    {
        public static Size PageSize { get; set; }
    }
}
