/*
 * Static holder for country phone-code entries, exposed read-only through PhoneCodes.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models.PhoneVerification;

namespace Wellevia.ClientApp.Core.Utils
{
    public static class CountryInfos
    {
        const int UnicodeRegionalIndicatorSymbolOffset = 127397;

        public static IEnumerable<CountryPhoneInfo> PhoneCodes { get; }
    }
}
