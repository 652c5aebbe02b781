/*
 * A "show all" row at the end of a search result section. On the first SetupCellView, Initialize
 * adds a click recognizer to the button container. The recognizer runs the current view model's
 * ViewAllCommand with a null parameter. SetBindings adds nothing to the base bindings.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Mac.Navigation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using System.Linq.Expressions;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Register("SearchResultShowAllCell")]
    public class SearchResultShowAllCell : BaseTableViewCell<SearchItemViewAllButtonViewModel>
    {
        private bool isInitialized;
        private void Initialize()
        {
            if (isInitialized)
                return;

            // Both null-conditionals make a click with no view model or no command a no-op.
            this.viewBtnContainer.AddGestureRecognizer(new NSClickGestureRecognizer((s) =>
            {
                // The item's view-all command opens the full result list for its type.
                ViewModel?.ViewAllCommand?.Execute(null);
            }));

            // This flag stops a repeated SetupCellView from stacking recognizers, which would run
            // the command once per click per recognizer.
            isInitialized = true;
        }

        #region Cell View Setup
        protected override void SetupCellView()
        {
            base.SetupCellView();
            this.Initialize();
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
        NSView viewBtnContainer { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
