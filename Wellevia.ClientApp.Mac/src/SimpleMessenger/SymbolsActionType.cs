namespace Wellevia.ClientApp.Mac.SimpleMessenger
{
    /// <summary>
    /// What the symbol panels ask for: a symbol placed, a favourite removed, a group opened, a
    /// colour chosen.
    /// </summary>
    public enum SymbolsActionType
    {
        Add,
        Remove,
        Open,
        SelectColor
    }
}
