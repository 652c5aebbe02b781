using System;
using AppKit;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// The look of a panel: its colours (given as hex codes) and its rounded, inset background.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// The panel's layer gets the background, its text controls the foreground colour; a
        /// rounded panel's background is inset from its sides and rounded by the radius, with a
        /// border of the border colour.
        /// </summary>
        public static void ApplyColorsToView(NSView view, string background, string foreground, bool rounded, string border, nfloat radius, nfloat xInset = default)
        {
            view.WantsLayer = true;
            view.Layer.BackgroundColor = background.ToNSColor().CGColor;
            view.Layer.CornerRadius = rounded ? radius : 0;
            view.Layer.BorderColor = border.ToNSColor().CGColor;
            view.Layer.BorderWidth = rounded ? 1 : 0;
            view.Layer.Frame = rounded ? new CGRect(view.Bounds.X + xInset, view.Bounds.Y, view.Bounds.Width - 2 * xInset, view.Bounds.Height) : view.Bounds;
            foreach (var label in view.Subviews)
            {
                if (label is NSTextField textField)
                    textField.TextColor = foreground.ToNSColor();
            }
        }

        /// <summary>
        /// The colour of a hex code (#RRGGBB or #AARRGGBB).
        /// </summary>
        public static NSColor ToNSColor(this string hexColor) => NSColor.FromString(hexColor);
    }
}
