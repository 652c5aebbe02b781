/*
 * Carries a seat group reference and a session id together.
 */
namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class DynamicSeatInputModel
    {
        public string SeatGroupRef { get; set; }
        public string SessionId { get; set; }
    }
}
