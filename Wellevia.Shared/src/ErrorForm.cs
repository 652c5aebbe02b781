/*
 * Pairs a key string with an error message string. Neither is validated, so either may be null or
 * empty.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class ErrorForm
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _key;
        public string Key { get => _key; set => _key = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _errorMessage;
        public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }
    }
}
