/*
 * Sealed request to print: the level, the instrument version reference, the chosen pages,
 * annotation layer references and a scale mode.
 */
namespace Wellevia.Platform.Contracts.Print
{
    using System;
    using System.Collections.Generic;
    using Wellevia.Shared;

    public sealed class PrintRequestRequest
    {
        #region Public Properties

        /// <summary>
        /// Level uses the PrintRequestLevel type, unlike the string Level in PrintPaymentRequest.
        /// </summary>
        public PrintRequestLevel Level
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

        /// <summary>
        /// AnnotationLayerRefs is a list, so several layers can be named; if it is never set it is
        /// null.
        /// </summary>
        public List<String> AnnotationLayerRefs
        {
                        get;
                        set;
        }

        public PrintScaleMode ScaleMode
        {
                        get;
                        set;
        }
        #endregion
    }
}
