/*
 * An exception that carries two flags, displayMsg and exitScore, beside the usual message and
 * inner exception. The constructors that take the flags store them; the others leave both false,
 * and the setters can change either flag after construction.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Exceptions {
    public class ScoreDatasourceException : Exception {
        /// <summary>
        /// Both fields start false unless a flag-taking constructor or a setter writes them.
        /// </summary>
        private bool _displayMsg;
        private bool _exitScore;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreDatasourceException() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreDatasourceException(string message) : base(message) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreDatasourceException(string message, bool displayMsg, bool exitScore) : base(message) {
            _displayMsg = displayMsg;
            _exitScore = exitScore;
        }
            
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreDatasourceException(string message, Exception innerException) : base(message, innerException) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreDatasourceException(string message, Exception innerException, bool displayMsg, bool exitScore)
            : base(message, innerException) {
            _displayMsg = displayMsg;
            _exitScore = exitScore;
        }

        /// <summary>
        /// A setter call overwrites the value the constructor stored, so the last write wins.
        /// </summary>
        public bool DisplayMsg { [MethodImpl(MethodImplOptions.NoInlining)] set => _displayMsg = value; }

        public bool ExitScore { [MethodImpl(MethodImplOptions.NoInlining)] set => _exitScore = value; }
    }
}
