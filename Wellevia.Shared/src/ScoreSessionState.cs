/*
 * Score session states: NotUsed is 0, InUse is 1 and ToBeClosed is 2.
 */
namespace Wellevia.Shared
{
	public enum ScoreSessionState
	{
		NotUsed,
		InUse,
		ToBeClosed
	}
}
