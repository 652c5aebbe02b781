using System;
using System.Linq;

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
        private readonly System.Collections.Generic.HashSet<PartCell> _cells = new System.Collections.Generic.HashSet<PartCell>();

        protected virtual void OnPartCellCreated(PartCell cell) {}

        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return tableView.MakeView(nameof(PartCell), this) ?? new PartCell { Identifier = nameof(PartCell) };
        }

        /// <summary>
        /// The subclass hooks into each part cell once it is set up in its row, the first time
        /// the cell shows in this source's table.
        /// </summary>
        public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row)
        {
            foreach (var cell in rowView.Subviews.OfType<PartCell>())
            {
                if (_cells.Add(cell))
                    OnPartCellCreated(cell);
            }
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
