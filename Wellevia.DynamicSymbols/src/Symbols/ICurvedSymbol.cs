namespace Wellevia.DynamicSymbols.Symbols
{
    /// <summary>
    /// A symbol whose bend is set by a radius, which the handler passes on while drawing.
    /// </summary>
    internal interface ICurvedSymbol
    {
        float Radius { set; }
    }
}
