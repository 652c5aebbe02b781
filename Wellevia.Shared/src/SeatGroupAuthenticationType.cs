/*
 * Seat group sign-in methods, from IpRange at 0 to Custom at 5.
 */
namespace Wellevia.Shared
{
	public enum SeatGroupAuthenticationType
	{
		IpRange,
		EzProxy,
		OpenAthens,
		MemberCode,
		GSuite,
		Custom,
	}
}
