/*
 * Drives a pricing screen that concrete subclasses build on. Prepare stores the navigation
 * parameters and works out the skip behaviour from their flags. Each time the view appears, a
 * semaphore makes three steps run one pass at a time: enabling back navigation, copying the
 * post-sign-in link and loading store prices. Choosing a plan sets the subscribe button caption,
 * and subclasses supply Skip and OnSubscribed, which can call BuySelectedSubscription to purchase.
 * Prepare must run before ViewAppeared, because the ViewAppeared steps read the stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Essentials;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;
using Text = Wellevia.ClientApp.Core.Resources.AppResource;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public abstract partial class BasePricingViewModel : MvxViewModel<PricingParams>, IClosableViewModel
    {
        #region Private variables

        /// <summary>
        /// Admits one ViewAppeared pass at a time, so overlapping appearances cannot interleave
        /// their parameter reads and price loading.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        private readonly IBillingService _billingService;
        private readonly IAppSettingsService _appSettingsService;

        private SubscriptionType _selectedSubscriptionType;
        private string _monthlyPrice;
        private string _yearlyPrice;
        private string _yearlyDiscount;
        private bool _backCanBeExecuted;
        private string _subscribeButtonText;
        private bool _skipCanBeExecuted;
        private bool _shouldRedirectToDiscoverOnSkip;
        private bool _shouldAutomaticallySubscribe;
        private bool _canBuySubscription;
        private PricingParams _pricingParams;

        #endregion

        #region Services

        protected readonly IMvxNavigationService _mvxNavigationService;
        protected readonly IUserProfileManager _userProfileManager;
        protected readonly IManagedContentProviderService _managedContentProviderService;
        protected readonly IReceiptManager _receiptManager;
        protected readonly IDialogService _dialogService;
        protected readonly IMvxLog _log;

        #endregion

        #region Constructor

        //used by inheritors
        public BasePricingViewModel(IMvxNavigationService mvxNavigationService, IDialogService dialogService,
            IMvxLogProvider mvxLogProvider, IBillingService billingService, IAppSettingsService appSettingsService,
            IReceiptManager receiptManager, IUserProfileManager userProfileManager, 
            IManagedContentProviderService managedContentProviderService)
        {
            _mvxNavigationService = mvxNavigationService;
            _dialogService = dialogService;
            // Log entries are tagged with the base type, including entries written on behalf of
            // subclasses.
            _log = mvxLogProvider.GetLogFor<BasePricingViewModel>();
            _semaphore = new SemaphoreSlim(1, 1);

            _billingService = billingService;
            _appSettingsService = appSettingsService;
            _userProfileManager = userProfileManager;
            _managedContentProviderService = managedContentProviderService;
            _receiptManager = receiptManager;

            // Commands are created once; Skip and OnSubscribed are reached through virtual
            // dispatch, so each one runs the subclass override.
            BackCommand = new MvxAsyncCommand(Back);
            SkipCommand = new MvxAsyncCommand(Skip);
            ChooseMonthlyPlanCommand = new MvxCommand(ChooseMonthlyPlan);
            ChooseYearlyPlanCommand = new MvxCommand(ChooseYearlyPlan);
            SubscribeCommand = new MvxAsyncCommand(OnSubscribed);
            LoginCommand = new MvxAsyncCommand(Login);
            RestoreSubscriptionCommand = new MvxAsyncCommand(RestoreSubscription);

            // The terms links are fixed at construction and do not depend on the navigation
            // parameters.
            InitTermsSource();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Filled once by InitTermsSource; the getter always returns this same list instance to
        /// bindings.
        /// </summary>
        public List<LinkTextModel> TermsSource { get; } = new List<LinkTextModel>();

        public string SubscribeButtonText
        {
            get => _subscribeButtonText;
            protected set => SetProperty(ref _subscribeButtonText, value);
        }

        public IMvxAsyncCommand BackCommand { get; }
        public IMvxAsyncCommand SkipCommand { get; }
        public IMvxCommand ChooseMonthlyPlanCommand { get; }
        public IMvxCommand ChooseYearlyPlanCommand { get; }
        public IMvxAsyncCommand SubscribeCommand { get; }
        public IMvxAsyncCommand LoginCommand { get; }
        public IMvxAsyncCommand RestoreSubscriptionCommand { get; }

        public SubscriptionType SelectedSubscriptionType
        {
            get => _selectedSubscriptionType;
            set
            {
                SetProperty(ref _selectedSubscriptionType, value);
                // Runs after SetProperty whether or not the value changed, so the button caption
                // is reapplied on every assignment.
                UpdatePrice(value);
            }
        }

        public string MonthlyPrice
        {
            get => _monthlyPrice;
            set => SetProperty(ref _monthlyPrice, value);
        }

        public string YearlyPrice
        {
            get => _yearlyPrice;
            set => SetProperty(ref _yearlyPrice, value);
        }

        public string YearlyDiscount
        {
            get => _yearlyDiscount;
            set => SetProperty(ref _yearlyDiscount, value);
        }

        public bool BackCanBeExecuted
        {
            get => _backCanBeExecuted;
            private set => SetProperty(ref _backCanBeExecuted, value);
        }

        public bool SkipCanBeExecuted
        {
            get => _skipCanBeExecuted;
            private set => SetProperty(ref _skipCanBeExecuted, value);
        }

        protected bool ShouldRedirectToDiscoverOnSkip
        {
            get => _shouldRedirectToDiscoverOnSkip;
            private set => SetProperty(ref _shouldRedirectToDiscoverOnSkip, value);
        }

        public bool CanBuySubscription
        {
            get => _canBuySubscription;
            set => SetProperty(ref _canBuySubscription, value);
        }

        /// <summary>
        /// Read straight from the backing field, so it reflects the latest SelectedSubscriptionType
        /// assignment.
        /// </summary>
        public bool IsMonthlySelected => _selectedSubscriptionType == SubscriptionType.Monthly;

        public bool IsYearlySelected => _selectedSubscriptionType == SubscriptionType.Yearly;

        public string CaptionText { get; protected set; }

        /// <summary>
        /// Puts the configured trial length into the localized format string; a setting of 7 fills
        /// its placeholder with 7.
        /// </summary>
        public string FreeTrialDaysLabel => string.Format(Text.PricingView_FreeTrialDays, _appSettingsService.FreeTrialDays);

        /// <summary>
        /// Uses the enum member name, so a yearly selection shows as "Yearly" after the localized
        /// prefix.
        /// </summary>
        public string SubscriptionDetails => $"{Text.YourSubscription}: {SelectedSubscriptionType.ToString()}";

        #endregion

        #region Base override

        public override void Prepare(PricingParams param)
        {
            _pricingParams = param;
            // HasFlag tests bits, so one parameter can carry several PricingFlags at once.
            _shouldAutomaticallySubscribe = param.Flags.HasFlag(PricingFlags.AutomaticallySubscribe);
            // Automatic subscription forces the discover redirect on skip.
            ShouldRedirectToDiscoverOnSkip = param.Flags.HasFlag(PricingFlags.RedirectToDiscoverOnSkip) || _shouldAutomaticallySubscribe;

            // This is the only place Skip is enabled; without a redirect or auto-subscribe flag,
            // SkipCanBeExecuted keeps its default of false.
            if (ShouldRedirectToDiscoverOnSkip)
                SkipCanBeExecuted = true;
        }

        /// <summary>
        /// Runs on every appearance of the view; the caller does not wait for the awaited steps
        /// below to finish.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            
            // Waits for any earlier appearance's pass to finish; the finally block frees the slot
            // even if a step throws.
            await _semaphore.WaitAsync();
            try
            {
                // Back permission and the post-sign-in link come from the stored parameters before
                // prices load, so both are set while the store call is still pending.
                await ConfigureBackCommand();

                await InitializePostAuthNavLink();

                await LoadPrices();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        #endregion

        #region Private Commands

        protected abstract Task Skip();

        private async Task Back()
        {
            // Does nothing unless the CanNavigateBack flag was found at the last appearance.
            if (!BackCanBeExecuted)
                return;

            await _mvxNavigationService.Close(this);
        }

        /// <summary>
        /// An existing account signs in; a store subscription bought here is hooked to it.
        /// </summary>
        private async Task Login()
        {
            // Hands on the post-sign-in link so the login flow can continue to the same
            // destination; the link is null until ViewAppeared has run.
            await _mvxNavigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams
            {
                Flags = LoginFlags.CanNavigateBack | LoginFlags.HookSubscriptionToAccount,
                PostAuthNavLink = _postAuthNavLink
            });
        }

        private async Task RestoreSubscription()
        {
            // Waits for the restore screen's result; only NoValidSubscriptionFound shows an error,
            // and every outcome is logged.
            var result = await _mvxNavigationService.Navigate<RestoreSubscriptionStepViewModel, SubscriptionRestoreResult>();
            _log.DebugConditional($"RestoreSubscription finished with {result}");
            if (result == SubscriptionRestoreResult.NoValidSubscriptionFound)
                await _dialogService.ShowError(Text.RestoreSubscription_NoSubscriptionFound);
        }

        private Task ConfigureBackCommand()
        {
            // Null parameters give false, because the null-propagated value does not equal true.
            BackCanBeExecuted = _pricingParams?.Flags.HasFlag(PricingFlags.CanNavigateBack) == true;
            return Task.CompletedTask;
        }

        private Task InitializePostAuthNavLink()
        {
            _postAuthNavLink = _pricingParams?.PostAuthNavLink;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the store's monthly and yearly plans; a preselect flag picks the plan shown first.
        /// </summary>
        private async Task LoadPrices()
        {
            // The init result decides whether buying is offered, but prices are read either way; a
            // plan with no info leaves its price null through the null-conditional.
            CanBuySubscription = await _billingService.InitSubscriptionsInfoAsync();
            MonthlyPrice = _billingService.GetSubscriptionInfo(SubscriptionType.Monthly)?.LocalizedPrice;
            YearlyPrice = _billingService.GetSubscriptionInfo(SubscriptionType.Yearly)?.LocalizedPrice;
            // The 0% format multiplies by 100 and rounds, so a discount of 0.166 shows as "17%".
            YearlyDiscount = $"{_billingService.GetYearlyDiscount():0%}";

            // Monthly wins when both preselect flags are set; with neither flag, the current
            // selection is left unchanged.
            if (_pricingParams?.Flags.HasFlag(PricingFlags.PreselectMonthlySubscription) == true)
                SelectedSubscriptionType = SubscriptionType.Monthly;
            else if (_pricingParams?.Flags.HasFlag(PricingFlags.PreselectYearlySubscription) == true)
                SelectedSubscriptionType = SubscriptionType.Yearly;
        }

        /// <summary>
        /// Buys the selected plan; a purchase that does not go through shows its message.
        /// </summary>
        protected async Task<bool> BuySelectedSubscription()
        {
            // Purchases whichever plan is currently selected, including the default value when the
            // user has chosen none.
            var result = await _billingService.BuySubscriptionAsync(SelectedSubscriptionType);
            if (result.IsSuccessful)
                return true;

            // Flattens all message groups and takes the first text; with no messages at all, the
            // general purchase error is shown instead.
            var message = result.Messages?.Values.SelectMany(messages => messages).Select(m => m.Text).FirstOrDefault();
            await _dialogService.ShowError(message ?? Text.GeneralPurchaseError);
            return false;
        }

        private void ChooseMonthlyPlan()
        {
            _log.DebugConditional($"ChooseMonthlyPlanCommand executed");

            SelectedSubscriptionType = SubscriptionType.Monthly;
        }

        private void ChooseYearlyPlan()
        {
            _log.DebugConditional($"ChooseYearlyPlanCommand executed");

            SelectedSubscriptionType = SubscriptionType.Yearly;
        }

        protected abstract Task OnSubscribed();

        private void UpdatePrice(SubscriptionType type)
        {
            // Monthly continues straight on and yearly starts a free trial, so their captions
            // differ; any other type leaves the caption as it was.
            if (type == SubscriptionType.Monthly)
            {
                SubscribeButtonText = Text.Continue;
            }

            if (type == SubscriptionType.Yearly)
            {
                SubscribeButtonText = Text.StartFreeTrial;
            }
        }
        
        private void InitTermsSource()
        {
            // Each entry is one tappable link that opens the given page in the browser.
            TermsSource.AddRange(new List<LinkTextModel>()
            {
                new LinkTextModel()
                {
                    // The browser is resolved from the IoC container when the link is tapped, not
                    // at construction.
                    Text = Text.TermsAndConditions,
                    Command = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IBrowser>().OpenAsync(new Uri("https://www.sheetmusic-app.example/licence-agreement/")))
                },
                new LinkTextModel()
                {
                    Text = Text.TermsAndConditions_Subscription,
                    Command = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IBrowser>().OpenAsync(new Uri("https://www.sheetmusic-app.example/subscription-terms/")))
                }
            });
        }

        /// <summary>
        /// Refreshed from the parameters on each ViewAppeared and handed to the login screen.
        /// </summary>
        protected NavLink _postAuthNavLink;

        /// <summary>
        /// The link to open after signing in, given by the flow that opened the pricing.
        /// </summary>
        public NavLink PostAuthNavLink => _postAuthNavLink;

        #endregion
    }
}
