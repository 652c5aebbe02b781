/*
 * Mutable pair of an instrument id and a free-trial flag, with no logic of its own.
 */
using MvvmCross;

namespace Wellevia.ClientApp.Core.Models
{
    public class ScorePreviewParameter
    {
        public string InstrumentId
        {
            get;
            set;
        }

        public bool IsFreeTrial
        {
            get;
            set;
        }
    }
}
