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

        /// <summary>
        /// True for the countries whose numbers the phone number library can check.
        /// </summary>
        bool IsValidCountryCode(string twoLetterCountryCode);

        /// <summary>
        /// The country of the device's region settings with its dialling code.
        /// </summary>
        CountryPhoneInfo GetLocaleCountryCode();

        /// <summary>
        /// Null when the country is not one the phone number library knows.
        /// </summary>
        CountryPhoneInfo? GetCountryPhoneInfo(string twoLetterCountryCode);
    }
}
