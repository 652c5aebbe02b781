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
        /// The country's name in English, the app's language (DisplayName gives the country's own
        /// name here, e.g. "Deutschland"); the code itself when it names no country.
        /// </summary>
        public string GetLocalizedName(string countryTwoLetterIsoCode)
        {
            try
            {
                return new RegionInfo(countryTwoLetterIsoCode).EnglishName;
            }
            catch (ArgumentException)
            {
                return countryTwoLetterIsoCode;
            }
        }
    }
}
