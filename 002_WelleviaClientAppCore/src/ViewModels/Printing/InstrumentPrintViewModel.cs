using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Interfaces.Services;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Shared.Network.StatusCodes;
using Wellevia.Localization;
using Wellevia.Platform.Contracts.Common.Model;
using Wellevia.Platform.Contracts.Print;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// This view model is responsible for printed instrumentation and for the user selecting printed layers
    /// </summary>
    public partial class InstrumentPrintViewModel : BasePrintViewModel
    {
        /// <summary>
        /// Instrumentation icons. Each can be toggled on and off
        /// </summary>
        public IList<InstrumentationModel> Icons { get; private set; }

        /// <summary>
        /// List of layers that can be toggled on and off
        /// </summary>
        public LayerPrintViewModel Layers { get; private set; }

        /// <summary>
        /// Preview edition command
        /// </summary>
        public IMvxCommand NavigateToEditionCommand { get; set; }

        /// <summary>
        /// Select pages command 
        /// </summary>
        public IMvxCommand NavigateToPageSelectCommand { get; set; }

        /// <summary>
        /// Enable/disable the Select Pages button
        /// </summary>
        public bool CanNavigateToPageSelect => !IsPaid;

        /// <summary>
        /// Enable/disable the "Preview edition" button. Yes button
        /// </summary>
        public bool CanNavigateToEditionPrinting => PrintState == PrintState.NotAvailableForVersion
            || IsPaid
            || PrintState == PrintState.PurchaseToPrint;

        /// <summary>
        /// Override method from base. Sets the title of the yes button
        /// </summary>
        public override string OkButtonLabel => Tr.Get("ID_CAN_NAVIGATE_TO_PRINT_PREVIEW_I");

        /// <summary>
        /// Counts as paid when the state is Free, or any state other than NotPurchased,
        /// NotAuthenticated and NotAvailableForVersion; so a state added to the enum later is
        /// treated as paid unless it is listed here.
        /// </summary>
        public override bool IsPaid => PrintState == PrintState.Free || (PrintState != PrintState.NotPurchased && PrintState != PrintState.NotAuthenticated &&
                                       PrintState != PrintState.NotAvailableForVersion);

        /// <summary>
        /// Plain string concatenation with no separator or formatting: currency "EUR" and amount
        /// 4.5 give "EUR4.5". If ProductStoreInformation is null, both parts are null and the
        /// result is an empty string, not null.
        /// </summary>
        public override string Price => Parameters?.ProductStoreInformation?.Currency + Parameters?.ProductStoreInformation?.Amount;

        /// <summary>
        /// General setup
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Setup(PrintNavLink parameter)
        {
            // Parameters must be set before the status call below, because Price and the icon
            // setup read Parameters.ProductStoreInformation.
            Parameters = parameter;

            // Icons and Layers are created fresh on every Setup, so items from an earlier setup do
            // not carry over.
            Icons = new List<InstrumentationModel>();
            Layers = new LayerPrintViewModel(_annotationService);
            NavigateToEditionCommand = new MvxCommand(NavigateToEdition);
            NavigateToPageSelectCommand = new MvxCommand(NavigateToPageSelector);

            // Runs last so that Icons, Layers and the commands already exist when the print status
            // comes back.
            GetPeriodicaPrintingStatus();
        }
        
        public override void CleanUp()
        {
            // Removes the collection handler that LayerPrintViewModel.Setup added, so the layer
            // list stops raising HasLayers changes for this window.
            Layers.Cleanup();
        }

        protected override void SetupViewPrintStatus()
        {
            // Cleared first because this runs again on each state change; without it the price and
            // currency icons would be added twice.
            Icons.Clear();

            var viewPrintOptions = GetViewPrintOptions(PrintState);

            if (viewPrintOptions.ShowPrice)
            {
                Icons.Add(new InstrumentationModel(InstrumentationType.price, Price));
            }

            if (viewPrintOptions.ShowLocalCurrency)
            {
                // Unlike Price, this dereferences ProductStoreInformation directly, so it throws
                // if the options ask for local currency while store information is null.
                Icons.Add(new InstrumentationModel(InstrumentationType.currency, Parameters.ProductStoreInformation.Currency));
            }
        }

        /// <summary>
        /// Login if the user has no account
        /// </summary>
        /// <returns>The page when the user has authenticated</returns>
        private async Task AuthenticateAsync()
        {
            // The report is started but not awaited, so a slow or failing analytics call does not
            // hold up sign-in.
            _ = new PrintingAnalyticsReporter().ReportButtonClick(PageEditionAnalytics.ClickName.Authenticate,
                PrintWindowId.InstrumentPrintWindow, Parameters.InstrumentVersionId, Parameters.PublicationId, Parameters.PublicationEditionId, IsPaid, null,
                new Dictionary<string, string>
                {
                    {"PrintState", PrintState.ToString() }
                }
            );
            var broadcaster = Mvx.Resolve<IPageBroadcaster>().GetBroadcaster<AuthenticationPageResult>();
            // The weak subscription factory keeps the broadcaster from holding this view model
            // alive after its window closes.
            broadcaster.RegisterResponder(AuthenticateResponder, new MvxWeakEventSubscriptionFactory());
            await _navigationService.Show<AuthenticationPageViewModel>(new NavLink<AuthenticationPageParameters>(new AuthenticationPageParameters(new InstrumentTransaction(), broadcaster: broadcaster, isPaying: true)));
        }

        private async Task<string> AskConfirmationAsync(PrintPaymentRequest request)
        {
            _ = new PrintingAnalyticsReporter().ReportButtonClick(PageEditionAnalytics.ClickName.ConfirmationPurcharse,
                 PrintWindowId.InstrumentPrintWindow, Parameters.InstrumentVersionId, Parameters.PublicationId, Parameters.PublicationEditionId, IsPaid, null,
                 new Dictionary<string, string>
                 {
                    {"PrintState", PrintState.ToString() }
                 }
             );

            var payment = await _confirmDialogService.CreateAsync(request);
            // Maps the dialog result to the confirm code string, or null on decline, because
            // ConfirmPurchaseAsync compares against PaymentCodes.Confirm.ToString().
            return payment ? PaymentCodes.Confirm.ToString() : null;
        }

        /// <summary>
        /// Show payment confirmation Yes/No dialog after user authenticatio
        /// </summary>
        /// <returns>Payment dialog result</returns>
        private async Task ConfirmPurchaseAsync()
        {
            // The lambda's return value decides whether RetryLoop goes round again: false after a
            // confirmed purchase, and the incoming value after a decline.
            await RetryLoop(false, async loops =>
            {
                var confirmResult = await AskConfirmationAsync(PrintPaymentRequestHelper.NoCreditCharging(Parameters.ProductStoreInformation, Lang));

                if (confirmResult == PaymentCodes.Confirm.ToString())
                {
                    // Sends only the layers, icons and page range that are selected at the moment
                    // of confirmation; later changes to them are not included.
                    await PrintingService.ConfirmPeriodicaPrintingPurchaseAsync(new ConfirmationAuthorization
                    {
                        AnnotationsIds = Layers.PrintIds,
                        ShowInstrumentation = Icons.HasShowInstrumentation(),
                        PageRange = Parameters.PageRange
                    });

                    // Set only after the purchase call returns, so if that call throws, this line
                    // never runs.
                    loops = false;
                }
                else
                {
                    // This report is not awaited or discarded, so its result is dropped and any
                    // failure goes unobserved.
                    new PrintingAnalyticsReporter().ReportButtonClick(PageEditionAnalytics.ClickName.DismissBuyPrintedVersion,
                        PrintWindowId.InstrumentPrintWindow, Parameters.InstrumentVersionId, Parameters.PublicationId,
                        Parameters.PublicationEditionId, IsPaid);
                }

                return loops;
            });
        }
    }
}
