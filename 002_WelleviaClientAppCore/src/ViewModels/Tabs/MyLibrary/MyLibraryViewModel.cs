using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Infrastructure.Caching;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.Models.Settings;
using Wellevia.ClientApp.Core.OfflineManagement.Enums;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.MyLibrary;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Content;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Wellevia.Shared.FilterOptionsV2;

namespace Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary
{
    public partial class MyLibraryViewModel : MvxViewModel<NavLink>
    {
        private readonly IMvxNavigationService                _mvxNavigationService;
        private readonly IMyLibraryMenuItemProvider           _myLibraryMenuItemProvider;
        private readonly IDialogService                       _dialogService;
        private readonly IPlatformInvoke<IMyLibraryApi>       _myLibraryApi;
        private readonly IPlaylistService                     _playlistService;
        private readonly IContentViewModelFactory             _contentViewModelFactory;
        private readonly IMvxPictureChooserTask               _pictureChooserTask;
        private readonly IDorvoliaStoreItemService                 _dorvoliaItemService;
        private readonly IMvxMessenger                        _messenger;
        private readonly IUserProfileManager                  _userProfileManager;
        private readonly IValidator                           _validator;
        private readonly IDefaultImagesProvider               _defaultImagesProvider;
        private readonly IUISettingsAccessorService           _uiSettingsAccessorService;
        private readonly IMvxLog                              _log;
        private readonly IUploadService                       _uploadService;
        private readonly ITutorialPopupService                _tutorialPopupService;
        private readonly IDynamicSeatsService                 _dynamicSeatsService;
        private readonly ITokenStorage                        _tokenStorage;
        private          LocalUserProfile                     _localUserProfile;
        private          byte[]                               _userSelectedAvatar;
        private          string                               _fullName;
        private          string                               _instrumentsDescription;
        private          string                               _selfDescription;
        private          string                               _userAvatar;
        private          string                               _stripListTitle;
        private          string                               _validationMessage;
        private          bool                                 _isEditMode;
        private          bool                                 _isImagePickerOpened;
        private          bool                                 _isOnline;
        private          bool                                 _isRegistered;
        private          bool                                 _isHelpVisible;
        private          ContextMenuViewModel                 _contextMenu;
        private          List<MvxSubscriptionToken>           _subscriptionTokens;
        private          LibraryStripMode                     _libraryStripMode;
        private          NavLink                              _contentStripNavLink;
        private          bool                                 _hasStripItems;
        private          bool                                 _isStripViewAllVisible;
        private          bool                                 _isNewUploadButtonVisible;
        private          bool                                 _isNewPlaylistButtonVisible;
        private          bool                                 _isSkeletonsVisible;
        private          bool                                 _isAutoProfile;

        public MyLibraryViewModel(IMvxNavigationService mvxNavigationService,
                                  IMyLibraryMenuItemProvider myLibraryMenuItemProvider,
                                  IDialogService dialogService,
                                  IMvxLogProvider logProvider,
                                  IPlatformInvoke<IMyLibraryApi> myLibraryApi,
                                  IPlaylistService playlistService,
                                  IContentViewModelFactory contentViewModelFactory,
                                  IMvxPictureChooserTask pictureChooserTask,
                                  IDorvoliaStoreItemService dorvoliaItemService,
                                  IMvxMessenger messenger,
                                  IUserProfileManager userProfileManager,
                                  IValidator validator,
                                  IDefaultImagesProvider defaultImagesProvider,
                                  IRibbonViewModel ribbonModel,
                                  IUISettingsAccessorService uiSettingsAccessorService,
                                  IUploadService uploadService,
                                  ITutorialPopupService tutorialPopupService,
                                  IDynamicSeatsService dynamicSeatsService,
                                  ITokenStorage tokenStorage)
        {
            _mvxNavigationService        = mvxNavigationService;
            _myLibraryMenuItemProvider   = myLibraryMenuItemProvider;
            _dialogService               = dialogService;
            _myLibraryApi                = myLibraryApi;
            _playlistService             = playlistService;
            _contentViewModelFactory     = contentViewModelFactory;
            _pictureChooserTask          = pictureChooserTask;
            _dorvoliaItemService              = dorvoliaItemService;
            _messenger                   = messenger;
            _userProfileManager          = userProfileManager;
            _validator                   = validator;
            _defaultImagesProvider       = defaultImagesProvider;
            RibbonModel                  = ribbonModel;
            _uiSettingsAccessorService   = uiSettingsAccessorService;
            _log                         = logProvider.GetLogFor<MyLibraryViewModel>();
            _uploadService               = uploadService;
            _tutorialPopupService        = tutorialPopupService;
            _dynamicSeatsService         = dynamicSeatsService;
            _tokenStorage                = tokenStorage;
            OfflineStateViewModel        = new OfflineStateViewModel(Section.MyLibrary);
            UploadMusicCommand           = new MvxAsyncCommand(OnCreateNewUpload);
            NewPlaylistCommand           = new MvxAsyncCommand(OnCreatePlaylistCommand);
            AlreadyHaveAnAccountCommand  = new MvxAsyncCommand(OnAlreadyHaveAnAccountCommand);
            LetsGetStartedCommand        = new MvxAsyncCommand(OnLetsGetStartedCommand);
            AutoProfileSignUpCommand     = new MvxAsyncCommand(OnAutoProfileRegistrationCommand);
            AutoProfileLoginCommand      = new MvxAsyncCommand(AutoProfileLoginRegistrationCommand);
            ViewAllStripItemsCommand     = new MvxAsyncCommand(OnContentStripItemsCommand);
            EditProfileComand            = new MvxAsyncCommand(HandleUserProfileChange);
            FinishEditingCommand         = new MvxAsyncCommand(SaveUserProfile);
            CancelEditingCommand         = new MvxAsyncCommand(CancelUserProfileEdit);
            EditUserAvatarCommand        = new MvxAsyncCommand(TakeAPictureAsync);
            ShowContextMenuCommand       = new MvxAsyncCommand<object>(OnShowContextMenuCommand);
            HelpCommand                  = new MvxAsyncCommand(OnHelpCommand);
        }

