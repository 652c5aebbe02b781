/*
 * Link outcomes: Succeeded is 0, MissingGroup is 1, NotAllowedByDomain is 2 and GroupExpired is 3.
 */
namespace Wellevia.Shared
{
	public enum LinkStatus
	{
		Succeeded,
		MissingGroup,
		NotAllowedByDomain,
		GroupExpired,
	}
}
