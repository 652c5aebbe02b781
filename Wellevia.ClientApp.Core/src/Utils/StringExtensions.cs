using System;
using System.Linq;

namespace Wellevia.ClientApp.Core.Utils
{
	/// <summary>
	/// Extensions for <see cref="String" /> classes.
	/// </summary>
	public static class StringExtensions
	{

		/// <summary>
		/// Removes non digit parts from string
		/// </summary>
		/// <param name="str">input string</param>
		/// <returns>empty string or string containing digits only</returns>
		public static string RemoveNonDigits(this string str)
		{
			// Null, empty and whitespace-only input all return an empty string, never null.
			if (string.IsNullOrWhiteSpace(str))
				return String.Empty;

			// char.IsDigit also accepts non-ASCII Unicode digits.
			return new string(str.Where(char.IsDigit).ToArray());
		}
	}
}
