using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class WorktitlePrintViewModel : BasePrintViewModel
    {
        private readonly IPlatformInvoke<IEditionApi> _editionPlatform;

        private readonly IPrintNavigationService _printNavigationService;

        private MvxObservableCollection<InstrumentViewModel> _parts = new MvxObservableCollection<InstrumentViewModel>();

        private PrintPaymentResponse _editionPayment;

        private string _apiErrorLabel;

        private PrintPaymentResponse[] _partPrices;

        private readonly IMvxMessenger _messenger;

        private MvxSubscriptionToken _openPrintToken;

        public WorktitlePrintViewModel(IPlatformInvoke<IEditionApi> editionPlatform, IPrintNavigationService printNavigationService,
            IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log, IMvxMessenger messenger)
            : base(dialogService, navigationService, webPayementService, printService, printPaymentService, printApiSettings, log)
        {
            _editionPlatform = editionPlatform;
            _printNavigationService = printNavigationService;
            _messenger = messenger;
        }

        /// <summary>
        /// What the Print All button sends; the edition window on screen prints its parts on it.
        /// </summary>
        public static readonly OpenPrint OpenPrintMessage = new OpenPrint();

        public IList<InstrumentViewModel> Parts => _parts;

        public IMvxAsyncCommand CloseCommand { get; set; }

        public bool HasParts => !Parts.IsNullOrEmpty();

        /// <summary>
        /// True while the parts are being read.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// The reason the parts could not be read, or null.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public override string OkButtonLabel => "Print All";

        public Action<PrintNavLink> NavigateToInstrument { get; set; }

        public override bool IsPaid => Parts.All(item => item.PrintStatus.IsPaid);

        /// <summary>
        /// The edition's price and the number of parts it covers.
        /// </summary>
        public override string Price => $"{_editionPayment?.Currency}{_editionPayment?.Amount}/{Parts.Count}";

        /// <summary>
        /// The text shown before the reason when the parts cannot be read.
        /// </summary>
        private string ApiErrorLabel => AppResource.ServerRequestHasFailed;

        public override void Setup(PrintNavLink parameter)
        {
            base.Setup(parameter);

            // Loading runs off the calling thread so Setup returns at once; the view model shows
            // the loading state until SetupViewModel is awaited.
            _ = Task.Run(
                async () =>
                {
                    await SetupViewModelForLoading(ApiErrorLabel);

                    try
                    {
                        var printNavLink = await _printNavigationService.CreatePrintNavLink(parameter.InstrumentVersionId);

                        // The edition comes from the version link resolved above, not from the
                        // parameter directly.
                        var editionModel = await _editionPlatform.Invoke2(api => api.Get(printNavLink.EditionId));

                        if (editionModel == null)
                            throw new PlatformInvokeException(HttpStatusCode.NotFound);

                        // The parts of the edition come in one list.
                        var parts = await _editionPlatform.Invoke2(api => api.GetParts(editionModel.Id));

                        var editionPayment = await _printPaymentService.PrintEditionPrice(null, editionModel.Id);

                        // Each printable part's price, which its print status starts from.
                        _partPrices = await _printPaymentService.PrintInstrumentPrice(editionModel.Id);

                        if (editionPayment == null || parts == null)
                            throw new PlatformInvokeException(HttpStatusCode.NotFound);

                        _editionPayment = editionPayment;

                        // Parts keep the edition's order; each opens its instrument window.
                        _parts = new MvxObservableCollection<InstrumentViewModel>(parts.Select(part => new
                        {
                            part,
                            viewModel = this
                        }).Select(item => new InstrumentViewModel(item.part, editionModel, item.viewModel.OpenInstrument)));

                        // Payment status is applied to each part only for printable editions;
                        // otherwise the parts keep their initial status.
                        if (editionModel.IsPrintable)
                        {
                            foreach (var item in Parts)
                            {
                                UpdatePrintItemStatusAction(item, editionPayment);
                            }

                            // The edition status refresh is started without awaiting, so its
                            // errors do not reach these catch blocks.
                            _ = RefreshActivePrintRequestsAsync();
                        }

                        await SetupViewModel();
                    }
                    catch (PlatformInvokeException ex)
                    {
                        await SetupViewModel(error: ex.Message);
                    }
                    catch (HttpRequestException ex)
                    {
                        await SetupViewModel(error: ex.Message);
                    }
                    catch (Exception ex)
                    {
                        await SetupViewModel(error: ex.Message);
                        throw;
                    }
                });
        }

        public override void CleanUp()
        {
            base.CleanUp();

            foreach (var item in Parts)
            {
                item.StopPrintTimer();
            }

            _openPrintToken?.Dispose();
        }

        protected override void SetupViewPrintStatus()
        {
            // An active edition payment, once read, stands for the edition's print status; a part paid
            // on its own counts down its own payment.
            PrintPaymentResponse paidEdition = null;
            IList<PrintPaymentResponse> paidParts = new List<PrintPaymentResponse>();
            ActivePrintRequests?.GetLatestSucceededPayments(out paidEdition, out paidParts);
            Parts.ForEach(item => UpdatePrintItemStatusAction(item, paidEdition ?? paidParts.FirstOrDefault(paid => paid.InstrumentVersionRef == item.Version) ?? _editionPayment));

            // A part is paid when it is free or an active payment covers it.
            Parts.ForEach(item => item.PrintStatus = new PartPrintStatus(_partPrices?.FirstOrDefault(price => price.InstrumentRef == item.PrintLink.InstrumentId || price.InstrumentVersionRef == item.Version), IsEditionPurchased(item.Version)));
            RaisePropertyChanged(() => IsPaid);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _openPrintToken = _messenger.Subscribe<OpenPrint>(message => _ = PrintAllAsync());
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _openPrintToken?.Dispose();
        }

        /// <summary>
        /// Print All: each printable part takes the way its own print takes; a free or paid part
        /// prints all its pages, an unpaid one goes to its payment first.
        /// </summary>
        private async Task PrintAllAsync()
        {
            try
            {
                foreach (var part in Parts.Where(item => item.PrintStatus.Quote != null).ToList())
                {
                    var link = part.PrintLink;
                    var pageNumbers = Enumerable.Range(1, link.InstrumentPageCount).ToList();
                    if (part.PrintStatus.IsPaid)
                        await PrintService.Print(link.InstrumentVersionId, PrintLayerIds, pageNumbers);
                    else
                        await PayAsync(new PrintPaymentRequest { EditionRef = link.EditionId, InstrumentVersionRef = link.InstrumentVersionId, Level = PrintTransactionLevel.Instrument.ToString(), Pages = new List<int>() }, link.InstrumentVersionId, pageNumbers);
                }
            }
            catch (Exception exception)
            {
                _log.ErrorException($"Error printing the parts of edition {_parameters?.EditionId}", exception);
                await _dialogService.ShowError(AppResource.PurchaseItemUnavailable);
            }
        }

        /// <summary>
        /// The message type of Print All.
        /// </summary>
        public sealed class OpenPrint : MvxMessage
        {
        }

        /// <summary>
        /// Applies the edition's payment, or the part's own, to a part: a payment that is still
        /// active starts the part's countdown.
        /// </summary>
        private void UpdatePrintItemStatusAction(InstrumentViewModel item, PrintPaymentResponse editionPayment)
        {
            item.StopPrintTimer();
            if (editionPayment?.PrintTransactionStatus == PrintTransactionStatus.Success && editionPayment.ExpiresIn > TimeSpan.Zero)
            {
                item.StartPrintTimer(editionPayment.ExpiresIn.Value);
            }
        }

        /// <summary>
        /// A part's print link opens its instrument window.
        /// </summary>
        private Task OpenInstrument(NavLink link)
        {
            NavigateToInstrument?.Invoke(link as PrintNavLink);
            return Task.CompletedTask;
        }

        private Task SetupViewModelForLoading(string apiErrorLabel)
        {
            _apiErrorLabel = apiErrorLabel;
            IsLoading = true;
            ErrorMessage = null;
            RaisePropertyChanged(() => IsLoading);
            RaisePropertyChanged(() => ErrorMessage);
            return Task.CompletedTask;
        }

        private Task SetupViewModel(string error = null)
        {
            IsLoading = false;
            ErrorMessage = error == null ? null : $"{_apiErrorLabel}: {error}";
            RaisePropertyChanged(() => IsLoading);
            RaisePropertyChanged(() => ErrorMessage);
            RaisePropertyChanged(() => Parts);
            RaisePropertyChanged(() => HasParts);
            RaisePropertyChanged(() => Price);
            RaisePropertyChanged(() => IsPaid);
            return Task.CompletedTask;
        }
    }
}
