using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
	public static class ErrorMessageHelper
	{
		/// <summary>
		/// Keys must match the server's English text exactly; any other message is shown unchanged.
		/// </summary>
		private static readonly Dictionary<string, string> PasswordErrorsMessage = new Dictionary<string, string>
		{
			{"Passwords must have at least one non alphanumeric character.", OnboardingStrings.PasswordErrorNonAlphanumeric},
			{"Passwords must have at least one digit ('0'-'9').", OnboardingStrings.PasswordErrorOneDigit},
			{"Passwords must have at least one uppercase ('A'-'Z').", OnboardingStrings.PasswordErrorUppercase},
			{"Passwords must have at least one lowercase ('a'-'z').", OnboardingStrings.PasswordErrorLowercase},
			{"Passwords must be at least 6 characters.", OnboardingStrings.PasswordErrorMinimum6Characters}
		};

		/// <summary>
		/// Matches the property name case-sensitively.
		/// </summary>
		public static bool PasswordPropertyPredicate(string property) => property == "Password";

		/// <summary>
		/// Maps a known server password error to a localized string; unknown text is passed through
		/// as it is.
		/// </summary>
		public static string PasswordErrorMapForCorrectMessage(string incoming) =>
			PasswordErrorsMessage.ContainsKey(incoming) ? PasswordErrorsMessage[incoming] : incoming;
	}
}
