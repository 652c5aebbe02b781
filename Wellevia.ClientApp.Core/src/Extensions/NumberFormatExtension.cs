using System;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class NumberFormatExtension
	{
		/// <summary>
		/// Rounds to whole units, so 1.4 hours gives "1 hour" and 2.6 hours "3 hours".
		/// </summary>
		public static string FormatAsHours(this double hours) => Count(hours, "hour");

		public static string FormatAsDays(this double days) => Count(days, "day");

		public static string FormatAsMonths(this double months) => Count(months, "month");

		private static string Count(double value, string unit)
		{
			var count = (int)Math.Round(value);
			return count == 1 ? $"1 {unit}" : $"{count} {unit}s";
		}
	}
}
