namespace Wellevia.Platform.Contracts.Music
{
    /// <summary>
    /// A store item of an edition, and whether it is sold as an add-on to the edition's score.
    /// </summary>
    public class EditionStoreItemModel
    {
        public string StoreItem { get; set; }

        public string StoreItemId { get; set; }

        public bool IsPluginStoreItem { get; set; }
    }
}
