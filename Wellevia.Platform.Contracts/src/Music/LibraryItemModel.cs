/*
 * The shared music item fields plus an AddedAt timestamp for library entries.
 */
using System;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class LibraryItemModel : MusicItemModel
    {
        public DateTime AddedAt { get; set; }
    }
}
