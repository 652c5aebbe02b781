/*
 * Seat group kinds: Paid is 0 and the default, Free is 1 and Dynamic is 2.
 */
namespace Wellevia.Shared
{
	public enum SeatGroupType
	{
		Paid,
		Free,
		Dynamic
	}
}
