/*
 * Event data for a mouse scroll: a fling direction fixed at construction and a settable wheel
 * Amount that starts at 0.
 */
using Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    public class MouseScrollEventArgs : EventArgs {
        private readonly FlingDirection _direction;
        public FlingDirection Direction { [MethodImpl(MethodImplOptions.NoInlining)] get => _direction; }

        /// <summary>
        /// TouchManipulationProcessor.MouseManipulate builds it with Up when zooming in and Down
        /// otherwise, and sets no Amount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MouseScrollEventArgs(FlingDirection direction) {
            _direction = direction;
        }

        /// <summary>
        /// How far the wheel turned.
        /// </summary>
        public float Amount { get; set; }
    }
}
