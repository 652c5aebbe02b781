using System.Collections.Generic;

using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Resources;

namespace Wellevia.ClientApp.Core.Services.Cms
{
    /// <summary>
    /// Defines the <see cref="LoginButtonItemProvider" />.
    /// </summary>
    public class LoginButtonItemProvider : ILoginButtonItemProvider
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly ISignInManager _signInManager;
        private readonly IErrorTrackingService _errorTrackingService;
        private List<LoginProvider> _defaultLoginProviders;
        private Dictionary<AuthenticationMode, string> _authenticationLabels;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginButtonItemProvider"/> class.
        /// </summary>
        /// <param name="appSettingsService">The appSettingsService<see cref="IAppSettingsService"/>.</param>
        /// <param name="signInManager">The signInManager<see cref="ISignInManager"/>.</param>
        /// <param name="errorTrackingService">The errorTrackingService<see cref="IErrorTrackingService"/>.</param>
        public LoginButtonItemProvider(
            IAppSettingsService appSettingsService,
            ISignInManager signInManager,
            IErrorTrackingService errorTrackingService)
        {
            _appSettingsService = appSettingsService;
            _signInManager = signInManager;
            _errorTrackingService = errorTrackingService;

            // The list order is the order in which sign-in options are offered.
            _defaultLoginProviders = new List<LoginProvider>
            {
                new LoginProvider(AuthenticationMode.MobilePhone),
                new LoginProvider(AuthenticationMode.Email),
                new LoginProvider(AuthenticationMode.Facebook),
                new LoginProvider(AuthenticationMode.Google),
                new LoginProvider(AuthenticationMode.Guest)
            };

            // Every mode in the provider list needs an entry here, or a label lookup for it would
            // have nothing to show.
            _authenticationLabels = new Dictionary<AuthenticationMode, string>
            {
                { AuthenticationMode.MobilePhone, LocalizedText.Login_UsePhone},
                { AuthenticationMode.Email, LocalizedText.Login_UseEmail},
                { AuthenticationMode.Google, LocalizedText.Login_UseGoogle},
                { AuthenticationMode.Facebook, LocalizedText.Login_UseFacebook},
                { AuthenticationMode.Guest, LocalizedText.Login_UseGuest}
            };
        }
    }
}
