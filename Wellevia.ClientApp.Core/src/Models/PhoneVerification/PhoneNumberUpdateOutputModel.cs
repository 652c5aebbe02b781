/*
 * Reports whether a phone number is already used, with an optional error code and error text.
 */
namespace Wellevia.ClientApp.Core.Models.PhoneVerification
{
    public class PhoneNumberUpdateOutputModel
    {
        public bool PhoneNumberUsed { get; set; }

        public int? ErrorCode { get; set; }

        public string ErrorText { get; set; }
    }
}
