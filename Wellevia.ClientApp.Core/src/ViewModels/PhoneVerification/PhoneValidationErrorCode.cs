/*
 * Phone validation error kinds; Undefined is 0, so an unset code reads as Undefined.
 */
namespace Wellevia.ClientApp.Core.ViewModels.PhoneVerification
{
    public enum PhoneValidationErrorCode
    {
        Undefined,
        CodeValidationFailed,
        PhoneValidationFailed,
        PhoneNumberInvalid,
        CodeExpiredOrAttemptsMaxedOut
    }

}
