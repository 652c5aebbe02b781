/*
 * Sealed response describing a print transaction: its id, status and level, the pages and
 * references it covers, payment details and timestamps. It repeats the request's Pages, EditionRef
 * and InstrumentVersionRef and adds InstrumentRef.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;
    using System.Collections.Generic;
    using Wellevia.Shared;

    public sealed class PrintPaymentResponse
    {
        #region Public Properties

        public string PrintTransactionId
        {
                        get;
                        set;
        }

        public PrintTransactionStatus PrintTransactionStatus
        {
                        get;
                        set;
        }

        public PrintTransactionLevel PrintTransactionLevel
        {
                        get;
                        set;
        }

        public List<Int32> Pages
        {
                        get;
                        set;
        }

        public string EditionRef
        {
                        get;
                        set;
        }

        public string InstrumentRef
        {
                        get;
                        set;
        }

        public string InstrumentVersionRef
        {
                        get;
                        set;
        }

        public String StripeSessionId
        {
                        get;
                        set;
        }

        /// <summary>
        /// Amount is a Decimal and StripeAmount is an Int64; the class keeps both side by side and
        /// does not convert one into the other.
        /// </summary>
        public Decimal Amount
        {
                        get;
                        set;
        }

        public Int64 StripeAmount
        {
                        get;
                        set;
        }

        public String Currency
        {
                        get;
                        set;
        }

        /// <summary>
        /// ExpirationDate and ExpiresIn are nullable, so either can be absent, and nothing here
        /// keeps the two consistent with each other.
        /// </summary>
        public DateTime? ExpirationDate
        {
                        get;
                        set;
        }

        public TimeSpan? ExpiresIn
        {
                        get;
                        set;
        }

        /// <summary>
        /// CreatedOn and ModifiedOn are not nullable, so they hold DateTime.MinValue when never
        /// set.
        /// </summary>
        public DateTime CreatedOn
        {
                        get;
                        set;
        }

        public DateTime ModifiedOn
        {
                        get;
                        set;
        }
        #endregion
    }
}
