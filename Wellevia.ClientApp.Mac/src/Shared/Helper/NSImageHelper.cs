using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Shared.Helper
{
    /// <summary>
    /// Images and shadows shared by the library cells: the pen-mark (saved) icons, the instrument
    /// icons of an item and the grid that shows them.
    /// </summary>
    public static class NSImageHelper
    {
        public const string PenMarkImage = "ic_penmark";
        public const string PenMarkImageSelected = "ic_penmark_selected";
        public const string DefaultInstrumentImage = "default_instrument_image";

        public static NSImage GetPenMarkImage()
        {
            return NSImage.ImageNamed(PenMarkImage);
        }

        public static NSImage GetPenMarkImageSelected()
        {
            return NSImage.ImageNamed(PenMarkImageSelected);
        }

        /// <summary>
        /// The light drop shadow under image containers: 10% black, one point down, no blur.
        /// </summary>
        public static NSShadow GetNkShadow()
        {
            return new NSShadow { ShadowColor = NSColor.FromRgba(0, 0, 0, 0.1f), ShadowOffset = new CGSize(0, -1), ShadowBlurRadius = 0 };
        }

        /// <summary>
        /// One image per instrument with an icon, named after the lower-case icon as the bundled
        /// images are; an icon without an image gets the default instrument image. A null list
        /// gives no images.
        /// </summary>
        public static IList<NSImage> GetNSImages(IList<InstrumentationModel> instrumentations)
        {
            if (instrumentations == null)
                return new List<NSImage>();

            return instrumentations
                .Where(m => !string.IsNullOrWhiteSpace(m?.Icon))
                .Select(m => NSImage.ImageNamed(m.Icon.ToLower() + ".png") ?? NSImage.ImageNamed(DefaultInstrumentImage))
                .ToList();
        }

        /// <summary>
        /// Shows the images in a square-ish grid filling the view: the view's image views are
        /// reused in order (more are added when needed) and the ones left over are hidden.
        /// </summary>
        public static void SetGridImages(this NSView view, NSImage[] images)
        {
            images = images ?? new NSImage[0];
            var imageViews = view.Subviews.OfType<NSImageView>().ToList();
            while (imageViews.Count < images.Length)
            {
                var imageView = new NSImageView { ImageScaling = NSImageScale.ProportionallyUpOrDown };
                view.AddSubview(imageView);
                imageViews.Add(imageView);
            }

            var columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(images.Length)));
            var rows = Math.Max(1, (int)Math.Ceiling(images.Length / (double)columns));
            var width = view.Bounds.Width / columns;
            var height = view.Bounds.Height / rows;
            for (var i = 0; i < imageViews.Count; i++)
            {
                var imageView = imageViews[i];
                imageView.Hidden = i >= images.Length;
                if (imageView.Hidden)
                    continue;

                imageView.Image = images[i];
                imageView.Frame = new CGRect(i % columns * width, i / columns * height, width, height);
            }
        }
    }
}
