using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    /// <summary>
    /// An item of an edition in the store, by its id and kind.
    /// </summary>
    public class StoreItem
    {
        public string Id { get; set; }

        public StoreItemType Type { get; set; }
    }
}
