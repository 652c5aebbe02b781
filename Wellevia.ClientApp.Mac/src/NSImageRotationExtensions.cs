using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac
{
    /// <summary>
    /// Rotates an image in place.
    /// </summary>
    public static class NSImageRotationExtensions
    {
        /// <summary>
        /// Turns the image by <paramref name="degrees"/> (counter-clockwise for positive values) about
        /// its centre; the image grows to the bounding box of the turned picture.
        /// </summary>
        public static void Rotate(this NSImage image, nfloat degrees)
        {
            var size = image.Size;
            var radians = degrees * Math.PI / 180;
            var cos = Math.Abs(Math.Cos(radians));
            var sin = Math.Abs(Math.Sin(radians));
            var rotatedSize = new CGSize(size.Width * cos + size.Height * sin, size.Width * sin + size.Height * cos);

            var original = (NSImage)image.Copy();
            image.Size = rotatedSize;
            image.LockFocus();
            var transform = new NSAffineTransform();
            transform.Translate(rotatedSize.Width / 2, rotatedSize.Height / 2);
            transform.RotateByDegrees(degrees);
            transform.Translate(-size.Width / 2, -size.Height / 2);
            transform.Concat();
            original.Draw(new CGRect(CGPoint.Empty, size), CGRect.Empty, NSCompositingOperation.Copy, 1);
            image.UnlockFocus();
        }
    }
}
