/*
 * Sets up the favourites tab of preset symbols once its view has loaded from the nib. ViewDidLoad
 * first registers the symbol cell class and the drag type on the collection view. It then gives
 * the view a paginated data source and a flow layout delegate, reloads it, and binds the source to
 * the view model's Items, so the view model must be a PresetSymbolsFavoritesViewModel.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.PresetSymbolTabs
{
    [Register("PresetSymbolFavoritesTabViewController")]    
    public partial class PresetSymbolFavoritesTabViewController : MvxViewController
    {
        /// <summary>
        /// Loads its view from the nib of this name in the main bundle; the string must match that
        /// nib's name.
        /// </summary>
        public PresetSymbolFavoritesTabViewController() : base("PresetSymbolFavoritesTabViewController", NSBundle.MainBundle)
        {
        }

        public override void ViewDidLoad()
        {
            // Items are registered before the data source is bound.
            base.ViewDidLoad();
            SetupControls();
            SetupBindings();
        }

        private void SetupBindings()
        {
            var vm = ViewModel as PresetSymbolsFavoritesViewModel;
            // Favourites share the paginated source and flow layout delegate of the all tab.
            var source = new PresetSymbolsTabWithPaginationDataSource(PresetSymbolFavoritesCollectionView);
            PresetSymbolFavoritesCollectionView.DataSource = source;
            PresetSymbolFavoritesCollectionView.Delegate = new PresetSymbolsAllTabDelegateFlowLayout();
            PresetSymbolFavoritesCollectionView.ReloadData();
            var set = this.CreateBindingSet<PresetSymbolFavoritesTabViewController, PresetSymbolsFavoritesViewModel>();
            set.Bind(source)
               .To(v => v.Items);
            // The binding takes effect only after Apply is called.
            set.Apply();
        }

        private void SetupControls()
        {
            // This identifier must match the one the data source uses to make items, or no cells
            // are created.
            PresetSymbolFavoritesCollectionView.RegisterClassForItem(typeof(PresetSymbolCell), "PresetSymbolCell");
            // Accepts drags of the same type the custom table sources use.
            PresetSymbolFavoritesCollectionView.RegisterForDraggedTypes(new string[] { CustomTableViewDataSource.DragDropType });
        }
    }
}
