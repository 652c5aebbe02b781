/*
 * Extension methods that turn times into short display texts: a countdown to an expiry built from
 * UtilsStrings parts, and a local date-and-time string.
 */
using System;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class DateExtension
	{
		public static string ToTimeLeftFormat(this DateTimeOffset dateTimeOffset, DateTimeOffset from)
		{
			var recieved = dateTimeOffset.ToLocalTime();
			var now = from.ToLocalTime();
			var timeSpan = recieved - now;

			// Arms are tried top to bottom, so their order decides the text. A gap of 26 hours has
			// Days 1 and reads as one day, and 5 hours gives its hour count. 45 minutes gives its
			// minute count, 29.5 minutes is shown as 30, and 10 minutes gives the under-half-hour
			// text. Under a minute gives the minute text with no number, and any negative gap
			// reads as expired.
			return timeSpan switch
			{
				var difference when difference.Days < 2 && difference.Days >= 1 =>
					$"1 {UtilsStrings.Day_Upper} {UtilsStrings.Left_Upper}",
				var difference when difference.Days >= 2 =>
					$"{difference.Days} {UtilsStrings.Days_Lower} {UtilsStrings.Left_Upper}",
				var difference when difference < TimeSpan.Zero => $"{UtilsStrings.Exp_Lower}",
				var difference when difference.TotalMinutes < 1 && difference.Seconds < 60 =>
					$"{UtilsStrings.Min_Upper} {UtilsStrings.Left_Upper}",
				var difference when difference.TotalHours < 2 && difference.TotalHours >= 1 =>
					$"1 {UtilsStrings.Hour_Upper} {UtilsStrings.Left_Upper}",
				var difference when difference.TotalHours >= 2 =>
					$"{difference.Hours} {UtilsStrings.Hours_Upper} {UtilsStrings.Left_Upper}",
				var difference when difference.TotalMinutes >= 30 =>
					$"{difference.Minutes} {UtilsStrings.Min_Upper} {UtilsStrings.Left_Upper}",
				var difference when difference.TotalMinutes >= 29 =>
					$"30 {UtilsStrings.Min_Upper} {UtilsStrings.Left_Upper}",
				_ => $"{UtilsStrings.LessThanHalf_Upper} {UtilsStrings.Hour_Upper} {UtilsStrings.Left_Upper}"
            };
		}

        /// <summary>
        /// Converts to local time, then joins the current culture's short date and short time with
        /// a space.
        /// </summary>
        public static string ToLocalShortTimeStringFormat(this DateTime date)
        {
            return $"{date.ToLocalTime().ToShortDateString()} {date.ToLocalTime().ToShortTimeString()}";
        }
	}
}
