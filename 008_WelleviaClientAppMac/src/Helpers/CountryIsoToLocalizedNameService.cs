using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Helpers
{
    public class CountryIsoToLocalizedNameService : ICountryIsoToLocalizedNameService
    {
        /// <summary>
        /// Needs no setup, so it can be built without dependencies.
        /// </summary>
        public CountryIsoToLocalizedNameService() { }
    }
}
