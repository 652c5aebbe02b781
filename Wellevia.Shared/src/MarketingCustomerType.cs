/*
 * Marketing customer segment: B2B is 0 and the default, and B2C is 1.
 */
namespace Wellevia.Shared
{
	public enum MarketingCustomerType
	{
		B2B,
		B2C
	}
}
