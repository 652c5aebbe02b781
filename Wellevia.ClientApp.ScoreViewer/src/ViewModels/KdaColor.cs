namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The colours of the dynamic symbol palette, by the names they are stored under.
    /// </summary>
    public enum KdaColor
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
