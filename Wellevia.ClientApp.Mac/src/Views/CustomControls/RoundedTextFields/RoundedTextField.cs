/*
 * A key-event text field that can round its corners through its backing layer and carries a
 * TextInsets size.
 */
using Foundation;
using System;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using AppKit;
using CoreAnimation;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
    [Register("RoundedTextField")]
    public class RoundedTextField : TextFieldWithKeyEvents
    {
        public RoundedTextField()
        {
            SetLayer();
        }

        public RoundedTextField(CGRect frame)
            : base(frame)
        {
            SetLayer();
        }

        protected internal RoundedTextField(IntPtr handle)
            : base(handle)
        {
            SetLayer();
        }

        public RoundedTextField(NSCoder coder)
            : base(coder)
        {
            SetLayer();
        }

        private void SetLayer()
        {
        }

        /// <summary>
        /// The room between the field's edges and its text.
        /// </summary>
        public CGSize TextInsets { get; set; }

        /// <summary>
        /// The radius of the field's rounded corners.
        /// </summary>
        public nfloat RoundedRadius
        {
            // Reads 0 until a layer exists, so the getter works before any radius has been set.
            get => Layer?.CornerRadius ?? 0;
            set
            {
                // Turning WantsLayer on first makes AppKit create the backing layer, so Layer is
                // not null on the next line; setting 8 and reading it back gives 8.
                WantsLayer = true;
                Layer.CornerRadius = value;
            }
        }
    }
}
