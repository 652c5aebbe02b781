/*
 * Declares the native view that the Objective-C runtime knows as SearchBlankView. It is built on
 * CustomViewBase, and its labels, search field and recent-items table are outlets from the
 * interface designer.
 */
using AppKit;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using MvvmCross.Platforms.Mac.Binding.Binders;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Foundation.Register("SearchBlankView")]
    public partial class SearchBlankView : CustomViewBase<SearchBlankView>
    {
        private void Initialize()
        {
        }

        internal void InitializeCustomViews()
        {
           
        }
    }
}
