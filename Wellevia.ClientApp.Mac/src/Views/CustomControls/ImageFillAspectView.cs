/*
 * Shows one image as the contents of a layer the view hosts, scaled to cover the whole view with
 * its aspect kept and cropping whatever overflows. An image can be set directly or loaded from an
 * address. Each address change starts a load, and only the result for the address that is still
 * current is applied, on the main thread. Subclasses change the scaling only by overriding
 * ContentsGravity.
 */
using System;
using AppKit;
using CoreAnimation;
using Foundation;
using ObjCRuntime;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("ImageFillAspectView")]
    public class ImageFillAspectView : NSView
    {
        private NSImage _image;

        public NSImage Image
        {
            set
            {
                _image = value;

                SetImage();
            }
        }

        private string _imageUrl;
        private bool _hiddenIfNoUrl;

        /// <summary>
        /// Loads the image from a web address, file path or bundled image name; a newer address
        /// set while one loads wins.
        /// </summary>
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                if (_hiddenIfNoUrl)
                    Hidden = string.IsNullOrEmpty(value);
                // The load is not awaited, so the setter returns at once and several loads can run
                // side by side; the check after each load drops results for addresses that are no
                // longer current.
                _ = LoadImageAsync(value);
            }
        }

        /// <summary>
        /// From now on the view is hidden whenever it has no image address.
        /// </summary>
        public void SetHiddenIfNoUrl()
        {
            _hiddenIfNoUrl = true;
            Hidden = string.IsNullOrEmpty(_imageUrl);
        }

        private async System.Threading.Tasks.Task LoadImageAsync(string url)
        {
            NSImage image = null;
            try
            {
                image = await MvxCachedImageView.LoadImageAsync(url).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed download leaves the earlier image.
            }

            // The check compares against the field, not a per-load token. If the address goes A,
            // then B, then back to A, a late result from the first A is still accepted. Because of
            // ConfigureAwait(false) the check runs off the main thread.
            if (url == _imageUrl)
                InvokeOnMainThread(() => Image = image);
        }

        public ImageFillAspectView()
        {
            Initialize();
        }

        public ImageFillAspectView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageFillAspectView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Assigning the layer before WantsLayer makes this a layer-hosting view, so the
            // layer's contents are what is shown. Initialize runs from the constructors, so a
            // ContentsGravity override must not rely on fields the subclass sets in its own
            // constructor.
            Layer = new CALayer();
            Layer.ContentsGravity = ContentsGravity;
            WantsLayer = true;
            
            SetImage();
        }

        private void SetImage()
        {
            // A null image leaves the layer's previous contents in place, so setting Image to null
            // does not clear what is shown.
            if (_image != null)
            {
                Layer.Contents = _image.CGImage;
            }
        }

        protected virtual string ContentsGravity => CALayer.GravityResizeAspectFill;
    }
}
