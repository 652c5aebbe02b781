namespace Wellevia.ClientApp.ScoreViewer.Localization
{
    /// <summary>
    /// Texts of the preset tool.
    /// </summary>
    public static class Literal
    {
        public const string NoResultsForSymbol = "No results for";
        public const string PresetToolPresetSymbolSearch = "Search symbols";
    }
}
