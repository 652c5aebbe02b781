/*
 * Describes a pan: the delta from its origin to its release point, the velocities given by the
 * caller, and a fling direction picked from those velocities. IsSwipe combines a distance
 * threshold with a speed threshold; TouchManipulationProcessor checks it on release to raise a
 * swipe, and Translation returns the delta as a point.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms {
    public partial class TouchPannedEventArgs : EventArgs {
        private const double SwipeThreshold = 100;
        /// <summary>
        /// The processor's release path passes velocities in units per millisecond. An origin of
        /// (0,0) and a release at (150,20) over 80 ms give velocities of 1.875 and 0.25, so the pan
        /// passes both 100 and 1.5, IsSwipe is true and Direction is Right.
        /// </summary>
        private const double VelocityThreshold = 1.5;
        private static readonly TouchPannedEventArgs _empty;
        private readonly double _deltaX;
        private readonly double _deltaY;
        private readonly double _velocityX;
        private readonly double _velocityY;
        private readonly FlingDirection _direction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TouchPannedEventArgs() {
            // Empty has zero deltas and velocities, so its Direction is Unknown and IsSwipe is
            // false.
            _empty = new TouchPannedEventArgs(Point.Zero, Point.Zero, 0, 0);
        }
        public static TouchPannedEventArgs Empty { [MethodImpl(MethodImplOptions.NoInlining)] get => _empty; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchPannedEventArgs(Point panOrigin, Point releasePoint, double velocityX, double velocityY) {
            _deltaX = releasePoint.X - panOrigin.X;
            _deltaY = releasePoint.Y - panOrigin.Y;
            _velocityX = velocityX;
            _velocityY = velocityY;

            // The direction follows the velocities, not the deltas, so a pan reported with zero
            // velocity has no direction.
            _direction = GetFlingDirection(velocityX, velocityY);
        }

        /// <summary>
        /// The axis with the faster velocity gives the direction; no velocity gives Unknown.
        /// </summary>
        private static FlingDirection GetFlingDirection(double velocityX, double velocityY)
        {
            if (velocityX == 0 && velocityY == 0)
                return FlingDirection.Unknown;
            // Ties go to the horizontal axis: velocities of (2, -2) give Right.
            if (System.Math.Abs(velocityX) >= System.Math.Abs(velocityY))
                return velocityX > 0 ? FlingDirection.Right : FlingDirection.Left;
            return velocityY > 0 ? FlingDirection.Down : FlingDirection.Up;
        }

        public double DeltaX { [MethodImpl(MethodImplOptions.NoInlining)] get => _deltaX; }
        public double DeltaY { [MethodImpl(MethodImplOptions.NoInlining)] get => _deltaY; }
        public double VelocityX { [MethodImpl(MethodImplOptions.NoInlining)] get => _velocityX; }
        public double VelocityY { [MethodImpl(MethodImplOptions.NoInlining)] get => _velocityY; }
        public FlingDirection Direction { [MethodImpl(MethodImplOptions.NoInlining)] get => _direction; }

        /// <summary>
        /// A pan further than SwipeThreshold and faster than VelocityThreshold (a millisecond) is a swipe.
        /// </summary>
        public bool IsSwipe => Math.Max(Math.Abs(_deltaX), Math.Abs(_deltaY)) > SwipeThreshold
            && Math.Max(Math.Abs(_velocityX), Math.Abs(_velocityY)) > VelocityThreshold;

        /// <summary>
        /// The pan's delta as a point.
        /// </summary>
        public Xamarin.Forms.Point Translation => new Xamarin.Forms.Point(_deltaX, _deltaY);
    }
}
