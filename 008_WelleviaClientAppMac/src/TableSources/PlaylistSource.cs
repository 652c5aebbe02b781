using System;

using AppKit;

using MvvmCross.Platforms.Mac.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources
{
    
    #region using declarations

    using CoreGraphics;

    using MvvmCross;

    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Core.ViewModels.Navigator;

    #endregion
    /// <summary>
    /// Paged source for playlist rows.
    /// </summary>
    public class PlaylistSource<TCell> : BaseTableSourceWithPagination<MusicItemViewModel, TCell>
        where TCell : BaseTableViewCell<MusicItemViewModel>
    {
        /// <summary>
        /// Write-only callback that receives two ints when an item is moved.
        /// </summary>
        public Action<int, int> ItemMoved { set; private get; }
    }
    
    /// <summary>
    /// Source for part rows. Subclasses hook into each new PartCell through OnPartCellCreated.
    /// </summary>
    public class PartsSource : BaseTableSource<PartViewModel, PartCell>
    {
        protected virtual void OnPartCellCreated(PartCell cell) {}

        /// <summary>
        /// A reused part cell, or a new one, which the subclass hooks into first.
        /// </summary>
        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            if (tableView.MakeView(nameof(PartCell), this) is PartCell reused)
                return reused;

            var cell = new PartCell { Identifier = nameof(PartCell) };
            OnPartCellCreated(cell);
            return cell;
        }
    }
    
    public abstract class BaseTableSourceWithPagination<TModel, TView> : BaseTableSource<TModel, TView>
        where TView : BaseTableViewCell<TModel>
    {
        /// <summary>
        /// Reaching the end of the table asks the data context for the next page.
        /// </summary>
        protected override void ScrolledToEnd()
        {
            LoadNextItems();
        }

        /// <summary>
        /// The list's view model, whose next page the end of the table loads.
        /// </summary>
        public object DataContext { get; set; }

        /// <summary>
        /// Assumes DataContext implements IPaginableViewModel; any other context makes this cast
        /// throw.
        /// </summary>
        private void LoadNextItems()
        {
            ((IPaginableViewModel)DataContext).LoadNextItems();
        }
    }
}
