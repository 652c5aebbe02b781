using System;
using System.Globalization;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Helpers
{
    public class CountryIsoToLocalizedNameService : ICountryIsoToLocalizedNameService
    {
        /// <summary>
        /// Needs no setup, so it can be built without dependencies.
        /// </summary>
        public CountryIsoToLocalizedNameService() { }

        /// <summary>
        /// The country's name in the user's language; the code itself when it names no country.
        /// </summary>
        public string GetLocalizedName(string countryTwoLetterIsoCode)
        {
            try
            {
                return new RegionInfo(countryTwoLetterIsoCode).DisplayName;
            }
            catch (ArgumentException)
            {
                return countryTwoLetterIsoCode;
            }
        }
    }
}
