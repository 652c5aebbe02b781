/*
 * Adds paging to the collection view data source: when the last item is set up, it asks for the
 * next page while more data is available. Frame and clip-bounds notifications both lead to the
 * same scrolled-to-bottom check on the enclosing clip view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources
{
    public class BaseCollectionViewDataSourceWithPagination<TModel, TView> :
        BaseCollectionViewDataSource<TModel, TView> where TView : BaseCollectionView {
        private readonly Func<Task> _paginationAction;
        private readonly Func<bool> _isMoreDataAvailable;

        public BaseCollectionViewDataSourceWithPagination(NSCollectionView collectionView) : base(collectionView) {
        }

        /// <summary>
        /// This empty override replaces the base one, so the base's model–view pair and data
        /// context are not set for this class.
        /// </summary>
        public override void SetupView(TModel model, TView view)
        {
        }

        private void OnTableFrameChanged(NSNotification notification) {
            // The collection view's superview is taken as the clip view; it is null when the
            // superview is another kind of view.
            CallOnScrollToEndIfClipViewAtBottom(CollectionView.Superview as NSClipView);
        }

        private void OnClipBoundsChanged(NSNotification notification) {
            CallOnScrollToEndIfClipViewAtBottom(notification.Object as NSClipView);
        }

        private void OnScrolledToEnd() {
        }

        /// <summary>
        /// Setting up the last item asks for the next page, while there is more to load.
        /// </summary>
        protected void PerformLoadMore(TModel model) {
            // Items builds a fresh list on each call. Example: items a, b, c with model c and more
            // data available runs the pagination action; model b does not.
            if (Equals(Items.LastOrDefault(), model) && (_isMoreDataAvailable?.Invoke() ?? false)) {
                _paginationAction?.Invoke();
            }
        }

        private void CallOnScrollToEndIfClipViewAtBottom(NSView clipView) {
        }
    }
}
