/*
 * Shared base for the playlist screens: loads a playlist's header and its list of pieces and keeps
 * the screen state built on them. Prepare makes the commands through SetupLayout, fetches the
 * playlist by the navigation link's id, fills title, description, cover and owner, and closes the
 * screen when the server reports the playlist missing. The base list loading reaches PopulateInfo
 * through GetItems, which fetches every piece in one call, orders them by the chosen sort and
 * replaces Items. Subclasses hook in through SetupLayout and OnOwnerSet. For the owner, the
 * selected pieces are saved and restored across state reloads as a comma-separated id list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Refit;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PlaylistCommonViewModel : BaseLibraryViewModel, ISkeletonSupportable
    {
        /// <summary>
        /// Resolved from the IoC container in the constructor, as is _libraryService.
        /// </summary>
        protected readonly IPlatformInvoke<IPlaylistApi> _playlistPlatform;
        /// <summary>
        /// Set true after every header load in Prepare; UpdateItems clears it and reloads the list
        /// once when the playlist has no cover.
        /// </summary>
        protected bool _requiresRefresh;

        /// <summary>
        /// The full ordered list from the last PopulateInfo; the same collection is cleared and
        /// refilled on each reload, then copied into Items.
        /// </summary>
        protected MvxObservableCollection<BaseItemViewModel> _initialItems;
        protected int _followers;

        private readonly object _updateLock = new object();
        protected readonly ILibraryService _libraryService;
        private string _description;
        private string _ownerName;
        private string _ownerLogo;
        private string _title;
        private int _pieces;
        private bool _isSkeleton;
        private string _cover;
        private string _headarCover;
        private bool _isOwner;
        private bool _listIsLoaded;

        private const string StateBundleSelectedItemsKey = "_selectedPlaylistItems";

        public PlaylistCommonViewModel()
        {
            _playlistPlatform = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>();
            _libraryService = Mvx.IoCProvider.Resolve<ILibraryService>();
        }

        /// <summary>
        /// A title is required first (Order 1), then must be 1 to 250 characters long (Order 2).
        /// </summary>
        [RequiredValidation("TitleIsRequired", Validation.Messages.MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(1, 250, "NameLengthValidation", Validation.Messages.MessageSeverity.Error, Order = 2)]
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Cover
        {
            get => _cover;
            set
            {
                // HasCover derives from _cover, so it is raised with every cover change.
                SetProperty(ref _cover, value);
                RaisePropertyChanged(nameof(HasCover));
            }
        }

        public string HeaderCover
        {
            get => _headarCover;
            set => SetProperty(ref _headarCover, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string OwnerName
        {
            get => _ownerName;
            set => SetProperty(ref _ownerName, value);
        }

        public string OwnerLogo
        {
            get => _ownerLogo;
            set => SetProperty(ref _ownerLogo, value);
        }


        /// <summary>
        /// The count in parentheses, so twelve pieces show "(12)".
        /// </summary>
        public string Pieces => $"({_pieces})";

        /// <summary>
        /// Recomputed on each read; PopulateInfo raises its change after Items is replaced.
        /// </summary>
        public bool HasMusicItems => Items.Any(o => o is MusicItemViewModel);

        public bool IsOwner
        {
            get => _isOwner;
            set => SetProperty(ref _isOwner, value);
        }

        public bool HasCover => !string.IsNullOrEmpty(_cover);

        public IMvxCommand ShowPlaylistOwnerCommand
        {
            get;
            private set;
        }

        public IMvxCommand BrowseCommand
        {
            // A new command is built on every read of this property.
            get => new MvxCommand(BrowseCommandHandler);
        }

        /// <summary>
        /// The mode as its enum name; setting parses the name back, so it must be a member name,
        /// and PlaylistModel must already be loaded.
        /// </summary>
        public string PlaylistMode
        {
            get => PlaylistModel?.Mode.ToString();
            set => PlaylistModel.Mode = (Wellevia.Shared.PlaylistMode) Enum.Parse(typeof(Wellevia.Shared.PlaylistMode), value);
        }

        public PlaylistModel PlaylistModel
        {
            private set;
            get;
        }

        /// <summary>
        /// Whether the playlist's pieces have been listed.
        /// </summary>
        public bool ListIsLoaded
        {
            get => _listIsLoaded;
            private set => SetProperty(ref _listIsLoaded, value);
        }

        public bool IsSkeleton
        {
            get => _isSkeleton;
            set => SetProperty(ref _isSkeleton, value);
        }

        protected override SortMenuType MenuType => SortMenuType.Playlists;

        /// <summary>
        /// Runs as async void, so whoever calls it does not wait for the load; any failure other
        /// than a 404 is rethrown.
        /// </summary>
        public override async void Prepare(NavLink link)
        {
            base.Prepare(link);
            // Kept for the item loads and the share link.
            NavLink = link;
            // The screen's commands are made before the playlist loads.
            SetupLayout();
            try
            {
                IsSkeleton = true;

                // A missing id passes null to the API.
                PlaylistModel playlist = await _playlistPlatform.Invoke2(t => t.Get(link.Id?.ToString()));
                PlaylistModel = playlist;
                // The header shows the playlist as it loads.
                RaisePropertyChanged(nameof(PlaylistModel));
                // _requiresRefresh lets UpdateItems reload the list once after this load.
                _followers = playlist.Followers;
                _requiresRefresh = true;

                Title = playlist.Title;
                Description = playlist.Description;
                Cover = playlist.Cover?.Url;

                // Without an owner reference, the owner texts, IsOwner and
                // ShowPlaylistOwnerCommand stay unset, and OnOwnerSet does not run.
                if (playlist.OwnerProfileRef != null)
                {
                    SetOwner(playlist);
                    OnOwnerSet();
                }
            }
            catch (PlatformInvokeException e)
            {
                //Handle 404 as for some cases 404 is handled in PlatformService.
                //As PlatformService is not able to know for sure some 404 cases was actual statuses of PE call.
                if (e.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    throw e;
                }
                // A missing playlist closes this screen instead of leaving it empty.
                await _navigationService.Close(this);
            }
            catch (ApiException e)
            {
                if (e.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    throw e;
                }
                // The same 404 handling for errors raised directly by the API client.
                await _navigationService.Close(this);
            }
            finally
            {
                // Clears the skeleton whether the load succeeded, closed the screen or threw.
                IsSkeleton = false;
            }
        }

        /// <summary>
        /// Runs in Prepare before the playlist is fetched, so an override cannot rely on
        /// PlaylistModel or the owner fields yet.
        /// </summary>
        public virtual void SetupLayout()
        {
        }

        /// <summary>
        /// Runs right after SetOwner, and only when the playlist has an owner reference.
        /// </summary>
        protected virtual void OnOwnerSet()
        {
        }

        /// <summary>
        /// Only the owner's selection is saved: the ids of the selected music rows joined by
        /// commas, so rows a and b give "a,b".
        /// </summary>
        protected override void SaveModelState(IMvxBundle bundle)
        {
            base.SaveModelState(bundle);

            if (_isOwner)
            {
                bundle.Data[StateBundleSelectedItemsKey] = string.Join(",", Items.OfType<MusicItemViewModel>().Where(m => m.IsSelected).Select(item => item.Model.Id));
            }
        }

        /// <summary>
        /// Matches saved ids against the current Items, so the rows must already be loaded; ids
        /// with no matching row are skipped.
        /// </summary>
        protected override void ReloadModelState(IMvxBundle bundle)
        {
            base.ReloadModelState(bundle);

            if (_isOwner)
            {
                // A missing or empty entry gives null, and nothing is restored.
                var selectedItemIds = bundle.Data.TryGetValue(StateBundleSelectedItemsKey, out var ids) && !string.IsNullOrEmpty(ids) ? ids.Split(',') : null;
                if (selectedItemIds != null)
                {
                    foreach (var itemId in selectedItemIds)
                    {
                        var itemState = Items.Cast<MusicItemViewModel>().FirstOrDefault(item => item.Model.Id == itemId);
                        if (itemState != null)
                        {
                            itemState.IsSelected = true;
                        }
                    }

                    if (selectedItemIds.Any())
                    {
                        // Re-enters selection mode only when at least one id was saved.
                        IsEditMode = true;
                    }
                }
            }
        }

        /// <summary>
        /// The shared link is the app's schema, the playlist key and the playlist id; with no id it
        /// ends in "/".
        /// </summary>
        protected async void ShareCommandHandler()
        {
            await Share.RequestAsync(new ShareTextRequest {
                Uri = $"{UrlLinkParser.Schema}{UrlLinkParser.PlaylistKey}/{NavLink?.Id}",
                Title = "Share Playlist",
            });
        }

        /// <summary>
        /// IsOwner compares the owner reference with the signed-in user's id; with no profile the
        /// id is null, and the caller has ensured the reference is not, so IsOwner is false.
        /// </summary>
        private void SetOwner(PlaylistModel playlist)
        {
            OwnerName = playlist.OwnerName;
            OwnerLogo = playlist.OwnerLogo?.Url;
            IsOwner = playlist.OwnerProfileRef == Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;

            ShowPlaylistOwnerCommand = new MvxAsyncCommand(async () =>
            {
                // The owner page needs a connection; offline the command does nothing.
                if (IHaveInternet == false) return;

                // A publisher owns publisher playlists; any other owner is an artist or user page.
                var link = new NavLink(playlist.OwnerProfileRef,
                    playlist.OwnerType == PlaylistOwnerType.Publisher ? LinkType.Publisher : LinkType.Artist,
                    playlist.OwnerName);
                await NavigateToLink(link);
            });
        }

        /// <summary>
        /// The base list loading goes through here to PopulateInfo.
        /// </summary>
        protected override Task GetItems()
        {
            return PopulateInfo();
        }

        /// <summary>
        /// Asks first; a confirmed delete removes the playlist on the server, and the lists showing
        /// the user's playlists take it out. Null when not confirmed, else whether it was deleted.
        /// </summary>
        protected async Task<bool?> ConfirmAndDeletePlaylist()
        {
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            var confirmed = await dialogService.ShowAsync(AppResource.Playlist_ConfirmationRemove, AppResource.DeletePlaylist, AppResource.Delete, AppResource.Cancel);
            // A cancelled dialog or a missing playlist id returns null without calling the server.
            var playlistId = NavLink?.Id?.ToString();
            if (confirmed != true || playlistId == null)
            {
                return null;
            }

            var isDeleted = await _playlistPlatform.Invoke(api => api.Delete(playlistId, CancellationToken.None));
            if (isDeleted)
            {
                // The message carries the loaded PlaylistModel so that each list showing it can
                // drop it.
                _messenger.Publish(new PlaylistUpdatedMessage(PlaylistUpdateStatus.RemoveItem) { Playlists = new List<PlaylistModel> { PlaylistModel } });
            }
            return isDeleted;
        }

        private async Task PopulateInfo()
        {
            IsSkeleton = true;

            try
            {
                // A null response counts as an empty playlist.
                var playlistItems = await _playlistPlatform.Invoke2(t => t.GetItems(NavLink?.Id?.ToString())) ?? new List<PlaylistItemModel>();
                // First counts every entry, nulls included, and recounts below after nulls are
                // dropped: five entries with one null show "(5)", then "(4)".
                _pieces = playlistItems.Count;
                RaisePropertyChanged(() => Pieces);

                // The chosen sort orders the pieces: by title, or the last added (the playlist keeps
                // them in the order added) first.
                var sort = SortViewModel?.SelectedItem?.Type;
                // OrderBy takes null entries through o?.Title; all nulls are removed after
                // ordering, and any other sort keeps the server's order.
                var musicItems = (sort == SortMenuItemType.TitleAscending ? playlistItems.OrderBy(o => o?.Title) : sort == SortMenuItemType.RecentFirst ? playlistItems.Reverse() : playlistItems)
                                 .Where(o => o != null)
                                 .Select(o => new MusicItemViewModel(o, NavigateToLink, _libraryService))
                                 .Cast<BaseItemViewModel>()
                                 .ToList();

                _pieces = musicItems.Count;
                RaisePropertyChanged(() => Pieces);

                // The first load creates the collection; later loads refill the same instance.
                if (_initialItems == null)
                {
                    _initialItems = new MvxObservableCollection<BaseItemViewModel>(musicItems);
                }
                else
                {
                    _initialItems.Clear();
                    _initialItems.AddRange(musicItems);
                }

                // The whole playlist is listed at once: there is no further page to request.
                _requestData = false;
                // Items is refilled before ListIsLoaded and HasMusicItems change, so both read the
                // new list.
                Items.ReplaceWith(_initialItems);
                ListIsLoaded = true;
                RaisePropertyChanged(nameof(HasMusicItems));
            }
            finally
            {
                // Clears the skeleton even when loading fails; the exception still reaches the
                // caller.
                IsSkeleton = false;
            }
        }

        private void BrowseCommandHandler()
        {
            if (!IHaveInternet) return;

            // An empty playlist offers the search screen to find music for it.
            _navigationService.Navigate<SearchExViewModel>();
        }

        /// <summary>
        /// Reloads the list once when there is no cover and a reload is still pending, then applies
        /// the current search filter to the rows.
        /// </summary>
        private async void UpdateItems(IEnumerable<MusicItemViewModel> musicItems)
        {
            if (HasCover == false && _requiresRefresh)
            {
                _requiresRefresh = false;
                await PopulateInfo();
            }

            await FilterBySearchTerm(System.Threading.CancellationToken.None);
        }
    }
}
