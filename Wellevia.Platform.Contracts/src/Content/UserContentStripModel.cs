/*
 * Describes a titled strip of items shown in a discover area, with its own reference and strip
 * type.
 */
using Wellevia.Shared;

using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Content;

public class UserContentStripModel
{
    public string ContentStripRef { get; set; }
    public string Title { get; set; }
    public DiscoverArea Area { get; set; }
    public UserContentStripType ContentStripType { get; set; }
    /// <summary>
    /// Has no initializer, so it stays null until assigned.
    /// </summary>
    public IList<StripItemModel> Items { get; set; }
}
