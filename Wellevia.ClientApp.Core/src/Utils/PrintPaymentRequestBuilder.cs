/*
 * Internal class with no members, usable only within this assembly.
 */
namespace Wellevia.ClientApp.Core.Utils
{
    class PrintPaymentRequestBuilder
    {
    }
}
