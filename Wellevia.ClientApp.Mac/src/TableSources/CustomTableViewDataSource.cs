namespace Wellevia.ClientApp.Mac.TableSources
{
    /// <summary>
    /// The tables and collections whose items can be dragged: the pasteboard type a dragged item
    /// travels under.
    /// </summary>
    public static class CustomTableViewDataSource
    {
        public const string DragDropType = "com.wellevia.clientapp.mac.item";
    }
}
