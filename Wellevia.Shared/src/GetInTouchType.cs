/*
 * Contact channel: Email is 0 and the default, and Telephone is 1.
 */
namespace Wellevia.Shared
{
	public enum GetInTouchType
	{
		Email,
		Telephone,
	}
}
