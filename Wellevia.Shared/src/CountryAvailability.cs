/*
 * Availability scope: Custom is 0 and the default, and All is 1.
 */
namespace Wellevia.Shared
{
	public enum CountryAvailability
	{
		Custom,
		All
	}
}
