/*
 * External partner kinds, with None at 0 and a single named partner at 1.
 */
namespace Wellevia.Shared
{
	public enum ExternalPartnerType
	{
		None,
		NeteaseCloudMusic
	}
}
