using System;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Settings;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PlaylistViewModel : PlaylistCommonViewModel
    {
        private readonly IUISettingsAccessorService _uiSettingsAccessorService;
        private readonly IUserProfileManager _userProfileManager;
        private bool _isManagable;
        private bool _honeyComb;
        private bool _showGenreBar;
        private bool _isLocallySaved;

        public PlaylistViewModel()
        {
            _uiSettingsAccessorService = Mvx.IoCProvider.Resolve<IUISettingsAccessorService>();
            _userProfileManager = Mvx.IoCProvider.Resolve<IUserProfileManager>();
        }

        public string Followers => $"{_followers} {AppResource.Followers}";

        public bool IsManagable => _isManagable;

        /// <summary>
        /// True for a public playlist that others see; an owner's own view keeps it false.
        /// </summary>
        public bool HoneyComb => _honeyComb;

        /// <summary>
        /// The id of the playlist, from the link the page opened with, known before the playlist loads.
        /// </summary>
        public string PlaylistId => NavLink?.Id?.ToString();

        public bool IsPublic => PlaylistModel?.Mode == Wellevia.Shared.PlaylistMode.Public;

        public IMvxCommand EditDetailsCommand { get; private set; }

        /// <summary>
        /// Whether the playlist's genre bar shows, as the UI settings allow.
        /// </summary>
        public bool ShowGenreBar
        {
            get => _showGenreBar;
            private set => SetProperty(ref _showGenreBar, value);
        }

        /// <summary>
        /// Needs both ownership and _isManagable, which ViewAppearing refreshes from the in-app
        /// store.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return IsOwner && IsManagable;
            }
        }

        /// <summary>
        /// Whether the playlist is kept on this machine.
        /// </summary>
        public bool IsLocallySaved
        {
            get => _isLocallySaved;
            set => SetProperty(ref _isLocallySaved, value);
        }

        /// <summary>
        /// The header's remove button: its tooltip, whether it is hidden (only the user's own
        /// playlist can be removed, as on its edit screen) and its delete.
        /// </summary>
        public string PlaylistRemoveTooltip => AppResource.DeletePlaylist;

        public bool RemoveButtonHidden { get; set; } = true;

        public bool HeaderRemoveButtonHidden => !IsOwner;

        public IMvxCommand DeletePlaylistCommand { get; private set; }

        public IMvxCommand FollowCommand { get; private set; }
        public IMvxCommand Share { get; private set; }

        /// <summary>
        /// async void, so the caller never sees its exceptions. Share stays null until the store
        /// check completes, and it is only set for owners holding the playlist product.
        /// </summary>
        protected override async void OnOwnerSet()
        {
            // Order matters: for the owner, SetupOwnerSettings runs after this and sets HoneyComb
            // to false.
            SetupPublicSettings();
            if (IsOwner)
                SetupOwnerSettings();
            FollowCommand = new MvxCommand(FollowCommandHandler);

            if (IsOwner)
            {
                var currentPlaylistElement = PlaylistModel;
                if (currentPlaylistElement != null)
                {
                    var canEdit = _userProfileManager.HasValidSubscription();

                    // Only owned playlists can be edited.
                    if (canEdit)
                    {
                        Share = new MvxCommand(ShareCommandHandler);
                    }
                }
            }

        }

        public override void SetupLayout()
        {
            EditDetailsCommand = new MvxCommand(EditCommandHandler);
            // A deleted playlist's page closes.
            DeletePlaylistCommand = new MvxAsyncCommand(async () =>
            {
                if (await ConfirmAndDeletePlaylist() == true)
                    await _navigationService.Close(this);
            });
        }

        public override async void ViewAppearing()
        {
            try
            {
                base.ViewAppearing();
                if (IsOwner)
                {
                    var currentPlaylistElement = PlaylistModel;

                    if (currentPlaylistElement != null)
                    {
                        // The result goes into _isManagable but is raised as CanEdit, so bindings
                        // on CanEdit refresh.
                        var canEdit = _userProfileManager.HasValidSubscription();

                        // Only owned playlists can be edited.
                        SetProperty(ref _isManagable, canEdit, nameof(CanEdit));
                    }
                }
            }
            catch (Exception ex)
            {
                _log?.ErrorException("PlaylistViewModel.ViewAppearing", ex);
            }
        }

        /// <summary>
        /// The popup is seeded from the current model, and the update is sent only when the dialog
        /// returns true. Any failure is passed to ManageExcetionAsync.
        /// </summary>
        public override async void EditCommandHandler()
        {
            try
            {
                // The edit screen loads the same playlist and saves the changes itself; it tells
                // this page when it deleted the playlist, and the page closes before it does, or
                // what it saved.
                var edit = (PlaylistEditViewModel)Mvx.IoCProvider.IoCConstruct(typeof(PlaylistEditViewModel));
                edit.CompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>();
                edit.Prepare(NavLink);
                await _navigationService.Navigate(edit);
                if (!await edit.CompletionSource.Task)
                    return;
                if (edit.ReturnResult?.IsDeleted == true)
                    await _navigationService.Close(this);
                else
                {
                    // Update state of Playlist model: the page shows the playlist as saved, the window's
                    // title too (it reads the title the page opened with, BaseViewModel's), and so does
                    // the page's link, which a next edit screen opens with.
                    PlaylistModel.Title = Title = ((BaseViewModel)this).Title = NavLink.Title = edit.Title;
                    PlaylistModel.Description = Description = edit.Description;
                    RaisePropertyChanged(nameof(PlaylistModel));
                }
            }
            catch (Exception ex) 
            {
                _log?.ErrorException("PlaylistViewModel.EditCommandHandler", ex);
            }

        }

        #region Setup

        private void SetupOwnerSettings()
        {
            SetProperty(ref _honeyComb, false, nameof(HoneyComb));
        }

        private void SetupPublicSettings()
        {
            SetProperty(ref _honeyComb, PlaylistModel?.Mode == Wellevia.Shared.PlaylistMode.Public, nameof(HoneyComb));
            RaisePropertyChanged(nameof(IsPublic));
            RaisePropertyChanged(nameof(CanEdit));
        }

        #endregion

        void FollowCommandHandler()
        {
            ShowGenreBar = _uiSettingsAccessorService.GetSettingValue(UISettingType.Playlist) == UISettingValue.Visible;
        }

        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public MvxAsyncCommand ShowFullDescriptionCommand
        {
            get => new MvxAsyncCommand(async () => 
                {
                    var result = await Mvx.IoCProvider.Resolve<IDialogService>().ShowPopup(new DescriptionViewModel(Title, Description));
                });
        }
    }
}
