/*
 * Pairs a query string with an item count, NrItems, as settable properties.
 */
namespace Wellevia.Platform.Contracts.Search
{
	public class SimpleQuery
	{
		public string QueryStr { get; set; }
		public int NrItems { get; set; }
	}
}
