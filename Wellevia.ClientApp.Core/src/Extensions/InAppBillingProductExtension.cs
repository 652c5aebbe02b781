/*
 * Holds the divisor that turns micro-unit prices into units: 4990000 becomes 4.99.
 */
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static class InAppBillingProductExtension
    {
        private const double MicrosPriceToPriceUnit = 1000000;
    }
}
