using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    /// <summary>
    /// Event data for a key press; a handler that does not act on it sets Ignored.
    /// </summary>
    public class KeyPressEventArgs : EventArgs {
        private readonly KeyPressActionType _type;
        private bool _ignored;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyPressEventArgs(KeyPressActionType type) {
            // The action type is fixed at construction.
            _type = type;
        }

        public KeyPressActionType Type { [MethodImpl(MethodImplOptions.NoInlining)] get => _type; }
        public bool Ignored { [MethodImpl(MethodImplOptions.NoInlining)] get => _ignored; [MethodImpl(MethodImplOptions.NoInlining)] set => _ignored = value; }

        /// <summary>
        /// Set by the handler that acted on the key.
        /// </summary>
        public bool Handled { get; set; }
    }
}
