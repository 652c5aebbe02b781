/*
 * Holds one page of results as three lists (compositions, composition items and playlists)
 * together with a continuation token string for paging.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class CompositionPagedResultModel
    {
        public string ContinuationToken { get; set; }

        public List<CompositionModel> Compositions { get; set; }

        public List<CompositionItemModel> CompositionItems { get; set; }

        public List<Platform.Contracts.Playlists.PlaylistModel> Playlists { get; set; }
    }
}
