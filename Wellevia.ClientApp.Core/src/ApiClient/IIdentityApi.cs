using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Identity;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IIdentityApi
    {
        [Get("/identityApi/UserManagement/mobileUsers/{email}/availability")]
        Task<bool> CheckIfEmailAvaiable(string email);

        /// <summary>
        /// The api key goes out as the wellevia_api_key parameter, separate from the body model. No
        /// bearer header is set here.
        /// </summary>
        [Post("/api/identity/signupUser")]
        Task<bool> SignUp([AliasAs("wellevia_api_key")] string apiKey, [Body] RegisterModel model, CancellationToken cancellationToken);

        [Post("/api/identity/resetPassword")]
        Task<bool> ResetPassword(string email, CancellationToken cancellationToken);
        /// <summary>
        /// Multipart, so email and returnUrl go out as form fields named by AliasAs, not as a JSON
        /// body.
        /// </summary>
        [Multipart]
        [Post("/identityApi/email/magic-link")]
        Task<bool> GetMagicLink([AliasAs("email")] string email, [AliasAs("returnUrl")] string returnUrl, CancellationToken cancellationToken);
    }
}
