namespace Wellevia.Platform.Contracts.Content;

/// <summary>
/// Base shape for a content item; StripItemModel extends it with score details.
/// </summary>
public class ItemModel
{
    public ItemModel()
    {
    }

    /// <summary>
    /// For an item made on the device rather than read from the server.
    /// </summary>
    public ItemModel(ContentType contentType, string id, AccessTypes accessType)
    {
        Type = contentType;
        Id = id;
        Access = accessType;
    }

    public ContentType? Type { get; set; }
    public AccessTypes? Access { get; set; }
    public string Id { get; set; }
    public AssetModel Cover { get; set; }
    public LinkModel Link { get; set; }
}