        public IMvxAsyncCommand UploadMusicCommand { get; }

        public IMvxAsyncCommand NewPlaylistCommand { get; }

        public IMvxAsyncCommand AlreadyHaveAnAccountCommand { get; }

        public IMvxAsyncCommand LetsGetStartedCommand { get; }

        public IMvxAsyncCommand AutoProfileSignUpCommand { get; }
        public IMvxAsyncCommand AutoProfileLoginCommand { get; }

        public IMvxAsyncCommand ViewAllStripItemsCommand { get; }
        public IMvxAsyncCommand EditProfileComand { get; }

        public IMvxAsyncCommand FinishEditingCommand { get; }

        public IMvxAsyncCommand CancelEditingCommand { get; }

        public IMvxAsyncCommand EditUserAvatarCommand { get; }

        public IMvxAsyncCommand HelpCommand { get; }

        public MvxAsyncCommand<object> ShowContextMenuCommand { get; set; }

        public string MusicianLbl       => AppResources.Musician.ToUpperInvariant();
        public string UploadMusicLabel  => AppResources.Local_Scores;
        public string NewPlaylistlabel  => AppResources.NewPlaylist;

        /// <summary>
        /// The pattern allows digits, whitespace and '*' around letters but needs at least one
        /// letter. For example, "2Pac" passes and "123" fails.
        /// </summary>
        [RequiredValidation("NameIsRequired", MessageSeverity.Error, Order = 1)]
        [RegexValidation("NameAlphaRequired", "^([\\d\\s*]*(\\p{L})+[\\d\\s*]*)+$", MessageSeverity.Error, Order = 2)]
        [StringLengthValidation(1, 250, "NameLengthValidation", MessageSeverity.Error, Order = 3)]
        public string FullName
        {
            get => _fullName;
            set => SetProperty(ref _fullName, value);
        }

        public string InstrumentsDescription
        {
            get => _instrumentsDescription;
            set => SetProperty(ref _instrumentsDescription, value);
        }

        public string SelfDescription
        {
            get => _selfDescription;
            set => SetProperty(ref _selfDescription, value);
        }

        public string UserAvatar
        {
            get => _userAvatar;
            set => SetProperty(ref _userAvatar, value);
        }

        public bool IsImagePickerOpened
        {
            get => _isImagePickerOpened;
            set => SetProperty(ref _isImagePickerOpened, value);
        }

        public bool IsEditMode
        {
            get => _isEditMode;
            set => SetProperty(ref _isEditMode, value);
        }

        public string StripListTitle
        {
            get => _stripListTitle;
            set => SetProperty(ref _stripListTitle, value);
        }

        public bool IsRegistered
        {
            get => _isRegistered;
            set => SetProperty(ref _isRegistered, value);
        }

        public ContextMenuViewModel ContextMenu
        {
            get => _contextMenu;
            set => SetProperty(ref _contextMenu, value);
        }

        public bool IsOnline
        {
            get => _isOnline;
            set => SetProperty(ref _isOnline, value);
        }

        public OfflineStateViewModel OfflineStateViewModel { get; }

        public string ValidationMessage
        {
            get => _validationMessage;
            set => SetProperty(ref _validationMessage, value);
        }

        public MvxObservableCollectionEx<MyLibraryMenuItem> MyLibraryMenuItems { get; set; }

        public MvxObservableCollectionEx<ContentItemViewModel> StripItemModels { get; set; }

        public bool HasStripItems
        {
            get => _hasStripItems;
            set => SetProperty(ref _hasStripItems, value);
        }

        public bool IsStripViewAllVisible
        {
            get => _isStripViewAllVisible;
            set => SetProperty(ref _isStripViewAllVisible, value);
        }

        public bool IsNewUploadButtonVisible
        {
            get => _isNewUploadButtonVisible;
            set => SetProperty(ref _isNewUploadButtonVisible, value);
        }

        public bool IsNewPlaylistButtonVisible
        {
            get => _isNewPlaylistButtonVisible;
            set => SetProperty(ref _isNewPlaylistButtonVisible, value);
        }

        public bool IsSkeletonsVisible
        {
            get => _isSkeletonsVisible;
            set => SetProperty(ref _isSkeletonsVisible, value);
        }

        public IRibbonViewModel RibbonModel { get; set; }

        public bool IsHelpVisible
        {
            get => _isHelpVisible;
            set
            {
                // A change is raised on every set, even when the value is unchanged. OnHelpCommand
                // relies on this.
                _isHelpVisible = value;
                RaisePropertyChanged(nameof(IsHelpVisible));
            }
        }

        public bool IsAutoProfile
        {
            get => _isAutoProfile;
            set
            {
                _isAutoProfile = value;
                RaisePropertyChanged(nameof(IsAutoProfile));
            }
        }

