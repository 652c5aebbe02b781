/*
 * The base error payload: a message and an integer status code, which is 0 when never set.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class ExceptionModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _message;
        public string Message { get => _message; set => _message = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _statusCode;
        public int StatusCode { get => _statusCode; set => _statusCode = value; }
    }
}
