using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// This service is necessary to determine the access rights to the score ( if a subscription is limited or not )
    /// </summary>
    public interface IScoreAccessLimitationService
    {
        /// <summary>
        /// Synchronous check, unlike the two CanAccessScore overloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CheckIfSubscriptionIsLimited();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> CanAccessScore(LinkModel linkModel);

        /// <summary>
        /// Overload for callers that hold only a link type and an instrument version id instead of
        /// a full LinkModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> CanAccessScore(LinkType linkType, string instrumentVersionId);

        /// <summary>
        /// What limits the score for the user; the store item, when given, is checked instead of
        /// the score.
        /// </summary>
        Task<ScoreAccessResult> HasAccessLimitationForScore(string scoreId, string storeItemId = null);

        Task<KdaStoreItem> GetScoreIfAccessible(string scoreId);

        Task ShowCustomerBlockedMessage();

        Task ShowStoreOfflineLimitReachedMessage();
    }
}
