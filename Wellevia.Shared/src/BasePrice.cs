/*
 * Says whether a base price is Fixed, which is 0 and the default, or Calculated, which is 1.
 */
namespace Wellevia.Shared
{
	public enum BasePrice
	{
		Fixed,
		Calculated,
	}
}
