using System.Globalization;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Utils
{
	public static class InstrumentOptionsToDescriptionTranslator
	{
		/// <summary>
		/// Always uses English names, whatever the device culture. A missing part shows as empty,
		/// so both missing gives " - ".
		/// </summary>
		public static string ToDescription(this UserInstrumentModel userInstrumentOption)
		{
			var culture = new CultureInfo("en");
			var codeTranslator = new CodeTranslator(culture);
			var instrumentOption = userInstrumentOption.GenreType != null 
				? codeTranslator.Translate(userInstrumentOption.GenreType) 
				: null;

			var difficultyOption = userInstrumentOption.Difficulty != null 
				? codeTranslator.Translate(userInstrumentOption.Difficulty)
				: null;

			return $"{instrumentOption} - {difficultyOption}";
		}
	}
}
