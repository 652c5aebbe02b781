namespace Wellevia.Platform.Contracts.Content;

/// <summary>
/// Base shape for a content item; StripItemModel extends it with score details.
/// </summary>
public class ItemModel
{
    public string Id { get; set; }
    public AssetModel Cover { get; set; }
    public LinkModel Link { get; set; }
}
