using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure.Extensions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Models.Enums.Onboarding;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Analytics.Communication;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Services.PlatformReporting.Logger;
using Wellevia.ClientApp.Core.Services.PlatformReporting.Search;
using Wellevia.ClientApp.Core.Services.Providers;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    /// <summary>
    /// Shared login screen base. Receives LoginParams through Prepare, and on appear and disappear
    /// sends analytics and platform-reporting messages.
    /// </summary>
    [Onboarding]
    public abstract class LoginStepBaseViewModel
        : MvxViewModel<LoginParams>
            , IClosableViewModel
    {
        #region Ctor

        #region LoginStepBaseViewModel(IMvxNavigationService mvxNavigationService...)

        protected readonly IMvxNavigationService _mvxNavigationService;
        protected readonly ISignInManager _signInManager;
        /// <summary>
        /// Null until Prepare runs; MvvmCross calls Prepare before the view appears.
        /// </summary>
        protected LoginParams _loginParams;
        private readonly ILoginButtonItemProvider _loginButtonItemProvider;
        private List<LoginButtonItem> _loginButtonItems;

        public LoginStepBaseViewModel(
            IMvxNavigationService mvxNavigationService,
            ISignInManager signInManager,
            ILoginButtonItemProvider loginButtonItemProvider)
        {
            _mvxNavigationService = mvxNavigationService;
            _signInManager = signInManager;
            _loginButtonItemProvider = loginButtonItemProvider;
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
            // The iOS-only login events are paired with the close event in ViewDisappearing.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                GetEvent<OnboardingEvents.IosAppLoginViewShown>().Send(new IosAppLoginViewShown
                {
                    OidcType = OidcType.SignIn
                });
            }
            
            // The service is resolved from the container on each call rather than injected, so it
            // must be registered before the view appears.
            Mvx.IoCProvider.Resolve<ILocalNotificationService>().SendPlatformReportingViewCodeLabelMsg(PlatformReportingView.Login.GetEnumDescription(), GetType().Name,
                PlatformReportingViewAction.Show);

            // Login always reports as flow A at ordinal 0, whichever flow opened it.
            GetEvent<FlowEvents.FlowStepViewAppeared>().Send(new FlowStepViewAppearedEventArgs
            {
                FlowType = FlowType.FlowA,
                Phase = FlowPhase.Login,
                StepType = FlowStepType.Login,
                StepOrdinal = 0
            });

            base.ViewAppeared();
        }

        public override void ViewDisappearing()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Every disappearance, including after a successful login, is reported as a user
                // cancel.
                GetEvent<OnboardingEvents.IosAppLoginViewClosed>().Send(new IosLoginViewClosed
                {
                    OidcType = OidcType.SignIn,
                    Status = OidcResultType.UserCancel
                });
            }
            
            // Hide message, the counterpart of the Show sent on appear, using the concrete
            // subclass name as the label.
            Mvx.IoCProvider.Resolve<ILocalNotificationService>().SendPlatformReportingViewCodeLabelMsg(PlatformReportingView.Login.GetEnumDescription(), GetType().Name,
                PlatformReportingViewAction.Hide);

            base.ViewDisappearing();
        }

        /// <summary>
        /// Only stores the parameters; nothing is validated and null is accepted.
        /// </summary>
        public override void Prepare(LoginParams loginParams)
        {
            _loginParams = loginParams;
        }

        #endregion

        #region Private Methods

        #region Skip

        /// <summary>
        /// The skip event mirrors the flow-A identifiers sent on appear.
        /// </summary>
        private void Skip()
        {
            GetEvent<FlowEvents.Skipped>().Send(new FlowSkippedEventArgs
            {
                FlowType = FlowType.FlowA,
                Phase = FlowPhase.Login,
                StepType = FlowStepType.Login,
                StepOrdinal = 0
            });

            // The close task is not awaited.
            _mvxNavigationService.Close(this);
        }

        #endregion

        #endregion
    }
}
