using System;
using AppKit;
using CoreAnimation;
using Foundation;
using ObjCRuntime;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// Shows an image in the layer's contents, filling the view and cropping to keep the aspect
    /// ratio.
    /// </summary>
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

        /// <summary>
        /// The layer is assigned before WantsLayer, so the view hosts this layer.
        /// </summary>
        private void Initialize()
        {
            Layer = new CALayer();
            // The virtual ContentsGravity is read from the constructor, so a subclass override
            // must not depend on its own fields.
            Layer.ContentsGravity = ContentsGravity;
            WantsLayer = true;
            
            SetImage();
        }

        private void SetImage()
        {
            // A null image leaves the earlier contents in place.
            if (_image != null)
            {
                Layer.Contents = _image.CGImage;
            }
        }

        protected virtual string ContentsGravity => CALayer.GravityResizeAspectFill;
    }
}
