namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The keys of a navigation parameter.
    /// </summary>
    public static class NavConstants
    {
        public const string Id = "Id";
        public const string Model = "Model";
    }
}
