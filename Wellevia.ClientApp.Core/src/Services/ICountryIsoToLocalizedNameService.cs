/*
 * Maps a two-letter ISO country code to a localized country name.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Services
{
    public interface ICountryIsoToLocalizedNameService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetLocalizedName(string countryTwoLetterIsoCode);
    }
}
