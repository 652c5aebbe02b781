using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Utils
{
    public static class SpecificCaption
    {
        static readonly Dictionary<InstrumentCaption, string> GenreCaptions;
        static readonly Dictionary<InstrumentCaption, string> ModeOfPlayingCaptions;
        static readonly Dictionary<string, InstrumentCaption> InstrumentCaptionsFromUic;

        /// <summary>
        /// The numeric values are fixed explicitly, so keep them unchanged if they are stored or
        /// compared as numbers.
        /// </summary>
        public enum InstrumentCaption
        {
            Default = 0,
            Vocal = 1,
            Composer = 2,
            Librarian = 3,
            Conductor = 4
        }
    }
}
