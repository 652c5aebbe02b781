/*
 * Hosts the common-symbols tab: a collection view of preset symbol cells fed by a
 * PresetSymbolsTabDataSource bound to the view model's Items. ViewDidLoad registers the cell class
 * before the data source is attached, so the collection view can create items once the bound list
 * fills.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;
using Wellevia.ClientApp.ScoreViewer.Constants;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.PresetSymbolTabs
{
    [Register("PresetSymbolCommonTabViewController")]
    public partial class PresetSymbolCommonTabViewController : MvxViewController
    {
        public PresetSymbolCommonTabViewController() : base("PresetSymbolCommonTabViewController", NSBundle.MainBundle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SetupControls();
            SetupBindings();
        }

        /// <summary>
        /// Attaches the data source and reloads before the binding set is applied. After Apply,
        /// changes to Items reach the collection view through the bound source.
        /// </summary>
        private void SetupBindings()
        {
            var vm = ViewModel as PresetSymbolsCommonViewModel;
            var source = new PresetSymbolsTabDataSource(PresetSymbolCommonCollectionView);
            PresetSymbolCommonCollectionView.DataSource = source;
            PresetSymbolCommonCollectionView.ReloadData();
            var set = this.CreateBindingSet<PresetSymbolCommonTabViewController, PresetSymbolsCommonViewModel>();
            set.Bind(source)
               .To(v => v.Items);

            set.Apply();
        }

        private void SetupControls()
        {
            PresetSymbolCommonCollectionView.RegisterClassForItem(typeof(PresetSymbolCell), "PresetSymbolCell");
        }
    }
}