        /// <summary>
        /// This is async void, so any exception has to be caught here. Nothing else can observe it.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            try
            {
                // Subscriptions are created on every appearance and disposed in ViewDisappearing,
                // so messages are handled only while the view is visible.
                SubscribeToEvents();
                HasStripItems                      = false;
                IsStripViewAllVisible              = false;
                IsSkeletonsVisible                 = true;
                InstrumentsDescription             = AppResources.MyInstruments;
                IsHelpVisible                      = _tutorialPopupService.ShouldDisplayMyLibraryPopup;
                IsEditMode                         = false;
                IsRegistered                       = _userProfileManager.LoggedIn;
                IsOnline                           = OfflineManager.Instance.IsOnline;
                OfflineStateViewModel.IsOverlayVisible = false;
                // GetUserProfile is not awaited. Its first step blocks on the profile lookup, so
                // _localUserProfile is already set before LoadProfile runs.
                GetUserProfile();
                LoadProfile();
                FillMenuItems();
                // The continuation must come back on the UI context, because
                // RibbonModel.Initialize runs after it.
                await SetContentStripItems().ConfigureAwait(true);
                RibbonModel.Initialize();
            }
            catch (Exception exception)
            {
                _log.ErrorException("OnAppearing error", exception);
            }
        }

        public override void ViewDisappearing()
        {
            Unsubscribe();
        }

        public override void Prepare(NavLink navLink)
        {
        }

        private async Task OnShowContextMenuCommand(object objectParam)
        {
            // The previous items are cleared before the menu is shown with the fixed Tutorial,
            // Support and Settings entries.
            ContextMenu.ContextItems = null;
            var isLiveMode    = await _uiSettingsAccessorService.GetValue<bool>(UISettingType.LiveMode);
            var isAutoLogout  = await _uiSettingsAccessorService.GetValue<bool>(UISettingType.AutoLogout);
            var isUserLoggedIn = _userProfileManager.LoggedIn;
            await ContextMenu.ShowContextMenuAsync(new[]
            {
                ContextMenuItemType.Tutorial,
                ContextMenuItemType.Support,
                ContextMenuItemType.Settings
            }).ConfigureAwait(true);
        }

        private void OnUISettingsChanged(object sender, IDictionary<UISettingType, UISettingValue> e)
        {
        }

        private void OnAfterNavigate(object sender, IMvxNavigateEventArgs e)
        {
        }

        /// <summary>
        /// MvxMessenger keeps subscriptions only as long as their tokens are referenced. That is
        /// why this list holds them for the lifetime of the view.
        /// </summary>
        private void SubscribeToEvents()
        {
            _subscriptionTokens = new List<MvxSubscriptionToken>
            {
                _messenger.Subscribe<UploadsChangedMessage>(UploadChangeHandler),
                _messenger.Subscribe<OfflineItemChangedMessage>(OnOfflineItemChanged),
                _messenger.Subscribe<InstrumentationChangedMessage>((a) => ReloadMenuItems()),
                _messenger.Subscribe<MusicianChangedMessage>((a) =>
                {
                    InstrumentsDescription = AppResources.MyInstruments;
                }),
                _messenger.Subscribe<ScoreFavoriteChanged>((x) => ReloadStripWhenNeeded(x.NavLinkType))
            }.ToList();
        }

        private void Unsubscribe()
        {
            // Disposing a token removes its subscription. The list is rebuilt on the next
            // ViewAppearing.
            _subscriptionTokens.ForEach(x => x.Dispose());
        }

        private async void OnOfflineItemChanged(OfflineItemChangedMessage message)
        {
            var assetTypes    = new[] { AssetType.Score, AssetType.Document };
            var changedStatus = new[] { ItemOfflineStatus.Removed, ItemOfflineStatus.Unknown, ItemOfflineStatus.Offline };

            // React only when the message carries a Removed, Unknown or Offline status and at
            // least one changed item is a Score or Document asset. Any other offline change leaves
            // the strip as it is.
            if (changedStatus.None(i => message.Status.Exists(s => s == i))                   ||
                assetTypes.None(i => message.Items.OfType<GenericAsset>().Any(a => a.AssetType == i)))
                return;

            // Both strips are read with the default arguments, so isOnline is false and the items
            // come from offline content, not from the API.
            var (uploadsStrip, _, _) = await GetUploadsStripItems();
            var (playlistsStrip, _, _) = await GetPlaylistsStripItems();

            // A plain Removed or Offline change is ignored unless one of the strips still holds an
            // item marked Offline. An Unknown status always goes on to refresh.
            if (message.Status.Exists(s => s == ItemOfflineStatus.Unknown) == false                      &&
                (uploadsStrip.None(o => o.OfflineStatus    == ItemOfflineStatus.Offline) &&
                 playlistsStrip.None(o => o.OfflineStatus  == ItemOfflineStatus.Offline)))
                return;

            // None falls back to the uploads strip and Stack to the playlists strip. This matches
            // how SetContentStripItems records the mode.
            switch (_libraryStripMode)
            {
                case LibraryStripMode.None:
                case LibraryStripMode.Uploads:
                {
                    ApplyStripItemsList(uploadsStrip);
                    break;
                }
                case LibraryStripMode.Stack:
                case LibraryStripMode.Playlists:
                {
                    ApplyStripItemsList(playlistsStrip);
                    break;
                }
            }
        }

