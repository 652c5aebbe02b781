/*
 * IP address family: IPv4 is 0 and IPv6 is 1.
 */
namespace Wellevia.Shared
{
	public enum IpType
	{
		IPv4,
		IPv6
	}
}
