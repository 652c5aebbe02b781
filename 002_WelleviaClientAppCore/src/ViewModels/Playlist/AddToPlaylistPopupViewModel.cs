using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.UserState;
using Wellevia.ClientApp.Core.ViewModels.Resources;
using Wellevia.ClientApp.Core.ViewModels.Results;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ViewModels.Playlist
{
    public class AddToPlaylistPopupViewModel : BasePopupViewModel
    {
        private const string DefaultSortField = "UpdatedAt";

        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform; 
        private readonly IPlatformInvoke<IPlaylistApi> _playlistPlatform;
        private readonly IPlaylistService _playlistService;
        private readonly ILibraryService _libraryService;
        MvxObservableCollection<PlaylistInfoViewModel> _playlists;

        private string _userId;
        private bool _isRequested;
        private object _syncRoot = new object();
        private bool _isPlaylistListEmpty;
        private LinkModel _link;

        public AddToPlaylistPopupViewModel(
            IPlatformInvoke<IUserProfileApi> userProfilePlatform,
            IPlatformInvoke<IPlaylistApi> playlistPlatform,
            IPlaylistService playlistService,
            ILibraryService libraryService)
        {
            _userProfilePlatform = userProfilePlatform;
            _playlistPlatform = playlistPlatform;
            _playlistService = playlistService;
            _libraryService = libraryService;
            CreatePlaylistCommand = new MvxAsyncCommand(async () =>
            {
                // A new popup is built on each run. It shares this popup's navigation controller
                // and return result, so the create flow reports back through the same result
                // object.
                var createPlaylistPopup = new CreatePlaylistPopupViewModel(_userProfilePlatform);
                createPlaylistPopup.NavigationController = NavigationController;
                createPlaylistPopup.ReturnResult = NavigationReturnResult;
                createPlaylistPopup.UserId = _userId;
                createPlaylistPopup.CreationSource = ViewModels.Enums.CreationSource.Firework;
                await NavigationController.Navigate(createPlaylistPopup);
            });
            PlaylistListEmptyLabelText = Strings.AddToPlaylistPopup_EmptyPlaylistInfo; 
        }

        public IList<PlaylistInfoViewModel> Playlists
        {
            get { return _playlists; }
        }

        public bool IsPlaylistListEmpty
        {
            set => SetProperty(ref _isPlaylistListEmpty, value);
        } 
        public string PlaylistListEmptyLabelText { get; }

        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        private void PopulatePlaylists(PagedResultModel<PlaylistModel> publisherPlaylists)
        {
            var result = publisherPlaylists.Items;
            // remove the Default playlist playlist should not be added in user profile 
            var resultWithoutDefaultPlaylist = result.Where(playlist => playlist.Type != PlaylistType.Default).ToList();
            _playlists = new MvxObservableCollection<PlaylistInfoViewModel>(resultWithoutDefaultPlaylist.Select(y => new PlaylistInfoViewModel(y)).ToList());
            IsPlaylistListEmpty = _playlists.Count == 0; 
        }

        /// <summary>
        /// Fire-and-forget loader. The flag is never reset, so a later call does nothing, even if
        /// the request failed.
        /// </summary>
        private async void RequestData()
        {
            if (_isRequested)
                return; 

            bool shouldRequestData = false;
            // The unlocked check above skips the lock on later calls. The check inside the lock
            // makes sure only one caller sets the flag and goes on to request, so the playlists
            // are fetched at most once per instance.
            lock (_syncRoot)
            {
                if (!_isRequested)  
                {
                    _isRequested = true; 
                    shouldRequestData = true;
                }
            }

            if(!shouldRequestData)
                return;
            
            // The user id is read before the request and kept in a field. CreatePlaylistCommand
            // also passes it to the create popup.
            _userId = await _libraryService.GetUserId();
            // Requests the first page only, up to 200 playlists, oldest update first.
            var viewOptions = new PageViewModel()
            {
                PageNumber = 0,
                PageSize = 200,
                SortBy = new OrderClauseViewModel(field: DefaultSortField, ascending: true)
            };

            try
            {
                // PopulatePlaylists replaces the collection instance rather than filling it. The
                // change notification below lets bindings pick up the new list.
                var response = await _userProfilePlatform.Invoke(x => x.GetPlaylists(_userId, viewOptions.ToPageArgs()));
                PopulatePlaylists(response);
                RaisePropertyChanged(() => Playlists);
                RaisePropertyChanged(() => CreatePlaylistCommand);

            }
            catch (PlatformInvokeException ex)
            {
                
            }
        }

        private void ShowPlaylistPopup(PlaylistPopupViewModel vm) 
        {
            // Requires Link to have been set before this runs, because _link.Type is read here.
            vm.Link = CustomerMessageHelper.GetCustomerMessageForPlaylistSave(_link.Type);
            vm.AddButtonText = Strings.Playlist_Popup_AddItems;
            vm.CancelButtonText = Strings.LeftMenu_Playlist; 
            // A second popup is only shown when none is already visible. The result object is
            // still assigned below in either case.
            if (!NavigationController.IsPopupViewVisible())
            {
                vm.CompletionSource = new TaskCompletionSource<bool>();
                var task = NavigationController.Navigate(vm);
                // Runs on the captured synchronization context, so Close and navigation happen on
                // the calling (UI) thread.
                vm.CompletionSource.Task.ContinueWith(async (u) =>
                {
                    Close(this);    // Delay the closing of this popup otherwise new popup isn't added to the stack.
                    // A false result means the playlist popup was dismissed without adding. The
                    // cancel is then reported to the caller through NavigationReturnResult when
                    // one is set.
                    if (u.Result == false)
                    {
                        if (NavigationReturnResult != null)
                        {
                            NavigationReturnResult.UserInput = UserInputResult.CancelClicked;
                            await NavigationController.Close(vm, NavigationReturnResult);
                        }
                        else
                        {
                            Close(vm);
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }

            vm.ReturnResult = NavigationReturnResult;
        }

        public LinkModel Link { set => _link = value; }
    }
}