        private void LoadProfile()
        {
            if (_userProfileManager.LoggedIn)
            {
                // This blocks the calling thread until the profile has been fetched and updated.
                _localUserProfile = _userProfileManager.FetchAndUpdateProfileAsync().GetAwaiter().GetResult();
                IsRegistered      = true;
            }
            else
            {
                IsRegistered = false;
            }
        }

        private void SetFloatingButtonsVisibility()
        {
            // Both floating buttons are always hidden here, whatever the mode.
            IsNewUploadButtonVisible   = false;
            IsNewPlaylistButtonVisible = false;
        }

        private void FillMenuItems()
        {
            // A copy of the current strip items is passed. While StripItemModels is still null, an
            // empty sequence is passed instead.
            var menuItems = _myLibraryMenuItemProvider
                            .GetMenuItemsAsync(_localUserProfile, IsOnline, new List<ContentItemViewModel>()
                                                                            .Concat(StripItemModels ?? Enumerable.Empty<ContentItemViewModel>()))
                            .GetAwaiter().GetResult();

            MyLibraryMenuItems = new MvxObservableCollectionEx<MyLibraryMenuItem>(menuItems);
        }

        private void UploadChangeHandler(UploadsChangedMessage message)
        {
            ReloadStripWhenNeeded(LibraryStripMode.Uploads);
        }

        private async Task GetUserProfile()
        {
            // This is a synchronous wait on the cached profile lookup.
            _localUserProfile = _userProfileManager.GetCurrentUserInformationAsync().GetAwaiter().GetResult();

            // With no cached profile but a signed-in user, a fetch is triggered. IsRegistered is
            // left unchanged on this branch.
            if (_localUserProfile == null && _userProfileManager.LoggedIn)
            {
                await _userProfileManager.FetchAndUpdateProfileAsync();
            }
            else
            {
                var userInfo = _localUserProfile?.GetUserInformation();
                // Without a user-information entry the view is shown as unregistered, even if a
                // profile object exists.
                IsRegistered = userInfo != null;
            }
        }

        private async Task OnHelpCommand()
        {
            try
            {
                // The new state is the inverse of the current one. The backing field is forced to
                // true first, so the setter below always raises a change. The toggled value is
                // what gets persisted for the MyLibrary section.
                var tutorialState       = !_isHelpVisible;
                _isHelpVisible          = true;
                IsHelpVisible           = tutorialState;
                _tutorialPopupService.SaveAppInstallationTutorialVisibilityState(TutorialsSection.MyLibrary, _isHelpVisible);

                var tasks = new List<Task>
                {
                    SetContentStripItems()
                };
                // The profile and menu are reloaded only for signed-in users. The strip refresh
                // above already returns early for everyone else.
                if (_userProfileManager.LoggedIn)
                {
                    SetFloatingButtonsVisibility();
                    LoadProfile();
                    FillMenuItems();
                }

                // The message carries HelpCommand so the receiver can invoke the same toggle.
                _messenger.Publish(new ShowTutorialMessage(this, HelpCommand));

                await Task.WhenAll(tasks);
            }
            catch (Exception exception)
            {
                _log.ErrorException($"Show/Hide Tutorials button error: {exception.Message}", exception);
            }
        }

        private async Task AutoProfileLoginRegistrationCommand()
        {
            // The stored token is looked up by this key. A missing entry passes a null access
            // token to RecoverAccount.
            var ersatzTokenData = await _tokenStorage.RetrieveExtraandTokenInMemory("ersatz1");
            await _userProfileManager.RecoverAccount(ersatzTokenData?.AccessToken);

            await OnLetsGetStartedCommand();
        }

        private async Task OnAutoProfileRegistrationCommand()
        {
            await _mvxNavigationService.Navigate<NewAccountViewModel, AutoProfileNavLink>(new AutoProfileNavLink()
            {
                Title = AppResources.NewAccount
            });

            // This is a workaround to fix taskbar colors
            if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                _mvxNavigationService.NavigateAsHomePage<MyLibraryTabsPageViewModel, NavLink>(new NavLink());
        }

        private async Task OnLetsGetStartedCommand()
        {
            IsRegistered = true;

            var localUserProfile = await _userProfileManager.GetCurrentUserInformationAsync();
            // If no profile is returned, the one already held is kept rather than cleared.
            _localUserProfile = localUserProfile ?? _localUserProfile;
            var tryGetMusicianType = _localUserProfile?.GetUserInformation() as UserMusician;
            var tryGetEnthousiast  = _localUserProfile?.GetUserInformation() as UserEnthusiast;

            bool isNewAccount = _localUserProfile.IsFirstAccountCreation();
            if (isNewAccount)
            {
                NavLink navLink;
                // A new musician with no instruments is sent to the instrument picker, and a new
                // enthusiast to genre selection. A new musician who already has instruments is not
                // redirected.
                if (tryGetMusicianType != null && tryGetMusicianType.Instruments.NullOrEmpty())
                {
                    navLink = new PickMyInstrumentNavLink { StringUserInfoType = UserMusician.EntityName };
                    await _mvxNavigationService.Navigate<PickMyInstrumentViewModel, PickMyInstrumentNavLink>((PickMyInstrumentNavLink) navLink);
                }
                else if (tryGetEnthousiast != null)
                {
                    navLink = new MusicGenresNavLink { StringUserInfoType = UserEnthusiast.EntityName };
                    await _mvxNavigationService.Navigate<MusicGenresViewModel, MusicGenresNavLink>((MusicGenresNavLink) navLink);
                }
            }

            // This is a workaround to fix taskbar colors
            if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                _mvxNavigationService.NavigateAsHomePage<MyLibraryTabsPageViewModel, NavLink>(new NavLink());
        }

