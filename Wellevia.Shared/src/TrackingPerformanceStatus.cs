/*
 * Performance levels. Unprocessed is -1, so the default value of 0 means NoPerformance.
 */
namespace Wellevia.Shared
{
	public enum TrackingPerformanceStatus
	{
		Unprocessed = -1,
		NoPerformance = 0,
		LowPerformance =1,
		HighPerformance =2,
	}
}
