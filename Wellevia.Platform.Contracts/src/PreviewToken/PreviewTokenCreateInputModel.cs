/*
 * Sealed input for creating a single preview token. It takes eid, subid, ismn, cid and apiKey as
 * single strings, whereas PreviewTokenCreateBatchInputModel takes lists of ismn and subid.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;

    public sealed class PreviewTokenCreateInputModel
    {
        #region Public Properties

        /// <summary>
        /// All five values are unvalidated strings that default to null.
        /// </summary>
        public String eid
        {
                        get;
                        set;
        }

        public String subid
        {
                        get;
                        set;
        }

        public String ismn
        {
                        get;
                        set;
        }

        public String cid
        {
                        get;
                        set;
        }

        public String apiKey
        {
                        get;
                        set;
        }
        #endregion
    }
}
