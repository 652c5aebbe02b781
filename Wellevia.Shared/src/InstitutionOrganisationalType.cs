/*
 * Institution kinds. None is 0, then AmateurOrchestra through Publisher follow at 1 to 7.
 */
namespace Wellevia.Shared
{
	public enum InstitutionOrganisationalType
	{
		None,
		AmateurOrchestra,
		Orchestra,
		OperaHouse,
		Conservatoire,
		University,
		School,
		Publisher
	}
}
