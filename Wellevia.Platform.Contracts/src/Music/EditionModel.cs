/*
 * Describes a music edition by adding fields to the shared music item ones. It adds artist name,
 * publisher catalog id and cover image, printing and permission flags, and lists of store items,
 * bands, genres and instruments.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class EditionModel : MusicItemModel
    {
        public string ArtistName { get; set; }

        public string PublisherCatalogId { get; set; }

        public AssetModel CoverImage { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? PerformancePermissionRequired { get; set; }

        public string ZinfoniaId { get; set; }

        public string Description { get; set; }

        public string Copyright { get; set; }

        public bool IsPrintable { get; set; }

        public List<string> PublicationTypes { get; set; }

        public IList<StoreItem> StoreItems { get; set; }

        public IList<Wellevia.Shared.BandModel> Bands { get; set; }

        public IList<Wellevia.Shared.GenreModel> Genres { get; set; }

        public IList<Wellevia.Shared.InstrumentSimpleModel> Instruments { get; set; }
    }
}
