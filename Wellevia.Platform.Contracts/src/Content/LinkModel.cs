using System.Collections.Generic;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Content;
/// <summary>
/// Target of an item's link, picked out by LinkType and resource references.
/// </summary>
public class LinkModel
{
    public LinkType LinkType { get; set; }
    public string ResourceRef { get; set; }
    public string ResourceOwnerRef { get; set; }

    /// <summary>
    /// The store items the link names; empty when it names none.
    /// </summary>
    public IList<StoreItemLinkModel> StoreItems { get; set; } = new List<StoreItemLinkModel>();
}
