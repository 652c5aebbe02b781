/*
 * Renders the My Library screen for MyLibraryViewModel: a profile header with an edit mode, a
 * sign-up area for unregistered users, new-playlist and new-upload entries, a menu table, a strip
 * of content items and an offline notice. InitializeCustomViews creates the header, strip, offline
 * view and table source and puts them into their containers. InitializeBindings then binds those
 * objects to the view model, so it depends on them existing. Write-only setters, called from
 * ViewWillAppear and from bindings, hold the online, registered and strip flags and switch the
 * matching containers.
 */
using System;
using AppKit;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.Resources;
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
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Mac.Binding;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    [Register ("MyLibraryView")]
    public class MyLibraryView : BaseViewController
    {
        public MyLibraryView() : base("MyLibraryView")
        {
        }

        private MyLibraryAutoProfileHeader _myLibraryAutoProfileHeader;
        private LibraryItemsTableSource<MyLibraryMenuItem, MyLibraryMenuItemView> _menuItemsSource;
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
        /// Casts DataContext on every read. It returns null when no context is set and throws
        /// InvalidCastException when the context is another type, so each member using it needs the
        /// view model in place first.
        /// </summary>
        private MyLibraryViewModel _myLibraryViewModel => (MyLibraryViewModel)DataContext;

        /// <summary>
        /// Write-only so the binding set can push the online state. Each write reapplies
        /// SetViewsVisibility.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _isOnline = value;
                SetViewsVisibility();
            }
        }

        /// <summary>
        /// Write-only. True hides the unregistered-user container and false shows it.
        /// </summary>
        public bool IsRegistered
        {
            set
            {
                _isRegistered = value;
                viewContainerUnregisteredUser.Hidden = _isRegistered;
            }
        }

        /// <summary>
        /// Stores the flag and reapplies SetViewsVisibility.
        /// </summary>
        public bool HasStripItems
        {
            set
            {
                _hasStripItems = value;
                SetViewsVisibility();
            }
        }
        /// <summary>
        /// Write-only. It shows or hides the main window's context-menu button only when the view's
        /// window is a MainWindow. When the window is null or another type, the pattern match fails
        /// and nothing changes.
        /// </summary>
        public bool IsContextMenuVisible
        {
            set
            {
                if (View.Window is MainWindow mainWindow) mainWindow.BtnContextMenu.Hidden = !value;
            }

        }

        public override void ViewWillAppear()
        {
            // Seeds the flags from the view model before the base call. The chained assignment
            // gives HasStripItems the same value as IsRegistered, so a registered user gets true
            // for both.
            IsRegistered = HasStripItems = _myLibraryViewModel.IsRegistered;
            // These setters write to outlets at once, so the view must be loaded by the time it
            // will appear.
            IsOnline = _myLibraryViewModel.IsOnline;
            base.ViewWillAppear();
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            base.ConfigToolbar(mainWindow);
            // The base setup runs first, then the toolbar's Help button is pointed at the view
            // model's HelpCommand.
            mainWindow.BtnHelp.Command = _myLibraryViewModel.HelpCommand;
        }

        protected override void ShowContextMenu(object sender, EventArgs e)
        {
            (DataContext as MyLibraryViewModel).ShowContextMenuCommand.Execute(null);
        }

        /// <summary>
        /// The toolbar's Edit starts editing the profile in the header.
        /// </summary>
        protected override void EditHandler(object sender, EventArgs e)
        {
            _myLibraryViewModel.EditProfileComand.Execute(null);
        }

        protected override void InitializeCustomViews()
        {
            _profileHeader = new ProfileHeader();
            // The header shows the view model's profile data (bound in InitializeBindings).
            profileHeaderPlaceholder.AddArrangedSubview(_profileHeader);

            _myLibraryAutoProfileHeader = new MyLibraryAutoProfileHeader();

            // Shown here at first. The NSView_Visible binding on IsRegistered later sets the
            // actual state.
            _profileHeader.Hidden = false;
            // The header's Command is the same EditProfileComand that EditHandler runs from the
            // toolbar.
            _profileHeader.Command = _myLibraryViewModel.EditProfileComand;

            _stripView = new StripView();
            // The strip lives in viewContainerCarousel, and its items, title and View all are
            // bound in InitializeBindings.
            viewContainerCarousel.AddSubview(_stripView);

            _offlineView = new OfflineView();
            // viewOfflineContainer is hidden by SetViewsVisibility whenever the screen is online.
            viewOfflineContainer.AddSubview(_offlineView);

            // The menu lists the library's areas; a click on one opens it.
            _menuItemsSource = new LibraryItemsTableSource<MyLibraryMenuItem, MyLibraryMenuItemView>(tblMenuItems);
            // The table draws its rows from this source. The source's ItemsSource, not the table,
            // is bound later to MyLibraryMenuItems.
            tblMenuItems.Source = _menuItemsSource;
        }

        protected override void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<MyLibraryView, MyLibraryViewModel>();

            // These three texts are set once from resources and are not bound, so they do not
            // follow later changes.
            lblGetFreeMusic.StringValue = AppResource.GetFreeMusic;
            // The already-have-an-account text leads to sign-in.
            lblIAlreadyHaveAnAccount.Source = new[] { new LinkTextModel { Text = AppResource.IAlreadyHaveAnAccount, Command = _myLibraryViewModel.AlreadyHaveAnAccountCommand } };
            lblLetsGetStarted.StringValue = AppResource.LetsGetStarted;

            // The NSView_Visible binding shows the header only while IsRegistered is true.
            bindingSet.Bind(_profileHeader).For(MvxMacPropertyBinding.NSView_Visible).To(vm => vm.IsRegistered);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.ImageUrl)).To(vm => vm.UserAvatar);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.Name)).To(vm => vm.FullName);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.Instruments)).To(vm => vm.InstrumentsDescription);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.ProfileDescription)).To(vm => vm.SelfDescription);
            // The header's edit: save, cancel and a new picture run the view model's edit commands.
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.SaveCommand)).To(vm => vm.FinishEditingCommand);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.CancelCommand)).To(vm => vm.CancelEditingCommand);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.ChangeImageCommand)).To(vm => vm.EditUserAvatarCommand);
            // The validation message and the edit-mode flag are pushed into the header from the
            // view model.
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.NameValidation)).To(vm => vm.ValidationMessage);
            bindingSet.Bind(_profileHeader).For(nameof(ProfileHeader.IsEditMode)).To(vm => vm.IsEditMode);

            // The NSView_Hidden binding hides the Lets get started entry while online. With
            // IsOnline false it stays visible.
            bindingSet.Bind(viewWithCommandLetsGetStarted).For(MvxMacPropertyBinding.NSView_Hidden).To(vm => vm.IsOnline);
            bindingSet.Bind(viewWithCommandLetsGetStarted).For(nameof(ViewWithCommand.Command)).To(vm => vm.LetsGetStartedCommand);

            // The new playlist and upload entries show when the view model allows them (a
            // registered user with the matching capability).
            bindingSet.Bind(viewCommandNewPlaylist).For(MvxMacPropertyBinding.NSView_Visible).To(vm => vm.IsNewPlaylistButtonVisible);
            bindingSet.Bind(viewCommandNewPlaylist).For(nameof(ViewWithCommand.Command)).To(vm => vm.NewPlaylistCommand);

            bindingSet.Bind(viewCommandNewUpload).For(MvxMacPropertyBinding.NSView_Visible).To(vm => vm.IsNewUploadButtonVisible);
            bindingSet.Bind(viewCommandNewUpload).For(nameof(ViewWithCommand.Command)).To(vm => vm.UploadMusicCommand);

            // The binding targets the source object, so a new menu list reaches the table through
            // the source.
            bindingSet.Bind(_menuItemsSource).For(v => v.ItemsSource).To(vm => vm.MyLibraryMenuItems);

            // The strip shows the user's recent uploads or playlists under its title; its View all
            // opens the whole list.
            bindingSet.Bind(_stripView).For(nameof(StripView.ItemsSource)).To(vm => vm.StripItemModels);
            bindingSet.Bind(_stripView).For(nameof(StripView.TitleStringValue)).To(vm => vm.StripListTitle);
            bindingSet.Bind(_stripView).For(nameof(StripView.IsViewAllVisible)).To(vm => vm.IsStripViewAllVisible);
            bindingSet.Bind(_stripView).For(nameof(StripView.ViewAllCommand)).To(vm => vm.ViewAllStripItemsCommand);

            // The offline notice shows while offline, its Try again reloads the strip; the sign-up
            // area shows while the user is not registered.
            bindingSet.Bind(this).For(nameof(IsOnline)).To(vm => vm.IsOnline);
            // These by-name bindings to the view itself go through the write-only setters, so
            // changes after ViewWillAppear keep the containers in step.
            bindingSet.Bind(this).For(nameof(IsRegistered)).To(vm => vm.IsRegistered);
            // The offline view gets its own data context, OfflineStateViewModel, instead of this
            // screen's view model.
            bindingSet.Bind(_offlineView).For(v => v.DataContext).To(vm => vm.OfflineStateViewModel);

            // None of the bindings above take effect until Apply runs.
            bindingSet.Apply();
        }

        /// <summary>
        /// Only _isOnline is read here. When online, the carousel placeholder shows and the offline
        /// container hides; when offline, the reverse. The two hidden flags are always opposite.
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

        /// <summary>
        /// Disposes each outlet that is set and clears the field. The null checks skip outlets that
        /// were never connected or are already released.
        /// </summary>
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
