using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Seats;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Notification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.UserGroup;
using Wellevia.ClientApp.Core.Services.UserGroups;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels.Account;
using Wellevia.ClientApp.Core.ViewModels.Login;
using Wellevia.ClientApp.Core.ViewModels.Search.Result;
using Wellevia.Platform.Contracts.LinkPages;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Platform.Contracts.User.Profile;
using Wellevia.Shared;
using Wellevia.Shared.Enums.Analystic;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Banner view model: builds the link list shown in the top ribbon from the user's sign-in and
    /// subscription state, and reloads the menu ribbon when a login is cancelled.
    /// </summary>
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
        /// A missing user state counts as anonymous, so the banner falls back to the sign-in prompt
        /// rather than throwing.
        /// </summary>
        private bool _isRegistered =>
            (_userProfileManager.UserState?.AuthenticationStatus ?? AuthenticationStatus.Anonymous) ==
            AuthenticationStatus.Registered;

        private bool _hasSubscription =>
            _userProfileManager.UserState?.HasValidSubscription == true;

        /// <summary>
        /// Equals is called on the constant so a null user state or status simply compares false.
        /// </summary>
        private bool _isLimitedSubscription =>
            SubscriptionStatus.Nkl.Equals(_userProfileManager.UserState?.SubscriptionStatus);

        private bool _isInGroup =>
            _userProfileManager.UserState?.UserDetails?.IsInGroup ?? false;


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
            // Subscribed for the lifetime of this instance; the handler is never detached here.
            _authenticationHandler.OnAuthCallback += OnAuthCallbackReceived;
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


        /// <summary>
        /// Rebuilds Source from scratch each call. When limitation is disabled the ribbon gets an
        /// empty list, not null.
        /// </summary>
        public virtual void Refresh()
        {
            var links = new List<LinkTextModel>();

            if (!_scoreAccessLimitationService.IsLimitationEnabled)
            {
                Source = links;
                return;
            }

            // Registered users get one link whose text depends on subscription: none means trial,
            // the limited status means upgrade, any other valid subscription keeps the register
            // text.
            if (_isRegistered)
            {
                var linkMessage = AppResources.RedirectToRegister;

                if (!_hasSubscription)
                {
                    linkMessage = AppResources.FreeTrialAvailableMessage;
                }
                else if (_isLimitedSubscription)
                {
                    linkMessage = AppResources.FreeUpgradeMessage;
                }

                var accessToPerformsMessage = new LinkTextModel(linkMessage, async () => await GetPremiumAccess());
                links.Add(accessToPerformsMessage);
                Source = links;
            }
            else
            {
                // Anonymous users get two parts: a tappable start that opens the get-started
                // screen and a plain middle part with no action.
                var searchMessage = new LinkTextModel(AppResources.RedirectToLoginMessageStart,
                    async () => await _navigationService.Navigate<GetStartedViewModel, GetStartedParameters>(new GetStartedParameters()));
                var andMoreMessage = new LinkTextModel(AppResources.RedirectToLoginMessageMiddle);
                links.Add(searchMessage);
                links.Add(andMoreMessage);
            }

            Source = links;
        }


        /// <summary>
        /// Runs off the calling thread; only a cancelled login while this screen is in the
        /// foreground reloads the ribbon, and any failure shows the generic error dialog.
        /// </summary>
        private void OnAuthCallbackReceived(object sender, EventArgs e)
        {
            var localTask = Task.Run(async () =>
            {
                if (IsInForeground && _authenticationHandler.IsLoginCancel)
                {
                    await ResetMenuLink();
                }
            });
            localTask.RunForegroundSafe(exceptionAction: ex => _dialogService.ShowWelleviaOops());
        }

        private async Task ResetMenuLink()
        {
            // Only a ribbon entry keyed "Menu" holding exactly one link is used; otherwise nothing
            // changes. UserState itself is assumed non-null here.
            var url = _userProfileManager.UserState.AllLinks?.Ribbon?.FirstOrDefault(x => x.Value.Count == 1 && x.Key == "Menu");

            if (url != null)
            {
                // Visibility of both the ribbon and its icon follows the checked result together.
                var getLinkPageResult = await _userProfileManager.CheckLinkRibbon(url.Value.FirstOrDefault());
                Source = getLinkPageResult.linkTextModels;
                IsRibbonVisible = getLinkPageResult.isVisible;
                IsIconVisible = getLinkPageResult.isVisible;
            }
        }

        /// <summary>
        /// Navigation failures are swallowed into a dialog so a tap on the banner never surfaces an
        /// exception.
        /// </summary>
        private async Task GetPremiumAccess()
        {
            try
            {
                await _navigationService.Navigate<UpgradeMobileAccountViewModel>();
            }
            catch (Exception)
            {
                await _dialogService.ShowWelleviaOops(AppResources.UnableToOpen, AppResources.UnableToOpenSubscriptionPurchaseMessage);
            }
        }
    }
}
