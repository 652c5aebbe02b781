/*
 * Describes one playlist hit in search results. Unlike the edition and composition hits, every
 * setter stores its value as given: null text stays null, a null cover image clears the current
 * one, and the score accepts zero, negatives and NaN. The artist and instrument lists are kept by
 * reference and may contain duplicates.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Search
{
    public class PlaylistSearchViewModel : ITopResult
    {
        public PlaylistSearchViewModel()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _playlistId;
        public string PlaylistId
        {
            get { return _playlistId; }
            // No Guid check here, so any string is accepted as the id.
            set { _playlistId = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _score;
        public double Score
        {
            get { return _score; }
            // A NaN stored here compares false against every number, itself included, so sorting
            // hits by score can place it unpredictably.
            set { _score = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel _coverImage;
        public AssetModel CoverImage
        {
            get { return _coverImage; }
            set { _coverImage = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EntityLink<string> _owner;
        /// <summary>
        /// Owner and OwnerImage are set independently, so nothing keeps the image in step with the
        /// owner link.
        /// </summary>
        public EntityLink<string> Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel _ownerImage;
        public AssetModel OwnerImage
        {
            get { return _ownerImage; }
            set { _ownerImage = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlaylistOwnerType _ownerType;
        public PlaylistOwnerType OwnerType
        {
            get { return _ownerType; }
            // Accepts any integer cast to PlaylistOwnerType, including values with no named
            // member.
            set { _ownerType = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _artists;
        public List<string> Artists
        {
            get { return _artists; }
            set { _artists = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _instruments;
        public List<string> Instruments
        {
            get { return _instruments; }
            set { _instruments = value; }
        }
    }
}
