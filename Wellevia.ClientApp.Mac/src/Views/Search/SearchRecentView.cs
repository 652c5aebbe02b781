using System;
using AppKit;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Platforms.Mac.Binding.Views;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Foundation.Register("SearchRecentView")]
    public partial class SearchRecentView : CustomViewBase<SearchRecentView>
    {
        void Initialize()
        {
        }

        public MvxTableViewSource TableSource
        {
            get
            {
                // Casts the recent table's delegate; throws if it is another type, null if none is
                // set.
                return (MvxTableViewSource)tblRecent.Delegate;
            }
        }

        /// <summary>
        /// The recent table gets a source that shows each recent search in its cell; the search
        /// screen binds its items.
        /// </summary>
        internal void InitializeCustomViews()
        {
            tblRecent.Source = new LibraryItemsViewSource(null, tblRecent);
        }

    }
}
