/*
 * Tool state: Enabled is 0 and the default, and Disabled is 1.
 */
namespace Wellevia.Shared
{
	public enum ToolActivationState
	{
		Enabled,
		Disabled
	}
}
