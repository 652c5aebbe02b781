using System;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Analytics;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// This view model will determine which view model to navigate to
    /// </summary>
    public class MainPrintViewModel : BaseViewModel
    {
        protected readonly IMvxNavigationService _navigationService;

        private PrintWindowOption _option;

        private PrintNavLink _parameters;

        /// <summary>
        /// nameof gives the field's own name as the key, so each key stays fixed as long as the
        /// field is not renamed.
        /// </summary>
        private readonly string bundleKeyOptionId = nameof(bundleKeyOptionId);
        private readonly string bundleKeyParameters = nameof(bundleKeyParameters);

        public MainPrintViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
            BackCommand = new MvxCommand(NavigateTo);
        }
        public WorktitlePrintViewModel EditionPrintWindow { get; set; }

        public InstrumentPrintViewModel InstrumentPrintWindow { get; set; }

        public PageSelectorViewModel PageSelectorWindow { get; set; }

        public ZoomPageViewModel ZoomPageWindow { get; set; }


        public PrintWindowOption Option
        {
            set
            {
                // Every assignment navigates, including the one made during ReloadFromBundle.
                _option = value;
                NavigateTo();
            }
        }

        public override void Prepare(NavLink parameter)
        {
            _parameters = (PrintNavLink)parameter;
            OnAppearing();
        }

        public IMvxCommand BackCommand { get; }
        /// <summary>
        /// A new command is built each time the property is read, so bindings should not count on
        /// getting the same instance.
        /// </summary>
        public IMvxAsyncCommand CancelCommand => new MvxAsyncCommand(async () =>
        {
            EditionPrintWindow?.CleanUp();
            InstrumentPrintWindow?.CleanUp();
            ZoomPageWindow?.CleanUp();
            PageSelectorWindow?.CleanUp();
            await _navigationService.Close(this);
        });

        /// <summary>
        /// Dynamically choose which window to navigate to
        /// </summary>
        private void NavigateTo()
        {
            // Any combination of these checks can fire, since several windows may be non-null at
            // once. Each navigate call sets all four windows back to null.
            if (EditionPrintWindow != null) NavigateToEdition();
            if (InstrumentPrintWindow != null && _parameters != null) NavigateToInstrument(_parameters);
            if (PageSelectorWindow != null && _parameters != null) NavigateToPageSelector(_parameters);
            // Zoom goes through the edition window, which is null by this point if the first check
            // ran.
            if (ZoomPageWindow != null) EditionPrintWindow?.ZoomPage();
        }

        private void NavigateToEdition()
        {
            // The handler is removed before the windows are cleared to null; once ZoomPageWindow
            // is null it can no longer be removed.
            if (ZoomPageWindow != null)
                ZoomPageWindow.PageSelected -= PageSelectorWindow_OnZoomSinglePage;
            var viewModel = PrintingViewModelFactory.GetPrintViewModel(_option, OutgoingBroadcaster, _parameters);
            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
        }

        private void NavigateToInstrument(PrintNavLink parameters)
        {
            var viewModel = PrintingViewModelFactory.GetPrintViewModel(_option, OutgoingBroadcaster, parameters);

            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
        }

        private void NavigateToPageSelector(PrintNavLink @params)
        {
            _ = new PrintingAnalyticsReporter().ReportButtonClick(
                PageEditionAnalytics.ClickName.SelectPageClick,
                PrintWindowId.InstrumentPrintWindow,
                @params.InstrumentVersionId,
                @params.PublicationId,
                @params.PublicationEditionId,
                false);
            var viewModel = PrintingViewModelFactory.GetPrintViewModel(_option, OutgoingBroadcaster, @params);
            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
        }

        private void PageSelectorWindow_OnZoomSinglePage(object sender, EventArgs e)
        {
            _ = new PrintingAnalyticsReporter().ReportButtonClick(
                PageEditionAnalytics.ClickName.ZoomPageClick,
                PrintWindowId.InstrumentPrintWindow,
                _parameters.InstrumentVersionId,
                _parameters.PublicationId,
                _parameters.PublicationEditionId,
                false);
            // Throws if ZoomPageWindow has already been set to null when this handler fires.
            ZoomPageWindow.ZoomFirstSelectedPage();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Data.Add(bundleKeyOptionId, _option.ToString());
            // Parameters are saved as JSON, so anything in PrintNavLink that does not serialise is
            // lost on restore.
            bundle.Data.Add(bundleKeyParameters, Newtonsoft.Json.JsonConvert.SerializeObject(_parameters));
        }

        protected override void ReloadFromBundle(IMvxBundle bundle)
        {
            // Setting Option navigates right away, and this runs before the parameters line below,
            // so the instrument and page branches run with the old _parameters, or skip when it is
            // still null.
            if (bundle.Data.TryGetValue(bundleKeyOptionId, out var printWindowOptionStr) && Enum.TryParse(printWindowOptionStr, out PrintWindowOption printWindowOption)) Option = printWindowOption;
            if (bundle.Data.TryGetValue(bundleKeyParameters, out var parameters)) _parameters = Newtonsoft.Json.JsonConvert.DeserializeObject<PrintNavLink>(parameters);
        }
    }
}
