using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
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

        private PrintPaymentResponse _editionQuote;

        public WorktitlePrintViewModel(IPlatformInvoke<IEditionApi> editionPlatform, IPrintNavigationService printNavigationService,
            IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log)
            : base(dialogService, navigationService, webPayementService, printService, printPaymentService, printApiSettings, log)
        {
            _editionPlatform = editionPlatform;
            _printNavigationService = printNavigationService;
        }

        public IList<InstrumentViewModel> Parts => _parts;

        public IMvxAsyncCommand CloseCommand { get; set; }

        public bool HasParts => Parts != null && Parts.Count > 0;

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

        /// <summary>
        /// Paid when the edition is free or an edition payment is still active.
        /// </summary>
        public override bool IsPaid
        {
            get
            {
                if (_editionQuote != null && _editionQuote.Amount == 0)
                    return true;
                if (ActivePrintRequests == null)
                    return false;

                ActivePrintRequests.GetLatestSucceededPayments(out var editionPayment, out _);
                return editionPayment != null;
            }
        }

        /// <summary>
        /// The edition's price and the number of parts it covers.
        /// </summary>
        public override string Price => $"{_editionQuote?.Currency}{_editionQuote?.Amount}/{Parts.Count}";

        public override void Setup(PrintNavLink parameter)
        {
            base.Setup(parameter);

            // Loading runs off the calling thread so Setup returns at once; the view model shows
            // the loading state until SetupViewModel is awaited.
            _ = Task.Run(
                async () =>
                {
                    await SetupViewModelForLoading();

                    try
                    {
                        // A link without an edition is completed from its instrument version.
                        var printNavLink = string.IsNullOrEmpty(parameter.EditionId)
                            ? await _printNavigationService.CreatePrintNavLink(parameter.InstrumentVersionId)
                            : parameter;

                        // The edition comes from the version link resolved above, not from the
                        // parameter directly.
                        var editionModel = await _editionPlatform.Invoke2(api => api.Get(printNavLink.EditionId));

                        if (editionModel == null)
                            throw new PlatformInvokeException(HttpStatusCode.NotFound);

                        var parts = await _editionPlatform.Invoke2(api => api.GetParts(editionModel.Id));

                        var editionPayment = await _printPaymentService.PrintEditionPrice(null, editionModel.Id);

                        if (editionPayment == null || parts == null)
                            throw new PlatformInvokeException(HttpStatusCode.NotFound);

                        _editionQuote = editionPayment;

                        // Parts keep the edition's order; only printable parts are listed.
                        _parts = new MvxObservableCollection<InstrumentViewModel>(parts.Where(part => part.IsPrintable).Select(part => new InstrumentViewModel(part, editionModel, OpenInstrumentAsync)));

                        // Payment status is applied to each part only for printable editions;
                        // otherwise the parts keep their initial status.
                        if (editionModel.IsPrintable)
                        {
                            SetupViewPrintStatus();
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
        }

        protected override void SetupViewPrintStatus()
        {
            base.SetupViewPrintStatus();

            if (ActivePrintRequests == null)
                return;

            // Each part with an active instrument payment shows the time left to print it.
            ActivePrintRequests.GetLatestSucceededPayments(out _, out var instrumentPayments);
            foreach (var payment in instrumentPayments.Where(x => x.ExpiresIn.HasValue))
            {
                var part = Parts.FirstOrDefault(item => item.ItemId == payment.InstrumentRef || item.Title == payment.InstrumentRef);
                part?.StartPrintTimer(payment.ExpiresIn.Value);
            }
        }

        /// <summary>
        /// A part's print link is completed from its instrument version before the instrument
        /// window opens.
        /// </summary>
        private async Task OpenInstrumentAsync(NavLink link)
        {
            if (!(link is PrintNavLink partLink))
                return;

            var printNavLink = await _printNavigationService.CreatePrintNavLink(partLink.InstrumentVersionId);
            NavigateToInstrument?.Invoke(printNavLink);
        }

        private Task SetupViewModelForLoading()
        {
            IsLoading = true;
            ErrorMessage = null;
            RaisePropertyChanged(() => IsLoading);
            RaisePropertyChanged(() => ErrorMessage);
            return Task.CompletedTask;
        }

        private Task SetupViewModel(string error = null)
        {
            IsLoading = false;
            ErrorMessage = error;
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
