using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The options of the navigation mode: how it helps to navigate, for every score view.
    /// </summary>
    public static class NavigationOptionsViewModel
    {
        public static NavigationMode NavigationMode { get; set; } = NavigationMode.Hints;
    }
}
