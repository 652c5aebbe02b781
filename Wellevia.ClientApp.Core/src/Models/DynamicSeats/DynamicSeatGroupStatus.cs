/*
 * Where a user stands in relation to a dynamic seat group.
 */
namespace Wellevia.ClientApp.Core.Models.DynamicSeats
{
    public enum DynamicSeatGroupStatus
    {
        OutsideGroup,
        InsideGroup,
        RejectedGroup,
        NotEligibleForGroup
    }
}
