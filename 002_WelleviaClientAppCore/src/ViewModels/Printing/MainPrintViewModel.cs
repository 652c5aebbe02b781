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
            get => _option;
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
            // The link tells which window opens first.
            _option = _parameters?.Option ?? PrintWindowOption.Edition;
            NavigateTo();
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
            // The instrument and page windows need the print link; without it nothing opens.
            switch (_option)
            {
                case PrintWindowOption.Edition:
                    NavigateToEdition();
                    break;
                case PrintWindowOption.Instrument when _parameters != null:
                    NavigateToInstrument(_parameters);
                    break;
                case PrintWindowOption.PageSelector when _parameters != null:
                    NavigateToPageSelector(_parameters);
                    break;
            }
        }

        /// <summary>
        /// Builds a print window through the container and sets it up with the link.
        /// </summary>
        private static TViewModel CreatePrintViewModel<TViewModel>() where TViewModel : BasePrintViewModel
        {
            return (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
        }

        /// <summary>
        /// Each navigate call cleans up and clears the four windows before it sets its own.
        /// </summary>
        private void ClearWindows()
        {
            if (PageSelectorWindow != null)
                PageSelectorWindow.OnZoomSinglePage -= PageSelectorWindow_OnZoomSinglePage;
            EditionPrintWindow?.CleanUp();
            InstrumentPrintWindow?.CleanUp();
            PageSelectorWindow?.CleanUp();
            ZoomPageWindow?.CleanUp();
            EditionPrintWindow = null;
            InstrumentPrintWindow = null;
            PageSelectorWindow = null;
            ZoomPageWindow = null;
        }

        private void RaiseWindows()
        {
            RaisePropertyChanged(() => EditionPrintWindow);
            RaisePropertyChanged(() => InstrumentPrintWindow);
            RaisePropertyChanged(() => PageSelectorWindow);
            RaisePropertyChanged(() => ZoomPageWindow);
            RaisePropertyChanged(() => Option);
        }

        private void NavigateToEdition()
        {
            var viewModel = CreatePrintViewModel<WorktitlePrintViewModel>();
            ClearWindows();
            _option = PrintWindowOption.Edition;
            viewModel.NavigateToInstrument = NavigateToInstrument;
            viewModel.Setup(_parameters);
            EditionPrintWindow = viewModel;
            RaiseWindows();
        }

        private void NavigateToInstrument(PrintNavLink parameters)
        {
            var viewModel = CreatePrintViewModel<InstrumentPrintViewModel>();

            ClearWindows();
            _option = PrintWindowOption.Instrument;
            _parameters = parameters;
            viewModel.NavigateToEditionWindow = _ => NavigateToEdition();
            viewModel.NavigateToPageSelectorWindow = NavigateToPageSelector;
            viewModel.Setup(parameters);
            InstrumentPrintWindow = viewModel;
            RaiseWindows();
        }

        private void NavigateToPageSelector(PrintNavLink @params)
        {
            var viewModel = CreatePrintViewModel<PageSelectorViewModel>();
            ClearWindows();
            _option = PrintWindowOption.PageSelector;
            _parameters = @params;
            viewModel.NavigateToInstrumentWindow = NavigateToInstrument;
            viewModel.OnZoomSinglePage += PageSelectorWindow_OnZoomSinglePage;
            viewModel.Setup(@params);
            PageSelectorWindow = viewModel;
            RaiseWindows();
        }

        private void PageSelectorWindow_OnZoomSinglePage(object sender, EventArgs e)
        {
            // The zoom window pages through the covers of the listed pages, starting at the
            // page that was clicked.
            var pages = PageSelectorWindow?.Pages?.Items.Where(x => !x.IsSkeleton).ToList();
            if (pages == null || !(sender is PrintPageItemModel page))
                return;

            ZoomPageWindow?.CleanUp();
            ZoomPageWindow = new ZoomPageViewModel();
            ZoomPageWindow.Setup(pages.Select(x => x.Cover).ToList(), Math.Max(0, pages.IndexOf(page)));
            RaisePropertyChanged(() => ZoomPageWindow);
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
