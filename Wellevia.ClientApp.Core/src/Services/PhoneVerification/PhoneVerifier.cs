using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.Shared;
using MvvmCross.Navigation;

namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    /// <summary>
    /// When the user's phone number is missing or unverified,
    /// this service is used to trigger showing the phone verification screen
    /// </summary>
    public class PhoneVerifier : IPhoneVerifier
    {
        private readonly ITokenStorage _tokenStorage;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IAuthenticationHandler _authenticationHandler;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private readonly IMvxNavigationService _navigationService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PhoneVerifier(
            ITokenStorage tokenStorage,
            IDialogService dialogService,
            IUserProfileManager userProfileManager,
            IAuthenticationHandler authenticationHandler,
            IDynamicSeatsService dynamicSeatsService,
            IMvxNavigationService navigationService)
        {
            _tokenStorage = tokenStorage;
            _dialogService = dialogService;
            _userProfileManager = userProfileManager;
            _authenticationHandler = authenticationHandler;
            _dynamicSeatsService = dynamicSeatsService;
            _navigationService = navigationService;
        }

        /// <summary>
        /// True when the signed-in user's token says the phone number is verified.
        /// </summary>
        public async Task<bool> IsVerified()
        {
            var tokenData = await _tokenStorage.Get();
            return tokenData.HasValue && tokenData.Value.Claims.IsPhoneVerified;
        }

        /// <summary>
        /// Returns false when no cached token exists or the number could not be confirmed. Returns
        /// true when verification succeeded.
        /// </summary>
        public async Task<bool> ShowPhoneVerification()
        {
            var tokenData = await _tokenStorage.Get();
            if (!tokenData.HasValue) return false;

            var phoneVerificationResult = await _navigationService.Navigate<PhoneVerificationViewModel, PhoneVerificationResult>();
            // Only a Valid result means the screen closed with a confirmed number.
            if (phoneVerificationResult == PhoneVerificationResult.Valid)
            {
                // We have a valid phone number
                // The session's claims are read again, so the stored token says so.
                await _authenticationHandler.RefreshToken();
                return true;

            }

            // The phone number couldn't be confirmed
            return false;
        }
    }
}
