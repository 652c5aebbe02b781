using System.Diagnostics;
using System.Runtime.CompilerServices;
using SkiaSharp;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms {
    [DebuggerDisplay("prev: {PreviousPoint,nq}, new: {NewPoint,nq}, origin: {ManipulationOrigin,nq}")]
    internal partial class TouchManipulationInfo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchManipulationInfo(SKPoint origin) {
#if __IOS__ || __ANDROID__
            ManipulationOrigin = origin.ToPoint();
#else
			ManipulationOrigin = new Point(origin.X, origin.Y);
#endif
            PreviousPointF = NewPointF = ManipulationOrigin;
        }

        /// <summary>
        /// Where the last double tap started, and where the last single tap was.
        /// </summary>
        public static Point DoubleTapStart { get; set; }

        public static Point OnlyTapPoint { get; set; }

        /// <summary>
        /// Where the touch started.
        /// </summary>
        public Point ManipulationOrigin { get; }

        public Point PreviousPointF { get; private set; }

        public Point NewPointF { get; private set; }

        public SKPoint PreviousPoint { [MethodImpl(MethodImplOptions.NoInlining)] get => new SKPoint((float)PreviousPointF.X, (float)PreviousPointF.Y); [MethodImpl(MethodImplOptions.NoInlining)] set => PreviousPointF = new Point(value.X, value.Y); }

        public SKPoint NewPoint { [MethodImpl(MethodImplOptions.NoInlining)] get => new SKPoint((float)NewPointF.X, (float)NewPointF.Y); [MethodImpl(MethodImplOptions.NoInlining)] set => NewPointF = new Point(value.X, value.Y); }

        /// <summary>
        /// How far the touch moved since the previous point.
        /// </summary>
        public float DiffX { [MethodImpl(MethodImplOptions.NoInlining)] get => (float)(NewPointF.X - PreviousPointF.X); }
        public float DiffY { [MethodImpl(MethodImplOptions.NoInlining)] get => (float)(NewPointF.Y - PreviousPointF.Y); }
    }
}
