using System.Runtime.CompilerServices;
using AppKit;
using FFImageLoading;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.ViewControllers.ByType;
using Foundation;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Registered for IImageService.
    /// </summary>
    public class ImageService : IImageService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImageService()
        {
        }
    }
}
