/*
 * Holds the screen size passed to UpdateSize, a separately set scale, and the orientation derived
 * from the size. MaxSize, ImageScaleFactor and ScaleValue are computed from these on each read,
 * and ScaleValue multiplies by Scale for every scale type, so 10 at scale 2 gives 20.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Base screen info that keeps the last reported size, scale and orientation.
    /// </summary>
    public class ScreenInfoBase : IScreenInfo
    {
        private Size _screenSize;
        private double _scale;
        private bool _isLandscape;

        public double Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _screenSize.Height;
        }
        public double Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _screenSize.Width;
        }
        /// <summary>
        /// Zero until it is set, which makes ScaleValue return 0 for every input.
        /// </summary>
        public virtual double Scale { get => _scale; [MethodImpl(MethodImplOptions.NoInlining)] set => _scale = value; }
        public bool IsLandscape { get => _isLandscape; [MethodImpl(MethodImplOptions.NoInlining)] private set => _isLandscape = value; }

        public double MaxSize => System.Math.Max(Width, Height);

        public float ImageScaleFactor => (float)Scale;

        /// <summary>
        /// Sizes are given for a tablet, whose points are the screen's points.
        /// </summary>
        public double ScaleValue(double value, ScaleType scaleType) => value * Scale;

        /// <summary>
        /// Only the size and orientation change here; Scale keeps its value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateSize(double width, double height, bool applyDipScale = false)
        {
            _screenSize = new Size(width, height);
            // Landscape only when the width is strictly greater, so a square screen counts as
            // portrait.
            IsLandscape = width > height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Init()
        {
            // Do nothing
        }
    }
}
