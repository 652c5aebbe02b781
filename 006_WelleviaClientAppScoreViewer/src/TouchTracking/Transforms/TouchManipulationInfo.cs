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
        }

        public SKPoint PreviousPoint { [MethodImpl(MethodImplOptions.NoInlining)] set => PreviousPointF = value.ToPoint(); }

        public SKPoint NewPoint { [MethodImpl(MethodImplOptions.NoInlining)] set => NewPointF = value.ToPoint(); }

        public float DiffX { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public float DiffY { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
