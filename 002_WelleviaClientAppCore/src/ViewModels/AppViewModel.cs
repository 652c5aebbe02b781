using MvvmCross;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.FileManagement;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Enums;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public abstract partial class AppViewModel : BaseViewModel, ITabbedBahavior
    {
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IMvxMessenger _messenger;
        readonly TabType _type;
        bool _isEditMode;
        bool _isRefreshing;

        MvxAsyncCommand _refreshCommand;

        /// <summary>
        /// Static, so the current item id is shared by every screen rather than held per instance.
        /// </summary>
        static string _currentItemId;
        ContextMenuViewModel _contextMenu;
        RibbonViewModel _ribbon;
        string _linkType;
        MvxSubscriptionToken _logoutSubscription;

        public static string CurrentItemId
        {
            get => _currentItemId;
            private set => _currentItemId = value;
        }

        public ContextMenuViewModel ContextMenu
        {
            get => _contextMenu;
            private set => SetProperty(ref _contextMenu, value);
        }
        /// <summary>
        /// Settingin the RibbonModel should always trigger a notification - even if the ViewModel is the same
        /// </summary>
        public RibbonViewModel RibbonModel
        {
            get => _ribbon;
            // The forced flag raises a change notification even when the same ribbon instance is
            // assigned again.
            set => SetProperty(ref _ribbon, value, null, true);
        }

        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                // Menu items are renotified only when the edit mode really changes, since
                // SetProperty returns false for an equal value.
                if (SetProperty(ref _isEditMode, value))
                {
                    MenuItems.ForEach(ForceNotifyPropertyChanged);
                }
            }
        }

        public TabType Type => _type;

        public string ItemId
        {
            set => ContextMenu.ItemId = value;
        }

        public LinkType LinkType
        {
            set => ContextMenu.LinkType = value;
        }

        public IMvxCommand EditCommand { get; }

        public IMvxAsyncCommand DoneCommand { get; }

        public IList<MenuItem> MenuItems { get; }

        public MenuItem SelectedMenuItem { get; }

        public IMvxCommand<MenuItem> MenuItemClickCommand { get; }

        MvxAsyncCommand<object> _contextMenuCommand;
        public MvxAsyncCommand<object> ShowContextMenuCommand
        {
            get => _contextMenuCommand;
            set => SetProperty(ref _contextMenuCommand, value);
        }

        public bool IsContextMenuEnabled
        {
            get => _isContextMenuEnabled;
            set => SetProperty(ref _isContextMenuEnabled, value);
        }

        public virtual bool IsRefreshing
        {
            set => SetProperty(ref _isRefreshing, value);
        }

        public IMvxCommand RefreshCommand => _refreshCommand;

        bool _isContextMenuEnabled;

        protected AppViewModel(IMvxNavigationService navigationService,
                               TabType type = TabType.NotAssigned)
        {
            _navigationService = navigationService;
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            _type = type;

            ContextMenu = new ContextMenuViewModel();
            RibbonModel = new RibbonViewModel(_type);

            _refreshCommand = new MvxAsyncCommand(RefreshRequested);

            EditCommand = new MvxCommand(EditCommandHandler);
            DoneCommand = new MvxAsyncCommand(DoneCommandHandler);

            // The clicked item is ignored; only the selected item's deselect callback is called.
            MenuItemClickCommand = new MvxCommand<MenuItem>(menuItem => SelectedMenuItem?.OnDeselected?.Invoke(SelectedMenuItem));
        }

        public virtual void EditCommandHandler()
        {
            ContextMenu.IsOpen = false;
            IsEditMode = true;

            // The context menu command is cleared in edit mode, so the context menu cannot be
            // opened while editing.
            ShowContextMenuCommand = null;
            RibbonModel.IsRibbonEnabled = !IsEditMode;
        }

        async Task DoneCommandHandler()
        {
            IsEditMode = false;
            RibbonModel.IsRibbonEnabled = !IsEditMode;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            _messenger.TryUnsubscribe(ref _logoutSubscription);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The coalesce keeps repeated appearing from adding a second logout subscription.
            _logoutSubscription = _logoutSubscription ?? _messenger.Subscribe<UserLogoutMessage>(HandleLogout);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // Unsubscribing on disappearing means logout messages reach only the screen that is
            // visible.
            _messenger.TryUnsubscribe(ref _logoutSubscription);
        }

        protected virtual void HandleLogout(UserLogoutMessage objectParam)
        {
            // The token is cleared after logout, so the next appearing subscribes again.
            _logoutSubscription?.Dispose();
            _logoutSubscription = null;
        }

        protected virtual void SaveModelState(IMvxBundle bundle)
        {
            bundle.SetParameterValueFor(x => _contextMenu,
                                        ContextMenu);
            bundle.SetParameterValueFor(x => _ribbon,
                                        RibbonModel);
            bundle.SetParameterValueFor(x => _isEditMode,
                                        IsEditMode);
            bundle.SetParameterValueFor(x => _type,
                                        Type);
            bundle.SetParameterValueFor(x => _isContextMenuEnabled,
                                        IsContextMenuEnabled);
        }

        protected virtual void ReloadModelState(IMvxBundle bundle)
        {
            ContextMenu = bundle.GetParameterValueFor(x => _contextMenu);
            RibbonModel = bundle.GetParameterValueFor(x => _ribbon);
            // The restored context menu is hooked to this view model's property changes, so this
            // must run after ContextMenu is reassigned.
            PropertyChanged += ContextMenu.ViewModelPropertyChanged;

            _messenger.Subscribe<SaveContentMessage>(HandleSavedContent);

            // ReloadFromBundle has already attached this handler and the hide handler, so a reload
            // adds them a second time and each then fires twice.
            PropertyChanged += CaptureCurrentContentId;
            ContextMenu.ContextMenuHideRequested += HideContextMenu;

            // Edit mode and menu state go straight to the fields, so restoring raises no change
            // notifications and no menu-item refresh.
            _isEditMode = bundle.GetParameterValueFor(x => _isEditMode);
            _isContextMenuEnabled = bundle.GetParameterValueFor(x => _isContextMenuEnabled);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.SetParameterValueFor(x => _type,
                                        Type);

            // The sub-menu name is set from the concrete type before the ribbon is saved into the
            // bundle.
            RibbonModel.SubMenu = GetType().ToDescription();

            SaveModelState(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // These handlers are attached to the context menu before ReloadModelState replaces it,
            // so they stay on the old instance.
            PropertyChanged += CaptureCurrentContentId;
            ContextMenu.ContextMenuHideRequested += HideContextMenu;

            ReloadModelState(state);
        }

        protected virtual void HandleProfileUpdated(object sender, EventArgs e)
        {
            _messenger.Publish(new UpdateLastSeenStatusMessage(this));

            var profile = Mvx.IoCProvider.Resolve<IUserFileManagementService>()
                .Profile;

            // Only notify when user logged in the first time
            if (!Core.Instance.AppLaunchInfo.IsFirstLaunch &&
                 profile.ProfileModel.HasRequestLogin &&
                 profile.LibraryVisits <= 1)
            {
                _messenger.Publish(new LoginSucceededMessage(this, false));
            }
        }
    }
}
