using System.Linq;
using Wellevia.Platform.Contracts.Assets;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class StringExtension
	{
        private const string TitleAndSubtitleSeparator = " - ";
        
        /// <summary>
		/// Get string after last dot character
		/// </summary>
		/// <returns>Substring after last dot</returns>
		public static string RemoveEverythingBeforeLastDot(this string arg)
        {
            // A string with no dot is returned whole.
            return arg.Split('.').LastOrDefault();
        }

        /// <summary>
        /// Returns the last path segment, which may include a query string; a null URL gives
        /// AssetType.Cover.
        /// </summary>
        public static string ConvertToFileNameFromUrl(this string url)
        {
            var paths = url?.Split('/');
            return url == null
                ? AssetType.Cover
                : paths.Last();
        }

        public static bool IsNullOrEmptyOrWhiteSpace(this string? str)
        {
            // IsNullOrWhiteSpace alone already covers empty strings.
            return string.IsNullOrEmpty(str) || string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// Creates title and subtitle with format "title - subtitle"
        /// </summary>
        public static string GetWorktitleTitleAndSubtitleWithSeparator(
            this string title, 
            string subtitle) =>
            subtitle.IsNullOrEmptyOrWhiteSpace() 
                ? title 
                : string.Concat(
                    title, 
                    TitleAndSubtitleSeparator, 
                    subtitle);

        /// <summary>
        /// Joins the entries with a bullet between them, e.g. "Jazz • Pop"; null for no entries.
        /// </summary>
        public static string ToBulletDelimittedList(this System.Collections.Generic.IEnumerable<string> items) =>
            items == null || !items.Any()
                ? null
                : string.Join(" \u2022 ", items.Where(item => !string.IsNullOrWhiteSpace(item)));

    }
}
