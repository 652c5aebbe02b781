/*
 * Data class for a playlist, built on ItemModel. It carries owner details, counts, link type and
 * mode, along with artist and instrument name lists. Callers fill its values, apart from
 * CreatedAt.
 */
using System;
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Playlists
{
    public class PlaylistModel : ItemModel
    {
        public string PlaylistRef { set; get; }
        public string Title { set; get; }
        public string Description { set; get; }
        public PlaylistOwnerType OwnerType { set; get; }
        public string OwnerName { set; get; }
        public AssetModel OwnerLogo { set; get; }
        public string OwnerProfileRef { set; get; }
        /// <summary>
        /// Plain int, so an unset count reads as zero.
        /// </summary>
        public int Pieces { set; get; }
        public LinkType LinkType { set; get; }
        public PlaylistMode Mode { set; get; }
        public int Followers { set; get; }

        /// <summary>
        /// The setter is private and nothing in this class assigns it, so code outside the class
        /// cannot set it and it reads as DateTime.MinValue here.
        /// </summary>
        public DateTime CreatedAt { private set; get; }

        public List<string> Artists { set; get; }
        public List<string> Instruments { set; get; }
    }
}
