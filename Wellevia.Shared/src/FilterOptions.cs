/*
 * Holds two optional string arrays of filter values, UICs and Genres; an unset array stays null
 * rather than empty.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class FilterOptions
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string[] _uics;
        public string[] UICs { get => _uics; set => _uics = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string[] _genres;
        public string[] Genres { get => _genres; set => _genres = value; }
    }
}
