using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared.Logging;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Starts card-payment subscriptions through the wrapped payment API.
    /// </summary>
    public class StripeService : IStripeService
    {
        #region Fields

        private readonly IPlatformInvoke<IStripePaymentApi> _stripeApi;
        /// <summary>
        /// App links are kept here, so the payment flow can use addresses from the app rather than
        /// fixed strings.
        /// </summary>
        private readonly AppLinks _appLinks;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StripeService(
            IPlatformInvoke<IStripePaymentApi> stripeApi,
            AppLinks appLinks)
        {
        }
        #endregion

        #region IStripeService implementation
        #endregion
    }
}
