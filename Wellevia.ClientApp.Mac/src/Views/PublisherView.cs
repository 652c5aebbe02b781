/*
 * A publisher page with a header (title, cover, description, follower count and a follow button),
 * a search field and two tabs, Discover and Library. InitializeCustomViews builds the header, the
 * tab buttons and the search field, and ties clicks on the tab items to the buttons. ViewDidLoad
 * installs the library view, binds the header, and then chooses whether the discover button shows
 * and which tab opens, using a stored setting and the view model. Tab state is kept in step both
 * ways. Selecting a tab clicks its button, and any change on the library model selects the tab
 * that matches IsLibraryTabVisible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Plugin.Settings;
using Plugin.Settings.Abstractions;


using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Skeletons;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.TabsLibrary;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library;

namespace Wellevia.ClientApp.Mac.Views
{
	[Register ("PublisherView")]
	public partial class PublisherView : BaseViewController
    {
        public PublisherView() : base("PublisherView")
        {
        }

        /// <summary>
        /// Created in InitializeCustomViews and bound in ViewDidLoad. While the model is a
        /// skeleton, the skeleton view sits on top of it.
        /// </summary>
        PublisherHeader _header;

        TabbedButton _btnTabDiscover;
        TabbedButton _btnTabLibrary;
        RoundedSearchField _searchField;
        LibraryMusicSectionTabView _libraryView;
        /// <summary>
        /// Overwritten in ViewDidLoad from the stored setting, and again whenever the bound
        /// ShouldHideDiscoverTab setter runs, so the last writer decides.
        /// </summary>
        bool _shouldHideDiscoverTab = false;
        ArtistSkeletonView _skeletonView;

        protected override bool IsToolbarContextMenuVisible => false;

        protected override void InitializeCustomViews ()
        {
			// Replacing the container's Subviews removes whatever it held, so the header becomes
			// its only child, sized to the container's bounds at this moment.
			_header = new PublisherHeader (viewHeaderContainer.Bounds);
			viewHeaderContainer.Subviews = new NSView [] { _header };
			_header.Layer.CornerRadius = 5;
            
			_btnTabLibrary = new TabbedButton () { StringValue = "LIBRARY", Font = NSFont.FromFontName (FontnameConst.OpenSansBold, 16) };
			viewBtnLibraryContainer.Subviews = new NSView[] { _btnTabLibrary };
			_btnTabDiscover = new TabbedButton () { StringValue = "DISCOVER", Font = NSFont.FromFontName(FontnameConst.OpenSansBold, 16) };
			viewBtnDiscoverContainer.Subviews = new NSView [] { _btnTabDiscover };

            _searchField = new RoundedSearchField (viewContainerSearch.Bounds) { OverrideDeleteBackward = false };
            viewContainerSearch.Subviews = new NSView [] { _searchField };
            this.CreateBinding(_searchField).For(v => v.SearchText).To<PublisherViewModel>(vm => vm.LibraryModel.SearchTerm).Apply();
            // The placeholder is read once, so a later change to TextHintResource does not update
            // it. A null resource key makes it look up an empty key.
            _searchField.Placeholder = Localization.Default.GetText(((PublisherViewModel)ViewModel).LibraryModel.TextHintResource ?? string.Empty);
            // The field's clear button empties the search, which lists the whole library again.
            _searchField.ClearCommand = ((PublisherViewModel)ViewModel).LibraryModel.ClearSearchFieldCommand;

            // Map part of tabitems to be clickable
            tabView.TabViewItems[0].View.AddGestureRecognizer(new NSClickGestureRecognizer(() => _btnTabDiscover.PerformClick(this)));
            // Index 0 is the discover tab and index 1 the library tab. ViewDidLoad and
            // ShouldHideDiscoverTab both select tabs by these indices.
            tabView.TabViewItems[1].View.AddGestureRecognizer(new NSClickGestureRecognizer(() => _btnTabLibrary.PerformClick(this)));
            // A selected tab clicks its button, so the page's tab flags follow it (the tabs' identifiers as the nib names them).
            tabItemDiscover.Identifier = new NSString("DiscoverSection");
            tabItemLibrary.Identifier = new NSString("LibrarySection");
            tabView.DidSelect += TabView_DidSelect;
		}
        public override void ViewDidLoad ()
		{
            // DataContext is assigned directly so the view has data at once. InitializeBindings
            // also binds the same property to keep it current.
            _libraryView = new LibraryMusicSectionTabView() { DataContext = ((PublisherViewModel)ViewModel).LibraryModel.MusicSection};
            tabItemLibrary.View = _libraryView;

            // The base's view load creates the header and binds the tabs, so it runs after the
            // library view exists and before the header is bound.
            base.ViewDidLoad ();

			MvxFluentBindingDescriptionSet<PublisherView, PublisherViewModel> set;
			set = this.CreateBindingSet<PublisherView, PublisherViewModel> ();

			set.Bind (_header.Title).To (vm => vm.Name).WithConversion("StringValue");
            set.Bind(_header.ImageCover).For(v => v.ImagePath).To(vm => vm.HeaderCover);
            set.Bind(_header.Root).For(v => v.Command).To(vm => vm.ShowFullDescriptionCommand);
            set.Bind(_header.Description).To(vm => vm.Description);
            // Both gradient properties are driven by the same HeaderCover value.
            set.Bind(_header).For(v => v.BackgroundGradient).To(vm => vm.HeaderCover);
            set.Bind(_header).For(v => v.BackgroundGradientData).To(vm => vm.HeaderCover);
            // The follow button stays hidden while the page shows skeleton placeholders.
            set.Bind(_header.RemoveButton).For(v => v.Hidden).To(vm => vm.IsSkeleton);
            set.Bind(_header.RemoveButton).To(vm => vm.FollowCommand);
            set.Bind(_header.TotalDuration).To(vm => vm.Folowers).WithConversion("StringValue");
            set.Apply ();

            // A missing setting yields the empty default, which fails to parse and leaves canShow
            // false, so the discover tab is hidden. A stored "true" or "True" shows it.
            Boolean.TryParse(CrossSettings.Current.GetValueOrDefault("CanShowDiscoverTab", string.Empty), out bool canShow);
            _shouldHideDiscoverTab = !canShow;

            viewBtnDiscoverContainer.Hidden = _shouldHideDiscoverTab;
            // A hidden discover tab selects 1 (library). A shown tab with DiscoveryAvailable true
            // also selects 1. A shown tab with DiscoveryAvailable false selects 0 (discover).
            tabView.SelectAt((_shouldHideDiscoverTab || ((PublisherViewModel)ViewModel).DiscoveryAvailable) ? 1 : 0);

            ((PublisherViewModel)ViewModel).LibraryModel.PropertyChanged += MusicSectionVm_PropertyChanged;

            // Hide / Show skeleton loading
            if (((PublisherViewModel)ViewModel).IsSkeleton)
            {
                _skeletonView = new ArtistSkeletonView(new CoreGraphics.CGRect(0f, 0f, 260f, 260f));
                _skeletonView.DataContext = ViewModel;
                _header.AddSubview(_skeletonView);

                _skeletonView.StartAnimating();
            }
		}

        protected override void InitializeBindings ()
        {
            base.InitializeBindings();

            var set = this.CreateBindingSet<PublisherView, PublisherViewModel>();

            // TwoWay lets a change to a button's Enabled flow back into the visibility flag, while
            // the flag in turn sets Enabled.
            set.Bind (_btnTabLibrary).For (v => v.Enabled).To (vm => vm.LibraryModel.IsLibraryTabVisible).TwoWay ();
            set.Bind (_btnTabDiscover).For (v => v.Enabled).To (vm => vm.LibraryModel.IsDiscoverTabVisible).TwoWay ();

            set.Bind (_libraryView).For (v => v.DataContext).To (vm => vm.LibraryModel.MusicSection);

            // The inverted DiscoveryAvailable reaches the setter below and can override the choice
            // made from the setting in ViewDidLoad.
            set.Bind (this).For ("ShouldHideDiscoverTab").To (vm => vm.DiscoveryAvailable).WithConversion("BoolInvertion");

            set.Apply ();
		}

		/// <summary>
		/// Write-only binding target. It hides the discover button container and selects library
		/// (1) when hiding, or discover (0) otherwise.
		/// </summary>
		public bool ShouldHideDiscoverTab {
			set
			{
				_shouldHideDiscoverTab = value;
                viewBtnDiscoverContainer.Hidden = _shouldHideDiscoverTab;
				tabView.SelectAt (_shouldHideDiscoverTab ? 1 : 0);
			}
		}

        void TabView_DidSelect(object sender, NSTabViewItemEventArgs e)
        {
            // An item without an identifier gives null, which matches no case and clicks nothing.
            switch(e.TabViewItem.Identifier?.ToString())
            {
                case "DiscoverSection":
                    _btnTabDiscover.PerformClick(this);
                    break;
                case "LibrarySection":
                    _btnTabLibrary.PerformClick(this);
                    break;
            }
        }

        /// <summary>
        /// Reacts to every property change on the library model, not only the tab flags. The
        /// selection raises DidSelect, which then clicks the matching button.
        /// </summary>
        private void MusicSectionVm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var isLibrary = ((PublisherViewModel)ViewModel).LibraryModel.IsLibraryTabVisible;
            tabView.SelectTabViewItem(isLibrary ? tabItemLibrary : tabItemDiscover);
        }
    }
}
