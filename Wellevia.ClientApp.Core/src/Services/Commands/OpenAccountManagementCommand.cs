/*
 * Gathers what is needed to open account management: the identity API wrapped in IPlatformInvoke,
 * the web browser service, app links, the dynamic seats service and a log. The constructor
 * validates four of these arguments and builds the log from the provider. No other member is
 * defined.
 */
using System;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services.DynamicSeats;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class OpenAccountManagementCommand
    {
        private readonly IPlatformInvoke<IIdentityApiAuthorized> _identityApi;
        private readonly IWebBrowserService _webBrowserService;
        private readonly AppLinks _appLinks;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private readonly IMvxLog _log;


        public OpenAccountManagementCommand(
            IPlatformInvoke<IIdentityApiAuthorized> identityApi,
            IWebBrowserService webBrowserService,
            AppLinks appLinks,
            IDynamicSeatsService dynamicSeatsService,
            IMvxLogProvider mvxLogProvider)
        {
            _identityApi = identityApi ?? throw new ArgumentNullException(nameof(identityApi));
            _webBrowserService = webBrowserService ?? throw new ArgumentNullException(nameof(webBrowserService));
            _appLinks = appLinks ?? throw new ArgumentNullException(nameof(appLinks));
            _dynamicSeatsService = dynamicSeatsService ?? throw new ArgumentNullException(nameof(dynamicSeatsService));
            // The log is obtained from the provider for this type rather than injected directly,
            // and this parameter does not go through a `??` check like the others.
            _log = mvxLogProvider.GetLogFor<OpenAccountManagementCommand>();
        }
    }
}
