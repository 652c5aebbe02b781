/*
 * A section title row. The label is filled once in SetupCellView from the view model's Title
 * rather than through a binding, so it shows the title held at that moment.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Navigation;
using Microsoft.AppCenter.Crashes;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Register("SearchResultTitleCell")]
    public class SearchResultTitleCell : BaseTableViewCell<SearchItemTitleViewModel>
    {
        private bool isInitialized;
        /// <summary>
        /// Initialize does nothing but set its flag.
        /// </summary>
        private void Initialize()
        {
            if (isInitialized)
                return;

            isInitialized = true;
        }

        #region Cell View Setup
        protected override void SetupCellView()
        {
            base.SetupCellView();
            this.Initialize();
            // A null view model or a null title gives an empty label.
            lbl.StringValue = ViewModel?.Title ?? string.Empty;
        }
        #endregion

        #region Binding
        protected override void SetBindings()
        {
            base.SetBindings();
        }
        #endregion

        #region Outlets
        [Outlet]
        NSTextField lbl { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
