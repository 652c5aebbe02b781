namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.Constants;
    using Wellevia.ClientApp.Core.Models;
    using Wellevia.ClientApp.Core.Models.Cms;
    using Wellevia.ClientApp.Core.Models.UserData;
    using Wellevia.ClientApp.Core.Security;
    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Core.Services.Billing;
    using Wellevia.ClientApp.Core.Services.Cms;
    using Wellevia.ClientApp.Core.Utility;
    using Wellevia.ClientApp.Core.Validation;
    using Wellevia.ClientApp.Core.Validation.Annonations;
    using Wellevia.Platform.Contracts.BillingManagement.Enums;
    using Wellevia.Platform.Contracts.Domain.Account.Resources.Responses;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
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
        protected NavLink _postAuthNavLink;
        private readonly ILoginButtonItemProvider _loginButtonItemProvider;
        private List<LoginButtonItem> _signupButtonItems;
        private bool _isTrialStarted;
        private bool _skipCanBeExecuted;
        private bool _backCanBeExecuted;
        private bool _hookSubscriptionToAccount;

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

            // Back only runs while BackCanBeExecuted is true; both flags start false and their
            // setters are private, so they stay false unless this class sets them.
            BackCommand = new MvxAsyncCommand(Navigate,
                                              () => BackCanBeExecuted);

            // The Task from Skip is dropped here, so any exception it throws is not observed by
            // the command.
            SkipCommand = new MvxCommand(() => Skip(),
                                         () => SkipCanBeExecuted);

            // The login screen gets this step's FlowType and post-auth link so that a successful
            // login returns to the same destination.
            AlreadyHaveAnAccountCommand =
                    new MvxAsyncCommand(() =>
                                            _mvxNavigationService
                                               .Navigate<CustomLoginViewModel,
                                                    LoginParams>(new LoginParams
                                                     {
                                                        ViewType = LoginViewType.Login,
                                                        FlowType = FlowType,
                                                        PostAuthNavLink = _postAuthNavLink
                                                     }));

            // Sign-up and restore need both Skip and Back to be enabled, which stops them from
            // starting while either flag is false.
            SignupCommand = new MvxAsyncCommand(ExecuteSignUp,
                                                () => SkipCanBeExecuted && BackCanBeExecuted);

            RestoreSubscriptionCommand = new MvxAsyncCommand(DoRestoreSubscription,
                                                             () => SkipCanBeExecuted && BackCanBeExecuted);

            AlreadyHaveAccountSource = new List<LinkTextModel>()
            {
              new LinkTextModel()
              {
                Text = HelpTextConstants.OnboardingAuth.AlreadyHaveAnAccount,
                Command = AlreadyHaveAnAccountCommand,
                IsBold = false
              },
              new LinkTextModel()
              {
                Text = StringConstants.HorizontalIndex.LogIn,
                Command = AlreadyHaveAnAccountCommand,
                IsBold = true
              }
            };
        }

        public ReadOnlyCollection<LoginButtonItem> SignupButtonItems
        {
            set
            {
                // The list is copied so later changes to the caller's collection don't reach this
                // field; null stays null.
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
                // Returning early on an equal value avoids extra change notifications that would
                // make bound commands re-query CanExecute.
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

        public bool IsChinaCulture => CultureUtil.IsChinaCulture;

        public string SignUpWithEmailLabel => HelpTextConstants.SignUpEmail.SignUpWithEmail;
        public string OrLabel => HelpTextConstants.HelpStrings.Or;

        public List<LinkTextModel> AlreadyHaveAccountSource { get; }

        public override void Prepare(SignUpParams param)
        {
            _postAuthNavLink = param.PostAuthNavLink;
        }

        public override void ViewAppeared()
        {
            // This blocks the UI thread until Hook finishes. The flag stays set while Hook returns
            // false, so the next appearance tries again.
            if ( _hookSubscriptionToAccount )
            {
                var subHooker  =
                        Mvx.IoCProvider.Resolve<ISubscriptionHooker>();
                _hookSubscriptionToAccount =
                        !subHooker.Hook(true).GetAwaiter().GetResult();
            }
            
            IsTrialStarted = _managedContentProviderService.IsTrialStarted;

            Mvx.IoCProvider.Resolve<IBannerManager>().CheckAndShowAvailableBanner();
            // Set on every appearance; the login screen resets it to false when it disappears.
            ExceptionHandler.RethrowNextChanceException = true;
            return;
        }

        private async Task Navigate()
        {
            // Only Explore, Library and the two page-manager links lead anywhere. Any other value
            // leaves Back with no effect.
            switch ( _postAuthNavLink )
            {
                case NavLink.Explore:
                    await _mvxNavigationService.Navigate<HorizontalIndexViewModel, SelectTabMenuParams>(new SelectTabMenuParams { Tab = TabMenuType.Explore});
                    break;
                case NavLink.Library:
                    await _mvxNavigationService.Navigate<HorizontalIndexViewModel, SelectTabMenuParams>(new SelectTabMenuParams { Tab = TabMenuType.Library });
                    break;
                case NavLink.ArtistPageManager:
                case NavLink.PublisherPageManager:
                    await _mvxNavigationService.Navigate<HorizontalIndexViewModel, SelectTabMenuParams>(new SelectTabMenuParams { Tab = TabMenuType.PageManager });
                    break;
                default:
                    break;
            }
        }

        private async Task ExecuteSignUp()
        {
            // The result is ignored. Sign-in handles its own navigation, and the empty string
            // means no e-mail is prefilled.
            var isLoggedIn = await _signInManager.SignInAsync(LoginViewType.SignupEmail,
                                                              FlowType,
                                                              _postAuthNavLink,
                                                              "");
            return;
        }

        private async Task DoRestoreSubscription()
        {
            var restoreResult =
                    await _dialogService.ShowLoadingPopUpAsync(HelpTextConstants.Loading.CheckEmailDescription,
                                                               HelpTextConstants.Progress.PleaseWait,
                                                               async _ =>
                                                               {
                                                                   var restoreSubscriptionResult =
                                                                           await _userService
                                                                              .RestoreSubscriptionAsync();

                                                                   // A purchase with no user id attached triggers
                                                                   // exactly one more restore inside a second loading
                                                                   // popup. That second result is returned as it is,
                                                                   // even if it is again not account based.
                                                                   if ( restoreSubscriptionResult
                                                                                .IsNotAccountBased )
                                                                   {
                                                                       // retry once after finding purchases with no user id
                                                                       return await _dialogService
                                                                                 .ShowLoadingPopUpAsync(HelpTextConstants
                                                                                                           .Loading.CheckEmailDescription,
                                                                                                        HelpTextConstants
                                                                                                           .Progress.PleaseWait,
                                                                                                        __ =>
                                                                                                            _userService
                                                                                                               .RestoreSubscriptionAsync());
                                                                   }

                                                                   return restoreSubscriptionResult;
                                                               });

            // Auth-needed is checked before IsSubscribed, so a restore that found an e-mail always
            // goes to sign-up with that address prefilled.
            if ( restoreResult.IsAuthNeeded )
            {
                await _signInManager.SignInAsync(LoginViewType.SignupEmail,
                                                 FlowType,
                                                 _postAuthNavLink,
                                                 restoreResult.EmailAddress);
            }
            else if ( restoreResult.IsSubscribed )
            {
                // The identity is read before this view closes so the greeting still has the first
                // name once the view is gone.
                var welleviaIdentity =
                        (await _userService.GetAppUserAsync()).Identity;

                // This view closes first, then home is opened without awaiting, so the toast
                // appears while navigation is still running; the navigation task is awaited at the
                // end.
                await _mvxNavigationService.Close(this);

                //redirect the user to home
                var childTask =
                        _mvxNavigationService.Navigate<HorizontalIndexViewModel,
                            SelectTabMenuParams>(new SelectTabMenuParams
                             {
                                Tab = TabMenuType.Explore
                             });

                var greeting =
                        $"{StringConstants.UserGreeting.YourSubscriptionFoundMessage}, {FormatUtil.FormatUserGreeting(welleviaIdentity.FirstName)}";
                _dialogService
                   .ShowToast(greeting,
                              ToastType.Information);

                await childTask;
            }
            else if ( !restoreResult.IsSubscribed )
            {
                // Every result that is not auth-needed and not subscribed ends here.
                _dialogService.ShowErrorDialog(HelpTextConstants.InAppBilling
                                                                .RestoreFailedNoProductFound);
            }
        }
    }
}
