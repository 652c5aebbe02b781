/*
 * Styles a button loaded from a nib (the outlets) as a rounded control with optional left and
 * right images and a text label, driven by an IRoundedButtonSettings object. SetupView stores the
 * settings, frees the button's own width constraints and runs Configure, which applies radius,
 * border, colours, images and font once. After that, enabled-state changes only recolour, through
 * SetEnabledStateDependentSettings queued on the main thread. The Style methods build preset
 * settings and pass them to SetupView, while BaseColorSource and FontColorSource set colours
 * directly and leave the settings untouched. SetupView should run after the outlets are connected
 * and the frame has its final height, because the radius is taken from that height.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Config;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl.Implementation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("RoundedButton")]
    public class RoundedButton : CustomRoundedViewBase<RoundedButton>
    {
        protected bool BackgroundHasColorValues => _settings.BackgroundColor != NSColor.Clear;

        /// <summary>
        /// Reads _settings without a guard. Configure uses it after the null check in SetupView to
        /// decide whether a border is drawn.
        /// </summary>
        protected bool BorderHasColorValues => _settings.BorderColor != NSColor.Clear;

        /// <summary>
        /// Null until SetupView runs; enabled-state recolouring does nothing while it is null.
        /// </summary>
        private IRoundedButtonSettings _settings;
        /// <summary>
        /// Remembered so that recolouring after an enabled-state change, which resets the text
        /// colour, can apply the underline again.
        /// </summary>
        private bool _isUnderlined;
        /// <summary>
        /// Last values given to the colour-source properties, kept only so they can be read back.
        /// </summary>
        private object _baseColorSource;
        private object _fontColorSource;

        protected override bool RoundCornersByDefault => true;
        
        public RoundedButton(CGRect frameRect) : base(frameRect)
        {
        }

        public RoundedButton()
        {
        }

        /// <summary>
        /// A button placed into the placeholder view and filling it.
        /// </summary>
        public RoundedButton(NSView placeholder) : this()
        {
            UIKitLikeExtensions.NSViewExtensions.AddSubviewFillXY(placeholder, this);
        }
        
        public RoundedButton(NSCoder coder) : base(coder)
        {
        }

        protected internal RoundedButton(IntPtr handle) : base(handle)
        {
        }

        protected RoundedButton(NSObjectFlag t) : base(t)
        {
        }

        public void SetupView(IRoundedButtonSettings settings)
        {
            _settings = settings;

            // Null settings are still stored, which turns off later enabled-state recolouring, but
            // nothing is restyled.
            if (_settings == null)
            {
                return;
            }

            // Only width constraints held by this view itself are removed, such as a fixed width
            // from the nib, so the content can size the button. The list is built before any
            // removal so the query is not still reading while constraints change.
            foreach (var constraintToRemove in Constraints.Where(c => c.FirstAttribute == NSLayoutAttribute.Width).ToList())
            {
                RemoveConstraint(constraintToRemove);
            }
            Configure();
            SetEnabledStateDependentSettings();
        }

        private void Configure()
        {
            var normalBackground = _settings.BackgroundColor;
            var disabledBackground = _settings.BackgroundColorDisabled;
            var normalTextColor = _settings.TextColor;
            var disabledTextColor = _settings.TextColorDisabled;

            // The images come from the nib's image views; the settings only say whether each one
            // is kept.
            var leftImage = _settings.IsLeftImageVisible ? imgLeft.Image : null;
            var rightImage = _settings.IsRightImageVisible ? imgRight.Image : null;

            var fieldText = lblButtonText.StringValue;

            // Pill shape: a 36-point-high frame gives a radius of 18, so both ends are half
            // circles. The height is read now, so after a resize the old radius stays until
            // SetupView runs again.
            var cornerRadius = Frame.Height / 2;
            
            var border = BorderHasColorValues;
            var borderColor = _settings.BorderColor;

            MakeViewTransparent();

            WantsLayer = true;

            view.WantsLayer = true;
            viewContent.WantsLayer = true;

            this.SetCornerRadiusForLayers(cornerRadius);
            // A border of NSBorderConfig.Width is used only when the settings' border colour isn't
            // clear; otherwise null is passed for both width and colour.
            this.SetBorderForLayers(border ? (nfloat?)NSBorderConfig.Width : null, border ? borderColor : null);
            
            // Colours follow the enabled state at this moment; SetEnabledStateDependentSettings
            // repeats this choice after each change.
            var currentBackgroundColor = !Enabled ? disabledBackground : normalBackground;
            var currentTextColor = !Enabled ? disabledTextColor : normalTextColor;
            
            SetBackgroundColorForLayers(currentBackgroundColor);
            
            SetEnabledAnimation(true);
            SetDisabledAnimation(true);

            if (leftImage != null)
            {
                imgLeft.Image = leftImage;
            }
            else
            {
                // Removing the image view and its gap view lets the stack view close the space.
                // Nothing in this class adds them back, so they stay out of the layout for the
                // button's lifetime.
                imgLeft.RemoveFromSuperview();
                viewLeftDummyGap.RemoveFromSuperview();
            }

            if (rightImage != null)
            {
                imgRight.Image = rightImage;
            }
            else
            {
                imgRight.RemoveFromSuperview();
                viewRightDummyGap.RemoveFromSuperview();
            }

            lblButtonText.StringValue = fieldText;
            lblButtonText.TextColor = currentTextColor;
            // Settings without a font keep the nib's font.
            lblButtonText.Font = _settings.Font ?? lblButtonText.Font;

            // Constraints are refreshed and the whole bounds are marked for redraw, so the removed
            // views and the new styling show at once.
            UpdateConstraints();
            UpdateConstraintsForSubtreeIfNeeded();
            
            SetNeedsDisplayInRect(Bounds);
        }

        public void StyleCountButtonForArtistLibray(NSView container)
        {
            // Colours are picked from Enabled once, when this runs, and the frame comes from the
            // container rather than from this button.
            var backgroundColor = Enabled ? Colors.Background : Colors.DisabledColor;
            var fontColor = Enabled ? NSColor.White : Colors.BluishGrey;            
            var fontSize = 13.0f;
            var leftMargin = 20.0f;
            var rightMargin = 5.0f;
            var corners = 9.0f;
            
            var settings = new DefaultRedButtonSettings(frame: container.Frame,
                                    backgroundColor: backgroundColor,
                                    fontColor: fontColor,
                                    buttonText: AppResource.Follow,
                                    fontSize: fontSize,
                                    leftMargin: leftMargin,
                                    rightMargin: rightMargin,
                                    cornerRadius: corners).ToFollowButtonRedButtonSettings(); 
            
            SetupView(settings);
        }

        public void StyleButtonForPopupForgotten()
        {
            var textColor = Colors.LightSlateGrey;

            var settings = new DefaultRedButtonSettings()
                                    .ToForgottenPasswordButtonRedButtonSettings(textColor);
            
            SetupView(settings);
        }

        public void StyleLogoutButtonForUser()
        {
            var settings = new DefaultRedButtonSettings()
                                    .ToLogoutSessionButtonRedButtonSettings(Colors.BluishGrey);
            
            SetupView(settings);
        }
        
        public string StringValue
        {
            // Reads and writes the label's text directly; Configure keeps whatever text is already
            // there.
            get => lblButtonText.StringValue;
            set => lblButtonText.StringValue = value;
        }

        /// <summary>
        /// The button's colour and its text's colour: an NSColor, or a colour as a hex string.
        /// </summary>
        public object BaseColorSource
        {
            get => _baseColorSource;
            set
            {
                _baseColorSource = value;
                // Only the layers' background is set; the label colour comes from FontColorSource.
                // A value that isn't an NSColor is read as a hex string. When settings exist, the
                // next enabled-state change repaints with the settings' colours and replaces this
                // one.
                SetBackgroundColorForLayers(value as NSColor ?? NSColor.FromHex(value as string ?? string.Empty));
            }
        }

        public object FontColorSource
        {
            get => _fontColorSource;
            set
            {
                _fontColorSource = value;
                // Same NSColor-or-hex rule. A later enabled-state change, or Underline, overwrites
                // this colour.
                lblButtonText.TextColor = value as NSColor ?? NSColor.FromHex(value as string ?? string.Empty);
            }
        }
        
        public void SetLeftImage(string imageName)
        {
            // NSImage.ImageNamed returns null for an unknown name, which leaves the image view
            // empty.
            imgLeft.Image = NSImage.ImageNamed(imageName);
        }

        public void SetRightImage(string imageName)
        {
            imgRight.Image = NSImage.ImageNamed(imageName);
        }

        public void RotateLeftImageByAngle(nfloat angle)
        {
            // Acts on whatever image the left view holds when this is called.
            imgLeft.Image.Rotate(angle);
        }

        public void RotateRightImageByAngle(nfloat angle)
        {
            imgRight.Image.Rotate(angle);
        }

        /// <summary>
        /// Inside this method, view is the parameter, not the stack-view outlet of the same name.
        /// </summary>
        public void AddViewInContent(NSView view)
        {
            viewContent.AddSubview(view);

            // Without this, the autoresizing mask would be turned into constraints that conflict
            // with the ones added below.
            view.TranslatesAutoresizingMaskIntoConstraints = false;

            // This only requires the added view to be at least 4 points high.
            view.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Height, NSLayoutRelation.GreaterThanOrEqual, 20.0f, 4.0f));
            // With the height 8 points larger and the bottoms aligned below, the added view's top
            // sits 8 points above the content view's top. For a 30-point content view the added
            // view is 38 points high.
            viewContent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Height, NSLayoutRelation.Equal, viewContent, NSLayoutAttribute.Height, 1.0f, 8.0f));
            
            // The equal constraints fix 8-point side insets; the inequality pair (at least 4
            // points in from each side) is already met by them.
            viewContent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Left, NSLayoutRelation.GreaterThanOrEqual, viewContent, NSLayoutAttribute.Left, 1.0f, 4.0f));
            viewContent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Left, NSLayoutRelation.Equal, viewContent, NSLayoutAttribute.Left, 1.0f, 8.0f));
            viewContent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.Equal, viewContent, NSLayoutAttribute.Right, 1.0f, -8.0f));
            viewContent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.LessThanOrEqual, viewContent, NSLayoutAttribute.Right, 1.0f, -4.0f));
            
            viewContent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, viewContent, NSLayoutAttribute.Bottom, 1.0f, 0.0f));
        }

        public void SetExplicitHorizontalMarginsToLabel(int pixels)
        {
            // Puts pixels points between the label and each image container: 12 gives a 12-point
            // gap on both sides. Each call adds a new pair and earlier pairs stay.
            var left = NSLayoutConstraint.Create(lblButtonText, NSLayoutAttribute.Left, NSLayoutRelation.Equal, viewImgLeftContainer, NSLayoutAttribute.Right, 1, pixels); 
            var right = NSLayoutConstraint.Create(viewImgRightContainer, NSLayoutAttribute.Left, NSLayoutRelation.Equal, lblButtonText, NSLayoutAttribute.Right, 1, pixels);
            AddConstraints(new [] { left, right });
        }

        public void Underline()
        {
            _isUnderlined = true;
            var paragraphStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center };
            // The attributed text is centred, singly underlined and white whatever the settings'
            // text colour is. It is built from the text as it is at the time of the call.
            lblButtonText.AttributedStringValue = new NSAttributedString(lblButtonText.StringValue, new NSStringAttributes {  ParagraphStyle = paragraphStyle, UnderlineStyle = (int) NSUnderlineStyle.Single, ForegroundColor = NSColor.White });
            lblButtonText.CanDrawSubviewsIntoLayer = true;
        }

        private void SetEnabledStateDependentSettings()
        {
            // Settings can still be null here, because StateEnabledChanged can fire before
            // SetupView.
            if (_settings == null) return;

            var currentBackgroundColor = !Enabled ? _settings.BackgroundColorDisabled : _settings.BackgroundColor;
            var currentTextColor = !Enabled ? _settings.TextColorDisabled : _settings.TextColor;

            SetBackgroundColorForLayers(currentBackgroundColor);
            
            lblButtonText.TextColor = currentTextColor;
            
            // The underline is applied last because the line above resets the text colour, so an
            // underlined button ends up with white text.
            if (_isUnderlined)
            {
                Underline();
            }
        }

        /// <summary>
        /// The restyling and redraw are queued on the main thread, since the enabled state may change off it.
        /// </summary>
        protected override void StateEnabledChanged(bool currentValue)
        {
            InvokeOnMainThread(() =>
            {
                SetEnabledStateDependentSettings();
                NeedsDisplay = true;
            });
        }

        [Outlet]
        private NSImageView imgLeft { get; set; }

        [Outlet]
        private NSImageView imgRight { get; set; }

        [Outlet]
        private NSTextField lblButtonText { get; set; }

        [Outlet]
        private NSStackView view { get; set; }

        [Outlet]
        private NSView viewContent { get; set; }

        [Outlet]
        private NSView viewImgLeftContainer { get; set; }

        [Outlet]
        private NSView viewImgRightContainer { get; set; }

        [Outlet]
        private NSView viewLeftDummyGap { get; set; }

        [Outlet]
        private NSView viewRightDummyGap { get; set; }
        
        #region IDisposable

        /// <summary>
        /// Disposes each outlet that is set and clears its property, so a repeated call skips the
        /// ones already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (imgLeft != null)
            {
                imgLeft.Dispose();
                imgLeft = null;
            }

            if (imgRight != null)
            {
                imgRight.Dispose();
                imgRight = null;
            }

            if (lblButtonText != null)
            {
                lblButtonText.Dispose();
                lblButtonText = null;
            }

            if (view != null)
            {
                view.Dispose();
                view = null;
            }

            if (viewContent != null)
            {
                viewContent.Dispose();
                viewContent = null;
            }

            if (viewImgLeftContainer != null)
            {
                viewImgLeftContainer.Dispose();
                viewImgLeftContainer = null;
            }

            if (viewImgRightContainer != null)
            {
                viewImgRightContainer.Dispose();
                viewImgRightContainer = null;
            }
            
            if (viewLeftDummyGap != null)
            {
                viewLeftDummyGap.Dispose();
                viewLeftDummyGap = null;
            }

            if (viewRightDummyGap != null)
            {
                viewRightDummyGap.Dispose();
                viewRightDummyGap = null;
            }
        }

        #endregion
    }
}
