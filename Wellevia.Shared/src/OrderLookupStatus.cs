/*
 * Result of an order lookup: Valid is 0 and the default, and Invalid is 1.
 */
namespace Wellevia.Shared
{
	public enum OrderLookupStatus
	{
		Valid,
		Invalid
	}
}
