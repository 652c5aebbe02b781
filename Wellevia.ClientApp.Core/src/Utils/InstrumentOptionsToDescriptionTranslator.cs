/*
 * Builds a "genres - level" description of a user instrument, translating each code with an
 * English CodeTranslator.
 */
using System.Globalization;
using System.Linq;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Utils
{
	public static class InstrumentOptionsToDescriptionTranslator
	{
		public static string ToDescription(this UserInstrumentModel userInstrumentOption)
		{
			var culture = new CultureInfo("en");
			var codeTranslator = new CodeTranslator(culture);
			var instrumentOption = userInstrumentOption.Genres != null 
				? string.Join(", ", userInstrumentOption.Genres.Select(codeTranslator.Translate)) 
				: null;

			var difficultyOption = userInstrumentOption.Level != null 
				? codeTranslator.Translate(userInstrumentOption.Level)
				: null;

			// A null part leaves its side blank, so a missing level yields text ending in " - ".
			return $"{instrumentOption} - {difficultyOption}";
		}
	}
}
