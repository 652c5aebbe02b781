/*
 * Outcome of fetching past purchases; values start at 1, so zero names no member.
 */
namespace Wellevia.ClientApp.Core.Services.Billing
{
    public enum PurchaseFetchResult
    {
        Fetched = 1,
        NoProductsPurchased = 2
    }
}
