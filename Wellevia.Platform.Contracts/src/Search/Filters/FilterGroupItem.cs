/*
 * Holds one filter group's id and description as public fields, not properties.
 */
namespace Wellevia.Platform.Contracts.Search.Filters
{
	public sealed class FilterGroupItem
	{
        public string FilterGroupId;
        public string FilterGroupDescription;
	}
}
