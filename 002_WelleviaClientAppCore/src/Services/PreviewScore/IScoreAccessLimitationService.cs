using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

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
    }
}
