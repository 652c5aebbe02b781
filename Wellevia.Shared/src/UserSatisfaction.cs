/*
 * Satisfaction answer: Negative is 0 and the default, and Positive is 1.
 */
namespace Wellevia.Shared
{
	public enum UserSatisfaction
	{
		Negative,
		Positive
	}
}
