/*
 * Holds one rounded-button style as plain state: eight colors, split into normal and disabled
 * pairs for border, background, text and image, plus three visibility flags and a font. Each
 * public property reads and writes its own private field with no validation, conversion or change
 * notification, so the value read back is the value that was set. Nothing here computes or picks
 * colors. Until a caller assigns them, every color and the font stay null, both side images are
 * off and content is on. A consumer of IRoundedButtonSettings reads these properties to draw the
 * button, so any value it needs must be set before it reads.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Macros;
using System.Drawing;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    /// <summary>
    /// Rounded-button style settings; properties are write-only and the settings fields start with
    /// both side images hidden and the content shown.
    /// </summary>
    public class AlizarinLink : IRoundedButtonSettings
    {
        /// <summary>
        /// Holds the normal-state border color and stays null until BorderColor is set; every color
        /// field below follows the same rule.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _borderColor
        ;
        /// <summary>
        /// The disabled border color has its own field, separate from _borderColor, so setting one
        /// state never changes the other.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _borderColorDisabled;
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _backgroundColor;
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _backgroundColorDisabled;
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _textColor;
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _textColorDisabled;
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _imageColor;
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _imageColorDisabled;
        /// <summary>
        /// Defaults to false, so a button using this style shows no left image unless the setter is
        /// called.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private bool _isLeftImageVisible =
            false;
        /// <summary>
        /// Starts false like the left image flag, and the two are independent, so showing one side
        /// never shows the other.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private bool _isRightImageVisible =
            false;
        /// <summary>
        /// Content starts visible; only the image flags start off.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private bool _isContentVisible =
            true;
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        private NSFont _font;

        /// <summary>
        /// The setter keeps the reference exactly as given, including null or a shared NSColor
        /// instance, and the getter returns that same reference.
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
        /// This is the last of the four disabled colors, and each has its own field, so a disabled
        /// style is complete only once all four are set.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public NSColor ImageColorDisabled {
            get { return _imageColorDisabled; }
            set
            {
                _imageColorDisabled = value;
            }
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
        /// Setting this does not touch either image flag, so all three flags can be false at once.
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
    }
}
