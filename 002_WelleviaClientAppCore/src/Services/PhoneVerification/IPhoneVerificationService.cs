using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.PhoneVerification;

namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    public interface IPhoneVerificationService
    {
        /// <summary>
        /// Sends a pin to the number; CheckPhoneNumberUsed can be called first to find numbers
        /// already taken.
        /// </summary>
        Task<CodeVerificationOutputModel> RequestPinCode(string phoneNumber);
        Task<PhoneNumberUpdateOutputModel> CheckPhoneNumberUsed(string phoneNumber);
        Task<PhoneNumberUpdateOutputModel> UpdatePhoneNumber(UserPhoneNumberModel userPhoneNumberModel);
    }
}
