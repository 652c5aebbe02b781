/*
 * Holds a list of Filter entries, each pairing one Uic with a PlayLevel. A difficulty level is
 * therefore set per Uic rather than once for the whole list.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class FilterOptionsV2
    {
        public class Filter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string _uic;
            public string Uic { get => _uic; set => _uic = value; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PlayLevel _difficultyLevel;
            public PlayLevel DifficultyLevel { get => _difficultyLevel; set => _difficultyLevel = value; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Filter[] _filters;
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public Filter[] Filters { get => _filters; set => _filters = value; }
    }
}
