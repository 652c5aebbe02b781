/*
 * Stores the settings a rounded button reads through IRoundedButtonSettings: eight colors split
 * into normal and disabled pairs, a font and flags for the left image, right image and content.
 * Values pass straight through to private fields, and null is accepted for any color or the font.
 */
using AppKit;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    public class TextLeftImageDarkBlue : IRoundedButtonSettings
    {
        NSColor borderColor;
        public NSColor BorderColor { get { return borderColor; } set { borderColor = value; } }

        NSColor backgroundColor;
        public NSColor BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }

        NSColor textColor;
        public NSColor TextColor { get { return textColor; } set { textColor = value; } }

        NSColor imageColor;
        public NSColor ImageColor { get { return imageColor; } set { imageColor = value; } }

        NSColor borderColorDisabled;
        public NSColor BorderColorDisabled { get { return borderColorDisabled; } set { borderColorDisabled = value; } }

        NSColor backgroundColorDisabled;
        public NSColor BackgroundColorDisabled { get { return backgroundColorDisabled; } set { backgroundColorDisabled = value; } }

        NSColor textColorDisabled;
        public NSColor TextColorDisabled { get { return textColorDisabled; } set { textColorDisabled = value; } }

        NSColor imageColorDisabled;
        public NSColor ImageColorDisabled { get { return imageColorDisabled; } set { imageColorDisabled = value; } }

        /// <summary>
        /// The three visibility flags are independent; nothing here prevents all of them from being
        /// false at once.
        /// </summary>
        bool isLeftImageVisible;
        public bool IsLeftImageVisible { get { return isLeftImageVisible; } set { isLeftImageVisible = value; } }

        bool isRightImageVisible;
        public bool IsRightImageVisible { get { return isRightImageVisible; } set { isRightImageVisible = value; } }

        bool isContentVisible;
        public bool IsContentVisible { get { return isContentVisible; } set { isContentVisible = value; } }

        NSFont font;
        public NSFont Font { get { return font; } set { font = value; } }

        /// <summary>
        /// The empty constructor leaves all fields at their defaults, null for colors and font and
        /// false for flags, so callers must fill in each value they need.
        /// </summary>
        public TextLeftImageDarkBlue()
        {
        }
    }
}
