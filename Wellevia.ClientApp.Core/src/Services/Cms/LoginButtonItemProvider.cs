/*
 * Builds the sign-in and sign-up buttons from the login providers in app settings, falling back to
 * e-mail, Facebook and Google when settings have none. GetAuthenticationModes turns each provider
 * name, in order, into an authentication mode. Both public methods map each mode to a label from
 * the label table and to an action. Sign-in with e-mail opens the custom login screen while other
 * modes go through the sign-in manager; sign-up uses the sign-in manager's social sign-up for
 * every mode. The mode list is read again from settings on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;

using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;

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
        /// <summary>
        /// Used only when settings give no providers; Order puts e-mail first, then Facebook, then
        /// Google.
        /// </summary>
        private List<LoginProvider> _defaultLoginProviders;
        /// <summary>
        /// A parsed mode with no label here is reported and skipped by GetAuthenticationModes, so
        /// the label lookups in the public methods always find their mode.
        /// </summary>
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

            _defaultLoginProviders = new List<LoginProvider>
            {
                new LoginProvider { Name = EmailProviderName, Order = 1 },
                new LoginProvider { Name = nameof(AuthenticationMode.Facebook), Order = 2 },
                new LoginProvider { Name = nameof(AuthenticationMode.Google), Order = 3 }
            };

            _authenticationLabels = new Dictionary<AuthenticationMode, string>
            {
                { AuthenticationMode.Custom, AppResource.LoginWithEmail},
                { AuthenticationMode.Apple, AppResource.Onboarding_Apple},
                { AuthenticationMode.Google, AppResource.Login_Google},
                { AuthenticationMode.Facebook, AppResource.Login_Facebook},
                { AuthenticationMode.WeChat, AppResource.Login_Wechat},
                { AuthenticationMode.Weibo, AppResource.Login_Weibo},
                { AuthenticationMode.OpenAthens, AppResource.Login_OpenAthens}
            };
        }

        /// <summary>
        /// The CMS names the app's own e-mail accounts "Email".
        /// </summary>
        private const string EmailProviderName = "Email";

        /// <summary>
        /// The navigation service is resolved only when the e-mail button is pressed; the flags
        /// always allow going back and add subscription hooking only when asked.
        /// </summary>
        public IList<LoginButtonItem> GetLoginButtonItems(bool shouldHookSubscriptionToAccount)
        {
            // E-mail accounts sign in on their own screen; every other mode through its provider.
            return GetAuthenticationModes()
                .Select(mode => new LoginButtonItem(_authenticationLabels[mode], mode, mode == AuthenticationMode.Custom
                    ? () => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<CustomLoginViewModel, LoginParams>(new LoginParams
                    {
                        Flags = LoginFlags.CanNavigateBack | (shouldHookSubscriptionToAccount ? LoginFlags.HookSubscriptionToAccount : 0)
                    })
                    : () => _signInManager.LoginWith(mode, shouldHookSubscriptionToAccount)))
                .ToList();
        }

        /// <summary>
        /// The e-mail mode also signs up through SocialSignup, unlike in the sign-in list.
        /// </summary>
        public IList<LoginButtonItem> GetSignUpButtonItems(bool shouldHookSubscriptionToAccount)
        {
            return GetAuthenticationModes()
                .Select(mode => new LoginButtonItem(_authenticationLabels[mode], mode,
                    () => _signInManager.SocialSignup(mode, shouldHookSubscriptionToAccount)))
                .ToList();
        }

        /// <summary>
        /// The CMS providers in their order, or the defaults when the CMS sent none; a name that
        /// matches no sign-in mode is reported and left out.
        /// </summary>
        private IEnumerable<AuthenticationMode> GetAuthenticationModes()
        {
            // A null list and an empty list both fall back to the defaults, since a null Count
            // makes the comparison false.
            var loginProviders = _appSettingsService.LoginProviders?.Count > 0
                ? _appSettingsService.LoginProviders
                : _defaultLoginProviders;

            // OrderBy is stable, so providers with equal Order keep their order from settings.
            foreach (var loginProvider in loginProviders.OrderBy(p => p.Order))
            {
                if (string.Equals(loginProvider.Name, EmailProviderName, StringComparison.OrdinalIgnoreCase))
                {
                    // The name "Email" is matched ignoring case, so "email" or "EMAIL" also gives
                    // Custom.
                    yield return AuthenticationMode.Custom;
                }
                else if (Enum.TryParse(loginProvider.Name, true, out AuthenticationMode mode) && _authenticationLabels.ContainsKey(mode))
                {
                    // Parsing ignores case, so "google" gives Google; a numeric name such as "2"
                    // also parses, and is kept only if that value has a label.
                    yield return mode;
                }
                else
                {
                    // An unknown name is reported and skipped rather than thrown, so the other
                    // providers still get buttons; it is reported again each time the modes are
                    // listed.
                    _errorTrackingService.TrackError(new ArgumentException($"Unknown login provider '{loginProvider.Name}'"));
                }
            }
        }
    }
}
