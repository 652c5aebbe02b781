/*
 * Input for creating preview tokens in a batch: lists of ismn and subid strings, plus single cid
 * and apiKey strings.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;
    using System.Collections.Generic;

    public class PreviewTokenCreateBatchInputModel
    {
        #region Public Properties

        /// <summary>
        /// The ismn and subid lists are separate, and nothing here requires them to have equal
        /// lengths.
        /// </summary>
        public List<String> ismn
        {
                        get;
                        set;
        }

        public List<String> subid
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
