/*
 * Outcomes of phone verification, with Undefined as the zero default.
 */
namespace Wellevia.ClientApp.Core.ViewModels.PhoneVerification
{
    public enum PhoneVerificationResult
    {
        Undefined,
        Valid,
        Invalid,
        ChangePhone,
	    Cancel
    }
}
