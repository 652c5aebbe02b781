using System.Threading.Tasks;
using MvvmCross;

namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    /// <summary>
    /// The phone verification steps of storing a score offline, run through the phone screens:
    /// the phone screen asks for the number and sends the PIN, the PIN screen it opens takes the
    /// PIN and checks it.
    /// </summary>
    public static class PhoneVerifierExtensions
    {
        /// <summary>
        /// The code counts as sent once the screens closed with the number confirmed; a user who
        /// does not confirm it and has no subscription is offered one instead.
        /// </summary>
        public static async Task<PhoneCodeRequestResult> AskForPhoneVerificationAndStartVerification(this IPhoneVerifier phoneVerifier)
        {
            var confirmed = await phoneVerifier.ShowPhoneVerification();
            var hasSubscription = Mvx.IoCProvider.Resolve<IUserProfileManager>().HasValidSubscription();
            return new PhoneCodeRequestResult(confirmed, !confirmed && !hasSubscription);
        }

        /// <summary>
        /// The PIN screen took the code; one is asked for again, on the phone screens, only while
        /// the number is not verified. Null when there is none left to check.
        /// </summary>
        public static async Task<string> AskForPhoneNumberVerificationCode(this IPhoneVerifier phoneVerifier)
        {
            if (await phoneVerifier.IsVerified())
            {
                return null;
            }

            return await phoneVerifier.ShowPhoneVerification() ? null : string.Empty;
        }

        /// <summary>
        /// The PIN screen checked the code; true when the user's number is verified now.
        /// </summary>
        public static Task<bool> VerifyPhoneNumber(this IPhoneVerifier phoneVerifier, string code)
        {
            return phoneVerifier.IsVerified();
        }
    }
}
