/*
 * Shows one playlist: a header, a search field, a sort button, the track table, and an empty-list
 * placeholder with a Browse button, all wired to a PlaylistViewModel. InitializeCustomViews builds
 * and wires these subviews. InitializeBindings reads the header created there and keeps its
 * HasMusicItems in step with the view model. Each time the view appears, the view model refilters
 * by its search term. The toolbar's menu and Edit buttons lead to the playlist's context menu and
 * edit screen.
 */
using System;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.Skeletons;
using Wellevia.MacOSUtils;

using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Enums;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register("PlaylistView")]
    public class PlaylistView : BaseViewController
    {
        public PlaylistView() : base("PlaylistView")
        {
        }

        private PlaylistHeader _descriptionPanel;
        private RoundedSearchField _searchField;
        private RoundedButton _sortButton;
        private RoundedButton _browseButton;
        private PlaylistSkeletonView _skeletonView;

        private bool _isEditable;
        private bool _hasMusicItems;
        private bool _canEditPlaylist;

        /// <summary>
        /// The setter writes through to the skeleton, so it throws if called before
        /// InitializeCustomViews creates _skeletonView.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;
                _skeletonView.IsEditable = value;
            }
        }

        public bool HasMusicItems
        {
            get => _hasMusicItems;
            set => _hasMusicItems = value;
        }

        /// <summary>
        /// Setting it shows or hides the search field; InitializeCustomViews writes the field
        /// directly, so the initial value leaves the field's visibility as it was.
        /// </summary>
        public bool CanEditPlaylist
        {
            get => _canEditPlaylist;
            set
            {
                _canEditPlaylist = value;
                _searchField.Hidden = !value;
            }
        }

        protected override bool IsToolbarContextMenuVisible => true;

        /// <summary>
        /// The toolbar's menu button shows the playlist's menu, whose Share shares the playlist; the
        /// menu of another's playlist saves it to the library or removes it.
        /// </summary>
        protected override void ShowContextMenu(object sender, EventArgs e)
        {
            // The link carries the playlist's id; without a PlaylistViewModel the id is null.
            var link = new Wellevia.Platform.Contracts.Content.LinkModel { LinkType = Wellevia.Shared.LinkType.Playlist, ResourceRef = (ViewModel as PlaylistViewModel)?.PlaylistId };
            // Comparing with true treats a null view model like a playlist owned by someone else.
            var type = (ViewModel as PlaylistViewModel)?.IsOwner == true ? Core.ViewModels.Menu.ContextMenuType.PlaylistAsItemOwned : Core.ViewModels.Menu.ContextMenuType.PlaylistAsItem;
            // The dialog service is resolved from the MvvmCross container on each call, and the
            // sender is passed along with the menu.
            MvvmCross.Mvx.IoCProvider.Resolve<Core.Services.IDialogService>().ShowContextMenu(new Core.ViewModels.Menu.ContextMenuViewModel(Wellevia.Shared.LinkType.Playlist, type, link), sender);
        }

        protected override bool IsToolbarBtnEditVisible => true;

        /// <summary>
        /// The toolbar's Edit opens the playlist's edit screen.
        /// </summary>
        protected override void EditHandler(object sender, EventArgs e)
        {
            (ViewModel as PlaylistViewModel)?.EditDetailsCommand?.Execute(null);
        }

        /// <summary>
        /// The header's track state is copied once and then kept in sync by listening for HasMusicItems
        /// changes. The handler is never removed, so it lives as long as the view model holds it.
        /// </summary>
        protected override void InitializeBindings()
        {
            // Reads _descriptionPanel, so InitializeCustomViews must have created it first.
            var viewModel = ViewModel as PlaylistViewModel;

            _descriptionPanel.HasMusicItems = viewModel.HasMusicItems;
            viewModel.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName == nameof(viewModel.HasMusicItems))
                {
                    _descriptionPanel.HasMusicItems = viewModel.HasMusicItems;
                }
            };
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Queued on the main thread so filtering starts after this call returns; it reruns on
            // every appearance with no cancellation.
            BeginInvokeOnMainThread(delegate {
                var viewModel = ViewModel as PlaylistViewModel;
                viewModel.FilterBySearchTerm(System.Threading.CancellationToken.None);
            });
        }

        protected override void InitializeCustomViews()
        {
            var viewModel = ViewModel as PlaylistViewModel;

            Title = viewModel.Title;

            _descriptionPanel = new PlaylistHeader();
            _descriptionPanel.ViewModel = viewModel;
            viewDescriptionPanelContainer.AddSubview(_descriptionPanel);
            viewDescriptionPanelContainer.ConstraintEdgesTo(_descriptionPanel);

            // Created before IsEditable is set below, since that setter writes to the skeleton.
            _skeletonView = new PlaylistSkeletonView();
            _skeletonView.DataContext = viewModel;
            viewPLaylistContainer.AddSubview(_skeletonView);
            viewPLaylistContainer.ConstraintEdgesTo(_skeletonView);

            // Starts not editable, which the setter also passes on to the skeleton.
            IsEditable = false;

            // Rounds the placeholder's corners by 5 points and gives it a faint shadow with a
            // one-point offset and no blur.
            viewEmptyListPlaceholder.Layer.CornerRadius = 5;
            viewEmptyListPlaceholder.Shadow = new NSShadow { ShadowColor = NSColor.FromRgba(0, 0, 0, 0.1f), ShadowOffset = new CGSize(0, -1), ShadowBlurRadius = 0 };

            // Both placeholder labels share this centered paragraph style: the title is bold
            // 14-point and the description regular 14-point in bluish grey.
            var rightAlignParagraphStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center };

            lblEmptyPlaceholderTitle.AttributedStringValue = new NSAttributedString(
                AppResource.EmptyPlaylistTitle,
                font: NSFont.BoldSystemFontOfSize(14),
                paragraphStyle: rightAlignParagraphStyle
            );
            lblEmptyPlaceholderDescription.AttributedStringValue = new NSAttributedString(
                AppResource.EmptyPlaylistText,
                font: NSFont.SystemFontOfSize(14),
                foregroundColor: Colors.BluishGrey,
                paragraphStyle: rightAlignParagraphStyle
            );

            // The hint text is set through the field's inner text field.
            _searchField = new RoundedSearchField(); _searchField.TextField.PlaceholderString = AppResource.Playlist_SearchHint;
            viewSearchPlaceholder.AddSubview(_searchField);
            viewSearchPlaceholder.ConstraintEdgesTo(_searchField, new EdgeOffsets(0, 4, 8, 4));

            _sortButton = new RoundedButton();
            viewSortButtonPlaceholder.AddSubview(_sortButton);
            viewSortButtonPlaceholder.ConstraintEdgesTo(_sortButton, new EdgeOffsets(0, 4, 8, 4));

            _browseButton = new RoundedButton { StringValue = AppResource.Browse };
            viewEmptyPlaceholderButtonPlaceholder.AddSubview(_browseButton);
            viewEmptyPlaceholderButtonPlaceholder.ConstraintEdgesTo(_browseButton, new EdgeOffsets(4, 4, 8, 4));
            // Browse forwards to the view model's BrowseCommand with no parameter.
            _browseButton.Command = new MvxCommand(() =>
            {
                viewModel.BrowseCommand.Execute(null);
            });

            // Every edit copies the text into SearchTerm at once rather than waiting for Enter.
            _searchField.TextField.Changed += (sender, e) => {
                if (viewModel != null) viewModel.SearchTerm = _searchField.TextField.StringValue;
            };

            // With no sort model or no selected item, the label is empty.
            _sortButton.StringValue = viewModel.SortViewModel?.SelectedItem?.Title ?? string.Empty;
            // Keeps the button label in step with sort changes made anywhere, not only through the
            // menu.
            if (viewModel.SortViewModel != null)
            {
                // Any property change on the sort model rereads the selected title; the handler is
                // never removed.
                viewModel.SortViewModel.PropertyChanged += (sender, e) => {
                    _sortButton.StringValue = viewModel.SortViewModel.SelectedItem?.Title ?? string.Empty;
                };
            }
            // A click opens the view model's sort menu.
            _sortButton.Command = new MvxCommand(() => viewModel.OpenSortMenu.Execute(_sortButton));

            tblView.BackgroundColor = Colors.Background;
            // The table source is built from the whole view model and the table itself.
            tblView.Source = new LibraryItemsViewSource(viewModel, tblView)
            {
                // A row's click opens its item.
                SelectionChangedCommand = new MvxCommand<BaseItemViewModel>(item => item.SelectCommand?.Execute())
            };

            // Written to the field, bypassing the setter, so the search field is not hidden or
            // shown here.
            _canEditPlaylist = viewModel.CanEdit;

            tblView.AdjustMargisForBigSur();

            // Only the owner's playlists cap the header container at 63 points high.
            if (viewModel.IsOwner)
            {
                viewDescriptionPanelContainer.HeightAnchor.ConstraintLessThanOrEqualToConstant(63).Active = true;
            }
        }

        [Outlet]
        AppKit.NSTextField lblEmptyPlaceholderDescription { get; set; }

        [Outlet]
        AppKit.NSTextField lblEmptyPlaceholderTitle { get; set; }

        [Outlet]
        AppKit.NSTableView tblView { get; set; }

        [Outlet]
        AppKit.NSView viewDescriptionPanelContainer { get; set; }

        [Outlet]
        AppKit.NSView viewEmptyListPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView viewEmptyPlaceholderButtonPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView viewPLaylistContainer { get; set; }

        [Outlet]
        AppKit.NSView viewSearchPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView viewSortButtonPlaceholder { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a repeated call skips the ones
        /// already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (lblEmptyPlaceholderDescription != null)
            {
                lblEmptyPlaceholderDescription.Dispose();
                lblEmptyPlaceholderDescription = null;
            }

            if (lblEmptyPlaceholderTitle != null)
            {
                lblEmptyPlaceholderTitle.Dispose();
                lblEmptyPlaceholderTitle = null;
            }

            if (tblView != null)
            {
                tblView.Dispose();
                tblView = null;
            }

            if (viewDescriptionPanelContainer != null)
            {
                viewDescriptionPanelContainer.Dispose();
                viewDescriptionPanelContainer = null;
            }

            if (viewEmptyListPlaceholder != null)
            {
                viewEmptyListPlaceholder.Dispose();
                viewEmptyListPlaceholder = null;
            }

            if (viewEmptyPlaceholderButtonPlaceholder != null)
            {
                viewEmptyPlaceholderButtonPlaceholder.Dispose();
                viewEmptyPlaceholderButtonPlaceholder = null;
            }

            if (viewPLaylistContainer != null)
            {
                viewPLaylistContainer.Dispose();
                viewPLaylistContainer = null;
            }

            if (viewSearchPlaceholder != null)
            {
                viewSearchPlaceholder.Dispose();
                viewSearchPlaceholder = null;
            }

            if (viewSortButtonPlaceholder != null)
            {
                viewSortButtonPlaceholder.Dispose();
                viewSortButtonPlaceholder = null;
            }
        }
    }
}
