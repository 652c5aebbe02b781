using AppKit;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Macros;
using Wellevia.ClientApp.Mac.Resources;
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
        [M(Log = LoggingFlags.Bindings)]
        private AppKit.NSFont _font;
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
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public bool IsRightImageVisible {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public bool IsContentVisible {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSFont Font {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BorderColor {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BackgroundColor {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor TextColor {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor ImageColor {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BorderColorDisabled {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor BackgroundColorDisabled {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor TextColorDisabled {
            set
            {
            }
        }
        [M(Log = LoggingFlags.Bindings)]
        public NSColor ImageColorDisabled {
            set
            {
            }
        }
    }
}
