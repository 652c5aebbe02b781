/*
 * Outcomes of claiming a dynamic seat. SeatIsAvailable is 0 and the default.
 */
namespace Wellevia.Shared
{
	public enum DynamicSeatClaimResult
	{
		SeatIsAvailable,
		NoSeat,
		SessionExpired,
		AlreadyOccupied
	}
}
