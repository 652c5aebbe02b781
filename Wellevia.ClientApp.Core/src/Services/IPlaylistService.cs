using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Playlists;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Playlist creation through a popup view model.
    /// </summary>
    public interface IPlaylistService
    {
        /// <summary>
        /// The setup action lets callers prefill the popup; items, if given, are added to the new
        /// playlist.
        /// </summary>
        /// <summary>
        /// The playlist created last, until the lists have taken it in.
        /// </summary>
        PlaylistModel NewEntity { get; set; }

        Task<(bool isSuccessful, PlaylistModel playlist)> CreatePlaylist(Action<PlaylistPopupViewModel> viewModelSetup = null, IList<PlaylistItemLinkModel> items = null);
    }
}
