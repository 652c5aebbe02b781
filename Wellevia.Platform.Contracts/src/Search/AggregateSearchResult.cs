/*
 * Groups the artist, edition and playlist sections of one search as three separate references,
 * where each property reads or writes only its own backing field, so setting one section never
 * touches another.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Search
{
    /// <summary>
    /// Combines the separate result sets for artists, editions and playlists. Any section left
    /// unset stays null.
    /// </summary>
    public class AggregateSearchResult
    {
        private ArtistSearchResult _artists;
        private EditionSearchResult _editions;
        private PlaylistsSearchResult _playlist;

        /// <summary>
        /// Assigns no sections. If ArtistSearchResult.Empty is assigned to Artists, that one shared
        /// instance is also referenced by every other result that uses it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AggregateSearchResult()
        {
        }


        public ArtistSearchResult Artists { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._artists; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._artists = value; } }

        public EditionSearchResult Editions { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._editions; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._editions = value; } }

        public PlaylistsSearchResult Playlist { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._playlist; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._playlist = value; } }
    }
}
