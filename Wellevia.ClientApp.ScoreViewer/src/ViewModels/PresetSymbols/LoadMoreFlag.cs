namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    /// <summary>
    /// Whether a list can load more items after those it shows.
    /// </summary>
    public class LoadMoreFlag
    {
        public bool IsEnabled { get; set; }
    }
}
