/*
 * Drives the flow B sign-up step, with the actual sign-up behaviour inherited from
 * BaseSignUpStepViewModel. The constructor reads the flow B sign-up page once and keeps its
 * caption. It copies every screen item into an observable collection for the carousel and takes
 * the restore label from localized resources. Skip opens MainViewModel with the base class's
 * post-auth link, then closes this step. CarouselItemShown is the view's hook for reporting which
 * carousel item is visible.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Resources;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public class FlowBSignUpStepViewModel : BaseSignUpStepViewModel
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly PlatformSettings _platformSettings;
        /// <summary>
        /// Holds the page caption, or null when no page came back.
        /// </summary>
        private string _caption;

        #region Public Properties

        public bool CanRestore { get; }

        /// <summary>
        /// Reports flow B to the base class.
        /// </summary>
        protected override FlowType FlowType => FlowType.FlowB;

        public FlowBSignUpStepViewModel(IMvxNavigationService mvxNavigationService,
                                        IDialogService dialogService,
                                        IUserService userService,
                                        IManagedContentProviderService managedContentProviderService,
                                        ISignInManager signInManager,
                                        ILoginButtonItemProvider loginButtonItemProvider,
                                        IAppSettingsService appSettingsService,
                                        PlatformSettings platformSettings)
            : base(mvxNavigationService, dialogService, userService, managedContentProviderService, signInManager, loginButtonItemProvider)
        {
            _appSettingsService = appSettingsService;
            _platformSettings = platformSettings;

            var page = _managedContentProviderService.GetSignUpPageFlowBContent();
            _caption = page?.Caption;
            // The empty-list fallback keeps the collection non-null even without content, so
            // bindings and the Count check in CarouselItemShown need no null guard.
            OnboardingCarouselItems = new MvxObservableCollection<OnboardingCarouselItem>(page?.Screen ?? new List<OnboardingCarouselItem>());
            // This label comes from app resources, not from managed content.
            RestoreSubscriptionLabel = AppResource.RestoreSubscription;
        }

        /// <summary>
        /// Skipping the sign-up opens the discover screen and leaves this step.
        /// </summary>
        protected override async Task Skip()
        {
            // The main screen is opened before this step is closed, with _postAuthNavLink from the
            // base class as its parameter.
            await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_postAuthNavLink);
            await _mvxNavigationService.Close(this);
        }

        #region OnboardingCarouselItems

        /// <summary>
        /// Assigned only in the constructor; the private setter keeps views from replacing it.
        /// </summary>
        public MvxObservableCollection<OnboardingCarouselItem> OnboardingCarouselItems { get; private set; }

        #endregion

        public string MessagePart1 { get; }
        public string MessagePart2 { get; }
        public string MessagePart3 { get; }
        public string RestoreSubscriptionLabel { get; }

        #endregion

        #region CarouselItemShown

        public void CarouselItemShown(int index)
        {
            // Indexes at or past Count return early; with three items, index 3 returns before the
            // indexer is read.
            if (index >= OnboardingCarouselItems.Count)
                return;

            var current = OnboardingCarouselItems[index];
        }

        #endregion
    }
}
