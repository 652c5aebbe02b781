/*
 * Holds instrument data in plain settable properties with no behavior; the list and the strings
 * stay null unless assigned.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionInstrumentModel
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Instrumentation { get; set; }

        public List<string> InstrumentIcons { get; set; }

        public string CoverUrl { get; set; }

        public int TotalPages { get; set; }
    }
}
