/*
 * Price specification: Fixed is 0 and the default, and Percentage is 1.
 */
namespace Wellevia.Shared
{
	public enum PriceSpecType
	{
		Fixed,
		Percentage,
	}
}
