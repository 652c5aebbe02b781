/*
 * Carries a single flag saying whether a phone number is already used.
 */
namespace Wellevia.ClientApp.Core.Models.PhoneVerification
{
    public class PhoneNumberVerificationOutputModel
    {
        public bool PhoneNumberUsed { get; set; }
    }
}
