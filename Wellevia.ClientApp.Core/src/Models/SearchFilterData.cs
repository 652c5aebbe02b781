/*
 * Settable holder for instrument and ensemble lists; SearchFilter turns a null list into an empty
 * one.
 */
using System.Collections.Generic;


namespace Wellevia.ClientApp.Core.Models
{
    public class SearchFilterData
    {
        public IList<InstrumentItem> Instruments
        {
            get;
            set;
        }

        public IList<EnsembleItem> Ensembles
        {
            get;
            set;
        }
    }
}
