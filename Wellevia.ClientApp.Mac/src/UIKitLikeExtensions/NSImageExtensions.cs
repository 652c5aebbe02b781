namespace Wellevia.ClientApp.Mac.UIKitLikeExtensions
{
    using System;
    using AppKit;
    using CoreGraphics;
    using Foundation;
    using MvvmCross;
    using MvvmCross.Logging;

    public static class NSImageExtensions
    {
        /// <summary>
        /// The logger is resolved from the IoC container on first use, not when the type loads.
        /// </summary>
        private static readonly Lazy<IMvxLog> _lazyLogger = new Lazy<IMvxLog>(() => Mvx.IoCProvider.Resolve<IMvxLog>());

        public static void SetTint(this NSImageView imageView, NSColor tintColor)
        {
            var image = imageView.Image;
            // The tint is drawn on a copy, so the original image stays unchanged; the view then
            // gets the copy.
            var tintImage = image.Copy() as NSImage;
            tintImage?.LockFocus();
            tintColor.Set();
            // SourceIn paints the tint only where the image already has alpha, so the shape is
            // kept and transparent pixels stay transparent.
            new CGRect(0, 0, tintImage.Size.Width, tintImage.Size.Height).Fill(CoreGraphics.CGBlendMode.SourceIn);
            tintImage.UnlockFocus();
            imageView.Image = tintImage;
        }

        public static void SetTint(this NSImage image, NSColor tintColor)
        {
            var tintImage = image.Copy() as NSImage;
            tintImage?.LockFocus();
            tintColor.Set();
            new CGRect(0, 0, tintImage.Size.Width, tintImage.Size.Height).Fill(CoreGraphics.CGBlendMode.SourceIn);
            tintImage.UnlockFocus();
            // The tinted copy is drawn back into the image itself.
            image.LockFocus();
            foreach (var i in tintImage.Representations())
            {
                i.Draw(new CGRect(x: 0, y: 0, width: image.Size.Width, height: image.Size.Height));
            }
            image.UnlockFocus();
        }

        public enum ImageScaleType
        {
            DoNotModify,
            AspectFill
        }

        public const string PNG_EXTENSION = ".png";

        /// <summary>
        /// Sets the resource image.
        /// </summary>
        /// <param name="imageView"></param>
        /// <param name="imageName">Image name with extension</param>
        /// <param name="imageFolder">Folder name (case insensitive) where image is placed if not placed in Resources root</param>
        /// <param name="imageScale">Type of (re)scaling that has to be applied when loading the image</param>
        public static void SetResourceImage(this NSImageView imageView, string imageName, string imageFolder = "Images/", ImageScaleType imageScale = ImageScaleType.DoNotModify)
        {
            // A null, empty or whitespace name throws ArgumentException.
            if (string.IsNullOrWhiteSpace(imageName) == true)
            {
                throw new ArgumentException("Image name is required");
            }

            var primaryPath = $"{NSBundle.MainBundle.ResourcePath}/";
            var folderName = string.Empty;
            if (string.IsNullOrWhiteSpace(imageFolder) == false)
            {
                // Trims whitespace, then leading and trailing slashes and backslashes, then adds
                // one '/', e.g. " /Images\ " gives "Images/".
                folderName = @$"{imageFolder.Trim().Trim('\\', '/')}/";
            }
            // asset catalog does not support placing images inside sub folder, so actually sub folder is not used
            if (folderName == "assets/")
            {
                // The match is case-sensitive on the trimmed folder, so only "assets" with any
                // slashes loads by name alone.
                imageView.Image = new NSImage(imageName);
            }
            else
            {
                // A null or blank folder leaves no folder segment, so the name follows the prefix
                // directly.
                imageView.Image = new NSImage($"{primaryPath}{folderName}{imageName}");
            }
        }
    }
}
