/*
 * Lists the saved search filters in a table backed by the view model's Items, and shows an
 * empty-list label when there are none. Selecting a row runs that item's SelectCommand.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Search;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class SavedFiltersView : BaseViewController
    {
        public SavedFiltersView() : base(nameof(SavedFiltersView))
        {
        }

        protected override void InitializeCustomViews()
        {
        }

        protected override void InitializeBindings()
        {
            // Any other view model type leaves the table with no source and no bindings.
            if (ViewModel is SavedFiltersViewModel viewModel)
            {
                var set = this.CreateBindingSet<SavedFiltersView, SavedFiltersViewModel>();
                var filtersSource = new MvxTableViewSource(tblView);
                // Each saved filter's row is its item view, as the layout's column names it.
                if (tblView.TableColumns().Length == 0)
                    tblView.AddColumn(new NSTableColumn(nameof(SavedFilterItemView)));
                tblView.Source = filtersSource;
                // Selecting a saved filter's row uses that filter again.
                filtersSource.SelectionChangedCommand = new MvvmCross.Commands.MvxCommand<SavedFiltersViewModel.SearchFilterItemViewModel>(item => item.SelectCommand.Execute(null));

                // The label is hidden exactly when AnyFiltersSaved is true, so it shows only when
                // no filters are saved.
                set.Bind(emptyListLabel).For(v => v.Hidden).To(vm => vm.AnyFiltersSaved);
                set.Bind(filtersSource).For(v => v.ItemsSource).To(vm => vm.Items);
                set.Apply();
            }
        }
    }
}
