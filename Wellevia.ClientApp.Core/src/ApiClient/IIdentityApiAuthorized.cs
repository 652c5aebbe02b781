/*
 * Declares an authorized Refit client for the signed-in user's identity: fetching an auth token
 * string, checking whether a phone number is in use, sending a verification code, updating the
 * phone number, and completing an auto-registered account.
 */
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.Platform.Contracts.Identity;
using System.Threading.Tasks;
using System.Threading;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IIdentityApiAuthorized
    {
        [Get("/api/identity/authToken")]
        [Headers("Authorization: Bearer")]
        Task<string> GetAuthToken();

        /// <summary>
        /// The three phone calls all take a UserPhoneNumberModel.
        /// </summary>
        [Post("/api/identity/checkPhoneNumberUsed")]
        [Headers("Authorization: Bearer")]
        Task<PhoneNumberUpdateOutputModel> CheckPhoneNumberUsed(UserPhoneNumberModel model);

        [Post("/api/identity/phoneNumber/sendCode")]
        [Headers("Authorization: Bearer")]
        Task<CodeVerificationOutputModel> RequestCode(UserPhoneNumberModel model);

        [Post("/api/identity/phoneNumber")]
        [Headers("Authorization: Bearer")]
        Task<PhoneNumberUpdateOutputModel> UpdatePhoneNumber(UserPhoneNumberModel model);

        /// <summary>
        /// Sends a RegisterModel, like sign-up, but under the bearer header, returning a string and
        /// accepting cancellation.
        /// </summary>
        [Post("/api/identity/updateAutoRegistered")]
        [Headers("Authorization: Bearer")]
        Task<string> UpdateAutoRegistered([Body] RegisterModel model, CancellationToken cancellationToken);

    }
}
