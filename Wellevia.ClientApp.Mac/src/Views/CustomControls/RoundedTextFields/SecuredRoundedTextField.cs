/*
 * Registers a secure text field subclass under its own name so interface files can use it; unlike
 * RoundedTextField it has no corner radius or insets and takes all its behaviour from
 * NSSecureTextField.
 */
using Foundation;
using System;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using AppKit;
using CoreAnimation;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
    /// <summary>
    /// Interface files refer to the class by this registered name, so it must stay in step with
    /// them.
    /// </summary>
    [Register("SecuredRoundedTextField")]
    public class SecuredRoundedTextField : NSSecureTextField
    {
        public SecuredRoundedTextField()
        {
            SetLayer();
        }

        public SecuredRoundedTextField(CGRect frame)
            : base(frame)
        {
            SetLayer();
        }

        protected internal SecuredRoundedTextField(IntPtr handle)
            : base(handle)
        {
            SetLayer();
        }

        public SecuredRoundedTextField(NSCoder coder)
            : base(coder)
        {
            SetLayer();
        }

        private void SetLayer()
        {
        }
    }
}
