/*
 * Makes a view layer-backed, creates a plain CALayer if the view still has none, and then passes
 * that layer to the caller's change.
 */
namespace Wellevia.ClientApp.Mac.UIKitLikeExtensions.Internal
{
    using System;
    using AppKit;
    using CoreAnimation;

    public static class ExtensionsHelper
    {
        public static void ModifyLayer(this NSView view, Action<CALayer> layerModifier)
        {
            view.WantsLayer = true;
            view.Layer ??= new CALayer();
            layerModifier(view.Layer);
        }
    }
}
