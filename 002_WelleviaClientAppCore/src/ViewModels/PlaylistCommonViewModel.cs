using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure.Navigation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Utils.Http;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Player;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Refit;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Playlist detail screen: loads the playlist from its parsed link, shows its owner, and keeps
    /// selected items across state save and restore.
    /// </summary>
    public class PlaylistCommonViewModel : BaseLibraryViewModel, ISkeletonSupportable
    {
        protected readonly IPlatformInvoke<IPlaylistApi> _playlistPlatform;
        protected bool _requiresRefresh;

        protected MvxObservableCollection<BaseItemViewModel> _initialItems;
        protected int _followers;

        private readonly object _updateLock = new object();
        private readonly ILibraryService _libraryService;
        private string _description;
        private string _ownerName;
        private string _ownerLogo;
        private string _title;
        private int _pieces;
        private bool _isSkeleton;
        private string _cover;
        private string _headarCover;
        private bool _isOwner;

        [RequiredValidation("TitleIsRequired", Validation.Messages.MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(1, 250, "NameLengthValidation", Validation.Messages.MessageSeverity.Error, Order = 2)]
        public string Title
        {
            get => _title;
            set => RaiseAndSetIfChanged(ref _title, value);
        }

        public string Cover
        {
            get => _cover;
            set
            {
                RaiseAndSetIfChanged(ref _cover, value);
                RaisePropertyChanged(nameof(HasCover));
            }
        }

        public string HeaderCover
        {
            get => _headarCover;
            set => RaiseAndSetIfChanged(ref _headarCover, value);
        }

        public string Description
        {
            get => _description;
            set => RaiseAndSetIfChanged(ref _description, value);
        }

        public string OwnerName
        {
            get => _ownerName;
            set => RaiseAndSetIfChanged(ref _ownerName, value);
        }

        public string OwnerLogo
        {
            get => _ownerLogo;
            set => RaiseAndSetIfChanged(ref _ownerLogo, value);
        }


        /// <summary>
        /// Shows the count in parentheses, e.g. "(12)".
        /// </summary>
        public string Pieces => $"({_pieces})";

        public bool HasMusicItems => Items.Any(o => o is MusicItemViewModel);

        public bool IsOwner
        {
            get => _isOwner;
            set => RaiseAndSetIfChanged(ref _isOwner, value);
        }

        public bool HasCover => !string.IsNullOrEmpty(_cover);

        public IMvxCommand ShowPlaylistOwnerCommand
        {
            get;
            private set;
        }

        public IMvxCommand BrowseCommand
        {
            get => new MvxCommand(BrowseCommandHandler);
        }

        public string PlaylistMode
        {
            // The value must be an exact PlaylistMode member name, otherwise Enum.Parse throws;
            // PlaylistModel must already be loaded.
            set => PlaylistModel.Mode = (Wellevia.Platform.Contracts.Playlists.PlaylistMode) Enum.Parse(typeof(Wellevia.Platform.Contracts.Playlists.PlaylistMode), value);
        }

        public PlaylistModel PlaylistModel
        {
            private set;
            get;
        }

        public bool IsSkeleton
        {
            get => _isSkeleton;
            set => RaiseAndSetIfChanged(ref _isSkeleton, value);
        }

        protected override SortMenuType MenuType => SortMenuType.Playlist;

        /// <summary>
        /// async void, so exceptions rethrown below reach the synchronization context instead of
        /// the caller.
        /// </summary>
        public override async void Prepare(NavLink link)
        {
            base.Prepare(link);
            // Uses the link parsed by the base Prepare rather than the raw one passed in.
            link = ParsedLink;
            try
            {
                ShowActivity();
                await LoadMixCloudSettingsAsync();

                PlaylistModel playlist = await _playlistPlatform.SafeInvokeAsync(t => t.GetAsync(link.Id), link.Id);
                PlaylistModel = playlist;
                _followers = playlist.Followers;
                // Allows the single refresh that UpdateItems performs when no cover is set.
                _requiresRefresh = true;

                Title = playlist.Title;
                Description = playlist.MoreDetails;
                Cover = playlist.Cover;

                // Without an owner, ShowPlaylistOwnerCommand stays null and OnOwnerSet is not
                // called.
                if (playlist.PlaylistOwner != null)
                {
                    SetOwner(playlist);
                    OnOwnerSet();
                }
            }
            catch (PlatformInvokeException e)
            {
                //Handle 404 as for some cases 404 is handled in PlatformService.
                //As PlatformService is not able to know for sure some 404 cases was actual statuses of PE call.
                if (e.Response.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    throw e;
                }
                // A missing playlist closes this dialog instead of surfacing an error.
                await MvxNavigationService.ChangePresentation(new MvxDialogClosePresentationHint(this));
            }
            catch (ApiException e)
            {
                if (e.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    throw e;
                }
                await MvxNavigationService.ChangePresentation(new MvxDialogClosePresentationHint(this));
            }
            finally
            {
                HideActivity();
            }
        }

        public virtual void SetupLayout()
        {
        }

        protected virtual void OnOwnerSet()
        {
        }

        protected override void SaveModelState(IMvxBundle bundle)
        {
            base.SaveModelState(bundle);

            // Only owners persist selection, since only they can select items; only the playlist
            // item ids are stored.
            if (_isOwner)
            {
                bundle.Data.BundleListValues(SelectedItems.Where(m => m is MusicItemViewModel).Cast<MusicItemViewModel>(), item => item.PlaylistItemId, StateBundleSelectedItemsKey);
            }
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            base.ReloadModelState(bundle);

            if (_isOwner)
            {
                var selectedItemIds = bundle.Data.ReadListValues<string>(StateBundleSelectedItemsKey);
                if (selectedItemIds != null)
                {
                    foreach (var itemId in selectedItemIds)
                    {
                        // Assumes every item is a MusicItemViewModel; ids no longer in the list
                        // are skipped.
                        var itemState = Items.Cast<MusicItemViewModel>().FirstOrDefault(item => item.PlaylistItemId == itemId);
                        if (itemState != null)
                        {
                            itemState.IsChecked = true;
                        }
                    }

                    if (selectedItemIds.Any())
                    {
                        // Re-enters selection mode only when at least one id was saved; the task
                        // is not awaited.
                        ToggleToSelectionMode().Forget();
                    }
                }
            }
        }

        protected async void ShareCommandHandler()
        {
            await Share.RequestAsync(new ShareTextRequest {
                Uri = $"https://www.{ConstValues.SchemeNavigationUriRoot}/playlist/{ParsedLink.Id}",
                Title = "Share Playlist",
            });
        }

        private void SetOwner(PlaylistModel playlist)
        {
            OwnerName = playlist.PlaylistOwner.UserName;
            CheckAvatarAsProperty(playlist.PlaylistOwner.ProfileImage, o => OwnerLogo = o);
            // A null current account never matches the owner id, so anonymous users are never
            // owners.
            IsOwner = playlist.PlaylistOwner.Id == _accountService.CurrentAccount?.UserId;

            ShowPlaylistOwnerCommand = new MvxAsyncCommand(async () =>
            {
                if (LinkIsAvailable == false) return;

                var entityLink = playlist.PlaylistOwner;
                var link = ParserUtil.Parse(entityLink.Url);
                if (link != null)
                {
                    // A presented link closes this dialog only after navigation has succeeded, so
                    // it does not sit beneath the new screen.
                    await Navigate.Execute(link).ContinueWith(t =>
                    {
                        if (link.NavigationEvent == NavLinkNavigationEvent.Present && t.IsSuccessful())
                        {
                            return MvxNavigationService.ChangePresentation(new MvxDialogClosePresentationHint(this));
                        }

                        return Task.FromResult(false);
                    });
                }
            });
        }

        private async void PopulateInfo()
        {
            ShowActivity();

            try
            {
                var playlistItems = await GetPlaylistItemsAsync();
                // Set once from the raw count and again after filtering, so Pieces ends up
                // counting only items that have media.
                _pieces = playlistItems.Count;
                RaisePropertyChanged(() => Pieces);

                var musicItems = playlistItems
                                 .Where(o => o.Media != null)
                                 .Select(o =>
                                 {
                                     // Each platform falls back to the other platform's link when
                                     // its own is missing.
                                     LinkModel android = o.Media.Links["android"] ?? o.Media.Links["ios"];
                                     LinkModel ios = o.Media.Links["ios"] ?? o.Media.Links["android"];

                                     return new MusicItemViewModel(o, android, ios, Navigate, Analytics);
                                 })
                                 .Cast<BaseItemViewModel>()
                                 .ToList();

                _pieces = musicItems.Count;
                RaisePropertyChanged(() => Pieces);

                // The existing collection is reused when present, so anything holding
                // _initialItems, such as a browse link, sees the refreshed items.
                if (_initialItems == null)
                {
                    _initialItems = new MvxObservableCollection<BaseItemViewModel>(musicItems);
                }
                else
                {
                    _initialItems.Clear();
                    _initialItems.AddRange(musicItems);
                }

                // Clears the alphabet filter so the new Items show the full unfiltered list.
                PhoneticAlphabet = null;
                PhoneticAlphabetFilter = null;
                Items = new MvxObservableCollection<BaseItemViewModel>(_initialItems);
            }
            finally
            {
                HideActivity();
            }
        }

        private void BrowseCommandHandler()
        {
            if (!LinkIsAvailable) return;

            // Produces the "browse/array" category.
            string category = $@"{nameof(ConductorType.Browse).ToLower()}/{nameof(ConductorContentType.array).ToLower()}";

            var conductorLink = new ConductorLink
                {
                    Category = category,
                    Title = PlaylistModel.Title,
                    Description = PlaylistModel.MoreDetails,
                    IsPlaylist = true,
                    Cover = new AssetModel { Path = PlaylistModel.Cover, Description = PlaylistModel.Title },
                    Content = _initialItems,
                    PlaylistId = PlaylistModel.Id,
                    IsPlaylistOwned = _isOwner,
                    WelleviaId = PlaylistModel.Id
                };

            Navigate.Execute(conductorLink);
        }

        private async void UpdateItems(IEnumerable<MusicItemViewModel> musicItems)
        {
            // Runs at most once after Prepare, and only while the playlist has no cover.
            if (HasCover == false && _requiresRefresh)
            {
                _requiresRefresh = false;
                await GetPlaylistItemsAsync();
            }

            await ReloadItems();
        }
    }
}
