/*
 * Outcomes of storing an item; Success is zero and so the default value.
 */
namespace Wellevia.ClientApp.Core.Services.Commands
{
    public enum StoreResult
    {
        Success = 0,
        Error = 1,
        NeedsFullSubscription = 2,
        NoSubscription = 3,
        AlreadyStored = 4,
        IpRestricted = 5,
        InvalidItem = 6,
        InvalidSeatSession = 7
    }
}
