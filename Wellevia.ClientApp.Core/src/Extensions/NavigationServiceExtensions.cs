using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Shared;
using Wellevia.Platform.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static partial class NavigationServiceExtensions
    {
        /// <summary>
        /// Maps a link type to the screen shown for content-strip items; each entry is a function
        /// so the choice can depend on the concrete link.
        /// </summary>
        static readonly IDictionary<LinkType, Func<NavLink, Type>> contentStripTargets = new Dictionary<LinkType, Func<NavLink, Type>>
        {
            [LinkType.Edition] = (nav) => typeof(EditionViewModel),
            [LinkType.WorkTitle] = (nav) => typeof(WorktitleViewModel),
            [LinkType.Playlist] = (nav) => typeof(PlaylistViewModel),
            [LinkType.Artist] = (nav) => typeof(ArtistViewModel),
            [LinkType.Publisher] = (nav) => typeof(PublisherViewModel),
            [LinkType.Instrument] = (nav) => typeof(FormsScoreViewerViewModel),
            [LinkType.Preview] = (nav) => typeof(FormsScoreViewerViewModel),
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
                return _logger ?? (_logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(nameof(NavigationServiceExtensions)));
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
                return _dialogService ?? (_dialogService = Mvx.IoCProvider.Resolve<IDialogService>());
            }
        }

        /// <summary>
        /// Maps a link's runtime type to its screen, so lookups must use the exact link type; a
        /// subclass of a listed link type finds no entry.
        /// </summary>
        static readonly IDictionary<Type, Type> linkTargets = new Dictionary<Type, Type>
        {
            [typeof(PrintNavLink)] = typeof(ViewModels.Printing.MainPrintViewModel),
        };

        /// <summary>
        /// Entries are functions so the choice is made at navigation time.
        /// </summary>
        static readonly IDictionary<TabType, Func<Type>> tabTargets = new Dictionary<TabType, Func<Type>>
        {
            [TabType.User] = () => typeof(MyLibraryViewModel),
        };

        /// <summary>
        /// Link types without an external handler find no entry here.
        /// </summary>
        static IDictionary<LinkType, Func<NavLink, string, IMvxNavigationService, Task>> externalLinkTarget =
            new Dictionary<LinkType, Func<NavLink, string, IMvxNavigationService, Task>>
            {
                [LinkType.Annotation] = OpenSharedAnnotationAction,
                [LinkType.Subscription] = (link, url, navigation) => Mvx.IoCProvider.Resolve<IBillingService>().ShowKitePurchaseDescription(),
                [LinkType.SharedMusic] = AcceptShareAction,
                // An upload, and one put in a playlist, opens in the score viewer, as from the user's uploads.
                [LinkType.Uploads] = OpenUploadAction,
                [LinkType.UploadInPlaylist] = OpenUploadAction,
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

        /// <summary>
        /// Opens the screen of a link: an entry for the link's own class wins over the entry for its
        /// link type; a link with neither only logs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Task NavigateToLink(this IMvxNavigationService navigationService, NavLink link)
        {
            Type target = null;
            if (link != null && linkTargets.TryGetValue(link.GetType(), out var linkTarget))
            {
                target = linkTarget;
            }
            else if (link != null && contentStripTargets.TryGetValue(link.LinkType, out var stripTarget))
            {
                target = stripTarget(link);
            }

            if (target == null && link != null && externalLinkTarget.TryGetValue(link.LinkType, out var externalTarget))
            {
                return externalTarget(link, link.Link, navigationService);
            }

            if (target == null)
            {
                Logger.Error($"Extensions.NavigateToLink()... Couldn't figure out which VM to use for {link?.LinkType}");
                return Task.CompletedTask;
            }

            TrackAnalyticsForVm(target, link);
            return navigationService.Navigate(target, link);
        }

        /// <summary>
        /// Shows the loading popup and hands it back, so the caller can close it when its work ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<LoadingPopupViewModel> NavigateToLoadingPopup(this IMvxNavigationService navigationService, string title = null)
        {
            var loadingPopup = new LoadingPopupViewModel(title)
            {
                Callback = () => Task.CompletedTask
            };
            await navigationService.Navigate(loadingPopup);
            return loadingPopup;
        }

        /// <summary>
        /// Shows a warning message with a continue button and hands the popup back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<MessageWhiteViewModel> NavigateToMessageWhitePopup(this IMvxNavigationService navigationService, string message)
        {
            var messageDialog = new MessageWhiteViewModel(MessageWhiteViewModel.DialogType.Warning, AppResource.Warning, message, AppResource.Ok);
            await navigationService.Navigate(messageDialog);
            return messageDialog;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void EnableTracking(NavLink nav)
        {
            try
            {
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
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                Logger.Error($"Error in TrackAnalyticsForVm...", e);
            }
        }

        /// <summary>
        /// A shared annotation's link names the annotation: its share tells the part it annotates,
        /// and the share opens that part with the shared layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static async Task OpenSharedAnnotationAction(NavLink link, string annotationId, IMvxNavigationService navigationService)
        {
            var shareInfo = await Mvx.IoCProvider.Resolve<IPlatformInvoke<IInstrumentAnnotationApi>>().RunAsync(api => api.GetAnnotationShareInfo(annotationId));
            if (shareInfo.Error != null)
            {
                await shareInfo.Error.ShowDialogAsync(DialogService, AppResource.ShareAnnotationsFailedToDownload);
                return;
            }

            await Mvx.IoCProvider.Resolve<IOpenShareService>().OpenAnnotation(new AnnotationShareInfo { ShareId = annotationId, InstrumentId = shareInfo.Result?.Link?.ResourceRef });
        }

        /// <summary>
        /// A share's own link names the share: opening it accepts the share, by the share's link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Task AcceptShareAction(NavLink link, string shareId, IMvxNavigationService navigationService)
        {
            var shareLink = Mvx.IoCProvider.Resolve<Utils.IUrlLinkParser>().GetSaveShareLink(shareId, LinkType.SharedMusic);
            return ((AcceptShareCommand)Mvx.IoCProvider.IoCConstruct(typeof(AcceptShareCommand))).Execute(shareLink);
        }

        /// <summary>
        /// An upload's link names the user's reference to it; the upload opens by its file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static async Task OpenUploadAction(NavLink link, string userFileRefId, IMvxNavigationService navigationService)
        {
            var uploadService = Mvx.IoCProvider.Resolve<IUploadService>();
            try
            {
                var upload = await uploadService.GetUploadInfo(userFileRefId);
                if (upload != null)
                    await uploadService.NavigateToUpload(upload.UserFileId);
            }
            catch (PlatformInvokeException ex)
            {
                // A refused link (signed out, unknown, another user's upload) tells why it can't open.
                if (!await ex.ShowDialogAsync(DialogService, AppResource.SharedUpload_OpenErrorGenericMessage))
                    await DialogService.ShowError(AppResource.SharedUpload_OpenErrorGenericMessage);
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
