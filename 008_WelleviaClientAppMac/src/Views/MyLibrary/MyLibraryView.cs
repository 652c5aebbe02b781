using System;
using AppKit;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Command;
using Wellevia.ClientApp.Core.Services.Connect;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Foundation;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Mac.Tables.LibraryTracks;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Library home page: the profile header, the content strip, an offline view, sign-up prompts
    /// for unregistered users, and create-playlist and upload entries.
    /// </summary>
    [Register ("MyLibraryView")]
    public class MyLibraryView : BaseViewController
    {
        private MyLibraryAutoProfileHeader _myLibraryAutoProfileHeader;
        private ProfileHeader _profileHeader;
        private MvxObservableCollection<ContentItemViewModel> _stripItemModels;
        private StripView _stripView;
        private OfflineView _offlineView;
        private bool _isOnline;
        private bool _isRegistered;
        private bool _hasStripItems;

        protected override bool IsToolbarHelpPossiblyVisible => true;

        protected override bool IsToolbarContextMenuVisible => true;

        /// <summary>
        /// The cast assumes DataContext is always a MyLibraryViewModel; any other type throws on
        /// access.
        /// </summary>
        private MyLibraryViewModel _myLibraryViewModel => (MyLibraryViewModel)DataContext;

        /// <summary>
        /// Online and strip-item state are write-only; each setter stores the value and refreshes
        /// which containers are shown.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _isOnline = value;
                SetViewsVisibility();
            }
        }

        public bool IsRegistered
        {
            set
            {
                _isRegistered = value;
                // The sign-up area is hidden once the user is registered.
                viewContainerUnregisteredUser.Hidden = _isRegistered;
            }
        }

        public bool HasStripItems
        {
            set
            {
                _hasStripItems = value;
                SetViewsVisibility();
            }
        }
        /// <summary>
        /// Shows or hides the toolbar menu button.
        /// </summary>
        public bool IsContextMenuVisible
        {
            set
            {
                menuController.Hidden = !value;
            }

        }

        public override void ViewWillAppear()
        {
            // Strip items are assumed present exactly when the user is registered. The state is
            // set before base.ViewWillAppear so the correct containers are already visible when
            // the view appears.
            IsRegistered = HasStripItems = _myLibraryViewModel.IsUserRegistered;
            IsOnline = _myLibraryViewModel.ConnectChangedMessage.IsOnline;
            base.ViewWillAppear();
        }

        /// <summary>
        /// Turns off the settings context shortcut while this page is active.
        /// </summary>
        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            mainWindow.IsSettingsContextShortcutActive = false;
        }

        protected override void ShowContextMenu(object sender, EventArgs e)
        {
            (DataContext as MyLibraryViewModel).ShowContextMenu();
        }

        protected override void InitializeCustomViews()
        {
            _profileHeader = new ProfileHeader();
            // Both headers use the same data source, the IoC singleton, so they show the same
            // profile data.
            _profileHeader.SetKeyProfileHeaderDataSource(Mvx.IoCProvider.GetSingleton<ProfileHeaderDataSource>());
            profileHeaderPlaceholder.AddArrangedSubview(_profileHeader);

            _myLibraryAutoProfileHeader = new MyLibraryAutoProfileHeader();
            _myLibraryAutoProfileHeader.SetKeyProfileHeaderDataSource(Mvx.IoCProvider.GetSingleton<ProfileHeaderDataSource>());

            _profileHeader.Hidden = false;
            _profileHeader.NavigateCommand = _myLibraryViewModel.NavigateToProfileCommand;

            _stripView = new StripView();
            // The strip reads the view model's StripItems collection directly, so later changes to
            // it reach the strip without a binding.
            _stripView.SetDataSource(_myLibraryViewModel.StripItems, _myLibraryViewModel._navigationDataSource, NavigationType.MyLibraryDiscover);
            viewContainerCarousel.AddSubview(_stripView);

            _offlineView = new OfflineView();
            viewOfflineContainer.AddSubview(_offlineView);
        }

        protected override void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<MyLibraryView, MyLibraryViewModel>();

            bindingSet.Bind(lblGetFreeMusic).ToExpression(_ => _.LocalizedStrings.GetSomeFree);
            // The text is turned into an attributed string with a link; clicks on the link are
            // sent to LinkClickCommand.
            bindingSet.Bind(lblFreeMusicDescription).For(v => v.BindAttributedText().DisableStandardFormatting())
                .ByCombining(new AttributedStringWithLinkValueConverter(), vm => vm.LocalizedStrings.FreeMusicScreenText, Constants.Web.ViewOptions);
            bindingSet.Bind(lblFreeMusicDescription).For(v => v.AttributedStringValue).To(v => v.LinkClickCommand);
            // Passes two link targets, one for the support-help link and one for login, in that
            // order.
            bindingSet.Bind(lblIAlreadyHaveAnAccount).For(v => v.BindAttributedText().DisableStandardFormatting())
                .ByCombining(new AttributedStringWithLinkValueConverter(), vm => vm.LocalizedStrings.AlreadyHaveAnAccount, new[] { Constants.ZendeskCommand, Constants.Login });
            bindingSet.Bind(lblIAlreadyHaveAnAccount).For(v => v.AttributedStringValue).To(v => v.LinkClickCommand);
            bindingSet.Bind(lblLetsGetStarted).ToExpression(_ => _.LocalizedStrings.GetStartedWithMetronomes);

            bindingSet.Bind(_profileHeader).For(v => v.BindVisible).To(vm => vm.IsUserRegistered);

            // The get-started prompt is shown only while offline.
            bindingSet.Bind(viewWithCommandLetsGetStarted).For(v => v.BindVisible).To(vm => vm.IsOffline);
            bindingSet.Bind(viewWithCommandLetsGetStarted).To(vm => vm.OpenAccountCreationCommand);

            // The new playlist and upload entries need a registered user and the matching
            // capability; both values must allow it for the entry to show.
            bindingSet.Bind(viewCommandNewPlaylist).For(v => v.BindVisible).ByCombining(
                new CombinedCapabilitiesToVisibilityConverter(typeof(bool), typeof (bool)),
                vm => vm.IsUserRegistered,
                vm => vm.CapabilityCreatePlaylist);
            bindingSet.Bind(viewCommandNewPlaylist).To(vm => vm.OpenCreatePlaylistPageCommand);

            bindingSet.Bind(viewCommandNewUpload).For(v => v.BindVisible).ByCombining(
                new CombinedCapabilitiesToVisibilityConverter(typeof(bool), typeof (bool)),
                vm => vm.IsUserRegistered,
                vm => vm.CapabilityUploadMusic);
            bindingSet.Bind(viewCommandNewUpload).To(vm => vm.OpenUploadPageCommand);

            bindingSet.Apply();
        }

        /// <summary>
        /// The carousel and the offline view never show together; _isOnline alone decides which one
        /// is visible.
        /// </summary>
        private void SetViewsVisibility()
        {
            viewPlaceholderCarousel.Hidden = !_isOnline;
            viewOfflineContainer.Hidden = _isOnline;
        }

        [Outlet]
        private NSLayoutConstraint heightConstraintMenuItemsTable { get; set; }

        [Outlet]
        private NSTextField lblFreeMusicDescription { get; set; }

        [Outlet]
        private NSTextField lblGetFreeMusic { get; set; }

        [Outlet]
        private CustomAreaClickableTextField lblIAlreadyHaveAnAccount { get; set; }

        [Outlet]
        private NSTextField lblLetsGetStarted { get; set; }

        [Outlet]
        private NSTextField lblNewPlaylist { get; set; }

        [Outlet]
        private NSTextField lblNewUpload { get; set; }

        [Outlet]
        private NSStackView profileHeaderPlaceholder { get; set; }

        [Outlet]
        private NotScrollableScrollView scrollViewMenuItems { get; set; }

        [Outlet]
        private NSTableView tblMenuItems { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandNewPlaylist { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandNewUpload { get; set; }

        [Outlet]
        private NSView viewContainerCarousel { get; set; }

        [Outlet]
        private NSView viewContainerUnregisteredUser { get; set; }

        [Outlet]
        private NSView viewOfflineContainer { get; set; }

        [Outlet]
        private NSView viewPlaceholderCarousel { get; set; }

        [Outlet]
        private NSView viewSkeleton { get; set; }

        [Outlet]
        private ViewWithCommand viewWithCommandLetsGetStarted { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (heightConstraintMenuItemsTable != null)
            {
                heightConstraintMenuItemsTable.Dispose();
                heightConstraintMenuItemsTable = null;
            }

            if (lblFreeMusicDescription != null)
            {
                lblFreeMusicDescription.Dispose();
                lblFreeMusicDescription = null;
            }

            if (lblGetFreeMusic != null)
            {
                lblGetFreeMusic.Dispose();
                lblGetFreeMusic = null;
            }

            if (lblIAlreadyHaveAnAccount != null)
            {
                lblIAlreadyHaveAnAccount.Dispose();
                lblIAlreadyHaveAnAccount = null;
            }

            if (lblLetsGetStarted != null)
            {
                lblLetsGetStarted.Dispose();
                lblLetsGetStarted = null;
            }

            if (lblNewPlaylist != null)
            {
                lblNewPlaylist.Dispose();
                lblNewPlaylist = null;
            }

            if (lblNewUpload != null)
            {
                lblNewUpload.Dispose();
                lblNewUpload = null;
            }

            if (profileHeaderPlaceholder != null)
            {
                profileHeaderPlaceholder.Dispose();
                profileHeaderPlaceholder = null;
            }

            if (scrollViewMenuItems != null)
            {
                scrollViewMenuItems.Dispose();
                scrollViewMenuItems = null;
            }

            if (tblMenuItems != null)
            {
                tblMenuItems.Dispose();
                tblMenuItems = null;
            }

            if (viewCommandNewPlaylist != null)
            {
                viewCommandNewPlaylist.Dispose();
                viewCommandNewPlaylist = null;
            }

            if (viewCommandNewUpload != null)
            {
                viewCommandNewUpload.Dispose();
                viewCommandNewUpload = null;
            }

            if (viewContainerCarousel != null)
            {
                viewContainerCarousel.Dispose();
                viewContainerCarousel = null;
            }

            if (viewContainerUnregisteredUser != null)
            {
                viewContainerUnregisteredUser.Dispose();
                viewContainerUnregisteredUser = null;
            }

            if (viewOfflineContainer != null)
            {
                viewOfflineContainer.Dispose();
                viewOfflineContainer = null;
            }

            if (viewPlaceholderCarousel != null)
            {
                viewPlaceholderCarousel.Dispose();
                viewPlaceholderCarousel = null;
            }

            if (viewSkeleton != null)
            {
                viewSkeleton.Dispose();
                viewSkeleton = null;
            }

            if (viewWithCommandLetsGetStarted != null)
            {
                viewWithCommandLetsGetStarted.Dispose();
                viewWithCommandLetsGetStarted = null;
            }
        }
    }
}
