/*
 * Sealed class with no members, so an instance carries no data.
 */
namespace Wellevia.Platform.Contracts.Print
{
    public sealed class StripeChargeResponse
    {
    }
}