        private async Task OnAlreadyHaveAnAccountCommand()
        {
            await _mvxNavigationService.Navigate<SignInViewModel, NavLink>(new NavLink
            {
                Title = AppResources.MyLibrary
            });
        }

        private Task OnCreateNewUpload()
        {
            try
            {
                // Arguments are the maximum pixel dimension (1024) and the JPEG quality percent
                // (80). The empty callback means a cancelled choice does nothing.
                _pictureChooserTask.ChoosePictureFromLibrary(1024, 80, OnDocumentUpload, () => { });
            }
            catch (Exception e)
            {
                _log.ErrorException($"OnCreateNewUpload {e.Message}", e);
            }

            return Task.CompletedTask;
        }

        private async void OnDocumentUpload(Stream s)
        {
            if (s == null)
                return;

            // The loading indicator is disposed when the method exits, on success, on early return
            // and on error alike.
            using var _ = await _dialogService.ShowLoadingIndicator();

            try
            {
                // Only a FileStream exposes a path name. Any other stream type ends in the return
                // below without uploading.
                var foo    = s as FileStream;
                // The last path segment is the file name and the remainder is the folder. For
                // example, "/data/x/score.pdf" gives the file "score.pdf" and the folder
                // "/data/x/".
                var file   = foo?.Name?.Split('/');
                var folder = foo?.Name?.Replace(file?[file.Length - 1], "");

                if (foo == null || string.IsNullOrWhiteSpace(foo.Name))
                    return;

                using (var memoryStream = new MemoryStream())
                {
                    // The whole document is buffered in memory, because the upload takes a byte
                    // array.
                    await s.CopyToAsync(memoryStream);
                    await _uploadService.UploadDocument(file.Last(),
                                                        folder,
                                                        memoryStream.ToArray(),
                                                        true,
                                                        false);
                }
                await _mvxNavigationService.Navigate<MyLibraryViewModel, NavLink>(new NavLink
                {
                    Title = AppResources.MyLibrary
                });
            }
            catch (InvalidUploadException ex)
            {
                // Upload rejections are logged at Info level and shown with the exception's own
                // title. Other failures get the generic error title.
                _log.Info($"{nameof(OnCreateNewUpload)} {ex.Title} - {ex.Message}", ex);

                _dialogService.Alert(ex.Message, ex.Title, AppResources.Ok);
            }
            catch (Exception e)
            {
                _log.ErrorException($"{nameof(OnCreateNewUpload)} {e.Message}", e);

                _dialogService.Alert(e.Message, AppResources.Error, AppResources.Ok);
            }
        }

        private async Task OnContentStripItemsCommand()
        {
            // The strip refresh is started without waiting, so navigation below is not delayed by
            // it.
            _ = SetContentStripItems();

            var section = Section.None;
            var style   = ContentStripStyles.Portrait;
            var title   = string.Empty;

            // Only the Uploads and Playlists modes lead to the full list. None and Stack return
            // without navigating.
            switch (_libraryStripMode)
            {
                case LibraryStripMode.Uploads:
                {
                    section = Section.MyUploads;
                    style     = ContentStripStyles.Portrait;
                    _dynamicSeatsService.RequestAccess(Section.MyUploads, SourceContext.Self);
                    title = AppResources.Local_Scores;
                    break;
                }
                case LibraryStripMode.Playlists:
                {
                    section = Section.MyPlaylists;
                    style     = ContentStripStyles.Landscape;
                    _dynamicSeatsService.RequestAccess(Section.MyPlaylists, SourceContext.Self);
                    title = AppResources.MyPlaylists;
                    break;
                }
                default:
                    return;
            }

            await _mvxNavigationService.Navigate<DorvoliaStoreItemListViewModel, NavLink>(new ContentStripNavLink()
            {
                Section = section,
                Style   = style,
                Title = title
            });
        }

        private async Task HandleUserProfileChange()
        {
            IsEditMode = true;
            ViewLoadEntities();

            var navLink = new UserInformationNavLink()
            {
                ValidationMessage = ValidationMessage,
                FullName          = FullName,
                UserImageData     = _userSelectedAvatar
            };

            if (_localUserProfile.IsMusician())
            {
                navLink.StringUserInfoType = UserMusician.EntityName;
                navLink.UniqueSelection    = _dorvoliaItemService.Instruments.Where(a => a.IsUniqueSelection).Select(i => i.Id).ToList();
            }
            else
            {
                navLink.StringUserInfoType = UserEnthusiast.EntityName;
                navLink.UniqueSelection    = _dorvoliaItemService.Genres.Where(a => a.IsUniqueSelection).Select(i => i.Id).ToList();
            }
            await _mvxNavigationService.Navigate<UserInformationViewModel, UserInformationNavLink>(navLink);
        }

        private void ViewLoadEntities()
        {
            if (_localUserProfile.IsMusician())
                _localUserProfile.SelectInstruments
                                 .ForEach(i => i.IsSelected = true);
            else
                _localUserProfile.SelectGenres
                                 .ForEach(i => i.IsSelected = true);
        }

