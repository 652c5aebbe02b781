/*
 * Abstract base for login screens. The constructor wires the navigation commands and fills fixed
 * labels from app resources; Prepare then stores the navigation argument and builds the sign-in
 * button list from the provider. The commands read _loginParams only when they execute, so login
 * and create-account navigation pass on whatever Prepare stored, or fall back when it stored null.
 * Views bind to the commands, labels, button list, link source and culture flag. Derived steps
 * such as the Apple variant reuse the protected services and add their own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    /// <summary>
    /// Shared login screen base. Receives LoginParams through Prepare.
    /// </summary>
    [Onboarding]
    public abstract class LoginStepBaseViewModel
        : MvxViewModel<LoginParams>
            , IClosableViewModel
    {
        #region Ctor

        #region LoginStepBaseViewModel(IMvxNavigationService mvxNavigationService...)

        /// <summary>
        /// Protected so derived login steps navigate and sign in through the same instances the
        /// base commands use.
        /// </summary>
        protected readonly IMvxNavigationService _mvxNavigationService;
        protected readonly ISignInManager _signInManager;
        /// <summary>
        /// Null until Prepare runs; MvvmCross calls Prepare before the view appears.
        /// </summary>
        protected LoginParams _loginParams;
        private readonly ILoginButtonItemProvider _loginButtonItemProvider;
        private List<LoginButtonItem> _loginButtonItems;

        /// <summary>
        /// The commands built here capture this and read _loginParams at execution time, not at
        /// construction, so Prepare may run after them.
        /// </summary>
        public LoginStepBaseViewModel(
            IMvxNavigationService mvxNavigationService,
            ISignInManager signInManager,
            ILoginButtonItemProvider loginButtonItemProvider)
        {
            _mvxNavigationService = mvxNavigationService;
            _signInManager = signInManager;
            _loginButtonItemProvider = loginButtonItemProvider;

            BackCommand = new MvxAsyncCommand(() => _mvxNavigationService.Close(this));
            SkipCommand = new MvxCommand(Skip);
            // When Prepare stored null, an empty LoginParams is sent instead, so the custom login
            // screen always gets an argument object.
            LoginCommand = new MvxAsyncCommand(() => _mvxNavigationService.Navigate<CustomLoginViewModel, LoginParams>(_loginParams ?? new LoginParams()));
            RestoreSubscriptionCommand = new MvxAsyncCommand(() => _mvxNavigationService.Navigate<RestoreSubscriptionStepViewModel, SubscriptionRestoreResult>());
            // The create-account screen may always be left with back or skip. It receives the same
            // post-auth link as this screen, or null when Prepare stored null.
            DontHaveAnAccountCommand = new MvxAsyncCommand(() => _mvxNavigationService.Navigate<SimpleSignUpStepViewModel, SignUpParams>(new SignUpParams
            {
                Flags = SignUpFlags.CanNavigateBack | SignUpFlags.CanSkip,
                PostAuthNavLink = _loginParams?.PostAuthNavLink
            }));

            LoginLabel = AppResource.Login;
            DontHaveAnAccountLabel = AppResource.CreateAnAccount;
            SkipLabel = AppResource.SkipOnboardingStep;
            RestoreSubscriptionLabel = AppResource.RestoreSubscription;
            LoginWithEmailLabel = AppResource.LoginWithEmail;
            OrLabel = AppResource.Or;
            // Built after DontHaveAnAccountCommand is assigned, because the single link takes that
            // command; built earlier, the link's Command would be null.
            _dontHaveAnAccountSource = new List<LinkTextModel>
            {
                new LinkTextModel { Text = AppResource.CreateAnAccount, Command = DontHaveAnAccountCommand }
            };
            // Uses only the two-letter language of the UI culture, so zh-CN, zh-TW and zh-Hant all
            // give "zh" and set the flag. It is read once here and does not follow later culture
            // changes.
            _isChinaCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh";
        }

        #endregion

        #endregion

        #region Public Properties

        #region Commands

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxCommand SkipCommand { get; }

        public IMvxAsyncCommand LoginCommand { get; }

        public IMvxAsyncCommand RestoreSubscriptionCommand { get; }

        public IMvxAsyncCommand DontHaveAnAccountCommand { get; }

        #endregion

        #region LoginButtonItems

        /// <summary>
        /// Null until Prepare runs, and the private setter raises no change notification itself.
        /// </summary>
        public ReadOnlyCollection<LoginButtonItem> LoginButtonItems { get; private set; }

        #endregion

        #region LoginLabel

        public string LoginLabel { get; }

        #endregion

        #region DontHaveAnAccountLabel

        public string DontHaveAnAccountLabel { get; }

        #endregion

        #region SkipLabel

        public string SkipLabel { get; }

        #endregion

        #region RestoreSubscriptionLabel

        public string RestoreSubscriptionLabel { get; }

        #endregion

        #region LoginWithEmailLabel

        public string LoginWithEmailLabel { get; }

        #endregion

        #region OrLabel

        public string OrLabel { get; }

        #endregion

        #region DontHaveAnAccountSource

        private readonly List<LinkTextModel> _dontHaveAnAccountSource;

        /// <summary>
        /// Exposes the list itself, so callers can modify its contents.
        /// </summary>
        public List<LinkTextModel> DontHaveAnAccountSource => _dontHaveAnAccountSource;

        #endregion

        #region IsChinaCulture

        private bool _isChinaCulture;

        /// <summary>
        /// Exposed to the view as a read-only flag.
        /// </summary>
        public bool IsChinaCulture => _isChinaCulture;

        #endregion

        #endregion

        #region Public Methods

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        /// <summary>
        /// Only stores the parameters; nothing is validated and null is accepted.
        /// </summary>
        public override void Prepare(LoginParams loginParams)
        {
            _loginParams = loginParams;
            // With null params the ?. chain yields null, and == true turns that into false. So a
            // null argument asks the provider for the buttons without subscription hooking. Params
            // with the HookSubscriptionToAccount flag set pass true.
            LoginButtonItems = new ReadOnlyCollection<LoginButtonItem>(_loginButtonItemProvider.GetLoginButtonItems(
                loginParams?.Flags.HasFlag(LoginFlags.HookSubscriptionToAccount) == true));
        }

        #endregion

        #region Private Methods

        #region Skip

        /// <summary>
        /// Leaves the login without signing in.
        /// </summary>
        private void Skip()
        {
            // The close task is not awaited.
            _mvxNavigationService.Close(this);
        }

        #endregion

        #endregion
    }
}
