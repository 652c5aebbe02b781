using System.Linq;
using System.Text.RegularExpressions;

namespace Wellevia.ClientApp.ScoreViewer.Extensions
{
    /// <summary>
    /// Wildcard filters over embedded resource names.
    /// </summary>
    public static class CodeResourceExtensions
    {
        /// <summary>
        /// A case-insensitive regex for a wildcard filter: '*' stands for any text and '?' for one
        /// character; alternatives are joined by '|', each may be in parentheses, and one written
        /// '~(...)' excludes the names it matches.
        /// </summary>
        public static Regex WildCardToRegexCaseInsensitive(string pattern)
        {
            var parts = pattern.Split('|').Select(part => part.Trim()).ToList();

            string ToRegex(string part)
            {
                part = part.TrimStart('~');
                if (part.StartsWith("(") && part.EndsWith(")"))
                    part = part.Substring(1, part.Length - 2);
                return Regex.Escape(part).Replace(@"\*", ".*").Replace(@"\?", ".");
            }

            var included = parts.Where(part => !part.StartsWith("~")).Select(ToRegex);
            var excluded = parts.Where(part => part.StartsWith("~")).Select(ToRegex).ToList();
            var exclusion = excluded.Count == 0 ? string.Empty : $"(?!(?:{string.Join("|", excluded)})$)";
            return new Regex($"^{exclusion}(?:{string.Join("|", included)})$", RegexOptions.IgnoreCase);
        }
    }
}
