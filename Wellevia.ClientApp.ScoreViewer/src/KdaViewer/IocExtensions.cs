using MvvmCross;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// The score viewer's parts as the IoC container holds them, for views it does not create.
    /// </summary>
    public static class IocExtensions
    {
        /// <summary>
        /// The registered thumbnail provider; null while none is registered.
        /// </summary>
        public static IThumbnailProvider ThumbnailProvider => Mvx.IoCProvider.TryResolve(out IThumbnailProvider provider) ? provider : null;
    }
}
