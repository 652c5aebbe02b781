using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Macros;
using Wellevia.ClientApp.Mac.Resources;
using System.Drawing;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    /// <summary>
    /// Rounded-button style settings; properties are write-only and the settings fields start with
    /// both side images hidden and the content shown.
    /// </summary>
    public class AlizarinLink : IRoundedButtonSettings
    {
        [M(Log = LoggingFlags.Bindings)]
        private NSColor _borderColor
        ;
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
    }
}
