/*
 * Contact request kinds, from Institution at 0 to DevelopmentPartnership at 6.
 */
namespace Wellevia.Shared
{
	public enum ContactInfoType
	{
		Institution,
		Publisher,
		User,
		HelpRequest,
		HelpContact,
		HelpReport,
		DevelopmentPartnership,
	}
}
