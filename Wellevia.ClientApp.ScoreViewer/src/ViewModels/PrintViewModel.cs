using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Models.Print;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// Prints the parts chosen in the score viewer one after the other; each print renders from
    /// the part's PDF through the renderer helper set for it.
    /// </summary>
    public class PrintViewModel : MvxViewModel
    {
        private readonly IPrintService _printService;
        private readonly IMvxNavigationService _navigationService;

        public PrintViewModel(IPrintService printService, IMvxNavigationService navigationService)
        {
            _printService = printService;
            _navigationService = navigationService;
            PrintCommand = new MvxAsyncCommand<InstrumentViewModel>(PrintAsync);
        }

        /// <summary>
        /// The parts chosen to print.
        /// </summary>
        public IList<InstrumentViewModel> SelectedInstruments { get; } = new List<InstrumentViewModel>();

        /// <summary>
        /// Which of the chosen parts is being prepared, from 1; 0 before the first.
        /// </summary>
        public int PrintingInitializationPage { get; private set; }

        /// <summary>
        /// The high-quality copy of the PDF being printed.
        /// </summary>
        public string HqFilePath { get; set; }

        public RendererHelper RendererHelper { get; set; }

        public IMvxAsyncCommand<InstrumentViewModel> PrintCommand { get; }

        /// <summary>
        /// Closes the print and shows the given view model in its place.
        /// </summary>
        public async Task Close(IMvxViewModel next)
        {
            await _navigationService.Close(this);
            await _navigationService.Navigate(next);
        }

        private async Task PrintAsync(InstrumentViewModel part)
        {
            if (part == null || RendererHelper?.IsCancelled == true)
                return;

            PrintingInitializationPage++;
            try
            {
                await _printService.Print(part.Version);
            }
            finally
            {
                RendererHelper?.HideLiveActivity();
            }
        }
    }
}
