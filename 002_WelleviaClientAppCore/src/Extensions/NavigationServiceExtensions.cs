using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Auth;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Notifications;
using Wellevia.ClientApp.Core.Services.ApiClient;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Tokens;
using Wellevia.ClientApp.Core.Services.Upload;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.AcceptInvite;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Score;
using Wellevia.ClientApp.Core.ViewModels.ShareView;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Shared;
using Wellevia.Platform.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Extensions.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static partial class NavigationServiceExtensions
    {
        /// <summary>
        /// Maps a link type to the screen shown for content-strip items; each entry is a function
        /// so the choice can depend on the concrete link, as the Score entry does.
        /// </summary>
        static readonly IDictionary<LinkType, Func<NavLink, Type>> contentStripTargets = new Dictionary<LinkType, Func<NavLink, Type>>
        {
            // default (url)
            [LinkType.Url] = (nav) => typeof(ExternalLinkViewModel),
            [LinkType.Annotation] = (nav) => typeof(ScoreAnnotationDetailsViewModel),
            [LinkType.Share] = (nav) => typeof(ShareViewModel),
            [LinkType.Score] = (nav) =>
            {
                // Only an InstrumentNavLink can select the preview screen; any other link for a
                // score, including a plain ScoreNavLink, always opens ScoreDetailsViewModel.
                if (nav is InstrumentNavLink instrumentNav)
                {
                    if (instrumentNav.preview)
                    {
                        return typeof(PreviewScoreViewModel);
                    }
                    else
                    {
                        return typeof(ScoreDetailsViewModel);
                    }
                }

                return typeof(ScoreDetailsViewModel);
            }
        };

        private static IMvxLog _logger;
        private static IMvxLog Logger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Created on first use rather than in a static initializer, so the log factory is
                // only touched once logging actually happens; not guarded against concurrent first
                // calls, so two loggers may be created, which is harmless.
                return _logger ?? (_logger = MvxSupportLogFactory.Create(nameof(NavigationServiceExtensions)));
            }
        }

        private static IDialogService _dialogService;
        private static IDialogService DialogService
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Resolved lazily because the DI container may not be built when this static class
                // is first loaded; the resolved instance is then kept for the life of the process.
                return _dialogService ?? (_dialogService = Bootstrap.DiContainer.Container.Resolve<IDialogService>());
            }
        }

        /// <summary>
        /// Maps a link's runtime type to its screen, so lookups must use the exact link type; a
        /// subclass of a listed link type finds no entry.
        /// </summary>
        static readonly IDictionary<Type, Type> linkTargets = new Dictionary<Type, Type>
        {
            [typeof(AnnotationNavLink)] = typeof(ScoreAnnotationDetailsViewModel),
            [typeof(PinsNavLink)] = typeof(EditPinCodeViewModel),
            [typeof(SettingsNavLink)] = typeof(AccountSettingsViewModel),
            // for dynamic seats: show seat occupation screen on score opening, when response 409 conflict is raised
            [typeof(SeatOccupationNavLink)] = typeof(SeatOccupationViewModel),
        };

        /// <summary>
        /// Entries are functions so the Welcome choice is made at navigation time and follows the
        /// current UI setting instead of the value at startup.
        /// </summary>
        static readonly IDictionary<TabType, Func<Type>> tabTargets = new Dictionary<TabType, Func<Type>>
        {
            [TabType.Scores] = () => typeof(MyScoresViewModel),
            [TabType.Library] = () => typeof(MyLibraryViewModel),
            // context-dependent (isFbf is true || tutorials is false)
            [TabType.Welcome] = () =>
            {
                // A missing settings service or a false flag both fall back to ExploreViewModel.
                if (Bootstrap.DiContainer.Container.Resolve<IUISettingsAccessorService>()?.IsFbfModeEnabled == true)
                {
                    return typeof(ForwardAndBackScoreViewModel);
                }

                return typeof(ExploreViewModel);
            }
        };

        /// <summary>
        /// Only Url, Share and Score links have an external handler; other link types find no entry
        /// here.
        /// </summary>
        static IDictionary<LinkType, Func<NavLink, string, IMvxNavigationService, Task>> externalLinkTarget =
            new Dictionary<LinkType, Func<NavLink, string, IMvxNavigationService, Task>>
            {
                [LinkType.Url] = OpenExternalUrlAction,
                [LinkType.Share] = OpenShareFromUriAction,
                [LinkType.Score] = OpenScoreAction
            };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Navigate(this IMvxNavigationService navigationService, TabType type)
        {
            if (tabTargets.TryGetValue(type, out var tabType))
            {
                // Navigation is started on a thread-pool task and not awaited, so the caller
                // returns at once and any failure inside the task is not seen here.
                Task.Run(async () => await navigationService.Navigate(tabType()));
            }
            else
            {
                // An unmapped tab only logs; the user stays on the current screen.
                Logger.Error($"Extensions.Navigate()... Couldn't figure out which VM to use for tabType = {type}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void EnableTracking(NavLink nav)
        {
            try
            {
                // Only score links start tracking; any other link is ignored without logging.
                if (nav is ScoreNavLink scoreNav)
                {
                    Logger.Debug($"Enabling analytics for {scoreNav.instrumentId} (page {scoreNav.startingPage})...");

                    // Enable analytics
                    Bootstrap.DiContainer.Container.Resolve<IAnalyticsService>()?.EnableScoreTracking(scoreNav.instrumentId, "stream");
                    Logger.Debug($"Analytics enabled for score.");
                }
            }
            catch (Exception e)
            {
                // Analytics failures are logged and swallowed so they can never block opening a
                // score.
                Logger.Error("Error in EnableTracking()", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void TrackAnalyticsForVm(Type viewmodelType, NavLink navLink = null)
        {
            try
            {
                // Analytics track page
                var trackingStr = viewmodelType.Name;
                Logger.Debug($"Track analytics for {trackingStr}...");

                // Matching on the type name means a screen type with the same name in another
                // namespace would be tracked the same way.
                switch (trackingStr)
                {
                    case nameof(ScoreAnnotationDetailsViewModel):
                        {
                            break;
                        }
                    case nameof(ScoreReplyViewModel):
                        {
                            // Eg. annotationRef = "d-16-20"
                            if (navLink is ScoreReplyNavLink scoreReplyNavLink)
                            {
                                var annotationRef = scoreReplyNavLink.annotationRef;
                                // The annotation reference becomes part of the page name, e.g.
                                // "d-16-20" gives "Annotation_d-16-20".
                                Bootstrap.DiContainer.Container.Resolve<IAnalyticsService>()?.TrackPage($"Annotation_{annotationRef}");
                            }

                            break;
                        }
                    case nameof(ScoreDetailsViewModel):
                        {
                            if (navLink is ScoreNavLink scoreNavLink)
                            {
                                // Page name carries instrument id and version, e.g. id 42, version
                                // 3 gives "PdfViewer_42_3"; the id is also passed as the data
                                // value.
                                Bootstrap.DiContainer.Container.Resolve<IAnalyticsService>()?.TrackPage($"PdfViewer_{scoreNavLink.instrumentId}_{scoreNavLink.version}", data: scoreNavLink.instrumentId);
                            }

                            break;
                        }
                    case nameof(PreviewScoreViewModel):
                        break;
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                Logger.Error($"Error in TrackAnalyticsForVm...", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Reset()
        {
            // Empties every routing table; after this, tab, link and external-link lookups all
            // fail until the process restarts, since the tables are never refilled.
            contentStripTargets.Clear();
            linkTargets.Clear();
            tabTargets.Clear();
            externalLinkTarget.Clear();
        }
    }
}
