using System;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Music;
using Wellevia.ClientApp.Core.Music.Playlist;
using Wellevia.ClientApp.Core.Tranlsations;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Stylesheets;
using Wellevia.ClientApp.Mac.ValueConverters;
using Wellevia.ClientApp.Mac.ViewModels.Playlist;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.Skeletons;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library.Tables;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library.TableSource;
using Wellevia.MacOSUtils;

using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.Shared.Network.Events;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Enums;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Screen for a single playlist: header panel, track table with search and sort, and an
    /// empty-list prompt with a browse button. Custom views are built in InitializeCustomViews and
    /// must exist before the property setters below run.
    /// </summary>
    [Register("PlaylistView")]
    public class PlaylistView : BaseViewController
    {
        private PlaylistHeader _descriptionPanel;
        private RoundedSearchField _searchField;
        private RoundedButton _sortButton;
        private RoundedButton _browseButton;
        private PlaylistSkeletonView _skeletonView;

        private bool _isEditable;
        private bool _hasMusicItems;
        private bool _canEditPlaylist;

        /// <summary>
        /// Setting this forwards the value to the skeleton view, so it throws if called before
        /// InitializeCustomViews has created _skeletonView.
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
        /// The setter hides the search field when editing is not allowed. InitializeCustomViews
        /// writes the backing field directly, so the initial value does not touch the field's
        /// visibility.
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

        protected override bool IsToolbarContextMenuVisible => false;

        protected override bool IsToolbarBtnEditVisible => true;

        /// <summary>
        /// The header's track state is copied once and then kept in sync by listening for HasMade
        /// changes. The handler is never removed, so it lives as long as the view model holds it.
        /// </summary>
        protected override void InitializeBindings()
        {
            var viewModel = ViewModel as PlaylistViewModel;

            _descriptionPanel.HasMusicItems = viewModel.HasMade;
            viewModel.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName == nameof(viewModel.HasMade))
                {
                    _descriptionPanel.HasMusicItems = viewModel.HasMade;
                }
            };
        }

        /// <summary>
        /// The appear notification to the view model is queued on the main queue instead of run
        /// inline, so it runs after the current appear pass completes. The returned task is not
        /// awaited.
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();

            Dispatch.MainQueue.Add(delegate {
                var viewModel = ViewModel as PlaylistViewModel;
                viewModel.OnViewAppearedAsync();
            });
        }

        /// <summary>
        /// Order matters here: the header and skeleton must exist before IsEditable is set, because
        /// its setter writes to the skeleton view.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            var viewModel = ViewModel as PlaylistViewModel;
            var editMode = new MacMusicAvailabilityTypeEditMode(viewModel.Playlist.Type);

            Title = MusicUtils.GetLocalizedPlaylistTypeForEditMode(editMode);

            _descriptionPanel = new PlaylistHeader();
            viewDescriptionPanelContainer.AddSubview(_descriptionPanel);
            viewDescriptionPanelContainer.ConstraintEdgesTo(_descriptionPanel);

            _skeletonView = new PlaylistSkeletonView();
            viewPLaylistContainer.AddSubview(_skeletonView);
            viewPLaylistContainer.ConstraintEdgesTo(_skeletonView);

            // Goes through the property, not the field, so the skeleton view receives the value
            // too.
            IsEditable = false;

            viewEmptyListPlaceholder.Layer.CornerRadius = StyleGuide.BorderRadiusBase;
            viewEmptyListPlaceholder.Layer.ApplySolidShadow();

            // Despite the name, the alignment is centered; both placeholder labels share this
            // style.
            var rightAlignParagraphStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center };

            lblEmptyPlaceholderTitle.AttributedStringValue = new NSAttributedString(
                viewModel.Strings.PlaylistEmptyPlaceholderTitle,
                font: NSFont.BoldSystemFontOfSize(14),
                paragraphStyle: rightAlignParagraphStyle
            );
            lblEmptyPlaceholderDescription.AttributedStringValue = new NSAttributedString(
                viewModel.Strings.PlaylistEmptyPlaceholderMessage,
                font: NSFont.SystemFontOfSize(14),
                foregroundColor: WelleviaColors.TextMid,
                paragraphStyle: rightAlignParagraphStyle
            );

            _searchField = new RoundedSearchField(viewModel.Strings.SearchForTracks);
            viewSearchPlaceholder.AddSubview(_searchField);
            viewSearchPlaceholder.ConstraintEdgesTo(_searchField, new EdgeOffsets(0, 4, 8, 4));

            _sortButton = new RoundedButton();
            viewSortButtonPlaceholder.AddSubview(_sortButton);
            viewSortButtonPlaceholder.ConstraintEdgesTo(_sortButton, new EdgeOffsets(0, 4, 8, 4));

            _browseButton = new RoundedButton(viewModel.Strings.BrowseMusic);
            viewEmptyPlaceholderButtonPlaceholder.AddSubview(_browseButton);
            viewEmptyPlaceholderButtonPlaceholder.ConstraintEdgesTo(_browseButton, new EdgeOffsets(4, 4, 8, 4));
            _browseButton.Clicked += delegate
            {
                viewModel.BrowseMusicCommand.Execute(null);
            };

            // Each edit in the search field pushes the full current text to the view model as the
            // search term.
            _searchField.SearchFieldDelegate = new SimpleSearchFieldDelegate(_searchField, (sender) => {
                if (viewModel != null) viewModel.SearchTermText = sender.StringValue;
            });

            _sortButton.Title = viewModel.Playlist.Sort.Type.Localized;
            // Keeps the button label in step with sort changes made anywhere, not only through the
            // menu below.
            viewModel.Playlist.Sort.Changed += (IViewSort sort) => {
                _sortButton.Title = sort.Type.Localized;
            };
            // The menu is rebuilt on every click, so the list of options and the checkmark always
            // reflect the current state. The item whose option equals the view model's Sort gets
            // the checkmark icon; the others get a blank icon so the labels stay aligned.
            _sortButton.Clicked += delegate
            {
                var menu = new NSMenu();
                foreach (var sortOption in viewModel.Sorts)
                {
                    var menuItem = menu.AddItem(sortOption.Type.Localized, (sender, e) => {
                        viewModel.Playlist.Sort.Type = sortOption.Type;
                    });
                    var imageName = sortOption.Equals(viewModel.Sort)
                        ? "icon-menu-checkmark"
                        : "icon-menu-blank";

                    menuItem.Image = NSImage.ImageNamed(imageName);
                }

                // Positioning the popup at item 0, with x at the button's horizontal middle and y
                // at 0, anchors the menu to the button. This assumes Sorts is non-empty; ItemAt(0)
                // has nothing to return otherwise.
                menu.PopUpMenu(menu.ItemAt(0), new CGPoint(_sortButton.Bounds.GetMidX(), 0), _sortButton);
            };

            tblView.BackgroundColor = WelleviaColors.MainBackgroundColor;
            // The section list is emptied before the table source is attached, so the table starts
            // from no rows rather than from stale ones.
            viewModel.TracksInSection.Clear();
            tblView.Source = new PlaylistTableSource(tblView, viewModel.TracksInSection, viewModel.Strings, true);

            // The backing field is set, not the property, so the search field's Hidden state is
            // left as is at this point.
            _canEditPlaylist = viewModel.Playlist.CanEdit;

            PlaylistTableStyle.SetTableDefaults(tblView);

            // Only playlists of type Own cap the header container at 63 points high.
            if (viewModel.Playlist.Type == MusicAvailabilityType.Own)
            {
                viewDescriptionPanelContainer.AddHeight(63, ConstraintRelation.LowerThanOrEqual);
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
