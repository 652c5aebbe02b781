namespace Wellevia.DynamicSymbols.Models
{
    /// <summary>
    /// Whether a path is drawn as an outline or filled.
    /// </summary>
    public enum PathStyle
    {
        Stroke,
        Fill
    }
}
