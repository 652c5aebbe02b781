namespace Wellevia.DynamicSymbols.Symbols
{
    /// <summary>
    /// The side a bracket's edges point to.
    /// </summary>
    internal enum DynamicSymbolDirection
    {
        Right,
        Left
    }
}
