/*
 * A row for an offline content strip, bound to IContentStripViewModel. It keeps the base bindings
 * unchanged and only exposes its collection view outlet; all of its displayed data comes from the
 * base cell's binding of the strip view model.
 */
using Foundation;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Navigation;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Register("StripOfflineCell")]
    public class StripOfflineCell : BaseTableViewCell<IContentStripViewModel>
    {
        #region Binding
        protected override void SetBindings()
        {
            base.SetBindings();
        }
        #endregion

        #region Outlets
        [Outlet]
        NSCollectionView collectionView { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
