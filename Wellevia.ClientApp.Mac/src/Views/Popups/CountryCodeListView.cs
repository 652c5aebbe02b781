/*
 * Shows a popup list of country phone codes with a search field above it. The table takes its rows
 * from the view model's Items, and the search field's text feeds the view model's SearchFilter.
 * Picking a row runs that item's select command.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.MyLibrary;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    public partial class CountryCodeListView : BasePopupView
    {
        private UnderlinedSearchField _searchField;

        public CountryCodeListView() : base(nameof(CountryCodeListView))
        {
        }

        protected override ViewWithCommand ViewContent => viewContent;

		/// <summary>
		/// Needs ViewModel to be a CountryCodeListViewModel: both casts below throw for any other
		/// type.
		/// </summary>
		protected override void InitializeCustomViews()
		{
            viewContent.SetBackgroundColor(ContentBackgroundColor);

            // The search field is built in code and placed inside the placeholder view that comes
            // from the layout.
            _searchField = new UnderlinedSearchField();
            searchViewPlaceholder.AddSubview(_searchField);

            // Choosing a row runs that country's select command, which closes the list with it.
            var tableSource = new LibraryItemsTableSource<CountryPhoneInfoModel, CountryPhoneCodeCell>(tableView)
            {
                ItemsSource = ((CountryCodeListViewModel)ViewModel).Items,
                SelectionChangedCommand = new MvxCommand<CountryPhoneInfoModel>(country => country?.SelectCommand.Execute())
            };

            var bindingSet = this.CreateBindingSet<CountryCodeListView, CountryCodeListViewModel>();

            // Binding the field's StringValue to SearchFilter lets a filter already held by the
            // view model appear in the field once Apply runs.
            bindingSet.Bind(_searchField).For(nameof(UnderlinedSearchField.StringValue)).To(vm => vm.SearchFilter);
            bindingSet.Apply();
            // Each key typed in the field filters the list.
            _searchField.Edited += (sender, args) => ((CountryCodeListViewModel)ViewModel).SearchFilter = _searchField.StringValue;

            // The source is attached only after its items and selection command are set, so the
            // table's first load already has both.
            tableView.Source = tableSource;
        }

	}
}
