/*
 * An exception type that adds nothing to Exception; its three constructors forward nothing, a
 * message, or a message and an inner exception to the base.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Exceptions {
    public class KdaRenderException : Exception {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaRenderException() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaRenderException(string message) : base(message) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaRenderException(string message, Exception innerException) : base(message, innerException) { }
    }
}
