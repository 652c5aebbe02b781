/*
 * Each phone call wraps the number in a UserPhoneNumberModel and sends it through the authorized
 * identity API with Invoke2. A Conflict or TooManyRequests failure comes back as an output model
 * carrying the server's error code and text, and any other failure propagates to the caller. The
 * country lookups use the libphonenumber region list for validity and dialling codes, and .NET
 * RegionInfo for the ISO names. No call depends on another, and no state is shared beyond the
 * injected API.
 */
using System.Globalization;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using MvvmCross.Logging;
using PhoneNumbers;

namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    /// <summary>
    /// Requests and confirms a phone number change, turning known server refusals into result
    /// models instead of exceptions.
    /// </summary>
    public class PhoneVerificationService : IPhoneVerificationService
    {
        private readonly IPlatformInvoke<IIdentityApiAuthorized> _identityApi;
        private readonly IMvxLog _log;

        public PhoneVerificationService(
            IPlatformInvoke<IIdentityApiAuthorized> identityApi)
        {
            _identityApi = identityApi;
        }

        public async Task<PhoneNumberUpdateOutputModel> CheckPhoneNumberUsed(string phoneNumber)
        {
            try
            {
                var userPhoneNumberModel = new UserPhoneNumberModel(phoneNumber);

                var model = await _identityApi.Invoke2(cl => cl.CheckPhoneNumberUsed(userPhoneNumberModel));

                return model;
            }
            catch (PlatformInvokeException e) when (e.ResultType == ResultType.Conflict)
            {
                // A Conflict is reported as PhoneNumberUsed true, so the caller can tell an
                // already used number apart from other failures, which still throw.
                return new PhoneNumberUpdateOutputModel { PhoneNumberUsed = true, ErrorCode = e.ErrorCode, ErrorText = e.Message };
            }
        }

        public async Task<CodeVerificationOutputModel> RequestPinCode(string phoneNumber)
        {
            try
            {
                var userPhoneNumberModel = new UserPhoneNumberModel(phoneNumber);

                var model = await _identityApi.Invoke2(cl => cl.RequestCode(userPhoneNumberModel));

                return model;
            }
            catch (PlatformInvokeException e) when (e.ResultType == ResultType.TooManyRequests)
            {
                // Too many code requests become IsValid false instead of an exception, so the
                // caller can show the server's ErrorText to the user.
                return new CodeVerificationOutputModel { IsValid = false, ErrorCode = e.ErrorCode, ErrorText = e.Message };
            }
        }

        public bool IsValidCountryCode(string twoLetterCountryCode)
        {
            // A null code returns false before the library is consulted, because the supported
            // region set is never queried with null.
            return twoLetterCountryCode != null && PhoneNumberUtil.GetInstance().GetSupportedRegions().Contains(twoLetterCountryCode);
        }

        public CountryPhoneInfo GetLocaleCountryCode()
        {
            // CurrentRegion follows the device's regional settings; GetCountryCodeForRegion turns
            // its two-letter name into a dialling code, for example "DE" into 49.
            var region = RegionInfo.CurrentRegion;
            return new CountryPhoneInfo(region.TwoLetterISORegionName, region.ThreeLetterISORegionName, region.EnglishName,
                PhoneNumberUtil.GetInstance().GetCountryCodeForRegion(region.TwoLetterISORegionName));
        }

        public CountryPhoneInfo? GetCountryPhoneInfo(string twoLetterCountryCode)
        {
            // Codes unknown to libphonenumber return null before RegionInfo is built, so only
            // dialling regions ever reach the constructor.
            if (!IsValidCountryCode(twoLetterCountryCode))
            {
                return null;
            }

            string threeLetterCode = null, englishName = null;
            try
            {
                var region = new RegionInfo(twoLetterCountryCode);
                threeLetterCode = region.ThreeLetterISORegionName;
                englishName = region.EnglishName;
            }
            catch (System.ArgumentException)
            {
                // Some dialling regions (e.g. Ascension) have no .NET region; the names stay empty.
            }

            // The dialling code is filled in even when the names could not be found.
            return new CountryPhoneInfo(twoLetterCountryCode, threeLetterCode, englishName,
                PhoneNumberUtil.GetInstance().GetCountryCodeForRegion(twoLetterCountryCode));
        }

        public async Task<PhoneNumberUpdateOutputModel> UpdatePhoneNumber(UserPhoneNumberModel userPhoneNumberModel)
        {
            try
            {
                // The same Conflict mapping as CheckPhoneNumberUsed applies, so a taken number
                // comes back as PhoneNumberUsed true rather than as an exception.
                return await _identityApi.Invoke2(cl => cl.UpdatePhoneNumber(userPhoneNumberModel));
            }
            catch (PlatformInvokeException e) when (e.ResultType == ResultType.Conflict)
            {
                return new PhoneNumberUpdateOutputModel { PhoneNumberUsed = true, ErrorCode = e.ErrorCode, ErrorText = e.Message };
            }
        }
    }
}
