/*
 * Carries the appearance values a rounded button reads through IRoundedButtonSettings: enabled and
 * disabled colors for four parts, flags for the two side images and the content, and a font. Each
 * getter returns its field and each setter overwrites it, with no side effects, so assignment
 * order does not matter.
 */
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    public class OnboardingNext : IRoundedButtonSettings
    {
        /// <summary>
        /// No constructor is defined, so every reference field starts null and every bool false; a
        /// caller must fill in the colors and font it needs.
        /// </summary>
        NSColor _borderColor;
        NSColor _backgroundColor;
        NSColor _textColor;
        NSColor _imageColor;
        /// <summary>
        /// Disabled colors are kept apart from the normal ones above; setting BorderColor, for
        /// example, leaves BorderColorDisabled untouched.
        /// </summary>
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
            get => _borderColor;
            set => _borderColor = value;
        }

        public NSColor BackgroundColor
        {
            get => _backgroundColor;
            set => _backgroundColor = value;
        }

        public NSColor TextColor
        {
            get => _textColor;
            set => _textColor = value;
        }

        public NSColor ImageColor
        {
            get => _imageColor;
            set => _imageColor = value;
        }

        public NSColor BorderColorDisabled
        {
            get => _borderColorDisabled;
            set => _borderColorDisabled = value;
        }

        public NSColor BackgroundColorDisabled
        {
            get => _backgroundColorDisabled;
            set => _backgroundColorDisabled = value;
        }

        public NSColor TextColorDisabled
        {
            get => _textColorDisabled;
            set => _textColorDisabled = value;
        }

        public NSColor ImageColorDisabled
        {
            get => _imageColorDisabled;
            set => _imageColorDisabled = value;
        }

        public bool IsLeftImageVisible
        {
            get => _isLeftImageVisible;
            set => _isLeftImageVisible = value;
        }

        public bool IsRightImageVisible
        {
            get => _isRightImageVisible;
            set => _isRightImageVisible = value;
        }

        public bool IsContentVisible
        {
            get => _isContentVisible;
            set => _isContentVisible = value;
        }

        /// <summary>
        /// Accepts any NSFont, including null, and stores it as is.
        /// </summary>
        public NSFont Font
        {
            get => _font;
            set => _font = value;
        }
    }
}
