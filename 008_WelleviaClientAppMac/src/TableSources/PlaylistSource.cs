using System;

using AppKit;

using MvvmCross.Platforms.Mac.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Core;
using Wellevia.ClientApp.Core.ViewModels.Interfaces;
using Wellevia.ClientApp.Mac.Services.Interfaces;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources
{
    
    #region using declarations

    using CoreGraphics;

    using MvvmCross;

    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Core.Services.Contracts;
    using Wellevia.ClientApp.Core.Services.Contracts.Models;
    using Wellevia.ClientApp.Core.ViewModels.Navigator;
    using Wellevia.ClientApp.Mac.Controllers.Base;
    using Wellevia.ClientApp.Mac.ViewControllers;
    using Wellevia.ClientApp.Mac.ViewControllers.Navigation;
    using Wellevia.ClientApp.Mac.ViewControllers.Navigation.ChooseInstrument;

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
        /// Assumes DataContext implements IMusicItemsSource; any other context makes this cast
        /// throw.
        /// </summary>
        private void LoadNextItems()
        {
            ((IMusicItemsSource)DataContext).LoadMoreItems();
        }
    }
}
