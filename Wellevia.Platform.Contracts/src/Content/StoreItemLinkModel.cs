namespace Wellevia.Platform.Contracts.Content
{
    /// <summary>
    /// A store item a link names, by its id and kind.
    /// </summary>
    public class StoreItemLinkModel
    {
        public string StoreItemId { get; set; }

        public StoreItemType Type { get; set; }
    }
}
