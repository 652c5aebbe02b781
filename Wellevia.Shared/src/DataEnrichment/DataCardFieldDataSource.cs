/*
 * Data sources for a data card field: Artist, Edition or Country, numbered 0 to 2.
 */
namespace Wellevia.Shared.DataEnrichment
{
	public enum DataCardFieldDataSource
	{
		Artist,
		Edition,
		Country
	}
}
