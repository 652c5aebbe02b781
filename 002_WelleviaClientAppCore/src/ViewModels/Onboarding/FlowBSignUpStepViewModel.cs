using System;
using System.Linq;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Infrastructure.Extensions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Enums;
using Wellevia.ClientApp.Core.Models.Enums.Onboarding;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics.Communication;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Services.PlatformReporting.Search;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    /// <summary>
    /// Sign-up step for flow B, which shows a carousel of items and reports each one viewed to
    /// analytics.
    /// </summary>
    [Onboarding]
    public class FlowBSignUpStepViewModel : BaseSignUpStepViewModel
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly PlatformSettings _platformSettings;
        private string _caption;

        #region Public Properties

        public bool CanRestore { get; }

        protected override FlowType FlowType => FlowType.FlowB;

        #region OnboardingCarouselItems

        public MvxObservableCollection<OnboardingCarouselItem> OnboardingCarouselItems { get; private set; }

        #endregion

        public string MessagePart1 { get; }
        public string MessagePart2 { get; }
        public string MessagePart3 { get; }
        public string RestoreSubscriptionLabel { get; }

        #endregion

        #region CarouselItemShown

        /// <summary>
        /// Called by the view when a carousel page becomes visible; index is the zero-based
        /// position in OnboardingCarouselItems.
        /// </summary>
        public void CarouselItemShown(int index)
        {
            // Out-of-range indexes are dropped silently rather than throwing; a negative index is
            // not guarded and would throw on the indexer.
            if (index >= OnboardingCarouselItems.Count)
                return;

            var current = OnboardingCarouselItems[index];

            // Every CMS text field is null-conditional so a partially filled item still sends an
            // event, with nulls for the missing texts. Only the first terms document id and
            // version are reported.
            GetEvent<OnboardingEvents.CarouselContainerViewed>().Send(new OnboardingCarouselEventArgs
            {
                RowItemIndex = index,
                Url = current.ThumbnailUri,
                ThumbnailCaption = current.ThumbnailCaption?.Content,
                ThumbnailMessage = current.ThumbnailMessage?.Content,
                ThumbnailsMessage = current.ThumbnailsMessage?.Content,
                ThumbnailsBannerMessage = current.ThumbnailsBannerMessage?.Content,
                ThumbnailsButtonLabel = current.ThumbnailsButtonLabel?.Content,
                TermsAndConditionsMessage = current.TermsAndConditionsMessage?.Content,
                ButtonLabel = current.ButtonLabel?.Content,
                DocumentId = current.TermsAndConditionsIds?.FirstOrDefault(),
                DocumentVersion = current.TermsAndConditionsVersions?.FirstOrDefault(),
                SubscriptionsPaneText = current.SubscriptionsPaneText?.Content,
                TriesRemainingPaneText = current.TriesRemainingPaneText?.Content
            });
        }

        #endregion
    }
}
