/*
 * Image helpers for shared code on macOS: centred cropping of encoded images with SkiaSharp,
 * removing a path from the cached image view's memory cache, and the bundled images the cells use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SkiaSharp;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using AppKit;
using FFImageLoading;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Extensions;
using Foundation;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class ImageService : IImageService
    {
        /// <summary>
        /// The bundled images the cells show: the default cover and the open and closed arrows.
        /// </summary>
        public const string DefaultImage = Helpers.DefaultImages.WorktitleCover;

        /// <summary>
        /// Looked up by name in the app bundle on each access.
        /// </summary>
        public static NSImage Arrow_up => NSImage.ImageNamed("arrow_up");

        public static NSImage Arrow_down => NSImage.ImageNamed("arrow_down");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImageService()
        {
        }

        /// <summary>
        /// Cuts the largest centred part of the image that has the aspect ratio (width / height)
        /// and returns it as a JPEG.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<byte[]> Crop(byte[] inputImage, double aspectRatio)
        {
            using (var bitmap = SKBitmap.Decode(inputImage))
            {
                var width = bitmap.Width;
                var height = bitmap.Height;
                // Compares the image's ratio with the target. For 1000×500 at ratio 1, 1000 > 500,
                // so width becomes 500 and height stays. For 1000×800 at ratio 2, 1000 < 1600, so
                // height becomes 500.
                if (width > height * aspectRatio)
                    width = (int)Math.Round(height * aspectRatio);
                else
                    height = (int)Math.Round(width / aspectRatio);
                // Equal margins on both sides centre the crop: the 1000×500 case gives left 250
                // and top 0, and the 1000×800 case gives left 0 and top 150.
                var left = (bitmap.Width - width) / 2;
                var top = (bitmap.Height - height) / 2;
                using (var cropped = new SKBitmap(width, height))
                {
                    bitmap.ExtractSubset(cropped, new SKRectI(left, top, left + width, top + height));
                    using (var image = SKImage.FromBitmap(cropped))
                    using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                        return Task.FromResult(data.ToArray());
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task InvalidateMemoryCache(string path)
        {
            MvxCachedImageView.RemoveFromCache(path);
            return Task.CompletedTask;
        }
    }
}
