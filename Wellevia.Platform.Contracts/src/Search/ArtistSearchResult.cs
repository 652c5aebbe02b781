using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Search
{
    /// <summary>
    /// Artist section of an aggregate search.
    /// </summary>
    public class ArtistSearchResult : GenericSearchResult<ArtistProfileSearchViewModel>
    {
        /// <summary>
        /// Not serialized. It is derived from TotalItems, so it reports true even if Items were somehow
        /// set while TotalItems is 0.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => base.TotalItems == 0;

        /// <summary>
        /// Single shared instance that hides the base Empty. Changing it would affect every caller
        /// that uses it.
        /// </summary>
        public static readonly new ArtistSearchResult Empty = new ArtistSearchResult();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArtistSearchResult() { }
    }
}
