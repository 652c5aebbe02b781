/*
 * Frame and style helpers for NSTextField. One turns a field into a read-only, borderless, clear
 * label. The other two measure text in a given font and move the frame to fit it.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class UIStyleExtension
    {
        public static void LabelStyle(this NSTextField textField)
        {
            textField.Editable = false;
            textField.Bordered = false;
            textField.Selectable = false;
            textField.BackgroundColor = NSColor.Clear;
            // Wrap width comes from the current bounds, so this must run after the field has its
            // final size.
            textField.PreferredMaxLayoutWidth = textField.Bounds.Size.Width;
        }

        public static void LabelTextAlignTop(this NSTextField textField, string text, float fontSize, string font = "Muli-Regular")
        {
            nfloat height;

            using (var attString = new NSAttributedString(text, NSFont.FromFontName(font, fontSize)))
            {
                // Measures with the field's width and a height limit of 32, so the text wraps at
                // the field's width.
                var rect = attString.BoundingRectWithSize(new CoreGraphics.CGSize(textField.Bounds.Size.Width, 32f),
                    NSStringDrawingOptions.UsesFontLeading | NSStringDrawingOptions.UsesLineFragmentOrigin);

                height = rect.Height;
            }

            // Half of the leftover height; in a 40-high frame, text measuring 20 gives 10,
            // truncated to an int and used as the new Y.
            double aProb = (textField.Frame.Height - height) / 2;

            // Only the frame changes; the text is not set here.
            textField.Frame = new CoreGraphics.CGRect(textField.Frame.X, (int) aProb, textField.Bounds.Size.Width, height);
        }

        public static void LabelTextAlignRight(this NSTextField textField, string text, float fontSize, string font = "Muli-Regular")
        {
            textField.StringValue = text;

            using var attString = new NSAttributedString(text, NSFont.FromFontName(font, (nfloat)fontSize));
            var stringSize = attString.Size;

            // Adds 7 to the measured width. Text 93 wide in a 200-wide frame gives width 100
            // starting at x 100, keeping the right edge where the old width ended.
            nfloat width = stringSize.Width + 7;
            nfloat startingXCoordinate = (float) textField.Frame.Width - width;

            // Y is reset to 0 and the height shrinks by 7.
            textField.Frame = new CoreGraphics.CGRect(startingXCoordinate, 0, width, textField.Bounds.Size.Height - 7);
        }
    }
}