        private async Task SaveUserProfile(CancellationToken cancellationToken = default)
        {
            FullName = FullName?.Trim();
            SelfDescription = SelfDescription?.Trim();

            // This applies the FullName attributes in order: the name is required, must contain at
            // least one letter, and must be 1 to 250 characters long.
            var nameValidationResult = _validator.IsValid(this, nameof(FullName));
            if (nameValidationResult.IsValid == false)
            {
                // On a failed check the name is rewritten as "First Last" and the message is
                // shown. Nothing is saved, and edit mode stays on.
                var name = new Name(FullName);
                FullName          = $"{name.First} {name.Last}";
                ValidationMessage = AppResources.NameDoesNotRespectRequirementsMessage;
                return;
            }

            // The profile object is changed in place before the API call, so a failed update still
            // leaves the edited values in memory.
            _localUserProfile.FullName = FullName;
            _localUserProfile.Description = SelfDescription;
            if (_userSelectedAvatar != null)
            {
                // The avatar is uploaded only when one was picked, and before the profile details
                // are sent.
                var imageResult = await _myLibraryApi.Execute(a => a.UploadUserProfileImage(CreateFileUploadRequest(_userSelectedAvatar)));
            }

            using var _ = await _dialogService.ShowLoadingIndicator();

            var request = new UserProfileAdditionalInfoRequest
            {
                BusinessType  = _localUserProfile.GetUserInformation().BusinessType,
                Facebook      = _localUserProfile.Facebook,
                Instagram     = _localUserProfile.Instagram,
                FullName      = _localUserProfile.FullName,
                Youtube       = _localUserProfile.Youtube,
                Description   = _localUserProfile.Description,
                InboxDisabled = _localUserProfile.InboxDisabled
            };

            var result = await _myLibraryApi.Execute(a => a.UpdateProfileInformation(request), false);

            // A null result means the update did not go through. Edit mode and the buttons are
            // left as they are.
            if (result == null)
            {
                return;
            }

            await _userProfileManager.FetchAndUpdateProfileAsync();

            // The commands pass no token, so this normally sets IsEditMode to false. It stays true
            // only when the token was cancelled.
            IsEditMode = cancellationToken.IsCancellationRequested;

            SetFloatingButtonsVisibility();
        }

        private async Task CancelUserProfileEdit(CancellationToken cancellationToken = default)
        {
            // The same rule as in SaveUserProfile applies: without a cancelled token, edit mode is
            // left.
            IsEditMode = cancellationToken.IsCancellationRequested;

            var localUserProfile = await _userProfileManager.GetCurrentUserInformationAsync();
            // The saved profile replaces the edited copy, dropping unsaved changes. A null lookup
            // keeps the current one.
            _localUserProfile = localUserProfile ?? _localUserProfile;
            SetFloatingButtonsVisibility();
        }

        private async Task TakeAPictureAsync()
        {
            var cts = new CancellationTokenSource();
            // The file picker is cancelled after 30 seconds.
            cts.CancelAfter(TimeSpan.FromSeconds(30));

            var docFilePath = await _dialogService.OpenFilePicker(".jpg,.jpeg,.png,.svg", cts.Token);

            // A null path means the user closed the picker, so the current avatar is kept.
            if (docFilePath == null) return;

            _userSelectedAvatar = await _uploadService.GetBytesFromFile(docFilePath);

            String base64                        = _uploadService.GetBase64File(_userSelectedAvatar);
            // An empty encoding leaves the previous avatar in place.
            if (base64.Length > 0) UserAvatar    = base64;
            // The change is raised even when UserAvatar was not reassigned.
            RaisePropertyChanged(nameof(UserAvatar));
        }

        private FileUploadRequest CreateFileUploadRequest(byte[] fileBytes)
        {
            // The form part is named after FileUploadRequest.File, so the server receives it under
            // that field name.
            var contentFile = new MultipartFormDataContent { { new StreamContent(new MemoryStream(fileBytes)), nameof(FileUploadRequest.File), AppResources.UploadFilesPicture } };

            return new FileUploadRequest
            {
                File    = contentFile,
                Section = FileUploadSection.UserProfile
            };
        }

        private async Task ReloadStripWhenNeeded(LibraryStripMode mode)
        {
            // Messages for the strip type that is not on display are dropped. For example, an
            // uploads change while playlists are shown causes no reload.
            if (mode != _libraryStripMode)
                return;

            await SetContentStripItems();
        }

        private async Task ReloadMenuItems()
        {
            var (uploadsStrip, _, _) = await GetUploadsStripItems();
            var (playlistsStrip, _, _) = await GetPlaylistsStripItems();

            FillMenuItems();

            switch (_libraryStripMode)
            {
                case LibraryStripMode.Uploads:
                {
                    ApplyStripItemsList(uploadsStrip);
                    break;
                }
                case LibraryStripMode.Playlists:
                case LibraryStripMode.Stack:
                {
                    ApplyStripItemsList(playlistsStrip);
                    break;
                }
            }
        }

