/*
 * Adds a description, cover image, follower count and linked content strips to the Id and Name
 * inherited from BaseModel; each property simply reads or assigns its own backing field, with no
 * validation or defaults.
 */
using Wellevia.Platform.Contracts.Content;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    /// <summary>
    /// Publisher profile with the same description, cover, follower and strip fields as
    /// ArtistModel, but without the artist-only dates, role or counts.
    /// </summary>
    public class PublisherModel : BaseModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel _coverImage;

        /// <summary>
        /// A plain int, so an unset count reads as zero, the same as a publisher with no followers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _followers;

        /// <summary>
        /// Stays null until assigned, so callers reading ContentStrips must handle null as well as
        /// an empty list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<ContentStripLinkModel> _contentStrips;

        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get => _description; [MethodImpl(MethodImplOptions.NoInlining)] set => _description = value; }

        public AssetModel CoverImage { [MethodImpl(MethodImplOptions.NoInlining)] get => _coverImage; [MethodImpl(MethodImplOptions.NoInlining)] set => _coverImage = value; }

        public int Followers { [MethodImpl(MethodImplOptions.NoInlining)] get => _followers; [MethodImpl(MethodImplOptions.NoInlining)] set => _followers = value; }

        public IList<ContentStripLinkModel> ContentStrips { [MethodImpl(MethodImplOptions.NoInlining)] get => _contentStrips; [MethodImpl(MethodImplOptions.NoInlining)] set => _contentStrips = value; }
    }
}
