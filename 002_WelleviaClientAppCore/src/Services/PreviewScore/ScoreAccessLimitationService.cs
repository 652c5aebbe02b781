using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaView;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// Decides whether a stored score may still be opened for the current user's subscription.
    /// </summary>
    public class ScoreAccessLimitationService : IScoreAccessLimitationService
    {
        private readonly IPlatformInvoke<ISubscriptionApi> _subscriptionApi;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IKdaItemDataStore _kdaItemDataStore;
        private readonly IMvxLog _log;

        public ScoreAccessLimitationService(
            IPlatformInvoke<ISubscriptionApi> subscriptionApi,
            IUserProfileManager userProfileManager,
            IKdaItemDataStore kdaItemDataStore,
            IMvxLog log)
        {
            _subscriptionApi = subscriptionApi;
            _userProfileManager = userProfileManager;
            _kdaItemDataStore = kdaItemDataStore;
            _log = log;
        }

        public async Task<bool> ValidateSubscriptionAsync(LinkModel link)
        {
            // The local item is read first; an explicit CanAccess of false denies access without
            // calling the server.
            var kdaStoreItem = await _kdaItemDataStore.FindAsync(link.KdaSettings.InstrumentRef, true);

            if (kdaStoreItem.CanAccess == false)
                return false;

            // Plus scores stay available; subscribed scores count only if the server reports the
            // score was visited before.
            bool wasInstrumentSubscribed (bool wasScoreEverVisited) =>
                kdaStoreItem.IsWelleviaPlus || (kdaStoreItem.IsSubscribed && wasScoreEverVisited);

            var linkType = link.KdaSettings.LinkType;
            ValidationModel verificationModel;
            bool? isInstrumentSubscribed = null;

            try
            {
                switch (linkType)
                {
                    case LinkType.Layer or LinkType.InstrumentVersion or LinkType.Instrument:
                        verificationModel = await _subscriptionApi.Run(cl =>
                            cl.IsLinkOrInstrumentAvailableAsync(
                                linkType == LinkType.Layer ? link.KdaSettings.LinkId : null,
                                link.KdaSettings.InstrumentRef,
                                linkType == LinkType.InstrumentVersion));

                        // Already opened scores use the local flags plus the visit history;
                        // unopened ones take the server's availability answer directly.
                        isInstrumentSubscribed = kdaStoreItem.IsOpened ? 
                            wasInstrumentSubscribed(verificationModel.WasScoreEverVisited) : 
                            verificationModel.IsScoreAvailable;

                        return isInstrumentSubscribed.Value;
                    case LinkType.UploadedInstrumentVersion:
                        // Uploaded versions are always allowed without a server check.
                        return true;
                    default:
                        _log?.Warn($"ScoreAccessLimitationService: unexpected link type '{linkType}'");
                        return false;
                }
            }
            catch (PlatformInvokeException e) when (e.Problem?.Title == KnownErrors.InstrumentIsNotLongerAvailableTitle)
            {
                throw new InstrumentNotAvailableException(link.KdaSettings.InstrumentRef, e);
            }
        }
    }
}
