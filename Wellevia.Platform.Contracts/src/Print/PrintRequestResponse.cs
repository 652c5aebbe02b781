/*
 * Sealed response for a print request. It repeats the requested level, instrument version, pages
 * and annotation layers, and adds the request id, the user, a print transaction reference, an
 * instrument reference, a token expiry and a Jwt string.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;
    using System.Collections.Generic;
    using Wellevia.Shared;

    public sealed class PrintRequestResponse
    {
        #region Public Properties

        public String PrintRequestId
        {
                        get;
                        set;
        }

        public String UserRef
        {
                        get;
                        set;
        }

        public PrintRequestLevel Level
        {
                        get;
                        set;
        }

        public String PrintTransactionRef
        {
                        get;
                        set;
        }

        public String InstrumentRef
        {
                        get;
                        set;
        }

        public String InstrumentVersionRef
        {
                        get;
                        set;
        }

        public List<Int32> Pages
        {
                        get;
                        set;
        }

        public List<String> AnnotationLayerRefs
        {
                        get;
                        set;
        }

        /// <summary>
        /// TokenExpirationDate is not nullable, so it reads DateTime.MinValue when never set,
        /// unlike the nullable ExpirationDate in PrintPaymentResponse.
        /// </summary>
        public DateTime TokenExpirationDate
        {
                        get;
                        set;
        }

        /// <summary>
        /// Jwt is held as a plain string, and this class neither parses nor checks it.
        /// </summary>
        public String Jwt
        {
                        get;
                        set;
        }
        #endregion
    }
}
