using System;
using AppKit;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.Search;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Rows of a library list or of search results: one cell for each item of the view model's Items,
    /// of the kind that shows that item (music, artist, playlist, content, playlist entry, a search's
    /// section title, a recent search and an artist suggestion). Reaching the last row loads the next page.
    /// </summary>
    public class LibraryItemsViewSource : MvxTableViewSource
    {
        private readonly IPaginableViewModel _viewModel;

        public LibraryItemsViewSource(IPaginableViewModel viewModel, NSTableView tableView) : base(tableView)
        {
            _viewModel = viewModel;
            ItemsSource = viewModel?.Items;
        }

        /// <summary>
        /// Runs on each cell the source makes or reuses for a row, before the row shows it.
        /// </summary>
        public Action<NSView> CellMade { get; set; }

        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var cellType = CellTypeFor(GetItemAt(row));
            if (cellType == null)
            {
                return base.GetOrCreateViewFor(tableView, tableColumn, row);
            }

            var view = tableView.MakeView(cellType.Name, this) ?? (NSView)Activator.CreateInstance(cellType);
            view.Identifier = cellType.Name;
            CellMade?.Invoke(view);

            if (row == GetRowCount(tableView) - 1 && _viewModel != null && _viewModel.IsMoreDataAvailable())
            {
                _ = _viewModel.LoadNextItems();
            }

            return view;
        }

        private static Type CellTypeFor(object item)
        {
            switch (item)
            {
                case EditionItemViewModel _:
                    return typeof(SearchResultMusicCell);
                case ArtistInfoViewModel _:
                    return typeof(SearchResultArtistCell);
                case PlaylistInfoViewModel _:
                    return typeof(SearchResultPlaylistCell);
                case ContentItemViewModel _:
                    return typeof(LibraryCell);
                case MusicItemViewModel _:
                    return typeof(PlaylistCell);
                case SearchItemTitleViewModel _:
                    return typeof(SearchResultTitleCell);
                case SearchRecentModel _:
                    return typeof(SearchResultRecentCell);
                case string _:
                    return typeof(ArtistSuggestionCell);
                default:
                    return null;
            }
        }
    }
}
