using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PlaylistViewModel : PlaylistCommonViewModel
    {
        private readonly IUISettingsAccessorService _uiSettingsAccessorService;

        public string Followers => TranslationSource.Instance.GetText("followers");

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

        public IMvxCommand FollowCommand { get; private set; }
        public IMvxCommand Share { get; private set; }

        /// <summary>
        /// async void, so the caller never sees its exceptions. Share stays null until the store
        /// check completes, and it is only set for owners holding the playlist product.
        /// </summary>
        protected override async void OnOwnerSet()
        {
            // Order matters: SetupOwnerSettings runs after this and sets HoneyComb to false, so
            // HoneyComb always ends up false here.
            SetupPublicSettings();
            SetupOwnerSettings();
            FollowCommand = new MvxCommand(FollowCommandHandler);

            if (IsOwner)
            {
                var currentPlaylistElement = PlaylistModel;
                if (currentPlaylistElement != null)
                {
                    var canEdit = await this._inAppStoreService.HasProduct(currentPlaylistElement.PlaylistInApp, RefreshType.CacheElseLive);

                    // Only owned playlists can be edited.
                    if (canEdit)
                    {
                        Share = new MvxCommand(CreateInviteCommand);
                    }
                }
            }

        }

        public override void SetupLayout()
        {
            EditDetailsCommand = new MvxCommand(EditCommandHandler);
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
                        var canEdit = await this._inAppStoreService.HasProduct(currentPlaylistElement.PlaylistInApp, RefreshType.CacheElseLive);

                        // Only owned playlists can be edited.
                        SetProperty(ref _isManagable, canEdit, nameof(CanEdit));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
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
                var instruments = await this._instrumentLookupService.GetCachedInstumentsList();
                var data = new PlaylistEditViewModel()
                {
                    Genres = instruments,
                    Mode = PlaylistModel.Mode,
                    GenreTypes = PlaylistModel.GenreTypes,
                    Name = PlaylistModel.Name,
                    Description = PlaylistModel.Description
                };

                if (await _dialog.TriggerDialog(data))
                {
                    PlaylistUpdateState state = new PlaylistUpdateState() { GenreTypes = data.GenreTypes, Mode = data.Mode, Name = data.Name, Description = data.Description, ArtWorkUrl = data.ArtworkUrl, PlaylistId = this.PlaylistModel.Id };

                    // Update state of Playlist model
                    await this._libraryService.UpdatePlaylistState(state);
                }
            }
            catch (Exception ex) 
            {
                await ManageExcetionAsync(ex);
            }

        }

        #region Setup

        private void SetupOwnerSettings()
        {
            SetProperty(ref _honeyComb, false, nameof(HoneyComb));
        }

        [NotifyChanges(nameof(IsPublic))]
        [NotifyChanges(nameof(CanEdit))]
        private void SetupPublicSettings()
        {
            SetProperty(ref _honeyComb, PlaylistModel?.Mode == PlaylistMode.Public, nameof(HoneyComb));
        }

        #endregion

        void FollowCommandHandler()
        {
            ShowGenreBar = _uiSettingsAccessorService.GetPlaylistShowGenreBar();
        }

        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public MvxAsyncCommand ShowFullDescriptionCommand
        {
            get => new MvxAsyncCommand(async () => 
                {
                    var result = await _dialog.TriggerDialog(new DescriptionViewModel(Description));
                });
        }
    }
}
