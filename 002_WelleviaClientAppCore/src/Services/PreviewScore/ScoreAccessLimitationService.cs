using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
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

        /// <summary>
        /// A paid subscription opens every score; without one the free parts quota limits them.
        /// </summary>
        public bool CheckIfSubscriptionIsLimited()
        {
            return !_userProfileManager.HasValidSubscription();
        }

        public async Task<bool> CanAccessScore(LinkModel linkModel)
        {
            if (!CheckIfSubscriptionIsLimited())
            {
                return true;
            }

            return await ValidateSubscriptionAsync(linkModel);
        }

        public Task<bool> CanAccessScore(LinkType linkType, string instrumentVersionId)
        {
            return CanAccessScore(new LinkModel { LinkType = linkType, ResourceRef = instrumentVersionId });
        }

        public async Task<bool> ValidateSubscriptionAsync(LinkModel link)
        {
            // The local item is read first; without an answer from the server only a score stored
            // offline stays open.
            var kdaStoreItem = await _kdaItemDataStore.GetItemAsync(link.ResourceRef);

            var linkType = link.LinkType;
            bool? isInstrumentSubscribed = null;

            try
            {
                switch (linkType)
                {
                    case LinkType.Annotation or LinkType.Instrument:
                        // The server counts the score against the user's free parts quota; a score
                        // opened before does not count again.
                        isInstrumentSubscribed = await _subscriptionApi.Invoke(cl =>
                            cl.CheckIfScoreAvailable(link));

                        return isInstrumentSubscribed.Value;
                    case LinkType.Uploads or LinkType.LocalUploads or LinkType.UploadInPlaylist or LinkType.Preview:
                        // Uploaded versions, and the pages a preview token grants, are always
                        // allowed without a server check.
                        return true;
                    default:
                        _log?.Warn($"ScoreAccessLimitationService: unexpected link type '{linkType}'");
                        return false;
                }
            }
            catch (PlatformInvokeException e) when (e.IsLocal)
            {
                _log?.Warn($"ScoreAccessLimitationService: the quota could not be checked: {e.Message}");
                return kdaStoreItem?.IsOfflineAvailable == true;
            }
        }
    }
}
