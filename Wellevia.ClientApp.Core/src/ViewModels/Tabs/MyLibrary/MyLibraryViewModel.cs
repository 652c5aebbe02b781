/*
 * Runs the library and profile tab. On each appearance it subscribes to messages and connectivity,
 * loads the registered user's profile into the header fields, builds the tab menu and fills one
 * content strip with either uploads or playlists. The strip choice is stored in
 * `_libraryStripMode` and `_contentStripNavLink`; message, connectivity and view-all handlers read
 * them. Profile editing is a cycle: enter edit mode, optionally pick an avatar, then save or
 * cancel. Other commands start an upload from the picture library, create a playlist, or open a
 * context menu whose entries end in settings, support or logout. Subscriptions made in
 * `ViewAppearing` are undone in `ViewDisappearing`, so the two must stay paired.
 */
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
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.Models.Settings;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Menu;
using Wellevia.ClientApp.Core.Services.MyLibrary;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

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
        private readonly IKdaStoreItemService                 _dorvoliaItemService;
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
        /// <summary>
        /// The screen's working copy of the profile. Several methods refresh it from
        /// `_userProfileManager.Profile` but keep the old value when that is null.
        /// `SaveUserProfile` writes the name and description into it before the server update, and
        /// those values stay even if the update then fails.
        /// </summary>
        private          LocalUserProfile                     _localUserProfile;
        /// <summary>
        /// Bytes of the picture picked in edit mode, or null when none was picked. Entering or
        /// cancelling edit mode clears it. `SaveUserProfile` uploads a cover image only when it is
        /// non-null.
        /// </summary>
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
        private          MvxObservableCollectionEx<ContentItemViewModel> _stripItemModels;
        /// <summary>
        /// Replaced by each `SubscribeToEvents` call and disposed by `Unsubscribe`. Holding the
        /// tokens keeps the messenger subscriptions alive, because the messenger drops
        /// subscriptions whose tokens are collected.
        /// </summary>
        private          List<MvxSubscriptionToken>           _subscriptionTokens;
        /// <summary>
        /// Which strip is on screen. Only `SetContentStripItems` sets it, from the tuple that
        /// `GetStripItemsAndType` picks. The message handlers and the view-all command switch on
        /// it. Before the first load it holds the enum's default value.
        /// </summary>
        private          LibraryStripMode                     _libraryStripMode;
        /// <summary>
        /// Link of the shown strip. It is null after a failed load, which hides View All.
        /// </summary>
        private          NavLink                              _contentStripNavLink;
        private          bool                                 _hasStripItems;
        private          bool                                 _isStripViewAllVisible;
        private          bool                                 _isNewUploadButtonVisible;
        private          bool                                 _isNewPlaylistButtonVisible;
        private          bool                                 _isSkeletonsVisible;
        private          bool                                 _isAutoProfile;

        /// <summary>
        /// Stores the services, takes a logger typed to this class and binds each command to its
        /// private handler. No data is loaded here; loading starts in `ViewAppearing`.
        /// </summary>
        public MyLibraryViewModel(IMvxNavigationService mvxNavigationService,
                                  IMyLibraryMenuItemProvider myLibraryMenuItemProvider,
                                  IDialogService dialogService,
                                  IMvxLogProvider logProvider,
                                  IPlatformInvoke<IMyLibraryApi> myLibraryApi,
                                  IPlaylistService playlistService,
                                  IContentViewModelFactory contentViewModelFactory,
                                  IMvxPictureChooserTask pictureChooserTask,
                                  IKdaStoreItemService dorvoliaItemService,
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
            // The offline view is handed `SetContentStripItems` as its delegate, which is the same
            // strip reload the screen uses.
            OfflineStateViewModel        = new OfflineStateViewModel(SetContentStripItems);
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

        public string MusicianLbl       => AppResource.Musician.ToUpperInvariant();
        public string UploadMusicLabel  => AppResource.YourUploads;
        public string NewPlaylistlabel  => AppResource.NewPlaylist;

        /// <summary>
        /// Checked by `_validator.IsValid(this)` in `SaveUserProfile`, which then reads the error
        /// for `FullName`. The pattern allows leading digits, spaces or asterisks, then requires a
        /// letter, then allows letters, digits, spaces or asterisks. "Anna Berg" and "2 Anna" pass,
        /// "123" fails, and the length must be 1 to 250.
        /// </summary>
        [RequiredValidation("NameIsRequired", MessageSeverity.Error, Order = 1)]
        [RegexValidation("NameAlphaRequired", "^[\\d\\s*]*\\p{L}[\\p{L}\\d\\s*]*$", MessageSeverity.Error, Order = 2)]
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

        /// <summary>
        /// A plain property with no change notification. `FillMenuItems` swaps in a new collection
        /// and raises the change itself.
        /// </summary>
        public MvxObservableCollectionEx<MyLibraryMenuItem> MyLibraryMenuItems { get; set; }

        /// <summary>
        /// Created on the first `ApplyStripItemsList` call. After that the same instance is
        /// synchronized in place.
        /// </summary>
        public MvxObservableCollectionEx<ContentItemViewModel> StripItemModels
        {
            get => _stripItemModels;
            set => SetProperty(ref _stripItemModels, value);
        }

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

        /// <summary>
        /// Set true when the screen appears and while `GetStripItemsAndType` fetches. It is set
        /// false in the `finally` blocks of that method and of `SetContentStripItems`.
        /// </summary>
        public bool IsSkeletonsVisible
        {
            get => _isSkeletonsVisible;
            set => SetProperty(ref _isSkeletonsVisible, value);
        }

        public IRibbonViewModel RibbonModel { get; set; }

        /// <summary>
        /// Unlike the `SetProperty` setters, which raise only when the value changes, this setter
        /// raises `PropertyChanged` on every assignment, even of the same value.
        /// </summary>
        public bool IsHelpVisible
        {
            get => _isHelpVisible;
            set
            {
                _isHelpVisible = value;
                RaisePropertyChanged(nameof(IsHelpVisible));
            }
        }

        /// <summary>
        /// Raises on every assignment, like `IsHelpVisible`. `OnShowContextMenuCommand` passes it
        /// into the menu parameters.
        /// </summary>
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
        /// The method is `async void`, so every step sits inside the `try`. An exception is logged
        /// and the steps after it are skipped. Subscriptions come first so that changes during
        /// loading are seen. The strip flags are reset before the profile and strip loads refill
        /// them.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            try
            {
                SubscribeToEvents();
                HasStripItems                      = false;
                IsStripViewAllVisible              = false;
                IsSkeletonsVisible                 = true;
                InstrumentsDescription             = Localization.Default.GetText("MyInstruments");
                IsHelpVisible                      = false;
                IsEditMode                         = false;
                IsRegistered                       = _userProfileManager.IsRegistered;
                SetFloatingButtonsVisibility();
                // Connectivity is read once here. After that, `OnConnectivityChanged` keeps
                // `IsOnline` current, and `SetContentStripItems` uses the value to choose between
                // local and server lists.
                IsOnline                           = MvvmCross.Mvx.IoCProvider.Resolve<IConnectivitySettings>().IsConnected;
                GetUserProfile();
                // `LoadProfile` settles `IsRegistered` before `FillMenuItems`, which chooses the
                // menu items by that flag.
                await LoadProfile();
                FillMenuItems();
                await SetContentStripItems().ConfigureAwait(true);
                RibbonModel.Initialize();
            }
            catch (Exception exception)
            {
                _log.ErrorException("OnAppearing error", exception);
            }
        }

        /// <summary>
        /// Undoes `SubscribeToEvents`, so message and connectivity handlers stop reloading the
        /// strip while the screen is hidden.
        /// </summary>
        public override void ViewDisappearing()
        {
            Unsubscribe();
        }

        public override void Prepare(NavLink navLink)
        {
        }

        private async Task OnShowContextMenuCommand(object objectParam)
        {
            // The menu of the tab: editing the profile, settings, support and logging out, as far
            // as the account allows; each entry runs its command through the tab's commands provider.
            var param = new MyLibraryContextMenuParamModel(IsRegistered, IsAutoProfile);
            // The command provider and the menu provider get the same parameter object, holding
            // the registered and auto-profile flags.
            var commandsProvider = MvvmCross.Mvx.IoCProvider.Resolve<ICommandsProviderFactory>().CreateProvider(ContextMenuType.UserProfileTab, param);
            ContextMenu = new ContextMenuViewModel(LinkType.User, ContextMenuType.UserProfileTab, objectParam)
            {
                MenuItems = MvvmCross.Mvx.IoCProvider.Resolve<IContextMenuProviderFactory>().CreateProvider(ContextMenuType.UserProfileTab, param).Items
            };
            foreach (var item in ContextMenu.MenuItems)
            {
                var command = CommandOf(item.MenuType);
                // The `foreach` variable is fresh on each pass, so every lambda runs `ExecuteEx`
                // with its own item's type and the command `CommandOf` returned for it, which is
                // null for unmapped types.
                item.OkCommand = new MvxAsyncCommand(() => commandsProvider.ExecuteEx(item.MenuType, command));
            }
            await _dialogService.ShowContextMenu(ContextMenu, objectParam).ConfigureAwait(true);
        }

        /// <summary>
        /// `EditProfile` reuses the screen's edit command. `Settings`, `Logout` and `Support` get a
        /// new command on each call. Any other menu type yields null.
        /// </summary>
        private IMvxCommand CommandOf(ContextMenuItemType menuType)
        {
            switch (menuType)
            {
                case ContextMenuItemType.EditProfile:
                    return EditProfileComand;
                case ContextMenuItemType.Settings:
                    return new MvxAsyncCommand(() => _mvxNavigationService.Navigate<SettingsViewModel>());
                case ContextMenuItemType.Logout:
                    return new MvxAsyncCommand(Logout);
                case ContextMenuItemType.Support:
                    // Support opens the app's help pages in the browser.
                    return new MvxAsyncCommand(() => MvvmCross.Mvx.IoCProvider.Resolve<Services.Essentials.IBrowser>().OpenAsync(new Uri(AppLinks.Prod.AppHelp)));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Logs out (the session's last sync, then its tokens, settings and local profile are
        /// cleared, and the access token held in memory is forgotten), then shows the sign-in screen.
        /// </summary>
        private async Task Logout()
        {
            // The steps are awaited in order, so the login screen opens only after both logout
            // steps finish. If either throws, the exception propagates and no navigation happens.
            await MvvmCross.Mvx.IoCProvider.Resolve<ILogoutProcess>().Run(true);
            await MvvmCross.Mvx.IoCProvider.Resolve<IAuthenticationHandler>().Logout();
            // The user's settings go with the session; the next user starts from the defaults.
            MvvmCross.Mvx.IoCProvider.Resolve<Services.UserProfile.IUserSettingsService>().Reset();
            await _mvxNavigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams());
        }

        private void OnUISettingsChanged(object sender, IDictionary<UISettingType, UISettingValue> e)
        {
        }

        private void OnAfterNavigate(object sender, IMvxNavigateEventArgs e)
        {
        }

        /// <summary>
        /// Called on every appearance. The connectivity handler added here is removed in
        /// `Unsubscribe`. If `ViewAppearing` ran twice without a disappearance between, the handler
        /// would be attached twice.
        /// </summary>
        private void SubscribeToEvents()
        {
            _subscriptionTokens = new List<MvxSubscriptionToken>
            {
                _messenger.Subscribe<UploadsChangedMessage>(UploadChangeHandler),
                _messenger.Subscribe<OfflineChangedMessage>(OnOfflineItemChanged)
            }.ToList();
            MvvmCross.Mvx.IoCProvider.Resolve<IConnectivitySettings>().ConnectivityChanged += OnConnectivityChanged;
        }

        private void Unsubscribe()
        {
            // `_subscriptionTokens` is null until the first `SubscribeToEvents`, so the `?.` lets
            // this run even before that.
            _subscriptionTokens?.ForEach(x => x.Dispose());
            MvvmCross.Mvx.IoCProvider.Resolve<IConnectivitySettings>().ConnectivityChanged -= OnConnectivityChanged;
        }

        /// <summary>
        /// While the screen is shown, its offline notice and its strip follow the network.
        /// </summary>
        private async void OnConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // `IsOnline` is updated before the reload because `SetContentStripItems` passes it on.
            // Offline, the strip lists local uploads and no playlists.
            IsOnline = e.IsConnected;
            await SetContentStripItems();
        }

        private async void OnOfflineItemChanged(OfflineChangedMessage message)
        {
            // React only when the message names an item whose offline state changed. Any other
            // message leaves the strip as it is.
            if (message.Item == null || message.MessageType != MessageType.ItemStatusChanged)
                return;

            // Both calls use the default arguments: offline and with no filter. They therefore
            // read the locally stored uploads and an empty playlists list.
            var (uploadsStrip, _, _) = await GetUploadsStripItems();
            var (playlistsStrip, _, _) = await GetPlaylistsStripItems();

            // The change is ignored unless one of the strips holds the changed item.
            if (uploadsStrip.All(o => o.Id != message.Item.Id) && playlistsStrip.All(o => o.Id != message.Item.Id))
                return;

            // `None` and `Uploads` take the uploads list; `Stack` and `Playlists` take the
            // playlists list. `ApplyStripItemsList` keeps the existing collection and syncs it by
            // `Id`.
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

        private async Task LoadProfile()
        {
            if (_userProfileManager.IsRegistered)
            {
                // The profile is fetched and updated without blocking the calling (main) thread,
                // which a profile update holding the manager's lock may be waiting for.
                await _userProfileManager.RefreshLocal();
                _localUserProfile = _userProfileManager.Profile;
                // The header shows the profile's name, description and picture outside edit mode too.
                ViewLoadEntities();
                IsRegistered      = true;
            }
            else
            {
                IsRegistered = false;
            }
        }

        private void SetFloatingButtonsVisibility()
        {
            // The floating buttons show for a signed-in user.
            IsNewUploadButtonVisible   = _userProfileManager.IsRegistered;
            IsNewPlaylistButtonVisible = _userProfileManager.IsRegistered;
        }

        /// <summary>
        /// Builds a new collection on every call, so menu items that depend on registration follow
        /// the current `IsRegistered`.
        /// </summary>
        private void FillMenuItems()
        {
            var menuItems = _myLibraryMenuItemProvider
                            .GetMyLibraryMenuItems(IsRegistered);

            MyLibraryMenuItems = new MvxObservableCollectionEx<MyLibraryMenuItem>(menuItems);
            RaisePropertyChanged(nameof(MyLibraryMenuItems));
        }

        private void UploadChangeHandler(UploadsChangedMessage message)
        {
            // The strip reloads only while it shows uploads. With playlists on screen, an upload
            // change leaves it alone.
            ReloadStripWhenNeeded(LibraryStripMode.Uploads);
        }

        private async Task GetUserProfile()
        {
            // This is a synchronous read of the cached profile.
            _localUserProfile = _userProfileManager.Profile;

            if (_localUserProfile == null && _userProfileManager.IsRegistered)
            {
                // This branch only refreshes the manager's copy. It does not read `Profile` again
                // or change `IsRegistered`; `LoadProfile` does both afterwards in `ViewAppearing`.
                await _userProfileManager.RefreshLocal();
            }
            else
            {
                // Without a registered profile the view is shown as unregistered, even if a
                // profile object exists.
                IsRegistered = _localUserProfile?.IsProfileRegistered == true;
            }
        }

        private async Task OnHelpCommand()
        {
            try
            {
                // The new state is the inverse of the current one. The backing field is forced to
                // true first, so the setter below always raises a change. Turning help on shows the
                // tutorial of the You tab; closing it turns help off again.
                var tutorialState       = !_isHelpVisible;
                _isHelpVisible          = true;
                IsHelpVisible           = tutorialState;
                if (_isHelpVisible)
                {
                    await _tutorialPopupService.ShowTutorialPopupAsync(TutorialArea.You);
                    IsHelpVisible       = false;
                }

                // The strip reload starts here and runs while the registered-user refresh below
                // proceeds. `WhenAll` then waits for it.
                var tasks = new List<Task>
                {
                    SetContentStripItems()
                };
                // For a registered user the buttons, header fields and menu are refreshed as well,
                // in the same order `ViewAppearing` uses.
                if (_userProfileManager.IsRegistered)
                {
                    SetFloatingButtonsVisibility();
                    await LoadProfile();
                    FillMenuItems();
                }

                // `SetContentStripItems` catches `PlatformInvokeException` itself. Other
                // exceptions from it reach the `catch` below and are logged.
                await Task.WhenAll(tasks);
            }
            catch (Exception exception)
            {
                _log.ErrorException($"Show/Hide Tutorials button error: {exception.Message}", exception);
            }
        }

        private async Task AutoProfileLoginRegistrationCommand()
        {
            // The stored profile is read again before the account is set up.
            await _userProfileManager.RefreshLocal();

            // From here the flow matches the start button: the view is marked registered and a
            // profile without instruments leads to the instrument picker.
            await OnLetsGetStartedCommand();
        }

        private async Task OnAutoProfileRegistrationCommand()
        {
            await _mvxNavigationService.Navigate<EmailSignUpViewModel, OnboardingModel>(new OnboardingModel());
        }

        private async Task OnLetsGetStartedCommand()
        {
            // The flag is set before any check of the profile, whatever the profile holds.
            IsRegistered = true;

            var localUserProfile = _userProfileManager.Profile;
            _localUserProfile = localUserProfile ?? _localUserProfile;

            // A new account with no instruments is sent to the instrument picker. An account that
            // already has instruments is not redirected.
            bool isNewAccount = _localUserProfile != null && (_localUserProfile.Instruments == null || _localUserProfile.Instruments.Count == 0);
            if (isNewAccount)
            {
                await _mvxNavigationService.Navigate<InstrumentSelection2ViewModel, NavLink>(new NavLink(_localUserProfile.UserId, LinkType.User, AppResource.MyLibrary));
            }
        }

        private async Task OnAlreadyHaveAnAccountCommand()
        {
            await _mvxNavigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams());
        }

        /// <summary>
        /// Returns as soon as the chooser is started, before anything is picked. A picked stream
        /// goes to `OnDocumentUpload`, a cancel does nothing, and an exception while starting the
        /// chooser is logged. The size and quality arguments match the avatar picker.
        /// </summary>
        private Task OnCreateNewUpload()
        {
            try
            {
                _pictureChooserTask.ChoosePictureFromLibrary(1024, 80, OnDocumentUpload, () => { });
            }
            catch (Exception e)
            {
                _log.ErrorException($"OnCreateNewUpload {e.Message}", e);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles the chosen stream as an `async void` callback. The loading indicator comes from
        /// a `using` declaration, so it stays up until the method ends: through the upload, the
        /// navigation and any error dialog.
        /// </summary>
        private async void OnDocumentUpload(Stream s)
        {
            if (s == null)
                return;

            using var _ = await _dialogService.ShowLoadingIndicator();

            try
            {
                // The path is split on '/'. For "/data/tmp/score.pdf" the file name is "score.pdf"
                // and the folder "/data/tmp/". These lines tolerate a null stream cast through
                // `?.`, and the check below then stops.
                var foo    = s as FileStream;
                var file   = foo?.Name?.Split('/');
                var folder = foo?.Name?.Replace(file?[file.Length - 1], "");

                // Streams that are not file streams, or that have no name, are dropped without any
                // message.
                if (foo == null || string.IsNullOrWhiteSpace(foo.Name))
                    return;

                using (var memoryStream = new MemoryStream())
                {
                    // The whole file is buffered in memory because `UploadDocument` takes the
                    // content as a byte array.
                    await s.CopyToAsync(memoryStream);
                    await _uploadService.UploadDocument(file.Last(),
                                                        folder,
                                                        memoryStream.ToArray(),
                                                        true,
                                                        false);
                }
                // After a successful upload a `MyLibraryViewModel` is opened with a null id and
                // the library title.
                await _mvxNavigationService.Navigate<MyLibraryViewModel, NavLink>(new NavLink(null, LinkType.User)
                {
                    Title = AppResource.MyLibrary
                });
            }
            catch (InvalidUploadException ex)
            {
                _log.Info($"{nameof(OnCreateNewUpload)} {ex.Title} - {ex.Message}", ex);

                await _dialogService.ShowAsync(ex.Message, ex.Title, AppResource.Ok);
            }
            catch (Exception e)
            {
                _log.ErrorException($"{nameof(OnCreateNewUpload)} {e.Message}", e);

                await _dialogService.ShowAsync(e.Message, AppResource.Error, AppResource.Ok);
            }
        }

        private async Task OnContentStripItemsCommand()
        {
            // The strip reload is started but not awaited, so navigation does not wait for it. The
            // switch reads `_libraryStripMode` as it stands at this point.
            _ = SetContentStripItems();

            var title   = string.Empty;

            // `Uploads` opens the uploads screen. `Playlists` opens the playlists screen for the
            // local user's id with the Playlists title. `None` and `Stack` navigate nowhere.
            switch (_libraryStripMode)
            {
                case LibraryStripMode.Uploads:
                {
                    title = AppResource.YourUploads;
                    await _mvxNavigationService.Navigate<UserUploadsViewModel>();
                    break;
                }
                case LibraryStripMode.Playlists:
                {
                    title = AppResource.Playlists;
                    await _mvxNavigationService.Navigate<LibraryPlaylistsViewModel, NavLink>(new LibraryPlaylistsNavLink(_localUserProfile?.UserId, LinkType.User, title));
                    break;
                }
                default:
                    return;
            }
        }

        /// <summary>
        /// Entering edit mode refills the fields from the stored profile, so text left from an
        /// earlier unsaved edit is dropped. It also clears the picked avatar and the last
        /// validation message.
        /// </summary>
        private async Task HandleUserProfileChange()
        {
            IsEditMode = true;
            ViewLoadEntities();
            _userSelectedAvatar = null;
            ValidationMessage = null;
            await Task.CompletedTask;
        }

        /// <summary>
        /// The edit fields start from the stored profile.
        /// </summary>
        private void ViewLoadEntities()
        {
            _localUserProfile = _userProfileManager.Profile ?? _localUserProfile;
            // FirstName "Anna" with a null LastName gives "Anna " trimmed to "Anna". With both
            // names null the field is empty.
            FullName        = $"{_localUserProfile?.FirstName} {_localUserProfile?.LastName}".Trim();
            SelfDescription = _localUserProfile?.Description;
            UserAvatar      = _localUserProfile?.Cover;
        }

        /// <summary>
        /// The command passes its cancellation token. The order is trim, split, validate, save,
        /// then refresh. On a validation failure the method returns still in edit mode, with
        /// `FullName` normalized from the split parts and the validator's error or a fallback text
        /// in `ValidationMessage`.
        /// </summary>
        private async Task SaveUserProfile(CancellationToken cancellationToken = default)
        {
            FullName = FullName?.Trim();
            SelfDescription = SelfDescription?.Trim();

            var name = SplitName(FullName);
            var nameValidationResult = _validator.IsValid(this);
            if (nameValidationResult == false)
            {
                FullName          = $"{name.FirstName} {name.LastName}".Trim();
                ValidationMessage = _validator.GetValidationErrorForField(nameof(FullName)) ?? Localization.Default.GetText("NameDoesNotRespectRequirementsMessage");
                return;
            }

            _localUserProfile.FirstName = name.FirstName;
            _localUserProfile.LastName = name.LastName;
            _localUserProfile.Description = SelfDescription;

            // The spinner covers both server calls and is hidden in `finally`, whether they
            // succeed, fail or throw.
            await _dialogService.ShowSpinner();
            try
            {
                if (_userSelectedAvatar != null)
                {
                    // The new avatar is uploaded before the name and description. If it fails, the
                    // profile update below is not attempted.
                    await _userProfileManager.UpdateCoverImage(_userSelectedAvatar, cancellationToken);
                }

                await _userProfileManager.UpdateProfile(name.FirstName, name.LastName, SelfDescription, cancellationToken);
            }
            catch (PlatformInvokeException ex)
            {
                // A failed update leaves edit mode and the buttons as they are.
                _log.ErrorException("Saving the profile failed", ex);
                return;
            }
            finally
            {
                await _dialogService.HideSpinner();
            }

            // Reached only after both updates succeed. The manager's profile is then reread, so
            // the next `ViewLoadEntities` shows the saved values.
            await _userProfileManager.RefreshLocal();

            // Edit mode ends unless the command was cancelled, in which case it stays on.
            IsEditMode = cancellationToken.IsCancellationRequested;

            SetFloatingButtonsVisibility();
        }

        /// <summary>
        /// Leaves edit mode unless cancelled, discards any picked avatar and resets the fields to
        /// the stored profile, dropping unsaved edits.
        /// </summary>
        private async Task CancelUserProfileEdit(CancellationToken cancellationToken = default)
        {
            IsEditMode = cancellationToken.IsCancellationRequested;

            var localUserProfile = await Task.FromResult(_userProfileManager.Profile);
            _localUserProfile = localUserProfile ?? _localUserProfile;
            _userSelectedAvatar = null;
            ViewLoadEntities();
            SetFloatingButtonsVisibility();
        }

        private async Task TakeAPictureAsync()
        {
            var cts = new CancellationTokenSource();
            // The picture chooser is given up after 30 seconds.
            cts.CancelAfter(TimeSpan.FromSeconds(30));

            var picked = new TaskCompletionSource<Stream>();
            // Whichever comes first settles the task: a picture, a cancel or the 30-second
            // timeout. `TrySetResult` ignores the later ones, so a picture arriving after the
            // timeout is dropped. Disposing the registration at method end stops the timeout from
            // firing afterwards.
            using var registration = cts.Token.Register(() => picked.TrySetResult(null));
            // Arguments are the maximum pixel dimension (1024) and the JPEG quality percent (80).
            _pictureChooserTask.ChoosePictureFromLibrary(1024, 80, stream => picked.TrySetResult(stream), () => picked.TrySetResult(null));
            var pictureStream = await picked.Task;

            // No stream means the user closed the chooser, so the current avatar is kept.
            if (pictureStream == null) return;

            using (var memoryStream = new MemoryStream())
            {
                await pictureStream.CopyToAsync(memoryStream);
                // Kept unsaved until `SaveUserProfile` uploads it. Cancel or a new edit clears it.
                _userSelectedAvatar = memoryStream.ToArray();
            }

            // The view receives the picture as Base64 text, so it can show the unsaved avatar. A
            // zero-byte picture gives an empty string and keeps the previous avatar. The change is
            // raised explicitly even when nothing changed.
            String base64                        = Convert.ToBase64String(_userSelectedAvatar);
            if (base64.Length > 0) UserAvatar    = base64;
            RaisePropertyChanged(nameof(UserAvatar));
        }

        /// <summary>
        /// The first word is the first name and the rest the last name, e.g. "Anna Maria Berg"
        /// gives "Anna" and "Maria Berg".
        /// </summary>
        private static Name SplitName(string fullName)
        {
            // Null or blank input gives two empty names. A single word gives an empty last name.
            // The last name is trimmed, so "Anna   Maria Berg" still yields "Maria Berg".
            var parts = (fullName ?? string.Empty).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            return new Name
            {
                FirstName = parts.Length > 0 ? parts[0] : string.Empty,
                LastName  = parts.Length > 1 ? parts[1].Trim() : string.Empty
            };
        }

        private async Task ReloadStripWhenNeeded(LibraryStripMode mode)
        {
            // Reloads only when the change concerns the strip on screen, e.g. `Uploads` while
            // uploads are shown.
            if (mode != _libraryStripMode)
                return;

            await SetContentStripItems();
        }

        private async Task ReloadMenuItems()
        {
            // The strips are read as SetContentStripItems reads them: from the API while online,
            // narrowed to the user's instruments.
            var userFilter = new FilterOptionsV2 { Filters = await GetInstrumentFilter() };
            var (uploadsStrip, _, _) = await GetUploadsStripItems(IsOnline, userFilter);
            var (playlistsStrip, _, _) = await GetPlaylistsStripItems(IsOnline, userFilter);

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
            // The button is hidden while the popup is open. `SetFloatingButtonsVisibility`
            // restores it on cancel and on failure. After a successful creation it stays hidden
            // until the next call of that method, such as on the next appearance.
            IsNewPlaylistButtonVisible = false;

            try
            {
                // This is written to the field, not the property, so no change notification is
                // raised. It joins the localized name label, message and minimum-length note with
                // line breaks.
                _validationMessage =
                    Localization.Default.GetText("PlaylistName") + ":\n\n" + Localization.Default.GetText("PlaylistNameMessage") + "\n(" + Localization.Default.GetText("MinimumOfThreeLetters") + ")";

                // The playlist popup asks for the name; a dismissed popup or a name that fails
                // its rules creates nothing.
                var response = await _playlistService.CreatePlaylist();
                // A false `Item1` means nothing was created. Otherwise `Item2` is the new
                // playlist, whose `Id` and `Title` open the playlist editor.
                if (response.Item1 == false)
                {
                    //Don't create anything - user selected cancel or the name failed the filter
                    SetFloatingButtonsVisibility();
                    return;
                }

                await _mvxNavigationService.Navigate<PlaylistEditViewModel, NavLink>(new LibraryPlaylistsNavLink(response.Item2.Id, LinkType.Playlist, response.Item2.Title));
                _validationMessage = null;
                return;
            }
            catch (PlatformInvokeException exc)
            {
                //show dialog
                await _dialogService.ShowAsync(exc.Message,
                                           AppResource.Error,
                                           AppResource.Ok);
            }

            // This is reached only after a failed request, because every other path returns
            // earlier.
            SetFloatingButtonsVisibility();
        }

        /// <summary>
        /// The central strip reload, used on appearance, on connectivity changes, on messages, by
        /// the help command and by the offline view. For an unregistered user it returns early and
        /// leaves the strip as it was; the `finally` still hides the skeletons.
        /// </summary>
        private async Task SetContentStripItems()
        {
            // View All is hidden while loading so it does not point at the previous strip. It is
            // shown again only if the new load returns a link.
            IsStripViewAllVisible = false;
            ContentStripNavLink contentStripNavLink = null;

            try
            {
                if (_userProfileManager.IsRegistered == false)
                    return;

                var (models, newLibraryStripMode, newStripNavLink) = await GetStripItemsAndType(IsOnline);

                // Mode and link are stored together from the same tuple, so the view-all command
                // opens the screen that matches the strip now on screen.
                _libraryStripMode     = newLibraryStripMode;
                _contentStripNavLink  = newStripNavLink;
                StripListTitle        = _contentStripNavLink?.Title;
                IsStripViewAllVisible = _contentStripNavLink != null;
                // A null or empty list gives false, and the list is still applied, which empties
                // the strip.
                HasStripItems         = models?.Any() == true;
                ApplyStripItemsList(models);
            }
            catch (PlatformInvokeException ex)
            {
                _log.ErrorException("Failed to load content strip items " + contentStripNavLink?.Title, ex);
            }
            finally
            {
                IsSkeletonsVisible = false;
            }
        }

        /// <summary>
        /// The same instance means nothing to do. The first call creates the collection. Later
        /// calls sync the existing collection with items matched by `Id`, so the bound instance is
        /// kept. A null list counts as empty.
        /// </summary>
        private void ApplyStripItemsList(IEnumerable<ContentItemViewModel> models)
        {
            if (Equals(models, StripItemModels))
                return;

            if (StripItemModels == null)
            {
                StripItemModels = new MvxObservableCollectionEx<ContentItemViewModel>(models ?? new List<ContentItemViewModel>());
                return;
            }

            StripItemModels.SynchronizeWith(models ?? new List<ContentItemViewModel>(),
                                            (existing, updated) => existing.Id == updated.Id);
        }

        private async Task<(IEnumerable<ContentItemViewModel>, LibraryStripMode, ContentStripNavLink)> GetStripItemsAndType(bool isOnline)
        {
            // Skeletons show while both strips are fetched. `SetContentStripItems` also hides them
            // in its own `finally`.
            IsSkeletonsVisible = true;
            try
            {
                // GetInstrumentFilter returns null for users without instruments, so the strips are
                // then not narrowed to instruments.
                var userFilter = new FilterOptionsV2
                {
                    Filters = await GetInstrumentFilter()
                };

                // Uploads and playlists are fetched one after the other, each with the same
                // instrument filter.
                var (uploadsStrip, uploadsLibraryStripMode, uploadsStripNavLink)     = await GetUploadsStripItems(isOnline, userFilter);
                var (playlistsStrip, playlistsLibraryStripMode, playlistsStripNavLink) = await GetPlaylistsStripItems(isOnline, userFilter);

                // Uploads are shown when there are any; in every other case the playlists tuple
                // is returned, even when it is empty too.
                return uploadsStrip.Any()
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
            // Reached only after a `PlatformInvokeException`. It returns an empty list, `None` and
            // a null link, so `SetContentStripItems` hides View All and clears the strip.
            return (Enumerable.Empty<ContentItemViewModel>(), LibraryStripMode.None, null);
        }

        /// <summary>
        /// Called without arguments, it reads the offline list with no filter. Whatever it lists,
        /// it returns mode `Uploads` and a link titled Your Uploads.
        /// </summary>
        private async Task<(IEnumerable<ContentItemViewModel>, LibraryStripMode, ContentStripNavLink)> GetUploadsStripItems(bool isOnline = false, FilterOptionsV2 uploadsFilter = null)
        {
            List<ContentItemViewModel> models;

            if (isOnline == false)
            {
                // Offline, the uploads kept on this device are listed, newest first.
                var pageData = await _dorvoliaItemService.GetLocalUploads();
                // The sort key is the last-viewed time, falling back to the expiry time when an
                // item has none. Items the factory cannot turn into a view model come back null
                // and are filtered out.
                models = (pageData ?? Enumerable.Empty<KdaStoreItem>())
                         .OrderByDescending(f => f.LastViewed ?? f.ExpireTime)
                         .Select(item => _contentViewModelFactory.Create(new OfflineItemModel(item), _mvxNavigationService))
                         .Where(item => item != null)
                         .ToList();
            }
            else
            {
                models = await GetMyLibraryStripItems(uploadsFilter, LinkType.Uploads);
            }

            return (models, LibraryStripMode.Uploads, new ContentStripNavLink(_localUserProfile?.UserId, LinkType.Uploads)
            {
                Title     = AppResource.YourUploads
            });
        }

        private async Task<(IEnumerable<ContentItemViewModel>, LibraryStripMode, ContentStripNavLink)> GetPlaylistsStripItems(bool isOnline = false, FilterOptionsV2 playlistFilter = null)
        {
            // Playlists live on the server, so offline there is nothing to list.
            var models = isOnline
                ? await GetMyLibraryStripItems(playlistFilter, LinkType.Playlist)
                : new List<ContentItemViewModel>();

            // Like the uploads tuple, this carries the `Playlists` mode and link even when the
            // list is empty.
            return (models, LibraryStripMode.Playlists, new ContentStripNavLink(_localUserProfile?.UserId, LinkType.Playlist)
            {
                Title     = AppResource.Playlists
            });
        }

        /// <summary>
        /// The user's recently played strip, narrowed to the items of one link type.
        /// </summary>
        private async Task<List<ContentItemViewModel>> GetMyLibraryStripItems(FilterOptionsV2 filter, LinkType linkType)
        {
            // The local profile's id is preferred, with the manager's profile as fallback. A null
            // filter is replaced by empty options.
            var userId       = _localUserProfile?.UserId ?? _userProfileManager.Profile?.UserId;
            var contentStrip = await _myLibraryApi.Invoke(a => a.GetMyLibraryRecentlyPlayedItems(userId, filter ?? new FilterOptionsV2()));

            // The server strip mixes link types, so each caller keeps only its own:
            // `LinkType.Uploads` for uploads and `LinkType.Playlist` for playlists. Items the
            // factory turns into null are dropped.
            return (contentStrip?.Items ?? new List<StripItemModel>())
                   .Where(item => item.Link?.LinkType == linkType)
                   .Select(item => _contentViewModelFactory.Create(item, _mvxNavigationService))
                   .Where(item => item != null)
                   .ToList();
        }


        private async Task<FilterOptionsV2.Filter[]> GetInstrumentFilter()
        {
            // Instruments are read from the manager's profile, not from `_localUserProfile`.
            var instruments = await Task.FromResult(_userProfileManager.Profile?.Instruments);
            // Each instrument becomes one filter of its `Uic` and level. A user with two
            // instruments gets two filters.
            var ids         = instruments?.Select(i => new FilterOptionsV2.Filter { Uic = i.Uic, DifficultyLevel = i.Level }).ToArray();

            // Users with no instruments get no filter at all.
            if (ids == null || ids.Length <= 0)
            {
                return null;
            }

            // This matches items for at least one of the user's instruments.
            return ids;
        }
    }
}
