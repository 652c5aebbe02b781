/*
 * Declares the Refit client for dynamic seats. A caller reads the institution's seat group
 * together with its seat, then claims, extends, releases or leaves a seat. Each seat action is a
 * POST that sends a DynamicSeatInputModel as the JSON body and gets back the resulting
 * DynamicSeatModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.DynamicSeats;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IDynamicSeatsApi
    {
        /// <summary>
        /// Unlike the four seat actions, this read takes no CancellationToken, so a caller can't
        /// cancel it once started.
        /// </summary>
        [Get("/v3/dynamicSeats/institutionInfoWithSeat")]
        [Headers("Authorization: Bearer")]
        Task<SeatGroupWithSeatModel> GetInstitutionGroupInfo();

        /// <summary>
        /// The bearer attribute gives only the scheme, so the token must come from how the client
        /// is configured.
        /// </summary>
        [Post("/v3/dynamicSeats/assignSeat")]
        [Headers("Authorization: Bearer")]
        Task<DynamicSeatModel> Claim([Body] DynamicSeatInputModel inputModel, CancellationToken cancellationToken);

        [Post("/v3/dynamicSeats/exitScore")]
        [Headers("Authorization: Bearer")]
        Task<DynamicSeatModel> LeaveScore([Body] DynamicSeatInputModel inputModel, CancellationToken cancellationToken);

        [Post("/v3/dynamicSeats/extendSession")]
        [Headers("Authorization: Bearer")]
        Task<DynamicSeatModel> ExtendSession([Body] DynamicSeatInputModel inputModel, CancellationToken cancellationToken);

        [Post("/v3/dynamicSeats/releaseSession")]
        [Headers("Authorization: Bearer")]
        Task<DynamicSeatModel> ReleaseSession([Body] DynamicSeatInputModel inputModel, CancellationToken cancellationToken);
    }
}
