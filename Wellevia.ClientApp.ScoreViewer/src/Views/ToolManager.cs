using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The page that hosts the lasso of the tools.
    /// </summary>
    public static class ToolManager
    {
        public static IToolManager CurrentLassoHost { get; set; }
    }
}
