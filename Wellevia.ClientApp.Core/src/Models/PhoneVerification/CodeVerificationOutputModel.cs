/*
 * Reports whether a code is valid, with an optional numeric error code and error text.
 */
namespace Wellevia.ClientApp.Core.Models.PhoneVerification
{
    public class CodeVerificationOutputModel
    {
        public bool IsValid { get; set; }

        public int? ErrorCode { get; set; }

        public string ErrorText { get; set; }
    }
}
