using System;
using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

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

        private WorktitlePrintViewModel _editionPrintWindow;
        private InstrumentPrintViewModel _instrumentPrintWindow;
        private PageSelectorViewModel _pageSelectorWindow;
        private ZoomPageViewModel _zoomPageWindow;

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
        /// <summary>
        /// The window shown; each change is told to the view, which shows the window that is set.
        /// </summary>
        public WorktitlePrintViewModel EditionPrintWindow { get => _editionPrintWindow; set => SetProperty(ref _editionPrintWindow, value); }

        public InstrumentPrintViewModel InstrumentPrintWindow { get => _instrumentPrintWindow; set => SetProperty(ref _instrumentPrintWindow, value); }

        public PageSelectorViewModel PageSelectorWindow { get => _pageSelectorWindow; set => SetProperty(ref _pageSelectorWindow, value); }

        public ZoomPageViewModel ZoomPageWindow { get => _zoomPageWindow; set => SetProperty(ref _zoomPageWindow, value); }

        /// <summary>
        /// The windows ask for another window through this: the window to show and its print link
        /// (null keeps the current link).
        /// </summary>
        private Action<PrintWindowOption, PrintNavLink> OutgoingBroadcaster => (option, link) =>
        {
            _parameters = link ?? _parameters;
            Option = option;
        };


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

        /// <summary>
        /// Opens the window the print link asks for.
        /// </summary>
        private void OnAppearing()
        {
            Option = _parameters?.Option ?? PrintWindowOption.Edition;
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
            // The chosen option decides the window. Each navigate call sets all four windows back
            // to null before it sets its own.
            if (_option == PrintWindowOption.Edition) NavigateToEdition();
            if (_option == PrintWindowOption.Instrument && _parameters != null) NavigateToInstrument(_parameters);
            if (_option == PrintWindowOption.PageSelector && _parameters != null) NavigateToPageSelector(_parameters);
        }

        private void NavigateToEdition()
        {
            // The handler is removed before the windows are cleared to null; once PageSelectorWindow
            // is null it can no longer be removed.
            if (PageSelectorWindow != null)
                PageSelectorWindow.OnZoomSinglePage -= PageSelectorWindow_OnZoomSinglePage;
            var viewModel = PrintingViewModelFactory.GetPrintViewModel(_option, OutgoingBroadcaster, _parameters);
            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
            EditionPrintWindow = (WorktitlePrintViewModel)viewModel;
        }

        private void NavigateToInstrument(PrintNavLink parameters)
        {
            var viewModel = PrintingViewModelFactory.GetPrintViewModel(_option, OutgoingBroadcaster, parameters);

            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
            InstrumentPrintWindow = (InstrumentPrintViewModel)viewModel;
        }

        private void NavigateToPageSelector(PrintNavLink @params)
        {
            var viewModel = PrintingViewModelFactory.GetPrintViewModel(_option, OutgoingBroadcaster, @params);
            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
            PageSelectorWindow = (PageSelectorViewModel)viewModel;
            PageSelectorWindow.OnZoomSinglePage += PageSelectorWindow_OnZoomSinglePage;
        }

        private void PageSelectorWindow_OnZoomSinglePage(object sender, EventArgs e)
        {
            // The zoom window pages through the covers of the listed pages, starting at the page
            // that was clicked.
            var pages = PageSelectorWindow.Pages.Items.Where(x => !x.IsSkeleton).ToList();
            ZoomPageWindow = new ZoomPageViewModel();
            ZoomPageWindow.Setup(pages.Select(x => x.Cover).ToList(), Math.Max(0, pages.IndexOf(sender as PrintPageItemModel)));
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
