namespace Wellevia.ClientApp.Mac.SimpleMessenger
{
    /// <summary>
    /// An action of a symbol panel: the item it is about (a symbol, a group or a colour), whether
    /// the panel stays open, and the symbol's id or colour where the action needs one.
    /// </summary>
    public class SymbolsActionMessage
    {
        public SymbolsActionMessage(object item, bool keepOpen, SymbolsActionType actionType)
        {
            Item = item;
            KeepOpen = keepOpen;
            ActionType = actionType;
        }

        public object Item { get; }

        public bool KeepOpen { get; }

        public SymbolsActionType ActionType { get; }

        public string Id { get; set; }

        public string PresetColor { get; set; }
    }
}
