/*
 * Decides what the top upgrade or sign-in banner shows, from the user's registration, subscription
 * and score-access limit. Refresh reads those states live through the private computed properties
 * on each call. It rebuilds Source as a list of text parts, each with an optional command, and
 * then sets both visibility flags. Nothing recomputes on its own, so the banner changes only when
 * Refresh is called. One tappable part opens the pricing screen through GetPremiumAccess, and
 * navigation errors there are shown in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class RibbonViewModel : MvxViewModel, IRibbonViewModel
    {
        protected readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private readonly IAuthenticationHandler _authenticationHandler;

        private readonly IUserProfileManager _userProfileManager;
        private readonly IScoreAccessLimitationService _scoreAccessLimitationService;

        private bool _isTopRibbonVisible;
        private bool _isIconVisible;

        /// <summary>
        /// A user who is not registered, or has no profile (signed out), counts as anonymous, so the
        /// banner falls back to the sign-in prompt rather than throwing.
        /// </summary>
        private bool _isRegistered =>
            _userProfileManager.Profile != null && _userProfileManager.IsRegistered;

        /// <summary>
        /// Asked of the profile manager on every read, so a subscription change shows up on the
        /// next Refresh.
        /// </summary>
        private bool _hasSubscription =>
            _userProfileManager.HasValidSubscription();

        /// <summary>
        /// A limited subscription still counts as valid for _hasSubscription. This flag is what
        /// keeps such users seeing an upgrade prompt.
        /// </summary>
        private bool _isLimitedSubscription =>
            _scoreAccessLimitationService.CheckIfSubscriptionIsLimited();


        public RibbonViewModel(IDialogService dialogService,
            IUserProfileManager userProfileManager,
            IScoreAccessLimitationService scoreAccessLimitationService,
            IMvxNavigationService navigationService,
            IDynamicSeatsService dynamicSeatsService,
            IAuthenticationHandler authenticationHandler)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _dynamicSeatsService = dynamicSeatsService;
            _userProfileManager = userProfileManager;
            _scoreAccessLimitationService = scoreAccessLimitationService;
            _authenticationHandler = authenticationHandler;
        }


        public bool IsRibbonVisible
        {
            get => _isTopRibbonVisible;
            protected set => SetProperty(ref _isTopRibbonVisible, value);
        }


        public bool IsIconVisible
        {
            get => _isIconVisible;
            protected set => SetProperty(ref _isIconVisible, value);
        }

        public List<LinkTextModel> Source { get; private set; }

        public bool IsInForeground { private get; set; }


        public virtual void Refresh()
        {
            var links = new List<LinkTextModel>();

            // A registered user with a valid, unlimited subscription gets an empty list and no
            // banner or icon.
            if (_isRegistered && _hasSubscription && !_isLimitedSubscription)
            {
                Source = links;
                IsRibbonVisible = false;
                IsIconVisible = false;
                return;
            }

            // Reaching this branch while registered means either there is no valid subscription or
            // it is limited.
            if (_isRegistered)
            {
                var linkMessage = AppResource.ActivateYourSubscription;

                // No subscription gives the trial prompt. A valid but limited one gives the
                // subscribe prompt. For example, registered, subscribed and limited gives
                // SubscribeNow.
                if (!_hasSubscription)
                {
                    linkMessage = AppResource.Onboarding_StartTrial;
                }
                else if (_isLimitedSubscription)
                {
                    linkMessage = AppResource.SubscribeNow;
                }

                // A single tappable part whose command opens the pricing screen.
                var accessToPerformsMessage = new LinkTextModel { Text = linkMessage, Command = new MvxAsyncCommand(async () => await GetPremiumAccess()) };
                links.Add(accessToPerformsMessage);
                Source = links;
            }
            else
            {
                // Anonymous users get two parts: a tappable start that opens the sign-in screen and
                // a plain middle part with no action.
                var searchMessage = new LinkTextModel { Text = AppResource.Onboarding_LogInToWellevia,
                    Command = new MvxAsyncCommand(async () => await _navigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams())) };
                var andMoreMessage = new LinkTextModel { Text = AppResource.ExploreScoresForFree };
                links.Add(searchMessage);
                links.Add(andMoreMessage);
            }

            Source = links;
            // The registered path adds one part and the anonymous path adds two, so both flags
            // come out true whenever this line is reached.
            IsRibbonVisible = links.Count > 0;
            IsIconVisible = links.Count > 0;
        }


        /// <summary>
        /// Any exception from navigation is caught and shown as an error dialog with its message,
        /// so it does not escape the command.
        /// </summary>
        private async Task GetPremiumAccess()
        {
            try
            {
                await _navigationService.Navigate<FlowAPricingViewModel, PricingParams>(new PricingParams());
            }
            catch (Exception ex)
            {
                await _dialogService.ShowError(ex.Message);
            }
        }
    }
}
