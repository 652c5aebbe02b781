using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    /// <summary>
    /// Preset for rounded-button appearance. Each setter only stores its value, with no check, so a
    /// null colour or font is kept as given. A later assignment replaces the earlier one. Enabled
    /// and disabled states have separate colour fields, so setting one state leaves the other
    /// untouched. The visibility flags default to false until set, and each image side is set
    /// independently.
    /// </summary>
    public class WhiteText : IRoundedButtonSettings
    {
        NSColor _borderColor;
        NSColor _backgroundColor;
        NSColor _textColor;
        NSColor _imageColor;
        NSColor _borderColorDisabled;
        NSColor _backgroundColorDisabled;
        NSColor _textColorDisabled;
        NSColor _imageColorDisabled;
        bool _isLeftImageVisible;
        bool _isRightImageVisible;
        bool _isContentVisible;
        NSFont _font;

        public NSColor BorderColor
        {
            set => _borderColor = value;
        }

        public NSColor BackgroundColor
        {
            set => _backgroundColor = value;
        }

        public NSColor TextColor
        {
            set => _textColor = value;
        }

        public NSColor ImageColor
        {
            set => _imageColor = value;
        }

        public NSColor BorderColorDisabled
        {
            set => _borderColorDisabled = value;
        }

        public NSColor BackgroundColorDisabled
        {
            set => _backgroundColorDisabled = value;
        }

        public NSColor TextColorDisabled
        {
            set => _textColorDisabled = value;
        }

        public NSColor ImageColorDisabled
        {
            set => _imageColorDisabled = value;
        }

        public bool IsLeftImageVisible
        {
            set => _isLeftImageVisible = value;
        }

        public bool IsRightImageVisible
        {
            set => _isRightImageVisible = value;
        }

        public bool IsContentVisible
        {
            set => _isContentVisible = value;
        }

        public NSFont Font
        {
            set => _font = value;
        }
    }
}
