using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using MvvmCross.Logging;

namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    /// <summary>
    /// Requests and confirms a phone number change, turning known server refusals into result
    /// models instead of exceptions.
    /// </summary>
    public class PhoneVerificationService : IPhoneVerificationService
    {
        private readonly IPlatformInvoke<IIdentityApiAuthorized> _identityApi;
        private readonly IMvxLog _log;

        public PhoneVerificationService(
            IPlatformInvoke<IIdentityApiAuthorized> identityApi)
        {
            _identityApi = identityApi;
        }

        public async Task<PhoneNumberUpdateOutputModel> UpdatePhoneAsync(string phoneNumber)
        {
            try
            {
                // The raw number is converted to the mobile form before every request, including
                // in the error paths.
                var userPhoneNumberModel = phoneNumber.ToMobile().ToUserPhoneNumberModel();

                var model = await _identityApi.Run(cl => cl.RequestPhoneNumberAsync(userPhoneNumberModel));

                return model;
            }
            catch (PlatformInvokeException e) when (e.PhoneNumberAlreadyExists)
            {
                return phoneNumber.ToMobile().ToPhoneNumberConflictModel();
            }
        }

        public async Task<CodeVerificationOutputModel> VerifyCodeAsync(string phoneNumber)
        {
            try
            {
                var userPhoneNumberModel = phoneNumber.ToMobile().ToUserPhoneNumberModel();

                var model = await _identityApi.Run(cl => cl.VerifyPhoneNumberConfirmationCodeAsync(userPhoneNumberModel));

                return model;
            }
            catch (PlatformInvokeException e) when (e.CodeVerificationLimitreached)
            {
                return phoneNumber.ToMobile().ToCodeLimitReachedModel();
            }
        }
    }
}
