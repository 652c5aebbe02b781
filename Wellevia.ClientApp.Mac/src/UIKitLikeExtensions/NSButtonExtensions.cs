/*
 * Tints a button's image by filling a copy with the color in source-in mode, so only the image's
 * opaque pixels take the color.
 */
namespace Wellevia.ClientApp.Mac.UIKitLikeExtensions
{
    using AppKit;
    using CoreGraphics;

    public static class NSButtonExtensions
    {
        public static void SetTint(this NSButton buttonView, NSColor tintColor)
        {
            var image = buttonView.Image;
            var tintImage = image.Copy() as NSImage;
            tintImage?.LockFocus();
            tintColor.Set();
            // SourceIn keeps the copy's alpha and replaces its color, so transparent areas stay
            // clear.
            new CGRect(0, 0, tintImage.Size.Width, tintImage.Size.Height).Fill(CoreGraphics.CGBlendMode.SourceIn);
            tintImage.UnlockFocus();
            image.Template = false;
            //To set the color of the image.
            buttonView.Image = tintImage;
        }
    }
}
