using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platform;
using Wellevia.ClientApp.Core.Contracts;
using Wellevia.ClientApp.Core.Models.Event;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Theme;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Mac.Binding;
using Wellevia.ClientApp.Mac.Resources;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.TableSource;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    public partial class CountryCodeListView : BasePopupView
    {
        private UnderlinedSearchField _searchField;

        protected override ViewWithCommand ViewContent => viewContent;

		protected override void InitializeCustomViews()
		{
            viewContent.Layer.BackgroundColor = ThemeService.Current.BackgroundColor.ToNSColor().CGColor;

            _searchField = new UnderlinedSearchField();
            searchViewPlaceholder.AddSubview(_searchField);

            // SearchFilterText only takes the field's text at creation; later typing reaches the
            // view model through the SearchDataText binding.
            var tableSource = new CountryCodesTableSource(tableView, ViewModel.Countries)
            {
                SelectionChangedCommand = ViewModel.UpdateSelectedCountryCommand,
                SearchFilterText = _searchField.Text
            };

            var bindingSet = this.CreateBindingSet<CountryCodeListView, CountryCodeListPopup>();

            bindingSet.Bind(_searchField).To(vm => vm.SearchDataText);
            // Evaluation of the table source follows the popup service's visibility flag.
            bindingSet.Bind(tableSource).For(vc => vc.EvaluationSuspended).To(vm => vm.PopupService.IsVisible);
            bindingSet.Bind(ViewA11YHelper.View(tableView))
                .For(Constants.AccessibilityLabelKey).To(vm => vm.AccessibilityLabel)
                .WithConversion(new A11yIdentifierConverter(), AccessibilityIdentifiers.CountryCodeTable);
            bindingSet.Apply();

            // The source is attached after the bindings are applied, so the table starts with the
            // binding state already in place.
            tableView.Source = tableSource;
        }

        /// <summary>
        /// The popup must be configured here, before it is presented, for these settings to apply.
        /// </summary>
        protected override void InitializeBindings()
		{
			Popup.AnimatePopupRelativeView = false;
			// Raises by three the row count the popup uses when fitting its height.
			Popup.IncreaseFitToHeightRowCount = 3;

			Popup.CustomPopupBackgroundAppearance = new PopupBackgroundAppearance()
			{
				MaxBackgroundOpacity = SizingParameters.CountryListPopUpMaxOpacity,
				MaxBackgroundOpacityForBlur = SizingParameters.CountryListPopUpMaxOpacity,
                AllowTouchesToDismissPopup = false,
                BackgroundBlur = SizingParameters.CountryListPopUpBlur,
				MinBackgroundOpacity = SizingParameters.CountryListPopUpMinOpacity,
				PopupPosition = PopupPresentationPosition.Center
			};
		}
	}
}
