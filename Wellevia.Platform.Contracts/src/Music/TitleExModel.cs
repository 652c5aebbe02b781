/*
 * Holds the name, description and subtitle list for one language, with an IsDefault flag on each
 * entry.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Music
{
    public class TitleExModel
    {
        public string Language { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<string> SubTitles { get; set; }

        public bool IsDefault { get; set; }
    }
}
