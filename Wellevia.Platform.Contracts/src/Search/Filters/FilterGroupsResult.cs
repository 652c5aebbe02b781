/*
 * Wraps an array of filter groups and offers one shared Empty instance.
 */
namespace Wellevia.Platform.Contracts.Search.Filters
{
	public sealed class FilterGroupsResult
	{
        /// <summary>
        /// Empty leaves Groups null rather than an empty array, and every reader gets this same
        /// instance.
        /// </summary>
        public static readonly FilterGroupsResult Empty = new FilterGroupsResult();

        public FilterGroupItem[] Groups;
    }
}
