/*
 * Shows a popup that lists playlists so an item can be added to one of them. It also has controls
 * to create a new playlist or to close. InitializeCustomViews builds the table source and attaches
 * it to the table. InitializeBindings then binds that source's items, the title, both commands and
 * the empty-state text to an AddToPlaylistPopupViewModel. Because the list binding targets the
 * source field, InitializeCustomViews has to run first, or that binding would point at a null
 * source.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive;
using ObjCRuntime;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.MyLibrary;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register("AddToPlaylistPopup")]
    public class AddToPlaylistPopup : BasePopupView
    {
        public AddToPlaylistPopup() : base(nameof(AddToPlaylistPopup))
        {
        }

        #region Declare Controls

        /// <summary>
        /// Created in InitializeCustomViews. Its ItemsSource is fed from the view model's Playlists
        /// once the bindings are applied.
        /// </summary>
        private LibraryItemsTableSource<PlaylistInfoViewModel, AddToPlaylistCell> _playlistsSource;

        #region Outlet

        [Outlet]
        NSImageView imgClose { get;  set; }

        [Outlet]
        NSTextField lblNewPlaylist { get;  set; }

        [Outlet]
        NSTextField lblTitle { get;  set; }

        [Outlet]
        NSTextField noContentLabel { get;  set; }

        [Outlet]
        NSScrollView playlistsScrollView { get;  set; }

        [Outlet]
        NSTableView tblView { get;  set; }

        [Outlet]
        ViewWithCommand viewContent { get;  set; }

        [Outlet]
        ViewWithCommand viewTouchAreaImageClose { get;  set; }

        [Outlet]
        ViewWithCommand viewTouchAreaNewPlaylist { get;  set; }
        #endregion

        #endregion

        #region Overrides
        /// <summary>
        /// The base popup works through this view, so it returns the content outlet from the
        /// layout.
        /// </summary>
        protected override ViewWithCommand ViewContent
        {
            get { return viewContent; }
        }


        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<AddToPlaylistPopup, AddToPlaylistPopupViewModel>();
            set.Bind(_playlistsSource).For(v => v.ItemsSource).To(vm => vm.Playlists);
            set.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.Title);
            set.Bind(viewTouchAreaNewPlaylist).For(v => v.Command).To(vm => vm.CreatePlaylistCommand);
            set.Bind(viewTouchAreaImageClose).For(v => v.Command).To(vm => vm.CancelCommand);
            set.Bind(noContentLabel).For(v => v.StringValue).To(vm => vm.PlaylistListEmptyLabelText);
            // The label and the scroll view are driven by the same flag in opposite senses. When
            // IsPlaylistListEmpty is true, the inverted value makes the label visible and the list
            // hidden. When it is false, the reverse happens, so exactly one of the two shows.
            set.Bind(noContentLabel).For(v => v.Hidden).To(vm => vm.IsPlaylistListEmpty).WithConversion(new BoolInvertionConverter());
            set.Bind(playlistsScrollView).For(v => v.Hidden).To(vm => vm.IsPlaylistListEmpty);
            set.Apply();
        }

        /// <summary>
        /// One row per playlist; choosing a row adds the item to that playlist.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            _playlistsSource = new LibraryItemsTableSource<PlaylistInfoViewModel, AddToPlaylistCell>(tblView)
            {
                SelectionChangedCommand = new MvxCommand<PlaylistInfoViewModel>(playlist => playlist?.SelectCommand?.Execute())
            };
            tblView.Source = _playlistsSource;
        }

        #endregion
    }
}
