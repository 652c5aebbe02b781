/*
 * Extends the content item with the display details of one entry in a strip: header and subtitle
 * texts, artist and publisher links, instrumentation, genre, owner name and logo, follower count
 * and difficulty.
 */
using Wellevia.Shared;

using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Content;

public class StripItemModel : ItemModel
{
    public ArtistLink Artist { get; set; }
    public PublisherLink Publisher { get; set; }
    public string Header { get; set; }
    public string Sub { get; set; }

    public string SubTitle { get; set; }
    public string Instrumentation { get; set; }
    /// <summary>
    /// InstrumentationIcons and Genre start as empty lists, while Uic has no initializer and stays
    /// null until set.
    /// </summary>
    public List<string> InstrumentationIcons { get; set; } = new List<string>();
    public IList<ulong> Uic { get; set; }
    public IList<string> Genre { get; set; } = new List<string>();
    public string Opus { get; set; }
    public bool HasMultiInstruments { get; set; }
    public int Followers { get; set; }
    public bool IsIpRestricted { get; set; }
    public string OwnerName { get; set; }
    public AssetModel OwnerLogo { get; set; }
    /// <summary>
    /// Nullable, so an item can carry no difficulty level at all.
    /// </summary>
    public PlayLevel? DifficultyLevel { get; set; }
    public int DisplayOrder { get; set; }
}