        private async Task OnCreatePlaylistCommand()
        {
            IsNewPlaylistButtonVisible = false;

            try
            {
                // The backing field is written directly, so no property change is raised for this
                // prompt text.
                _validationMessage =
                    AppResources.PlaylistName + ":\n\n" + AppResources.PlaylistNameMessage + "\n(" + AppResources.MinimumOfThreeLetters + ")";

                var (value, playlistName) =
                    await _dialogService.CreatePromptDialog(AppResources.CreateNewPlaylist, _validationMessage);

                // A false value means the prompt was dismissed.
                if (!value)
                {
                    //Don't create anything - user selected cancel
                    SetFloatingButtonsVisibility();
                    return;
                }

                // Only non-blank names are trimmed. A blank name is passed on unchanged for
                // CreatePlaylist to judge.
                if (!string.IsNullOrWhiteSpace(playlistName))
                {
                    playlistName = playlistName.Trim();
                }

                using var _ = await _dialogService.ShowLoadingIndicator();

                var response = await _playlistService.CreatePlaylist(playlistName);
                if (response.Item1 == false)
                {
                    //Playlist Failed the filter
                    await _dialogService.Alert(AppResources.PlaylistNameMessage,
                                               AppResources.PlaylistNameHeader,
                                               AppResources.Ok).ConfigureAwait(true);

                    SetFloatingButtonsVisibility();
                    return;
                }

                await _mvxNavigationService.Navigate<EditPlaylistViewModel, LibraryPlaylistsNavLink>(new LibraryPlaylistsNavLink
                {
                    Playlist = response.Item2
                });
                // The prompt text is cleared only after a playlist was created.
                _validationMessage = null;
                return;
            }
            catch (ValidationException exc)
            {
                //show dialog
                await _dialogService.Alert(exc.Message,
                                           AppResources.Error,
                                           AppResources.Ok);
            }

            // This is reached only after a ValidationException, because every other path returns
            // earlier.
            SetFloatingButtonsVisibility();
        }

        private async Task SetContentStripItems()
        {
            // This is reset before loading, so it stays false when the user is signed out or the
            // load throws.
            IsStripViewAllVisible = false;
            ContentStripNavLink contentStripNavLink = null;

            try
            {
                // Signed-out users get no strip. The finally block still clears the skeletons.
                if (_userProfileManager.LoggedIn == false)
                    return;

                var (models, newLibraryStripMode, newStripNavLink) = await GetStripItemsAndType(IsOnline);

                // The chosen mode is stored because ReloadStripWhenNeeded, ReloadMenuItems,
                // OnOfflineItemChanged and OnContentStripItemsCommand all branch on it.
                _libraryStripMode     = newLibraryStripMode;
                _contentStripNavLink  = newStripNavLink;
                StripListTitle        = _contentStripNavLink?.Title;
                IsStripViewAllVisible = _contentStripNavLink != null;
                HasStripItems         = models?.Any() == true;
                ApplyStripItemsList(models);
            }
            catch (PlatformInvokeException ex)
            {
                _log.ErrorException("Failed to load content strip items " + contentStripNavLink?.Section, ex);
            }
            finally
            {
                // This runs on every exit path, including the signed-out return and a failed load,
                // so the skeleton placeholders never stay on screen.
                IsSkeletonsVisible = false;
            }
        }

        private void ApplyStripItemsList(IEnumerable<ContentItemViewModel> models)
        {
            // This is a reference check. Passing the same instance as StripItemModels is a no-op.
            if (Equals(models, StripItemModels))
                return;

            if (StripItemModels == null)
            {
                // On first use the collection is created instead of synchronized. A null model
                // list becomes an empty collection rather than a null binding.
                StripItemModels = new MvxObservableCollectionEx<ContentItemViewModel>(models ?? new List<ContentItemViewModel>());
                return;
            }

            // Items are matched by Id, so entries already bound in the view are kept and only
            // additions, removals and moves are applied.
            StripItemModels.SynchronizeWith(models ?? new List<ContentItemViewModel>(),
                                            (existing, updated) => existing.Id == updated.Id);
        }

        private async Task<(IEnumerable<ContentItemViewModel>, LibraryStripMode, ContentStripNavLink)> GetStripItemsAndType(bool isOnline)
        {
            IsSkeletonsVisible = true;
            try
            {
                // GetInstrumentFilter returns null for users without instruments, so the list then
                // holds a single null entry.
                var userFilter = new AppFilter()
                {
                    DynamicFilters = new[] { await GetInstrumentFilter() }.ToList()
                };

                var uploadsFilter = new UploadsFilter()
                {
                    Folder = AppConstants.UploadsFolderName,
                    AssetType = AssetType.Score
                };

                var playlistsFilter = new PlaylistFilter()
                {
                    Title = AppConstants.PlaylistsFolderName,
                    AssetType = AssetType.Score
                };
                
                var (uploadsStrip, uploadsLibraryStripMode, uploadsStripNavLink)     = await GetUploadsStripItems(isOnline, uploadsFilter);
                var (playlistsStrip, playlistsLibraryStripMode, playlistsStripNavLink) = await GetPlaylistsStripItems(isOnline, playlistsFilter);

                var timestamp = DateTime.Now;
                var uploadsItemDates = uploadsStrip.Any() ? uploadsStrip.Select(i => i.Timestamp) : null;
                var playlistsItemDates = playlistsStrip.Any() ? playlistsStrip.Select(i => i.Timestamp) : null;

                // Uploads are shown only when NullOrEqualsMax names them and the uploads list is
                // not empty. In every other case the playlists tuple is returned, even when it is
                // empty too.
                return timestamp.NullOrEqualsMax(uploadsItemDates, playlistsItemDates) == MaxTimestamp.Uploads && uploadsStrip.Any()
                           ? (uploadsStrip, uploadsLibraryStripMode, uploadsStripNavLink)
                           : (playlistsStrip, playlistsLibraryStripMode, playlistsStripNavLink);
            }
            catch (PlatformInvokeException ex)
            {
                _log.ErrorException("Failed to load content strip items UploadsModel - PlaylistModel", ex);
            }
            finally
            {
                IsSkeletonsVisible = false;
            }
            // This point is reached only after a PlatformInvokeException. The caller then gets an
            // empty strip, mode None and no nav link, so "view all" stays hidden.
            return (Enumerable.Empty<ContentItemViewModel>(), LibraryStripMode.None, null);
        }

