/*
 * Group categories. Other is 0 and the default, and the other four follow at 1 to 4.
 */
namespace Wellevia.Shared
{
	public enum GroupCategory
	{
		Other,
		OnIce,
		Trial,
		ActiveEducationalInstitutions,
		ActivePerformingInstitutions
	}
}
