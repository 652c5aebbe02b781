/*
 * Carries only a list of page numbers as Int32 values; unlike the other Print models, it is not
 * sealed.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;
    using System.Collections.Generic;

    public class PrintPricingPagesModel
    {
        #region Public Properties

        public List<Int32> Pages
        {
                        get;
                        set;
        }
        #endregion
    }
}
