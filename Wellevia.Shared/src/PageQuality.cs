/*
 * Page quality levels in rising order: Low is 0, Medium is 1 and High is 2.
 */
namespace Wellevia.Shared
{
	public enum PageQuality
	{
		Low,
		Medium,
		High,
	}
}
