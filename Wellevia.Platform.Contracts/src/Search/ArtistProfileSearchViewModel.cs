/*
 * Carries one artist hit from a search as a plain property bag. Every property reads and writes
 * its own backing field with no checks, and the constructor sets nothing. As a result, the strings
 * and CoverImage start null, Score starts at 0, and the nullable flags and the display order start
 * null. The class implements ITopResult, so the same object can be handed wherever that interface
 * is expected.
 */
using Wellevia.Platform.Contracts.Content;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Search
{
    public class ArtistProfileSearchViewModel : ITopResult
    {
        private string _artistId;
        /// <summary>
        /// A plain double with no range check; it defaults to 0, so an unset score cannot be told
        /// apart from a real zero.
        /// </summary>
        private double _score;
        private AssetModel _coverImage;
        private string _displayName;
        private string _slug;
        /// <summary>
        /// Nullable, so each flag has three states: null when unset, or true or false when
        /// supplied.
        /// </summary>
        private bool? _isFeatured;
        private int? _featuredDisplayOrder;
        private bool? _mclEnabled;

        public string ArtistId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._artistId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._artistId = value; } }

        public double Score { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._score; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._score = value; } }

        public AssetModel CoverImage { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._coverImage; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._coverImage = value; } }

        public string DisplayName { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._displayName; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._displayName = value; } }

        public string Slug { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._slug; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._slug = value; } }

        public bool? IsFeatured { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isFeatured; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._isFeatured = value; } }

        public int? FeaturedDisplayOrder { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._featuredDisplayOrder; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._featuredDisplayOrder = value; } }

        public bool? MCLEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._mclEnabled; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._mclEnabled = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArtistProfileSearchViewModel()
        {
        }
    }
}
