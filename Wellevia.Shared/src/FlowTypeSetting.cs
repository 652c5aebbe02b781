/*
 * Flow choice: Random is 0 and the default, FlowA is 1 and FlowB is 2.
 */
namespace Wellevia.Shared
{
	public enum FlowTypeSetting
	{
		Random,
		FlowA,
		FlowB
	}
}
