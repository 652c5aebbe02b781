/*
 * Creates a playlist by showing the playlist popup, turning the confirmed popup into a create
 * model and sending it through the playlist API; a created playlist is kept in NewEntity and
 * announced with a PlaylistUpdatedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Messages;
using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Services
{
    public partial class PlaylistService : IPlaylistService
    {
        #region fields

        private readonly IDialogService _dialogService;
        private readonly IPlatformInvoke<IPlaylistApi> _playlistApi;
        private readonly IMvxMessenger _messenger;


        #endregion

        #region ctor

        public PlaylistService(IDialogService dialogService,
                               IPlatformInvoke<IPlaylistApi> playlistApi,
                               IMvxMessenger messenger)
        {
            _dialogService = dialogService;
            _playlistApi = playlistApi;
            _messenger = messenger;
        }
        #endregion

        #region IPlaylistService

        /// <summary>
        /// Holds the last created playlist; a create that returns null leaves the earlier value in
        /// place.
        /// </summary>
        public PlaylistModel NewEntity { get; set; }

        /// <summary>
        /// Shows the playlist popup; a confirmed popup with a valid name and genre choice creates
        /// the playlist with the given items.
        /// </summary>
        public async Task<(bool isSuccessful, PlaylistModel playlist)> CreatePlaylist(Action<PlaylistPopupViewModel> viewModelSetup = null, IList<PlaylistItemLinkModel> items = null)
        {
            var viewModel = new PlaylistPopupViewModel();
            // The setup callback runs before the popup is shown, so it can prefill the popup's
            // fields.
            viewModelSetup?.Invoke(viewModel);

            var confirmed = await _dialogService.ShowPopup(viewModel);
            // A dismissed popup or one left in an invalid state ends here, with no API call.
            if (!confirmed || !viewModel.HasValidState)
            {
                return (false, null);
            }

            // Genre keeps only selected genre names, each once, so two selected genres both named
            // "Jazz" send one entry; null items become an empty list.
            var createModel = new PlaylistCreateModel
            {
                Title = viewModel.Name.Trim(),
                Mode = viewModel.Mode,
                Genre = viewModel.Genres.Where(genre => genre.IsSelected).Select(genre => genre.Name).Distinct().ToList(),
                Items = items ?? new List<PlaylistItemLinkModel>()
            };

            // Errors thrown by the call are not caught here and reach the caller.
            var playlist = await _playlistApi.Invoke(api => api.Create(createModel));
            if (playlist != null)
            {
                // The lists showing the user's playlists take the new one in.
                NewEntity = playlist;
                _messenger.Publish(new PlaylistUpdatedMessage(PlaylistUpdateStatus.Created) { Playlists = new List<PlaylistModel> { playlist } });
            }

            // A null result, as PlatformInvoke returns for a masked cancelled call, gives (false,
            // null).
            return (playlist != null, playlist);
        }

        #endregion
    }
}
