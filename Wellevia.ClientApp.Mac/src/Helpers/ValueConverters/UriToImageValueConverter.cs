/*
 * Value converter that loads an image for a bound address by waiting synchronously on
 * MvxCachedImageView.LoadImageAsync. Any failure counts as null. Convert tries the bound value
 * first, then a default path, and returns null when both give nothing.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Converters;
using AppKit;
using SkiaSharp;
using Foundation;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace Wellevia.ClientApp.Mac.Helpers.ValueConverters
{
    public class UriToImageValueConverter : MvxValueConverter<string, NSImage>
    {
        private string _defaultImagePath;
        string ResSubstring = "res:";
        string LoadingPlaceholder = "loading.png";

        public UriToImageValueConverter()
        {
        }

        /// <summary>
        /// A call with no arguments picks the parameterless constructor, so this one runs only when
        /// a path, possibly null, is passed.
        /// </summary>
        public UriToImageValueConverter(string defaultImagePath = null)
        {
            _defaultImagePath = defaultImagePath;
        }

        /// <summary>
        /// The image at the address (a web address, a file or a bundled image); without one, the
        /// default image: the converter's own, else the parameter's.
        /// </summary>
        protected override NSImage Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The fallback is _defaultImagePath when it is set, otherwise the parameter when it is
            // a string; "as" binds tighter than "??".
            return LoadImage(value) ?? LoadImage(_defaultImagePath ?? parameter as string);
        }

        private static NSImage LoadImage(string path)
        {
            try
            {
                // GetAwaiter().GetResult() blocks the calling thread until the load finishes and
                // rethrows the task's own exception rather than an AggregateException.
                return Views.CustomControls.MvxCachedImageView.LoadImageAsync(path).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // An image that cannot be had counts as none.
                return null;
            }
        }
        /// <summary>
        /// Write-only settings: each property only stores into its private field.
        /// </summary>
        public class UriToImageParams
        {
            AppKit.NSImageView targetImage;
            Action<AppKit.NSImageView> loadingFinishHandler;
            IList<ITransformation> transformations;

            public AppKit.NSImageView TargetImage { set => this.targetImage = value; }
            public Action<NSImageView> LoadingFinishHandler { set => this.loadingFinishHandler = value; }
            public IList<ITransformation> Transformations { set => this.transformations = value; }
        }

    }
}
