/*
 * Gathers the title, artist and instrument for a new local upload, plus page identifier mappings.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class LocalUploadCreateModel
    {
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Instrument { get; set; }
        /// <summary>
        /// Dictionary keys are unique, so each integer maps to at most one string.
        /// </summary>
        public IDictionary<int, string> PageIdMappings { get; set; }
    }
}
