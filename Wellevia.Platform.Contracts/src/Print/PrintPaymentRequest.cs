/*
 * Request to pay for printing: an edition reference, an instrument version reference, a level
 * given as a string, and page numbers as a list of Int32.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;
    using System.Collections.Generic;

    public sealed class PrintPaymentRequest
    {
        #region Public Properties

        public string EditionRef
        {
                        get;
                        set;
        }

        public string InstrumentVersionRef
        {
                        get;
                        set;
        }

        /// <summary>
        /// Level is a plain string here, whereas PrintPaymentResponse uses the
        /// PrintTransactionLevel type.
        /// </summary>
        public string Level
        {
                        get;
                        set;
        }

        public List<Int32> Pages
        {
                        get;
                        set;
        }
        #endregion
    }
}
