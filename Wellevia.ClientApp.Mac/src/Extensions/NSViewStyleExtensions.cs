/*
 * Styles a view through its Core Animation layer. Each method first makes the view layer-backed,
 * so the layer exists to be set.
 */
using AppKit;

namespace Wellevia.ClientApp.Mac.Extensions
{
    /// <summary>
    /// Border, background and corner styling of a view, set on its backing layer.
    /// </summary>
    public static class NSViewStyleExtensions
    {
        public static void ApplyBorder(this NSView view, NSColor color, float width)
        {
            view.WantsLayer = true;
            // A null colour passes null to the layer, leaving the border with no colour.
            view.Layer.BorderColor = color?.CGColor;
            view.Layer.BorderWidth = width;
        }

        public static void ApplyBackground(this NSView view, NSColor color)
        {
            view.WantsLayer = true;
            view.Layer.BackgroundColor = color?.CGColor;
        }

        public static void ApplyCornerRadius(this NSView view, float radius)
        {
            view.WantsLayer = true;
            view.Layer.CornerRadius = radius;
            // Clipping is switched on only for a positive radius, so content is cut to the rounded
            // corners. A radius of zero or less turns clipping off.
            view.Layer.MasksToBounds = radius > 0;
        }
    }
}
