/*
 * Declares the native view that the Objective-C runtime knows as SearchNoResultsView. It is built
 * on CustomViewBase, and its image, labels and search field are designer outlets.
 */
using AppKit;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Plugin.Color.ValueConverters;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Foundation.Register("SearchNoResultsView")]
    public partial class SearchNoResultsView : CustomViewBase<SearchNoResultsView>
    {
        void Initialize()
        {
        }

        internal void InitializeCustomViews()
        {
        }
    }
}
