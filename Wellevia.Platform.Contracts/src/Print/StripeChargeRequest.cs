/*
 * Sealed request carrying a PrintTransactionId and a StripeToken string, both plain settable
 * properties that default to null.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;

    public sealed class StripeChargeRequest
    {
        #region Public Properties

        public String PrintTransactionId
        {
                        get;
                        set;
        }

        public String StripeToken
        {
                        get;
                        set;
        }
        #endregion
    }
}
