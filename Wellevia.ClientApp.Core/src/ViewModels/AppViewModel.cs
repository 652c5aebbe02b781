/*
 * Base view model for tabbed app screens. It holds the ribbon, the context menu, the edit-mode
 * flag and the menu items, and it forwards MvvmCross bundle save and restore to two virtual hooks
 * that subclasses can override. A logout subscription is made each time the view appears and is
 * dropped when the view disappears, is destroyed, or receives a logout message. The refresh
 * command does work only for subclasses that implement IRefreshableViewModel.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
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
        /// <summary>
        /// Resolved from the IoC container in the constructor rather than injected, and shared with
        /// subclasses.
        /// </summary>
        protected readonly IMvxMessenger _messenger;
        readonly TabType _type;
        bool _isEditMode;
        bool _isRefreshing;

        MvxAsyncCommand _refreshCommand;

        /// <summary>
        /// Static, so one value is shared by every AppViewModel instance; only this class can set
        /// it.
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
            set => SetProperty(ref _ribbon, value, null, true);
        }

        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                // SetProperty returns true only on an actual change, so menu items are re-notified
                // only when edit mode toggles; each item re-raises all its properties so bindings
                // that depend on edit mode update.
                if (SetProperty(ref _isEditMode, value))
                {
                    MenuItems.ForEach(menuItem => menuItem.RaiseAllPropertiesChanged());
                }
            }
        }

        public TabType Type => _type;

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

            ContextMenu = new ContextMenuViewModel(LinkType.Unknown);
            // IoCConstruct builds a new RibbonViewModel with its constructor dependencies taken
            // from the container, so each screen gets its own ribbon.
            RibbonModel = (RibbonViewModel)Mvx.IoCProvider.IoCConstruct(typeof(RibbonViewModel));
            MenuItems = new List<MenuItem>();

            // Exposed through RefreshCommand; RefreshRequested returns at once unless this
            // instance is an IRefreshableViewModel.
            _refreshCommand = new MvxAsyncCommand(RefreshRequested);

            EditCommand = new MvxCommand(EditCommandHandler);
            DoneCommand = new MvxAsyncCommand(DoneCommandHandler);

            MenuItemClickCommand = new MvxCommand<MenuItem>(menuItem => SelectedMenuItem?.OnDeselected?.Invoke(SelectedMenuItem));
        }

        public virtual void EditCommandHandler()
        {
            IsEditMode = true;

            // Setting the command to null raises a change, so views bound to
            // ShowContextMenuCommand lose the context menu while editing.
            ShowContextMenuCommand = null;
        }

        async Task DoneCommandHandler()
        {
            IsEditMode = false;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            TryUnsubscribeLogout();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The ?? keeps a single subscription if ViewAppearing runs twice without a
            // disappearing in between; the token is kept because the MvvmCross messenger ends a
            // subscription once its token is disposed or collected.
            _logoutSubscription = _logoutSubscription ?? _messenger.Subscribe<UserLogoutMessage>(HandleLogout);

            // The ribbon's links follow the user's sign-in and subscription as the screen appears;
            // setting the ribbon again notifies its new links.
            RibbonModel.Refresh();
            RibbonModel = RibbonModel;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            TryUnsubscribeLogout();
        }

        protected virtual void HandleLogout(UserLogoutMessage objectParam)
        {
            // After a logout message no further ones reach this view model until it appears again;
            // overrides should call this base method to keep that.
            _logoutSubscription?.Dispose();
            _logoutSubscription = null;
        }

        protected virtual void SaveModelState(IMvxBundle bundle)
        {
        }

        protected virtual void ReloadModelState(IMvxBundle bundle)
        {
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // MvvmCross calls this when saving state; the hook it calls does nothing here.
            SaveModelState(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // MvvmCross calls this when restoring state; the hook it calls does nothing here.
            ReloadModelState(state);
        }

        protected virtual void HandleProfileUpdated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the logout subscription, if any, so the next appearing subscribes again.
        /// </summary>
        private void TryUnsubscribeLogout()
        {
            _logoutSubscription?.Dispose();
            _logoutSubscription = null;
        }

        /// <summary>
        /// Refreshes a view model that can refresh, showing the refresh state while it runs.
        /// </summary>
        private async Task RefreshRequested()
        {
            // Screens that don't implement the interface get a no-op refresh.
            if (!(this is IRefreshableViewModel refreshable))
                return;

            IsRefreshing = true;
            try
            {
                await refreshable.DoRefresh();
            }
            finally
            {
                IsRefreshing = false;
            }
        }
    }
}
