namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The transitions to a page of the navigation page.
    /// </summary>
    public static class NavigationPageConstants
    {
        public const int AnimationTypeNoTransition = 0;
    }
}
