namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The ids of the score viewer's pages, as navigation asks for them.
    /// </summary>
    public static class ViewModelConstants
    {
        public const string NavigationPageViewModel = "NavigationPageViewModel";
    }
}
