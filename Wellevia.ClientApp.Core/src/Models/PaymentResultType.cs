/*
 * Payment outcome with fixed values; Success is 0, so it is also the default.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public enum PaymentResultType
    {
        Success = 0,
        Cancel = 1,
        Error = 2
    }
}