        private async Task<(IEnumerable<ContentItemViewModel>, LibraryStripMode, ContentStripNavLink)> GetUploadsStripItems(bool isOnline = false, UploadsFilter uploadsFilter = null)
        {
            IEnumerable<DorvoliaStoreItem> pageData;

            if (uploadsFilter == null)
            {
                // The default uploads filter matches titles that start with the folder prefix
                // followed by the uploads folder name, limited to scores.
                var folderFilter = new Filter(nameof(AssetModel.Title),
                                              $"{AppConstants.FolderPrefix}{AppConstants.UploadsFolderName}",
                                              Comparison.StartWith);

                var assetFilter = new Filter(nameof(AssetModel.AssetType), AssetType.Score);

                uploadsFilter = new UploadsFilter
                {
                    Title      = AppConstants.UploadsFolderName,
                    AssetTypes = new[] { folderFilter, assetFilter }
                };
            }

            if (isOnline == false)
            {
                pageData = await _dorvoliaItemService.GetOfflineContentAsync(Section.MyUploads, uploadsFilter);
            }
            else
            {
                var contentStrip = await _myLibraryApi.Execute(a => a.GetUploadContentStrip(uploadsFilter));
                pageData = await _dorvoliaItemService.FromUserContentStripModelAsync(contentStrip, Section.MyUploads);
            }

            // Uploads are ordered newest first by creation time before the strip models are built.
            var orderDorvoliaStoreItem = pageData.OrderByDescending(f => f.CreationTime).ToList() ;
            
            var models   = await OrderPlaylistStripItem(orderDorvoliaStoreItem, Section.MyUploads);
            // Each model gets a nav link for its kind: featured playlists open as a playlist,
            // anything else launches a score.
            var navlinks = models.Select(i => i is FeaturedPlaylistItemViewModel
                                                  ? (NavLink)new PlayListNavLink {Section = Section.MyUploads}
                                                  : new LaunchScoreNavLink {Section = Section.MyUploads});

            // Zip pairs each model with the nav link at the same position.
            var orderModels = models.Zip(navlinks, (content, link) => (content, link));
            return (models, LibraryStripMode.Uploads, new ContentStripNavLink
            {
                Section   = Section.MyUploads,
                Style     = ContentStripStyles.Portrait,
                Title     = AppResources.Local_Scores,
                Container = orderModels,
                Items     = new MvxObservableCollectionEx<ContentItemViewModel>(models)
            }); 
        }

        private async Task<(IEnumerable<ContentItemViewModel>, LibraryStripMode, ContentStripNavLink)> GetPlaylistsStripItems(bool isOnline = false, PlaylistFilter playlistFilter = null)
        {
            IEnumerable<DorvoliaStoreItem> pageData;

            if (playlistFilter == null)
            {
                playlistFilter = new PlaylistFilter
                {
                    Title      = AppConstants.PlaylistsFolderName,
                    AssetTypes = new[] { new Filter(nameof(AssetModel.AssetType), AssetType.Score), new Filter(nameof(AssetModel.AssetType), AssetType.Document) }
                };
            }

            if (isOnline == false)
            {
                // Offline playlists are read with the same filter that is sent online, which
                // covers Score and Document assets.
                pageData = await _dorvoliaItemService.GetOfflineContentAsync(Section.MyPlaylists, playlistFilter);
            }
            else
            {
                var playlistStrip = await _myLibraryApi.Execute(a => a.GetPlaylistTileStrip(playlistFilter));
                pageData = await _dorvoliaItemService.FromUserContentStripModelAsync(playlistStrip, Section.MyPlaylists);
            }

            var models     = await OrderPlaylistStripItem(pageData, Section.MyPlaylists);
            var navlinks = models.Select(i => i is FeaturedPlaylistItemViewModel
                                                  ? (NavLink) new PlayListNavLink {Section = Section.MyPlaylists}
                                                  : new LaunchScoreNavLink {Section = Section.MyPlaylists});

            var orderModels = models.Zip(navlinks, (content, link) => (content, link));
            return (models, LibraryStripMode.Playlists, new ContentStripNavLink
            {
                Section   = Section.MyPlaylists,
                Style     = ContentStripStyles.Landscape,
                Title     = AppResources.MyPlaylists,
                Container = orderModels,
                Items     = new MvxObservableCollectionEx<ContentItemViewModel>(models)
            });
        }


        private async Task<Filter> GetInstrumentFilter()
        {
            var instruments = await _userProfileManager.GetUserInformationAsync().ConfigureAwait(false);
            var ids         = (instruments as UserMusician)?.Instruments?.Select(i => i.Id).ToList();

            // Non-musicians and musicians with no instruments get no filter at all.
            if (ids == null || ids.Count <= 0)
            {
                return null;
            }

            // This matches items tagged with at least one of the user's instrument ids.
            return new Filter("InstrumentIds", ids, Comparison.AtLeastOne);
        }
    }
}
