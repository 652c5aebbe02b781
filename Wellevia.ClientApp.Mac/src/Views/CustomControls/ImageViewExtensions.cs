using System.Runtime.CompilerServices;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// An image view that shows one of two images in turn.
    /// </summary>
    public static class ImageViewExtensions
    {
        private static readonly ConditionalWeakTable<NSImageView, NSImage> _secondImages = new ConditionalWeakTable<NSImageView, NSImage>();

        /// <summary>
        /// The image the view changes to next: the one given as active.
        /// </summary>
        public static void SetSecondImage(this NSImageView imageView, NSImage image, bool isActive)
        {
            if (isActive)
                _secondImages.AddOrUpdate(imageView, image);
        }

        /// <summary>
        /// Shows the second image; the image shown until now becomes the second one.
        /// </summary>
        public static void ChangeToSecondImage(this NSImageView imageView)
        {
            if (!_secondImages.TryGetValue(imageView, out var next))
                return;
            var current = imageView.Image;
            imageView.Image = next;
            if (current != null)
                _secondImages.AddOrUpdate(imageView, current);
        }
    }
}
