using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Base screen info that keeps the last reported size and orientation; Scale is never assigned
    /// here, so it stays 0 unless a subclass overrides it.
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
        /// The setter ignores its value, so assigning Scale on this base type has no effect.
        /// </summary>
        public virtual double Scale { get => _scale; [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public bool IsLandscape { get => _isLandscape; [MethodImpl(MethodImplOptions.NoInlining)] private set => _isLandscape = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateSize(double width, double height, bool applyDipScale = false)
        {
            _screenSize = new Size(width, height);
            // A square size (width == height) counts as portrait.
            IsLandscape = width > height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Init()
        {
            // Do nothing
        }
    }
}
