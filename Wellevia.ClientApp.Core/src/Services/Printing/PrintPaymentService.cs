/*
 * Forwards pricing and payment requests to the platform through IPlatformInvoke.Invoke2, mostly
 * returning the API task unchanged so exceptions reach the caller. CreatePayment is the only
 * method with error handling. It returns the session id from a created payment, turns a Refit
 * ApiException into a PlatformInvokeException flagged to show an error notification, and logs and
 * rethrows anything else. CalculateCost reuses the cancellable page price overload and folds its
 * quotes into one page-level response.
 */
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    /// <summary>
    /// Service
    /// </summary>
    public class PrintPaymentService : IPrintPaymentService
    {
        /// <summary>
        /// Logs in the catch blocks go through this field.
        /// </summary>
        private readonly IMvxLog _log;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPlatformInvoke<IPrintPricingApi> _printPricing;
        private readonly IPlatformInvoke<IPrintPaymentApi> _printPayment;

        /// <summary>
        /// Constructor
        /// </summary>
        public PrintPaymentService(
            IUserProfileManager userProfileManager,
            IPlatformInvoke<IPrintPricingApi> printPricing,
            IPlatformInvoke<IPrintPaymentApi> printPayment)
        {
            _userProfileManager = userProfileManager;
            _printPricing = printPricing;
            _printPayment = printPayment;
            // The logger is resolved from the MvvmCross container, so IMvxLogProvider must be
            // registered before construction.
            _log = MvvmCross.Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PrintPaymentService>();
        }

        /// <summary>
        /// Create Print Payment
        /// </summary>
        /// <param name="paymentRequest"></param>
        public async Task<string> CreatePayment(PrintPaymentRequest paymentRequest)
        {
            try
            {
                PrintPaymentResponse paymentResponse = await _printPayment.Invoke2((printPaymentApi) =>
                {
                    return printPaymentApi.Create(paymentRequest);
                });

                // The null-conditional covers both a null response and a response without a
                // session id; either case skips this return and ends at the null return below.
                if (paymentResponse?.StripeSessionId != null)
                {
                    return paymentResponse.StripeSessionId;
                }
            }
            catch (Refit.ApiException refitEx)
            {
                _log.InfoException(
                    $"Exception from Print CreatePayment, because {refitEx.Message}",
                    refitEx);

                // A 403 body is read and logged when it cannot be parsed.
                if (refitEx.StatusCode == System.Net.HttpStatusCode.Forbidden &&
                    !string.IsNullOrEmpty(refitEx.Content))
                {
                    OutputModel output = null;

                    // A body that cannot be parsed is only logged, and handling carries on with
                    // the general platform error.
                    try
                    {
                        // GetContentAsAsync deserializes the response body as an OutputModel; a
                        // malformed body throws into the catch beneath.
                        output = await refitEx.GetContentAsAsync<OutputModel>();
                    }
                    catch (Exception ex)
                    {
                        _log.InfoException(
                            $"Exception occured while PrintPaymentService::ProcessPayment call, because {ex.Message}",
                            ex);
                    }
                }

                // Other Refit errors are wrapped with status and content and marked to show an
                // error notification.
                throw new PlatformInvokeException(
                    refitEx.Message,
                    refitEx.InnerException,
                    refitEx.StatusCode,
                    refitEx.Content,
                    false,
                    output: null,
                    showErrorNotification: true,
                    errorCode: null)
                {
                    RequestMessage = refitEx.RequestMessage
                };
            }
            catch (Exception ex)
            {
                // Non-Refit errors are logged and rethrown unchanged.
                _log.InfoException(
                    $"Exception occured while PrintPaymentService::ProcessPayment call, because {ex.Message}",
                    ex);
                // A bare throw keeps the original stack trace. A PlatformInvokeException thrown
                // from the Refit catch above never lands here, since sibling catch clauses do not
                // see exceptions raised inside another catch. An exception thrown by Invoke2
                // itself does land here.
                throw;
            }

            // Reached only when the call succeeded without a session id, so callers must treat
            // null as no session to continue with.
            return null;
        }

        /// <summary>
        /// There is no try here, so any exception from Invoke2 or the API faults the returned task
        /// directly.
        /// </summary>
        public Task<PrintPaymentResponse[]> GetActive(string worktitleRef, string editionRef)
        {
            return _printPayment.Invoke2((printPaymentApi) =>
            {
                return printPaymentApi.GetActive(worktitleRef, editionRef);
            });
        }

        /// <summary>
        /// Edition pricing yields a single response, while the instrument and page lookups below
        /// yield arrays.
        /// </summary>
        public Task<PrintPaymentResponse> PrintEditionPrice(string worktitleRef, string editionRef)
        {
            return _printPricing.Invoke2((printPricingApi) =>
            {
                return printPricingApi.GetEditionPrice(worktitleRef, editionRef);
            });
        }

        public Task<PrintPaymentResponse[]> PrintInstrumentPrice(string editionRef)
        {
            return _printPricing.Invoke2((printPricingApi) =>
            {
                return printPricingApi.GetInstrumentPrice(editionRef);
            });
        }

        /// <summary>
        /// This overload sends no page selection; the one below passes a PrintPricingPagesModel and
        /// a cancellation token.
        /// </summary>
        public Task<PrintPaymentResponse[]> PrintPagesPrice(string instrumentRef)
        {
            return _printPricing.Invoke2((printPricingApi) =>
            {
                return printPricingApi.GetInstrumentPages(instrumentRef);
            });
        }

        /// <summary>
        /// The token is passed to the API call so a pending page price request can be cancelled.
        /// </summary>
        public Task<PrintPaymentResponse[]> PrintPagesPrice(string instrumentRef, PrintPricingPagesModel printPrincingModel, CancellationToken token)
        {
            return _printPricing.Invoke2((printPricingApi) =>
            {
                return printPricingApi.GetInstrumentPages(instrumentRef, printPrincingModel, token);
            });
        }

        /// <summary>
        /// Adds up the page quotes of the requested pages; no pages cost nothing.
        /// </summary>
        public async Task<PrintPaymentResponse> CalculateCost(PrintPaymentRequest paymentRequest)
        {
            // CancellationToken.None means the caller cannot cancel this quote request; the
            // requested pages are forwarded unchanged.
            var quotes = await PrintPagesPrice(paymentRequest.InstrumentVersionRef, new PrintPricingPagesModel { Pages = paymentRequest.Pages }, CancellationToken.None);
            if (quotes == null)
                return null;

            // Amounts are summed across every quote and the currency is taken from the first one.
            // For example, quotes of 1.50 and 2.00 give 3.50 in the first quote's currency. An
            // empty array leaves Currency at its default.
            return new PrintPaymentResponse
            {
                EditionRef = paymentRequest.EditionRef,
                InstrumentVersionRef = paymentRequest.InstrumentVersionRef,
                PrintTransactionLevel = PrintTransactionLevel.Page,
                Pages = paymentRequest.Pages,
                Amount = quotes.Sum(x => x.Amount),
                Currency = quotes.Select(x => x.Currency).FirstOrDefault()
            };
        }
    }
}
