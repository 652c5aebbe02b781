/*
 * Provides the shared base for onboarding sign-up steps, which subclasses finish by supplying Skip
 * and a FlowType. Prepare reads the SignUpParams flags into state that enables or disables the
 * commands, stores the post-auth link and loads the sign-up buttons, and ViewAppeared later copies
 * the trial flag into IsTrialStarted. The back, sign-up, restore and already-have-an-account
 * commands all go through the MvvmCross navigation service and carry the stored link along. The
 * hook-subscription flag decides whether the login ties a store subscription to the account and
 * whether the e-mail sign-up converts the auto profile.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.Models;
    using Wellevia.ClientApp.Core.Models.Cms;
    using Wellevia.ClientApp.Core.Resources;
    using Wellevia.ClientApp.Core.Security;
    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Core.Services.Billing;
    using Wellevia.ClientApp.Core.Services.Cms;
    using Wellevia.ClientApp.Core.Validation;
    using Wellevia.ClientApp.Core.Validation.Annonations;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    [Onboarding]
    public abstract class BaseSignUpStepViewModel : MvxViewModel<SignUpParams>, IClosableViewModel
    {
        protected readonly IMvxNavigationService _mvxNavigationService;
        protected readonly IManagedContentProviderService _managedContentProviderService;
        protected readonly IDialogService _dialogService;
        protected readonly IUserService _userService;
        protected readonly ISignInManager _signInManager;
        /// <summary>
        /// Set in Prepare and passed unchanged to every navigation this class starts (main, login,
        /// e-mail sign-up), so it is null until Prepare runs.
        /// </summary>
        protected NavLink _postAuthNavLink;
        private readonly ILoginButtonItemProvider _loginButtonItemProvider;
        private List<LoginButtonItem> _signupButtonItems;
        private bool _isTrialStarted;
        /// <summary>
        /// Both gates start false, so until Prepare sets them from the flags, Skip, Back, Sign-up
        /// and Restore all report that they cannot execute.
        /// </summary>
        private bool _skipCanBeExecuted;
        private bool _backCanBeExecuted;
        /// <summary>
        /// Read when the login command runs, not when it is built, so the value set by Prepare is
        /// the one used.
        /// </summary>
        private bool _hookSubscriptionToAccount;
        /// <summary>
        /// Kept from Prepare so that ViewAppeared can read the trial flag later.
        /// </summary>
        private SignUpFlags _signUpFlags;

        protected abstract Task Skip();

        protected abstract FlowType FlowType { get; }

        public BaseSignUpStepViewModel(IMvxNavigationService mvxNavigationService,
                                       IDialogService dialogService,
                                       IUserService userService,
                                       IManagedContentProviderService managedContentProviderService,
                                       ISignInManager signInManager,
                                       ILoginButtonItemProvider loginButtonItemProvider)
        {
            _mvxNavigationService = mvxNavigationService;
            _dialogService = dialogService;
            _userService = userService;
            _managedContentProviderService = managedContentProviderService;
            _signInManager = signInManager;
            _loginButtonItemProvider = loginButtonItemProvider;

            // Back is offered only when the step was prepared with CanNavigateBack.
            BackCommand = new MvxAsyncCommand(Navigate,
                                              () => BackCanBeExecuted);

            // Skip itself is left to each subclass; the command only enables it when the CanSkip
            // flag was given.
            SkipCommand = new MvxCommand(() => Skip(),
                                         () => SkipCanBeExecuted);

            // The login can always navigate back, and it also hooks the subscription when this
            // step was prepared with the hook flag. For example, hook set gives CanNavigateBack |
            // HookSubscriptionToAccount; otherwise the login gets CanNavigateBack alone.
            AlreadyHaveAnAccountCommand =
                    new MvxAsyncCommand(() =>
                                            _mvxNavigationService
                                               .Navigate<CustomLoginViewModel,
                                                    LoginParams>(new LoginParams
                                                     {
                                                        Flags = LoginFlags.CanNavigateBack | (_hookSubscriptionToAccount ? LoginFlags.HookSubscriptionToAccount : 0),
                                                        PostAuthNavLink = _postAuthNavLink
                                                     }));

            // Sign-up and restore need both gates open. For example, flags with CanSkip but
            // without CanNavigateBack disable both commands.
            SignupCommand = new MvxAsyncCommand(ExecuteSignUp,
                                                () => SkipCanBeExecuted && BackCanBeExecuted);

            RestoreSubscriptionCommand = new MvxAsyncCommand(DoRestoreSubscription,
                                                             () => SkipCanBeExecuted && BackCanBeExecuted);

            // Two link pieces, the prompt text and the login word, and both run the same login
            // command.
            AlreadyHaveAccountSource = new List<LinkTextModel>()
            {
              new LinkTextModel()
              {
                Text = AppResource.IAlreadyHaveAnAccount,
                Command = AlreadyHaveAnAccountCommand,
              },
              new LinkTextModel()
              {
                Text = AppResource.Login,
                Command = AlreadyHaveAnAccountCommand,
              }
            };
        }

        /// <summary>
        /// Setting copies the given items into a new private list, and reading wraps that list
        /// read-only, so later changes to the caller's collection do not show here; null clears it.
        /// </summary>
        public ReadOnlyCollection<LoginButtonItem> SignupButtonItems
        {
            get => _signupButtonItems?.AsReadOnly();
            set
            {
                _signupButtonItems = value?.ToList();
                RaisePropertyChanged(nameof(SignupButtonItems));
            }
        }

        public bool IsTrialStarted
        {
            get => _isTrialStarted;
            private set => SetProperty(ref _isTrialStarted, value);
        }

        public bool SkipCanBeExecuted
        {
            get => _skipCanBeExecuted;
            private set
            {
                // An equal value returns early, so no change notice is raised.
                if (value == _skipCanBeExecuted)
                    return;

                _skipCanBeExecuted = value;
                RaisePropertyChanged(() => SkipCanBeExecuted);
            }
        }

        public bool BackCanBeExecuted
        {
            get => _backCanBeExecuted;
            private set
            {
                if (value == _backCanBeExecuted)
                    return;

                _backCanBeExecuted = value;
                RaisePropertyChanged(() => BackCanBeExecuted);
            }
        }

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxCommand SkipCommand { get; }

        public IMvxAsyncCommand AlreadyHaveAnAccountCommand { get; }

        public IMvxAsyncCommand SignupCommand { get; }

        public IMvxAsyncCommand RestoreSubscriptionCommand { get; }

        /// <summary>
        /// True for any Chinese UI culture, such as zh-CN or zh-TW, because only the two-letter
        /// language code is compared.
        /// </summary>
        public bool IsChinaCulture => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh";

        public string SignUpWithEmailLabel => AppResource.SignUpWithEmail;
        public string OrLabel => AppResource.Or;

        public List<LinkTextModel> AlreadyHaveAccountSource { get; }

        /// <summary>
        /// Must run before the commands are used, since it sets the gates and the link they read;
        /// the sign-up buttons also depend on the hook flag.
        /// </summary>
        public override void Prepare(SignUpParams param)
        {
            _postAuthNavLink = param.PostAuthNavLink;
            _signUpFlags = param.Flags;
            _hookSubscriptionToAccount = param.Flags.HasFlag(SignUpFlags.HookSubscriptionToAccount);
            BackCanBeExecuted = param.Flags.HasFlag(SignUpFlags.CanNavigateBack);
            SkipCanBeExecuted = param.Flags.HasFlag(SignUpFlags.CanSkip);
            SignupButtonItems = new ReadOnlyCollection<LoginButtonItem>(_loginButtonItemProvider.GetSignUpButtonItems(_hookSubscriptionToAccount));
        }

        public override void ViewAppeared()
        {
            // Taken from the flags saved in Prepare each time the view appears, so the property
            // stays false until the first appearance.
            IsTrialStarted = _signUpFlags.HasFlag(SignUpFlags.IsTrialStarted);
            return;
        }

        private async Task Navigate()
        {
            // Back leads to the discover screen, carrying the post-auth link along.
            await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_postAuthNavLink);
        }

        private async Task ExecuteSignUp()
        {
            // The e-mail sign-up handles its own navigation; no e-mail is prefilled.
            await _mvxNavigationService.Navigate<EmailSignUpViewModel, OnboardingModel>(new OnboardingModel
            {
                PostAuthNavLink = _postAuthNavLink,
                ShouldConvertAutoProfile = _hookSubscriptionToAccount,
                CurrentStep = EmailSignUpStep.Credentials
            });
            return;
        }

        /// <summary>
        /// Awaits the result the restore step returns, then routes it. Both login-needed results
        /// open the login, while a found subscription or a receipt login closes this step and opens
        /// main. Cancel does nothing, and any other result shows the not-found error.
        /// </summary>
        private async Task DoRestoreSubscription()
        {
            var restoreResult =
                    await _mvxNavigationService.Navigate<RestoreSubscriptionStepViewModel, SubscriptionRestoreResult>();

            // A subscription that needs an account goes to the login, with the subscription hooked
            // to it.
            if ( restoreResult == SubscriptionRestoreResult.ValidSubscriptionFoundUserHasToLogin ||
                 restoreResult == SubscriptionRestoreResult.NoValidSubscriptionFoundUserHasToLogin )
            {
                // Here the hook flag is set whatever flags this step was prepared with.
                await _mvxNavigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams
                {
                    Flags = LoginFlags.CanNavigateBack | LoginFlags.HookSubscriptionToAccount,
                    PostAuthNavLink = _postAuthNavLink
                });
            }
            else if ( restoreResult == SubscriptionRestoreResult.ValidSubscriptionFound ||
                      restoreResult == SubscriptionRestoreResult.LoginWithReceipt )
            {
                // This view closes first, then home is opened.
                await _mvxNavigationService.Close(this);

                //redirect the user to home
                await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_postAuthNavLink);
            }
            else if ( restoreResult != SubscriptionRestoreResult.Cancel )
            {
                // Every result that is not a login and not subscribed ends here.
                await _dialogService.ShowError(AppResource.RestoreSubscription_NoSubscriptionFound);
            }
        }
    }
}
