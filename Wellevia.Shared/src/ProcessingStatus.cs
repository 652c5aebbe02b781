/*
 * Processing state: InProgress is 0 and the default, and Completed is 1.
 */
namespace Wellevia.Shared
{
	public enum ProcessingStatus
	{
		InProgress,
		Completed
	}
}
