using System.Globalization;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Gives the display names of instrument option codes in one culture, from the app
    /// resources; a code without a text gives its own name.
    /// </summary>
    public class CodeTranslator
    {
        private readonly CultureInfo _culture;

        public CodeTranslator(CultureInfo culture)
        {
            _culture = culture;
        }

        public string Translate(GenreType genreType)
        {
            return Translate("GenreType_", genreType.ToString());
        }

        public string Translate(PlayLevel difficulty)
        {
            return Translate("Difficulty_", difficulty.ToString());
        }

        private string Translate(string resourcePrefix, string code)
        {
            return AppResource.ResourceManager.GetString(resourcePrefix + code, _culture) ?? code;
        }
    }
}
