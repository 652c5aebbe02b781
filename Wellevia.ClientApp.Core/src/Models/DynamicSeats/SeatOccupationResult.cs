/*
 * Outcomes of an attempt to occupy a dynamic seat, failure cases first.
 */
namespace Wellevia.ClientApp.Core.Models.DynamicSeats
{
    public enum SeatOccupationResult
    {
        Failure,
        NotEligible,
        NoSeatsAvailable,
        SeatOccupied
    }
}
