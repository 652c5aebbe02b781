/*
 * Drives the editing of one existing playlist, using the title, description, Items, NavLink and
 * platform client it inherits. Every item row is switched into editing mode, and a change to a
 * row's selection retitles the delete button between removing the picked items and deleting the
 * playlist. Removing or reordering items changes Items at once, then sends the full remaining list
 * to the server. Saving the title and description, or deleting the playlist, closes the screen on
 * success. Outcomes reach the caller through CompletionSource and ReturnResult, which only those
 * two paths set, and a picked cover is uploaded as soon as it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross;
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
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Content;
using Refit;

namespace Wellevia.ClientApp.Core.ViewModels.Playlist
{
    public class PlaylistEditViewModel : PlaylistCommonViewModel
    {
        readonly IMvxPictureChooserTask _pictureChooserTask;
        readonly IImageService _imageService;

        byte[] _userSelectedCover;
        /// <summary>
        /// Stays true while the picked cover has not been stored on the server, so SyncCover knows
        /// an upload is still owed.
        /// </summary>
        private bool _coverSyncRequired;

        public PlaylistEditViewModel(IMvxPictureChooserTask pictureChooserTask, IImageService imageService)
        {
            _pictureChooserTask = pictureChooserTask;
            _imageService = imageService;

            DeletePlaylistCommand = new MvxAsyncCommand(DeletePlaylist);
            DeleteItemsCommand = new MvxAsyncCommand(DeleteSelectedItems);
            ChangeIconCommand = new MvxCommand(ChooseCover);
            SaveCommand = new MvxAsyncCommand(Save);
            // The save task is discarded, so the caller of MoveItem cannot await or observe it.
            MoveItem = (from, to) => _ = MoveAndSaveOrder(from, to);
            // The rows of the playlist being edited show their check boxes.
            Items.CollectionChanged += (sender, args) =>
            {
                // Runs on every change and walks all rows. Removing the handler before adding it
                // keeps exactly one subscription per row.
                foreach (var item in Items.OfType<MusicItemViewModel>())
                {
                    item.IsEditing = true;
                    item.PropertyChanged -= ItemPropertyChanged;
                    item.PropertyChanged += ItemPropertyChanged;
                }
                // Removing picked rows can switch the button title back, so it is re-raised here
                // as well.
                RaisePropertyChanged(nameof(DeletePlaylistText));
            };
        }

        /// <summary>
        /// Whether a row's check box has picked its item.
        /// </summary>
        public bool HasSelectedItems => Items.OfType<MusicItemViewModel>().Any(item => item.IsSelected);

        /// <summary>
        /// The delete button's title: it removes the picked items while any is picked, else it
        /// deletes the playlist.
        /// </summary>
        public string DeletePlaylistText => HasSelectedItems ? AppResource.Remove : AppResource.DeletePlaylist;

        private void ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MusicItemViewModel.IsSelected))
                RaisePropertyChanged(nameof(DeletePlaylistText));
        }

        public IMvxAsyncCommand DeletePlaylistCommand { get; }
        public IMvxAsyncCommand DeleteItemsCommand { get; }
        public IMvxCommand ChangeIconCommand { get; }
        /// <summary>
        /// Saves the title and description; a saved playlist closes the screen.
        /// </summary>
        public IMvxAsyncCommand SaveCommand { get; }
        public byte[] UserSelectedCover { get => _userSelectedCover; set => _userSelectedCover = value; }
        public Action<int, int> MoveItem { get; }
        private TaskCompletionSource<bool> _completionSource;
        public TaskCompletionSource<bool> CompletionSource
        {
            get => this._completionSource;
            set => this._completionSource = value;
        }
        private NavigationReturnResult _returnResult;
        public NavigationReturnResult ReturnResult
        {
            get => this._returnResult;
            set => this._returnResult = value;
        }

        private string PlaylistId => NavLink?.Id?.ToString();

        /// <summary>
        /// Asks first; a confirmed delete removes the playlist on the server and closes the screen
        /// with the deleted result.
        /// </summary>
        private async Task DeletePlaylist()
        {
            var isDeleted = await ConfirmAndDeletePlaylist();
            // A null result stops here, leaving ReturnResult and CompletionSource untouched.
            if (isDeleted == null)
            {
                return;
            }

            // A false result still settles the caller with false, but the screen stays open.
            _returnResult = new NavigationReturnResult { IsDeleted = isDeleted.Value, IsSuccedded = isDeleted.Value };
            _completionSource?.TrySetResult(isDeleted.Value);
            if (isDeleted == true)
            {
                await _navigationService.Close(this, _returnResult);
            }
        }

        private async Task Save()
        {
            // A blank title or a missing playlist id returns without settling the caller.
            if (string.IsNullOrWhiteSpace(Title) || PlaylistId == null)
            {
                return;
            }

            var update = new PlaylistUpdateModel
            {
                PlaylistRef = PlaylistId,
                Title = Title,
                Description = Description,
                IsPrivate = PlaylistModel?.Mode == Wellevia.Shared.PlaylistMode.Private
            };
            var updated = await _playlistPlatform.Invoke(api => api.Update(update));
            // A null reply counts as failure: the caller gets false and the screen stays open.
            _returnResult = new NavigationReturnResult { IsSuccedded = updated != null };
            _completionSource?.TrySetResult(updated != null);
            if (updated != null)
            {
                await _navigationService.Close(this, _returnResult);
            }
        }

        /// <summary>
        /// Removes the selected items from the playlist and saves the items that remain.
        /// </summary>
        private async Task DeleteSelectedItems()
        {
            // Copied to a list first, since removing from Items while enumerating it would throw.
            var selected = Items.OfType<MusicItemViewModel>().Where(item => item.IsSelected).ToList();
            if (selected.Count == 0)
            {
                return;
            }

            foreach (var item in selected)
            {
                Items.Remove(item);
            }

            // The result of the save is not checked, and the local list already shows the removal.
            await SaveItems();
        }

        /// <summary>
        /// Moves an item to a new position and saves the new order.
        /// </summary>
        private async Task MoveAndSaveOrder(int from, int to)
        {
            // Example: with 5 items, Move(1, 3) goes ahead, while to = 5 or from = to returns with
            // nothing sent.
            if (from < 0 || from >= Items.Count || to < 0 || to >= Items.Count || from == to)
            {
                return;
            }

            Items.Move(from, to);
            await SaveItems();
        }

        private Task<bool> SaveItems()
        {
            // Rows without a Link are left out, and the server receives every remaining link in
            // the current display order.
            var links = Items
                .Where(item => item.Link != null)
                .Select(item => new PlaylistItemLinkModel { LinkType = item.Link.LinkType, ResourceRef = item.Link.ResourceRef, ResourceOwnerRef = item.Link.ResourceOwnerRef })
                .ToList();
            return _playlistPlatform.Invoke(api => api.UpdateItems(PlaylistId, links));
        }

        /// <summary>
        /// Lets the user pick a picture; the picked cover is sent to the playlist.
        /// </summary>
        private void ChooseCover()
        {
            // Asks the picker for at most 1024 pixels on the longest side at 80 percent quality. A
            // cancelled pick does nothing.
            _pictureChooserTask.ChoosePictureFromLibrary(1024, 80, async stream =>
            {
                using (var memoryStream = new MemoryStream())
                {
                    await stream.CopyToAsync(memoryStream);
                    _userSelectedCover = memoryStream.ToArray();
                }

                _coverSyncRequired = true;
                await SyncCover();
            }, () => { });
        }

        private async Task SyncCover()
        {
            if (!_coverSyncRequired || _userSelectedCover == null || PlaylistId == null)
            {
                return;
            }

            var cover = await _playlistPlatform.Invoke(api => api.UpdateCoverImage(PlaylistId, _userSelectedCover, CancellationToken.None));
            // A failed upload leaves the flag set, so the next SyncCover call tries again with the
            // same bytes.
            _coverSyncRequired = cover == null;
            if (cover != null)
            {
                Cover = cover.Url;
            }
        }
    }
}
