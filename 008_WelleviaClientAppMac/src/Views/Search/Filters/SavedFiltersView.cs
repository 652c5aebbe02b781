using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Main;
using Wellevia.ClientApp.Core.ViewModels.Search;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class SavedFiltersView : BaseViewController
    {
        protected override void InitializeCustomViews()
        {
        }

        protected override void InitializeBindings()
        {
            // Bindings are set up only when the view model is a SavedFiltersViewModel; any other
            // view model leaves the list and label unbound.
            if (ViewModel is SavedFiltersViewModel viewModel)
            {
                var set = this.CreateBindingSet<SavedFiltersView, SavedFiltersViewModel>();

                // The empty-list label is hidden once the list has at least one filter.
                set.Bind(emptyListLabel).For(v => v.Hidden).To(vm => vm.Filters.Count).WithConversion("CountInverted");
                set.Bind(tblView).For(v => v.BindItemsSource()).To(vm => vm.Filters);
                set.Apply();
            }
        }
    }
}
