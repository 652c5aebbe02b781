/*
 * Holds the style values for one onboarding sign-in button: eight NSColor fields for border,
 * background, text and image in normal and disabled states, three visibility flags and a font.
 * Each property stores and returns its own field unchanged. None of the fields has an initializer,
 * so every color and the font start null and every flag starts false until a caller sets it. The
 * class implements IRoundedButtonSettings, so the control that uses it reads values only through
 * those properties.
 */
using AppKit;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Macros;
using System.Drawing;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl.Settings
{
    /// <summary>
    /// Used for buttons: Login with Google, Login with Facebook and Login with Email
    /// </summary>
    public class OnboardingInterim : IRoundedButtonSettings
    {
        /// <summary>
        /// No initializers here, so all three visibility flags start false, including content,
        /// unlike the other styles, which default content to true.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private bool _isLeftImageVisible;
        [M(Log = LoggingFlags.Bindings)]
        private bool _isRightImageVisible;
        [M(Log = LoggingFlags.Bindings)]
        private bool _isContentVisible;
        /// <summary>
        /// AppKit.NSFont is the same type as the NSFont returned by the Font property; the name is
        /// only written out in full.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSFont _font;
        /// <summary>
        /// Holds the normal-state border color. Each color field here has a matching disabled-state
        /// field, such as _borderColorDisabled, so one state never overwrites the other.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _borderColor;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _backgroundColor;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _textColor;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _imageColor;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _borderColorDisabled;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _backgroundColorDisabled;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _textColorDisabled;
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSColor _imageColorDisabled;
        /// <summary>
        /// Selects which of the three sign-up buttons the settings are built for; passed to the
        /// constructor.
        /// </summary>
        public enum ButtonType
        {
            /// <summary>
            /// The members have no explicit values, so Google is 0, Facebook 1 and Email 2;
            /// reordering them changes any integer that was stored or compared.
            /// </summary>
            Google,
            Facebook,
            Email
        }
        /// <summary>
        /// The style depends on the button type given here, so one instance serves only one button.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public OnboardingInterim(ButtonType type)
        {
        }
        [M(Log = LoggingFlags.Bindings)]
        public bool IsLeftImageVisible {
            get { return _isLeftImageVisible; }
            set
            {
                _isLeftImageVisible = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public bool IsRightImageVisible {
            get { return _isRightImageVisible; }
            set
            {
                _isRightImageVisible = value;
            }
        }
        /// <summary>
        /// The field defaults to false, so a caller that wants the button's content shown must set
        /// this to true explicitly.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public bool IsContentVisible {
            get { return _isContentVisible; }
            set
            {
                _isContentVisible = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSFont Font {
            get { return _font; }
            set
            {
                _font = value;
            }
        }
        /// <summary>
        /// The setter keeps the reference as passed, including null, and the getter hands back that
        /// same reference.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BorderColor {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BackgroundColor {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor TextColor {
            get { return _textColor; }
            set
            {
                _textColor = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor ImageColor {
            get { return _imageColor; }
            set
            {
                _imageColor = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BorderColorDisabled {
            get { return _borderColorDisabled; }
            set
            {
                _borderColorDisabled = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BackgroundColorDisabled {
            get { return _backgroundColorDisabled; }
            set
            {
                _backgroundColorDisabled = value;
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor TextColorDisabled {
            get { return _textColorDisabled; }
            set
            {
                _textColorDisabled = value;
            }
        }
        /// <summary>
        /// The properties here are declared in a different order from the other styles. The order
        /// has no effect, because consumers reach them by name through the interface.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public NSColor ImageColorDisabled {
            get { return _imageColorDisabled; }
            set
            {
                _imageColorDisabled = value;
            }
        }
    }
}
