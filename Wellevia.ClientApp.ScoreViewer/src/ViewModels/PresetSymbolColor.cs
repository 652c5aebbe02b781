namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The colours of the preset symbol palette, by the names they are stored under.
    /// </summary>
    public enum PresetSymbolColor
    {
        black,
        blue,
        green,
        magenta,
        red,
        seawater,
        tangerine,
        yellow,
        brown
    }
}
