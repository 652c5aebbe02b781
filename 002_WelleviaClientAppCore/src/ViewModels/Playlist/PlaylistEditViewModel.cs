using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Messages.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.UserState;
using Wellevia.ClientApp.Core.ViewModels.Results;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.ClientApp.Core.ViewModels.Resources;
using Wellevia.Platform.Contracts.Content;
using Refit;

namespace Wellevia.ClientApp.Core.ViewModels.Playlist
{
    /// <summary>
    /// Edit screen for a playlist. It holds the commands for deleting the playlist or items,
    /// reordering items and changing the cover.
    /// </summary>
    public class PlaylistEditViewModel : PlaylistCommonViewModel
    {
        readonly IMvxPictureChooserTask _pictureChooserTask;
        readonly IImageService _imageService;

        /// <summary>
        /// Raw image bytes of the cover the user picked, kept until they are synced.
        /// </summary>
        byte[] _userSelectedCover;
        private bool _coverSyncRequired;

        public IMvxAsyncCommand DeletePlaylistCommand { get; }
        public IMvxAsyncCommand DeleteItemsCommand { get; }
        public IMvxCommand ChangeIconCommand { get; }
        public byte[] UserSelectedCover { set => _userSelectedCover = value; }
        /// <summary>
        /// Takes two int positions and moves the item at the first to the second.
        /// </summary>
        public Action<int, int> MoveItem { get; }
        /// <summary>
        /// Set by the opener and completed to signal the result of the edit screen back to it.
        /// </summary>
        private TaskCompletionSource<bool> _completionSource;
        public TaskCompletionSource<bool> CompletionSource
        {
            set => this._completionSource = value;
        }
        private NavigationReturnResult _returnResult;
        public NavigationReturnResult ReturnResult
        {
            set => this._returnResult = value;
        }
    }
}
