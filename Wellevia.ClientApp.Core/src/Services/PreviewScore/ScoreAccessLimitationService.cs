/*
 * Decides whether the current user may open a score. A valid subscription grants every score at
 * once. Otherwise ValidateSubscriptionAsync consults the locally stored item and, for publisher
 * and annotation links, the subscription API, while upload link types always pass.
 * HasAccessLimitationForScore adds the screenshot block and the dynamic-seat flags for phone
 * verification and the store-offline popup on top of that answer. GetScoreIfAccessible turns a
 * positive answer into a store item.
 */
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    public class ScoreAccessLimitationService : IScoreAccessLimitationService
    {
        private readonly IPlatformInvoke<ISubscriptionApi> _subscriptionApi;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IKdaItemDataStore _kdaItemDataStore;
        private readonly IMvxLog _log;
        private readonly IDialogService _dialogService;
        private readonly IPhoneVerifier _phoneVerifier;
        private readonly IDynamicSeatsService _dynamicSeatsService;

        public ScoreAccessLimitationService(
            IPlatformInvoke<ISubscriptionApi> subscriptionApi,
            IUserProfileManager userProfileManager,
            IKdaItemDataStore kdaItemDataStore,
            IMvxLog log,
            IDialogService dialogService,
            IPhoneVerifier phoneVerifier,
            IDynamicSeatsService dynamicSeatsService)
        {
            _subscriptionApi = subscriptionApi;
            _userProfileManager = userProfileManager;
            _kdaItemDataStore = kdaItemDataStore;
            _log = log;
            _dialogService = dialogService;
            _phoneVerifier = phoneVerifier;
            _dynamicSeatsService = dynamicSeatsService;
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

        /// <summary>
        /// The version id becomes ResourceRef while ResourceOwnerRef stays unset, so an Annotation
        /// link passed here sends a null owner.
        /// </summary>
        public Task<bool> CanAccessScore(LinkType linkType, string instrumentVersionId)
        {
            return CanAccessScore(new LinkModel { LinkType = linkType, ResourceRef = instrumentVersionId });
        }

        public async Task<bool> ValidateSubscriptionAsync(LinkModel link)
        {
            // The local item is read first, when there is one; an explicit CanAccess of false denies
            // access without calling the server.
            var kdaStoreItem = await _kdaItemDataStore.GetItemAsync(link.ResourceRef);

            if (kdaStoreItem?.CanAccess == false)
                return false;

            // Called only when kdaStoreItem?.IsOpened is true, so the item is non-null there.
            // IsWelleviaPlus grants access on its own, while IsSubscribed grants it only if the
            // server reports the score was visited before.
            bool wasInstrumentSubscribed (bool wasScoreEverVisited) =>
                kdaStoreItem.IsWelleviaPlus || (kdaStoreItem.IsSubscribed && wasScoreEverVisited);

            var linkType = link.LinkType;
            ValidationModel verificationModel;
            bool? isInstrumentSubscribed = null;

            try
            {
                switch (linkType)
                {
                    case LinkType.Annotation or LinkType.InstrumentVersion or LinkType.Instrument:
                        // Annotation sends (ResourceRef, ResourceOwnerRef, false), Instrument
                        // sends (null, ResourceRef, false) and InstrumentVersion sends (null,
                        // ResourceRef, true).
                        verificationModel = await _subscriptionApi.Invoke(cl =>
                            cl.IsLinkOrInstrumentAvailableAsync(
                                linkType == LinkType.Annotation ? link.ResourceRef : null,
                                linkType == LinkType.Annotation ? link.ResourceOwnerRef : link.ResourceRef,
                                linkType == LinkType.InstrumentVersion));

                        // An item already opened on the device is judged by its own flags plus the
                        // server's visited flag; otherwise the server's IsScoreAvailable decides.
                        // E.g. an opened item that is subscribed but never visited is denied.
                        isInstrumentSubscribed = kdaStoreItem?.IsOpened == true ? 
                            wasInstrumentSubscribed(verificationModel.WasScoreEverVisited) : 
                            verificationModel.IsScoreAvailable;

                        return isInstrumentSubscribed.Value;
                    // Upload link types pass without a server call.
                    case LinkType.Uploads or LinkType.LocalUploads or LinkType.UploadInPlaylist:
                        return true;
                    default:
                        _log?.Warn($"ScoreAccessLimitationService: unexpected link type '{linkType}'");
                        return false;
                }
            }
            catch (PlatformInvokeException e) when (e.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                // A 404 from the server becomes InstrumentNotAvailableException for the ref, and
                // other statuses propagate unchanged.
                throw new InstrumentNotAvailableException(link.ResourceRef, e);
            }
        }

        /// <summary>
        /// A customer blocked for too many screenshots may open nothing; a part beyond the free
        /// parts quota is limited by the parts opened before. Phone verification is asked of a
        /// shared seat's holder whose institution does not waive it, and the holder of a shared
        /// seat is told that storing offline is not available.
        /// </summary>
        public async Task<ScoreAccessResult> HasAccessLimitationForScore(string scoreId, string storeItemId = null)
        {
            var result = new ScoreAccessResult();

            // The screenshot block is checked first and wins over an access denial.
            if (!await _userProfileManager.IsScreenshotingAllowed(false))
            {
                result.Limitation = ScoreAccessLimitation.CustomerIsBlocked;
            }
            else if (!await CanAccessScore(LinkType.Instrument, storeItemId ?? scoreId))
            {
                result.Limitation = ScoreAccessLimitation.AccessLimitationReachedInOtherPartitures;
            }
            else
            {
                result.Limitation = ScoreAccessLimitation.NoLimitaton;
            }

            // These flags are set whatever the limitation is. The phone check is awaited only when
            // a seat is occupied and the institution has no waiver.
            result.PhoneVerificationRequired = _dynamicSeatsService.IsSeatOccupied
                                               && !_dynamicSeatsService.CurrentInstitutionCanSkipPhoneVerification
                                               && !await _phoneVerifier.IsVerified();
            result.ShowStoreOfflineLimitPopup = _dynamicSeatsService.IsSeatOccupied;
            return result;
        }

        /// <summary>
        /// The stored item of the score, or a new one for it, when the user may open it; null when
        /// not.
        /// </summary>
        public async Task<KdaStoreItem> GetScoreIfAccessible(string scoreId)
        {
            // A null id returns null without any server call.
            if (scoreId == null || !await CanAccessScore(LinkType.Instrument, scoreId))
            {
                return null;
            }

            // Returns the stored item when present, else a new in-memory Instrument item for the
            // id, which this method does not save.
            return await _kdaItemDataStore.GetItemAsync(scoreId)
                   ?? new KdaStoreItem { Id = scoreId, ResourceType = (int)LinkType.Instrument };
        }

        public Task ShowCustomerBlockedMessage()
        {
            return _dialogService.ShowAsync(AppResource.ScreenshotAccountBlocked, AppResource.BlockedContent, AppResource.Ok);
        }

        public Task ShowStoreOfflineLimitReachedMessage()
        {
            return _dialogService.ShowAsync(AppResource.DynamicSeats_StoreOfflineIsNotAvailableMessage, AppResource.DynamicSeats_StoreOfflineIsNotAvailableTitle, AppResource.Ok);
        }
    }
}
