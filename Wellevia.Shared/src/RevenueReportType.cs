/*
 * Revenue report detail: Summary is 0 and the default, and Detailed is 1.
 */
namespace Wellevia.Shared
{
	public enum RevenueReportType
	{
		Summary,
		Detailed
	}
}
