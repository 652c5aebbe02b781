/*
 * Portal report kinds with implicit values, from ChannelUsageReport at 0 to CompositionReport at
 * 11. Reordering the members would renumber them.
 */
namespace Wellevia.Shared
{
	public enum PortalReportType
	{
		ChannelUsageReport,
		UserUsageReport,
		PlaylistUsageReport,
		InstitutionPortalChannelUsageReport,
		GrossRevenueReport,
		DeferredRevenueReport,
		WorkTitleExportReport,
		ChannelExportReport,
		NcmUsageReport,
		NcmSubscriptionReport,
		AllWorktitleReport,
		CompositionReport,
	}
}
