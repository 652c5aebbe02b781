/*
 * Sealed pricing result holding an Amount as a Decimal and a Currency string, both as public
 * fields.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;

    public sealed class PrintPricingResponse
    {
        #region Public Fields

        public Decimal Amount;
        public String Currency;
        #endregion
    }
}
