/*
 * Holds a phone number with an optional code and country code. Setters are private, so values come
 * only from a constructor.
 */
namespace Wellevia.ClientApp.Core.Models.PhoneVerification
{
    public class UserPhoneNumberModel
    {
        /// <summary>
        /// Sets only the number and leaves Code and CountryCode null.
        /// </summary>
        public UserPhoneNumberModel(string phoneNumber)
        {
            this.PhoneNumber = phoneNumber;
        }

        /// <summary>
        /// Arguments map in order to number, code and country code.
        /// </summary>
        public UserPhoneNumberModel(string phoneNumer, string code, string countryCode)
        {
            this.PhoneNumber = phoneNumer;
            this.Code = code;
            this.CountryCode = countryCode;
        }

        public string PhoneNumber { get; private set; }

        public string Code { get; private set; }

        public string CountryCode { get; private set; }
    }
}
