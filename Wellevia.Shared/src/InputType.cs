/*
 * Input field kinds: Text is 0, Email is 1 and Password is 2.
 */
namespace Wellevia.Shared
{
	public enum InputType
	{
		Text,
		Email,
		Password,
	}
}
