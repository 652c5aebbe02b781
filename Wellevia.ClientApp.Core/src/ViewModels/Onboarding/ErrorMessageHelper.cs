/*
 * Translates server password validation messages into the app's own texts, matching the whole
 * message exactly.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
	public static class ErrorMessageHelper
	{
		/// <summary>
		/// The four character-class messages all map to one complexity text, and only the length
		/// message has its own.
		/// </summary>
		private static readonly Dictionary<string, string> PasswordErrorsMessage = new Dictionary<string, string>
		{
			{"Passwords must have at least one non alphanumeric character.", AppResource.PasswordComplexity},
			{"Passwords must have at least one digit ('0'-'9').", AppResource.PasswordComplexity},
			{"Passwords must have at least one uppercase ('A'-'Z').", AppResource.PasswordComplexity},
			{"Passwords must have at least one lowercase ('a'-'z').", AppResource.PasswordComplexity},
			{"Passwords must be at least 6 characters.", AppResource.PasswordLengthValidation}
		};

		/// <summary>
		/// The property name is compared exactly, so "password" in lower case does not match.
		/// </summary>
		public static bool PasswordPropertyPredicate(string property) => property == "Password";

		/// <summary>
		/// Any message not in the table is returned unchanged.
		/// </summary>
		public static string PasswordErrorMapForCorrectMessage(string incoming) =>
			PasswordErrorsMessage.ContainsKey(incoming) ? PasswordErrorsMessage[incoming] : incoming;
	}
}
