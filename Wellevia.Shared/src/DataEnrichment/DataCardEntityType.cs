/*
 * Entities a data card describes: Artist is 0, Edition is 1 and Composition is 2.
 */
namespace Wellevia.Shared.DataEnrichment
{
	public enum DataCardEntityType
	{
		Artist,
		Edition,
		Composition
	}
}
