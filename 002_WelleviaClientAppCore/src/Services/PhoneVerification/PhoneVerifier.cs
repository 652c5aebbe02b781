using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification.Interfaces;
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
        /// Returns false when no cached token exists or the number could not be confirmed. Returns
        /// true when no check is needed or verification succeeded.
        /// </summary>
        public async Task<bool> VerifyAsync()
        {
            var tokenData = await _tokenStorage.TryGetCachedAsync();
            if (!tokenData.HasValue) return false;

            // Only Latvian, Lithuanian and Finnish UI languages require phone verification; every
            // other language passes without showing the screen.
            if (
                !Language.IsLatvian(tokenData.Value.UiLanguage) &&
                !Language.IsLithuanian(tokenData.Value.UiLanguage) &&
                !Language.IsFinnish(tokenData.Value.UiLanguage)
            ) return true;

            var phoneVerificationResult = await _navigationService.Navigate<IEnterPhoneNumberViewModel, PhoneVerificationResult>();
            // A Default result means the screen closed without a confirmed number.
            if (phoneVerificationResult != PhoneVerificationResult.Default)
            {
                // We have a valid phone number
                var userProfile = await _userProfileManager.GetAsync();

                // Without a seat licence for the sector there is nothing to upgrade, so a verified
                // number is enough. A null profile counts the same way.
                if (userProfile?.SeatsLicenseForSector == null) return true;
                var response = await _dynamicSeatsService.TryUpgradeToDynamicSeatsIfEligible();

                // A failed upgrade fails the whole verification even though the phone number was
                // confirmed.
                if (response != DynamicSeatsLicenseResponse.Success)
                    return false;

                // The seats message is shown only after a successful upgrade, and the method waits
                // for it to be dismissed before returning.
                await _dialogService.DialogOkAsync(Resources.PhoneVerification.SeatsMessageTitle,
                    Resources.PhoneVerification.SeatsMessageBody);

                return true;

            }

            // The phone number couldn't be confirmed
            return false;
        }
    }
}
